// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// TextMesh Pro's text components hold a plain string.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";

        public virtual string text { get => m_text; set => m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

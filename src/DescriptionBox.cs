/*
 * Fills a text box: SetText with one argument hides the title, and SetText with two arguments
 * shows the title and sets both title and body.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DescriptionBox : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI text;

    public void SetText(string text)
    {
        title.gameObject.SetActive(false);
        this.text.text = text;
    }

    public void SetText(string title, string text)
    {
        this.title.gameObject.SetActive(true);
        this.title.text = title;
        this.text.text = text;
    }
}

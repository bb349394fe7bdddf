/*
 * Shows the application version, prefixed with "v", in a text field at Start.
 */
using TMPro;
using UnityEngine;

public class Version : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text;

    void Start()
    {
        text.text = "v" + Application.version;
    }
}

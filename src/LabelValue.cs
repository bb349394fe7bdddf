/*
 * A row of label and value text. Set writes both, while SetLabel and SetValue write one each, so
 * callers can change a value and keep its caption.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LabelValue : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI label;

    [SerializeField]
    private TextMeshProUGUI value;

    public void SetLabel(string text) {
        label.text = text;
    }

    public void SetValue(string text) {
        value.text = text;
    }

    public void Set(string label_text, string value_text) {
        label.text = label_text;
        value.text = value_text;
    }
}

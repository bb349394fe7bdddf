/*
 * A UI Button with a text label that SetLabel replaces.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LabelButton : Button {
    [SerializeField]
    private TextMeshProUGUI label;

    public void SetLabel(string message) {
        label.text = message;
    }
}

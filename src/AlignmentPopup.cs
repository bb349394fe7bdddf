/*
 * Shows an alignment by copying its name and description into two text fields.
 */
using TMPro;
using UnityEngine;

public class AlignmentPopup : MonoBehaviour
{
    [SerializeField] private RectTransform root = null;
    [SerializeField] private TextMeshProUGUI alignment_name = null;
    [SerializeField] private TextMeshProUGUI description = null;

    public void Display(Alignment alignment)
    {
        alignment_name.text = alignment.name;
        description.text = alignment.description;
    }
}

/*
 * Base for alignment widgets. The public overload looks up an alignment by type and passes it to
 * the subclass's drawing override. It then raises the displayed and color events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class AlignmentDisplay : MonoBehaviour
{
    [SerializeField]
    protected Image icon;
    [SerializeField]
    protected AlignmentEvent onDisplayed;
    [SerializeField]
    protected ColorEvent onColor;

    protected abstract void DisplayAlignment(Alignment alignment);
    public void DisplayAlignment(Alignment.Type type)
    {
        Alignment alignment = GameManager.alignments.GetAlignment(type);
        DisplayAlignment(alignment);
        // Both events fire only after drawing and are skipped if unassigned.
        onDisplayed?.Invoke(alignment);
        onColor?.Invoke(alignment.color);
    }
}

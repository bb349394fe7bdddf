/*
 * Rebuilds a unit's row of alignment icons. Old children are destroyed, then one display is
 * created and set for each alignment the unit has.
 */
using UnityEngine;

public class CardAlignmentGroup : MonoBehaviour
{
    [SerializeField]
    private CardAlignmentDisplay display_prefab;
    [SerializeField]
    private Transform display_parent;

    public void SetUnit(Unit unit)
    {
        Utilities.DestroyChildren(display_parent);
        foreach (Alignment.Type a in unit.alignments.alignments)
        {
            CardAlignmentDisplay display = Instantiate(display_prefab, display_parent);
            display.SetAlignment(a);
        }
    }
}

/*
 * Hover source on a unit button, reporting Type.Unit and whichever unit the linked button
 * currently holds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UnitButtonHover : UIHoverObject
{
    [SerializeField]
    private UnitButton button;

    public override HoverObject.Type type
    {
        get
        {
            return Type.Unit;
        }
    }

    public override Unit unit
    {
        get
        {
            return button.unit;
        }
    }
}

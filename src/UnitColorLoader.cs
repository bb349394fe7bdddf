/*
 * Forwards a unit's color through a serialized color event, replacing its alpha with the
 * configured value.
 */
using UnityEngine;

public class UnitColorLoader: MonoBehaviour
{
    [SerializeField]
    private ColorEvent color_event;
    
    [SerializeField]
    private float alpha;

    public void LoadColor(Unit unit)
    {
        color_event?.Invoke(new Color(unit.color.r, unit.color.g, unit.color.b, alpha));
    }
}

/*
 * Base for attack objects, holding the hit callback that subclasses invoke and forwarding a unit's
 * color and reference to serialized events.
 */
using UnityEngine;

public abstract class Attack : MonoBehaviour    //Use projectile, bullet, etc..
{
    protected OnHit on_hit;
    [SerializeField] private ColorEvent onColorSet;
    [SerializeField] private UnitEvent onUnitSet;

    public delegate void OnHit(Enemy hit);

    public void SetUnit(Unit unit)
    {
        onColorSet?.Invoke(unit.color);
        onUnitSet?.Invoke(unit);
    }
}

/*
 * Strikes the current target directly with one Damage of the configured type and crit roll, then
 * fires on-hit triggers.
 */
using UnityEngine;

public class BoltTower : EnemyTargetTower
{
    [SerializeField]
    private Damage.Type damage_type = Damage.Type.Normal;

    public override Type type => Type.Bolt;

    protected override void Attack()
	{
        Damage dmg = new Damage(this, current_target, strength, damage_type, RollCrit());
        dmg.DealDamage();
        TriggerOnHit(current_target, this, dmg);
	}
}

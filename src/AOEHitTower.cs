/*
 * Splashes damage around the current target. One DamageTemplate with a single crit roll is applied
 * to every enemy within radius times area_of_effect, and on-hit triggers fire for each enemy.
 * on_main_target_hit fires only for the target itself.
 */
using UnityEngine;

public class AOEHitTower : EnemyTargetTower
{
	[SerializeField]
	private float radius;

    [SerializeField]
    private OnHitEffects on_main_target_hit;

    public override Type type => Type.AOEHit;

	protected override void Attack()
	{
        DamageTemplate base_dmg = new DamageTemplate(this, strength, Damage.Type.Normal, RollCrit());
		foreach (Enemy enemy in Utilities.GetEnemiesWithinRange(current_target.transform.position, radius * area_of_effect))
		{
            Damage dmg = base_dmg.GetDamage(enemy);
            dmg.DealDamage();
            TriggerOnHit(enemy, this, dmg);
            if (enemy == current_target)
                on_main_target_hit.Trigger(current_target, this, dmg);
		}
	}
}

/*
 * Launches a Ball from the tower, rotated to face the current target. Damage and crit are fixed at
 * launch in a DamageTemplate. The ball calls DamageEnemy for each enemy it reports, and its speed
 * is attack_speed_multiplier times attack_speed.
 */
using UnityEngine;

public class BallTower : EnemyTargetTower
{
	[SerializeField]
	protected Ball projectile;

	[SerializeField]
    private float attack_speed_multiplier;

    public override Type type => Type.Projectile;

    protected override void Attack()
	{
		// Unity's boolean check also treats a destroyed target as absent.
		if (current_target)
		{
			Ball ball = Instantiate(projectile, transform.position, Quaternion.FromToRotation(Vector3.up, current_target.transform.position - transform.position));
            ball.SetRadius(unit.area_of_effect);
			ball.SetUnit(unit);
			Vector2 normalized_dir = ((Vector2)(current_target.transform.position - transform.position)).normalized;
            DamageTemplate incoming_damage = new DamageTemplate(this, strength, Damage.Type.Normal, RollCrit());
            ball.Launch((Enemy e)=>DamageEnemy(incoming_damage, e), normalized_dir, attack_speed_multiplier*attack_speed);
		}
	}

    protected void DamageEnemy(DamageTemplate template, Enemy enemy)
    {
        // An enemy can turn inactive while the ball is in flight, so it is skipped.
        if (!enemy.is_active)
        {
            return;
        }
        Damage dmg = template.GetDamage(enemy);
        dmg.DealDamage();
        TriggerOnHit(enemy, this, dmg);
    }
}

/*
 * Fires laser_count lasers fanned evenly across arc degrees and centred on the direction to the
 * current target. Each laser is a linecast on layer 7, range times range_ratio long. It damages
 * only the first active enemy it crosses and reports its drawn endpoints through onLaser.
 */
using UnityEngine;

public class ArcLaserTower : EnemyTargetTower
{
	[SerializeField]
	private float strength_ratio;

	[SerializeField]
    [Range(1f, 5f)]
    private float range_ratio;

	[SerializeField]
	private float arc;

	[SerializeField]
	private int laser_count;

    [SerializeField]
    private LineEvent onLaser;

    private LayerMask layer_mask = 1 << 7;

    public override Type type => Type.ArcLaser;

    protected override void Attack()
	{
        DamageTemplate dmg = new DamageTemplate(this, strength * strength_ratio, Damage.Type.Normal, RollCrit());
		// A single laser points straight at the target.
		float start = laser_count > 1 ? (-arc) / 2 : 0;
		// Example: arc 60 with 3 lasers gives start -30 and step 30, so lasers at -30, 0 and +30
		// degrees. With one laser the loop ends before step is ever added to a used angle.
		float step = arc / (laser_count - 1);
		// Measured from world up, matching the Euler rotation of Vector2.up in the inner Attack.
		float current_angle = Vector2.SignedAngle(Vector2.up, current_target.transform.position - transform.position);

		for (int i = 0; i < laser_count; i++)
		{
			Attack(current_angle + start, dmg);
			start += step;
		}
	}

    private void Attack(float arc, DamageTemplate template)
    {
		// Here arc is an absolute angle from up, not the fan width.
		Vector2 end = transform.position + Quaternion.Euler(0, 0, arc)*(Vector2.up*range*range_ratio);
        var hits = Physics2D.LinecastAll(transform.position, end, layer_mask);
        // Non-enemy and inactive hits are skipped, so the beam stops at the first active enemy in
        // hit order.
        for (int i = 0; i < hits.Length; i++)
		{
			Enemy enemy = FightManager.GetEnemy(hits[i].collider);
			if (enemy == null || !enemy.is_active)
			{
				continue;
			}
            Damage dmg = template.GetDamage(enemy);
            dmg.DealDamage();
            TriggerOnHit(enemy, this, dmg);
            onLaser?.Invoke(transform.position, hits[i].point);
            return;
		}
        // Reached only when no active enemy was hit, so the beam is drawn to full length.
        onLaser?.Invoke(transform.position, end);
    }
}

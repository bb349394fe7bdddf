/*
 * Hits the current target, then chains the same DamageTemplate to up to chain_count more enemies
 * and reports every enemy hit through onAttackEnemies. With a positive jump_range, each jump picks
 * a random enemy not yet hit near the last enemy hit. Otherwise each jump picks a random enemy
 * from the whole fight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChainTower : EnemyTargetTower
{
	[SerializeField]
	private int chain_count;

	[SerializeField]
	private float jump_range;

    [SerializeField]
    private AttackEnemiesEvent onAttackEnemies;

	public override Type type => Type.Chain;

	protected override void Attack()
	{
		List<Enemy> attacked = new List<Enemy>();
        DamageTemplate base_dmg = new DamageTemplate(this, strength, Damage.Type.Normal, RollCrit());
		Attack(base_dmg, current_target);
		attacked.Add(current_target);
		if (jump_range > 0)
		{
			HashSet<Enemy> already_hit = new HashSet<Enemy>();
			already_hit.Add(current_target);
			Enemy enemy = current_target;
			for (int i = 0; i < chain_count; i++)
			{
				// Each search centres on the last enemy hit, not the original target.
				List<Enemy> enemies_within_range = Utilities.GetEnemiesWithinRange(enemy.transform.position, jump_range);
				Utilities.Shuffle(enemies_within_range);
				bool has_jumped = false;
				foreach (Enemy next in enemies_within_range)
				{
					if (already_hit.Contains(next))
					{
						continue;
					}
					has_jumped = true;
					enemy = next;
					Attack(base_dmg, next);
					already_hit.Add(next);
					attacked.Add(next);
					break;
				}
				// The chain stops early when no enemy that hasn't been hit is within jump_range.
				if (!has_jumped)
				{
					break;
				}
			}
		}
		else
		{
			Enemy e = current_target;
			List<Enemy> enemies = Singleton<FightManager>.instance.GetEnemies();
			for (int k = 0; k < chain_count; k++)
			{
				// Removals accumulate in this list, so the starting target and every enemy hit so
				// far are excluded from later picks.
				enemies.Remove(e);
				Utilities.Shuffle(enemies);
				bool has_jumped = false;
				// Takes the first entry after shuffling, so the pick is random.
				foreach (Enemy next in enemies)
				{
					has_jumped = true;
					e = next;
					Attack(base_dmg, next);
					attacked.Add(next);
					break;
				}
				if (!has_jumped)
				{
					break;
				}
			}
		}
        onAttackEnemies?.Invoke(this, attacked);
	}

	private void Attack(DamageTemplate template, Enemy target)
	{
        Damage dmg = template.GetDamage(target);
        dmg.DealDamage();
        TriggerOnHit(target, this, dmg);
    }
}

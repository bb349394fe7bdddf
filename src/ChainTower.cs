using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Hits the target, then chains to further enemies, all sharing one damage roll.
/// </summary>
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
		List<Enemy> list = new List<Enemy>();
        DamageTemplate base_dmg = new DamageTemplate(this, strength, Damage.Type.Normal, RollCrit());
		Attack(base_dmg, current_target);
		list.Add(current_target);
		// With a positive jump_range each hop starts from the last enemy hit; otherwise the hops
		// go to random enemies anywhere.
		if (jump_range > 0)
		{
			// Holds enemies already hit so no hop returns to one.
			HashSet<Enemy> hashSet = new HashSet<Enemy>();
			hashSet.Add(current_target);
			Enemy enemy = current_target;
			for (int i = 0; i < chain_count; i++)
			{
				List<Enemy> enemiesWithinRange = Utilities.GetEnemiesWithinRange(enemy.transform.position, jump_range);
				Utilities.Shuffle(enemiesWithinRange);
				bool flag = false;
				foreach (Enemy item in enemiesWithinRange)
				{
					if (hashSet.Contains(item))
					{
						continue;
					}
					flag = true;
					enemy = item;
					Attack(base_dmg, item);
					hashSet.Add(item);
					list.Add(item);
					break;
				}
				// The chain ends early once no unhit enemy is close enough.
				if (!flag)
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
				// The enemy just hit is removed before each new shuffle.
				enemies.Remove(e);
				Utilities.Shuffle(enemies);
				bool flag2 = false;
				foreach (Enemy e2 in enemies)
				{
					flag2 = true;
					e = e2;
					Attack(base_dmg, e2);
					list.Add(e2);
					break;
				}
				if (!flag2)
				{
					break;
				}
			}
		}
        onAttackEnemies?.Invoke(this, list);
	}

	private void Attack(DamageTemplate template, Enemy target)
	{
        Damage dmg = template.GetDamage(target);
        dmg.DealDamage();
        TriggerOnHit(target, this, dmg);
    }
}

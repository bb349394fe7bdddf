/*
 * Applies buffs instead of damage. Enemies get in_range_buff while inside the collector's area and
 * lose it on leaving, tracked by buff id per enemy. Each attack applies on_attack_buff to every
 * enemy in range and unit_on_attack_buff to up to targets_affected randomly chosen other towers
 * within range.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BuffTower : Tower
{
    [SerializeField]
    private EnemyBuffController in_range_buff;

	[SerializeField]
    private EnemyBuffController on_attack_buff;

	[SerializeField]
    private UnitBuffController unit_on_attack_buff;

    [SerializeField]
    private int targets_affected = 1;

    [SerializeField]
    private BuffTargetCollector buff_target_collector;

    /// <summary>
    /// Holds the removal id for each enemy carrying in_range_buff; filled in Enter and emptied in
    /// Leave.
    /// </summary>
    private Dictionary<Enemy, int> buff_ids;

    public override Type type => Type.Buff;

    public override IReadOnlyList<Enemy> GetEnemiesInRange()
    {
        return buff_target_collector.enemies_in_range;
    }

    protected override void Attack()
	{
        if (on_attack_buff)
        {
            foreach (Enemy e in buff_target_collector.enemies_in_range)
            {
                ApplyBuff(e, on_attack_buff);
            }
        }

        if (unit_on_attack_buff)
        {
            // Other towers within range, this one excluded, shuffled so that a random subset is
            // buffed.
            List<Tower> towers = Singleton<FightManager>.instance.towers.Where(a => Vector2.Distance(a.transform.position, transform.position) <= range && a != this).ToList();
            Utilities.Shuffle(towers);
            // Example: targets_affected 2 with 5 eligible towers buffs two of them; with one
            // eligible tower only that one is buffed.
            for (int i = 0; i < Mathf.Min(targets_affected, towers.Count); i++)
            {
                ApplyBuff(towers[i].unit, unit_on_attack_buff);
            }
        }
	}

	private void Awake()
	{
		buff_target_collector.onEnter += Enter;
		buff_target_collector.onLeave += Leave;
		buff_ids = new Dictionary<Enemy, int>();
	}

	private void Enter(Enemy enemy)
	{
		if (in_range_buff)
		{
			ApplyBuff(enemy, in_range_buff, out int id);
			// An enemy that is no longer active has the buff removed at once and is not tracked.
			if (enemy.is_active)
			{
				buff_ids.Add(enemy, id);
			}
			else
			{
				in_range_buff.Remove(id);
			}
		}
	}

	private void Leave(Enemy enemy)
	{
		// Enemies that were never tracked, such as inactive ones, are ignored here.
		if (in_range_buff && buff_ids.ContainsKey(enemy))
		{
			in_range_buff.Remove(buff_ids[enemy]);
			buff_ids.Remove(enemy);
		}
	}
}

/*
 * Keeps the enemies currently inside this trigger area and picks targets from them. Enemies on the
 * "Enemy" layer are added on trigger enter and dropped on exit or when they raise onRemove. Every
 * query first rebuilds the shared targets list, keeping active enemies and, when
 * include_nearly_dead is off, only those not already marked to die. It then sorts the list for the
 * requested priority. Callers get that same list back, so it changes on the next query.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TargetCollector : MonoBehaviour
{
	/// <summary>
	/// The values index targeting_methods, so each one needs a matching branch in Awake.
	/// </summary>
	public enum Priority
	{
		Closest,
		HighestHealth,
		LowestHealth,
		Furthest,
		Armored,
		Tier
	}

    [SerializeField]
    private bool include_nearly_dead = true;

	/// <summary>
	/// Every enemy inside the trigger, active or not.
	/// </summary>
	private List<Enemy> possible_targets;
	/// <summary>
	/// Result buffer reused by every query: cleared, refilled and sorted in place.
	/// </summary>
	private List<Enemy> targets;

	private Enemy.DistanceComparer distance_comparer = new Enemy.DistanceComparer();

	/// <summary>
	/// One picker per priority, indexed by (int)Priority and built in Awake.
	/// </summary>
	private Func<Enemy>[] targeting_methods;

	private int target_layer;

	/// <summary>
	/// Checks possible_targets directly, without rebuilding or sorting targets.
	/// </summary>
	public bool has_target => HasValidTarget();

	private void Awake()
	{
		possible_targets = new List<Enemy>();
		targets = new List<Enemy>();

		target_layer = LayerMask.NameToLayer("Enemy");

		// Sized from the enum, so a new Priority value gets a slot even before a branch assigns
		// it.
		int priority_count = Enum.GetValues(typeof(Priority)).Length;
		targeting_methods = new Func<Enemy>[priority_count];
		for (int i = 0; i < priority_count; i++)
		{
			if (i == (int)Priority.Closest)
			{
				targeting_methods[i] = GetClosestTarget;
			}
			else if (i == (int)Priority.HighestHealth)
			{
				targeting_methods[i] = GetHighestHealth;
			}
			else if (i == (int)Priority.LowestHealth)
			{
				targeting_methods[i] = GetLowestHealth;
			}
			else if (i == (int)Priority.Furthest)
			{
				targeting_methods[i] = GetFurthestTarget;
			}
			else if (i == (int)Priority.Armored)
			{
				targeting_methods[i] = HighestArmor;
			}
            else if (i == (int)Priority.Tier)
            {
                targeting_methods[i] = HighestTier;
            }
        }
	}

    public IReadOnlyList<Enemy> GetValidTargets()
    {
        FindValidTargets();
        return targets;
    }

	public Enemy GetTarget(Priority priority)
	{
		// Example: Priority.Furthest is 3 and calls GetFurthestTarget.
		return targeting_methods[(int)priority]();
	}

    public IReadOnlyList<Enemy> GetTargets(Priority priority)
    {
        // The picker's result is discarded. Its side effect leaves targets filtered and sorted for
        // this priority, and that list is returned.
        targeting_methods[(int)priority]();
        return targets;
    }

    public Enemy GetRandomTarget()
	{
		FindValidTargets();
		if (targets.Count == 0)
		{
			return null;
		}
		return Utilities.GetRandom(targets);
	}

	/// <summary>
	/// Each picker rebuilds targets, returns null when it is empty, and otherwise sorts it with
	/// that priority's comparer and returns element 0.
	/// </summary>
	public Enemy GetClosestTarget()
	{
		FindValidTargets();
        if (targets.Count == 0)
        {
            return null;
        }
        targets.Sort(new Enemy.DistanceComparer());
        return targets[0];
    }

    public Enemy GetFurthestTarget()
    {
        FindValidTargets();
        if (targets.Count == 0)
        {
            return null;
        }
        targets.Sort(new Enemy.FurthestDistanceComparer());
        return targets[0];
    }

    public Enemy GetHighestHealth()
	{
		FindValidTargets();
		if (targets.Count == 0)
		{
			return null;
		}
		targets.Sort(new Enemy.HighestHealthDistanceComparer());
		return targets[0];
	}

    public Enemy GetLowestHealth()
    {
        FindValidTargets();
        if (targets.Count == 0)
        {
            return null;
        }
        targets.Sort(new Enemy.LowestHealthDistanceComparer());
        return targets[0];
    }

    public Enemy HighestArmor()
	{
		FindValidTargets();
		if (targets.Count == 0)
		{
			return null;
		}
		targets.Sort(new Enemy.HighestArmorDistanceComparer());
		return targets[0];

	}

	public Enemy HighestTier()
	{
		FindValidTargets();
		if (targets.Count == 0)
		{
			return null;
		}
		targets.Sort(new Enemy.HighestTierDistanceComparer());
		return targets[0];
	}

	private bool HasValidTarget()
	{
        // Uses the same filter as FindValidTargets but stops at the first match.
        if (!include_nearly_dead) {
		    foreach (Enemy possible_target in possible_targets)
		    {
			    if (IsValidTarget(possible_target))
			    {
				    return true;
			    }
		    }
        }
        else
        {
            foreach (Enemy possible_target in possible_targets)
            {
                if (possible_target.is_active)
                {
                    return true;
                }
            }
        }
		return false;
	}

	private bool IsValidTarget(Enemy e)
	{
		// Valid means active and not marked by its incoming damage tracker as going to die.
		return e.is_active && !e.incoming_damage_tracker.is_going_to_die;
    }

	private void FindValidTargets()
	{
		// Clearing first keeps enemies that have left or turned invalid out of the result.
		targets.Clear();

        if (!include_nearly_dead)
        {
            foreach (Enemy possible_target in possible_targets)
            {
                if (IsValidTarget(possible_target))
                {
                    targets.Add(possible_target);
                }
            }
        }
        else
        {
            foreach (Enemy possible_target in possible_targets)
            {
                if (possible_target.is_active)
                {
                    targets.Add(possible_target);
                }
            }
        }
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.layer == target_layer)
		{
			Enemy enemy = FightManager.GetEnemy(collision.gameObject);
			possible_targets.Add(enemy);
			// Subscribing lets an enemy removed from play drop out even without a trigger exit.
			enemy.onRemove += RemoveEnemy;
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.gameObject.layer == target_layer)
		{
			Enemy enemy = FightManager.GetEnemy(collision.gameObject);
			RemoveEnemy(enemy);
		}
	}
	
	private void RemoveEnemy(Enemy enemy)
	{
		// Unsubscribes only when the enemy was present, so a second call for the same enemy, such
		// as an exit after onRemove, does nothing.
		if (possible_targets.Remove(enemy))
		{
			enemy.onRemove -= RemoveEnemy;
		}
	}

	private void OnDestroy()
	{
		// Unhooks every remaining enemy so none keeps calling into this destroyed collector.
		for (int i = possible_targets.Count - 1; i >= 0; i--)
		{
			// Unity's null check skips enemies whose objects are already
			// destroyed.
			if (possible_targets[i])
			{
				possible_targets[i].onRemove -= RemoveEnemy;
			}
		}
		possible_targets.Clear();
	}
}

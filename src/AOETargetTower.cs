/*
 * Base for towers that hit several enemies at once. The sealed Attack asks the collector for its
 * list ordered by the chosen priority, trims it to max_targets and passes it to the subclass's
 * Attack(List).
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AOETargetTower : Tower, ITargetTower
{
    [SerializeField]
    private TargetCollector target_collector;

    [SerializeField]
	private int max_targets = -1;
	
	public TargetCollector.Priority targeting_priority { get; private set; }

    Transform ITargetTower.transform => transform;

    public override IReadOnlyList<Enemy> GetEnemiesInRange()
    {
        return target_collector.GetValidTargets();
    }

    public void SetTargetingPriority(TargetCollector.Priority priority)
	{
		targeting_priority = priority;
	}

    protected sealed override void Attack()
    {
        // Copied because GetTargets returns the collector's own list, which every later query
        // clears and refills.
        List<Enemy> targets = new List<Enemy>(target_collector.GetTargets(targeting_priority));
        if (max_targets > -1 && targets.Count > max_targets)
        {
            Attack(targets.GetRange(0, max_targets));
        }
        else
        {
            Attack(targets);
        }
    }

    protected abstract void Attack(List<Enemy> targets);

    protected override bool CanAttack()
    {
        if (!target_collector.has_target)
        {
            return false;
        }
        return base.CanAttack();
    }
}

/*
 * Base for towers that strike one chosen enemy. FindTarget stores the collector's best enemy for
 * the current priority in current_target, which subclasses' Attack uses. AttackTriggers also
 * raises on_attack_enemy with that target.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class EnemyTargetTower : Tower, ITargetTower
{
	[SerializeField]
	protected TargetCollector targets;

	public TargetCollector.Priority targeting_priority { get; private set; }
	protected Enemy current_target;

	[SerializeField]
    private AttackEnemyEvent on_attack_enemy;

	Transform ITargetTower.transform => transform;

    public override IReadOnlyList<Enemy> GetEnemiesInRange()
    {
        return targets.GetValidTargets();
    }

	/// <summary>
	/// A bonus attack bypasses targeting: the given enemy becomes current_target, then the normal
	/// Attack and triggers run.
	/// </summary>
	public override void TriggerBonusAttack(Enemy enemy)
	{
		base.TriggerBonusAttack(enemy);
        current_target = enemy;
        Attack();
		AttackTriggers();
	}

	public void SetTargetingPriority(TargetCollector.Priority priority)
	{
		targeting_priority = priority;
	}

	protected virtual Enemy GetTarget()
	{
		return targets.GetTarget(targeting_priority);
	}

    protected override bool CanAttack()
    {
        // No target in the collector blocks the attack before the base checks run.
        if (!targets.has_target)
        {
            return false;
        }
        return base.CanAttack();
    }

	protected override void FindTarget()
	{
		current_target = GetTarget();
	}

	protected override void AttackTriggers()
	{
		base.AttackTriggers();
		on_attack_enemy?.Invoke(this,current_target);
	}
}

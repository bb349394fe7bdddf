/*
 * On-hit asset that, when its roll succeeds, passes the hit to each of its child on-hit assets.
 * Chances pushed with AddChanceOverride replace the configured chance while they are present, and
 * the most recently added one wins.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "Utility/Chance", order = 0)]
public class ChanceOnHit : OnHitAttack
{
    [SerializeField]
    private Chance chance;

    [SerializeField]
    private List<OnHitAttack> child_triggers;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        if (IsSuccess())
        {
            foreach (var c in child_triggers)
            {
                c.TriggerOnHit(hit, attacker, damage);
            }
        }
    }

    /// <summary>
    /// Override chances with the newest at index 0. OnEnable resets it to empty.
    /// </summary>
    private List<Chance> other_chances;

    public void AddChanceOverride(Chance chance)
    {
        other_chances.Insert(0, chance);
    }

    public void RemoveChanceOverride(Chance chance)
    {
        other_chances.Remove(chance);
    }

    private void OnEnable()
    {
        other_chances = new List<Chance>();
    }

    /// <summary>
    /// Only the first override is rolled. For example, with 0.2 configured and a 0.8 override
    /// added, the children fire about 80% of the time.
    /// </summary>
    private bool IsSuccess()
    {
        if (other_chances.Count > 0)
        {
            return other_chances[0].IsSuccess();
        }

        return chance.IsSuccess();
    }
}

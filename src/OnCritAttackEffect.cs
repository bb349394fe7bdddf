/*
 * Forwards the hit to its single child on-hit asset only when the triggering damage was a crit.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "OnCrit")]
public class OnCritAttackEffect : OnHitAttack
{
    [SerializeField]
    private OnHitAttack child_on_hit;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        if (damage.is_crit)
        {
            child_on_hit.TriggerOnHit(hit, attacker, damage);
        }
    }
}

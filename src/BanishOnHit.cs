/*
 * Passes the hit enemy and its attacker to the fight manager's Banish on every hit.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "Banish")]
public class BanishOnHit : OnHitAttack
{
    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        FightManager.instance.Banish(hit, attacker);
    }
}

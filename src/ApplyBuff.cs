/*
 * Asks the attacking damage source to apply its configured enemy buff to the enemy that was hit.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "ApplyBuff")]
public class ApplyBuff : OnHitAttack
{
    [SerializeField]
    EnemyBuffController buff;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        attacker.ApplyBuff(hit, buff);
    }
}

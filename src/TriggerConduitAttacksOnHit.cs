/*
 * Makes each spawned tower bonded to the attacker's unit perform a bonus attack on the hit enemy.
 * Bonds without a spawned tower are skipped.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "ConduitLinksAttack")]
public class TriggerConduitAttacksOnHit : OnHitAttack
{
    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        foreach (var u in attacker.unit.bonds)
        {
            var t = FightManager.instance.GetTowerIfSpawned(u);
            if (t)
            {
                t.TriggerBonusAttack(hit);
            }
        }
    }
}

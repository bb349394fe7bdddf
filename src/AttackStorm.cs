/*
 * Makes the caster's tower fire one bonus attack immediately and then another every attack_rate
 * seconds until duration has passed. The loop runs as a coroutine on the tower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/AttackStorm")]
public class AttackStorm : AbilityEffect
{
    [SerializeField] private float duration;
    [SerializeField]  private float attack_rate;

    public override void DoEffect(AbilityInstance info)
    {
        Tower tower = Singleton<FightManager>.instance.GetTowerIfSpawned(info.unit);
        tower.StartCoroutine(AttackStormRoutine(tower, info));
    }

    private IEnumerator AttackStormRoutine(Tower tower, AbilityInstance info)
    {
        // With duration 3 and attack_rate 1, attacks fire at roughly 0, 1 and 2 seconds.
        float end_time = Time.time + duration;
        while (end_time > Time.time)
        {
            tower.TriggerBonusAttack(1);
            yield return new WaitForSeconds(attack_rate);
        }
    }
}

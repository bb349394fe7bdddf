/*
 * Overrides the referenced ChanceOnHit with new_chance for length seconds scaled by the caster's
 * buff duration, then removes that override. The timer runs as a coroutine on FightManager.
 */
using UnityEngine;
using System.Collections;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/ChangeChance")]
public class ChangeChanceAbilityEffect : AbilityEffect
{
    [SerializeField] private ChanceOnHit chance;
    [SerializeField, Range(0, 1)] private float new_chance;
    [SerializeField] private float length;

    public override void DoEffect(AbilityInstance info)
    {
        Singleton<FightManager>.instance.StartCoroutine(ChanceEffect(info));
    }

    private IEnumerator ChanceEffect(AbilityInstance info)
    {
        // A fresh Chance object per cast lets overlapping casts each remove only their own
        // override.
        Chance chance = new Chance(new_chance);
        this.chance.AddChanceOverride(chance);
        // For example, a length of 5 and a buff duration of 1.2 hold the override for 6 seconds.
        yield return new WaitForSeconds(length * info.buff_duration);
        this.chance.RemoveChanceOverride(chance);
    }
}

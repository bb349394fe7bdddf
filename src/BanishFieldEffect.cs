/*
 * Places a circle at the cast point that banishes one random enemy inside it on each of ticks
 * ticks, spaced tick_length seconds apart. The coroutine runs on the spawned circle and destroys
 * the circle after the last tick.
 */
using UnityEngine;
using System.Collections;


[CreateAssetMenu(menuName = "Ability/Effect/Targeted/BanishField")]
public class BanishFieldEffect : TargetedAbilityEffect
{
    [SerializeField] private UnitScalingEffect circle;
    [SerializeField] private int ticks;
    [SerializeField] private float tick_length;

    public override void DoEffect(AbilityInstance info)
    {
        UnitScalingEffect c = Instantiate(circle, info.position, Quaternion.identity);
        c.SetRadius(info.unit, info.unit_modified_effect_range);
        c.StartCoroutine(Life(info, c));
    }

    private IEnumerator Life(AbilityInstance info, UnitScalingEffect circle)
    {
        // The local counter shadows the field; with ticks 0 the circle is destroyed without
        // banishing anything.
        for (int ticks = this.ticks; ticks > 0; ticks--)
        {
            var enemies = Utilities.GetEnemiesWithinRange(info.position, info.unit_modified_effect_range);
            if (enemies.Count > 0)
            {
                Singleton<FightManager>.instance.Banish(Utilities.GetRandom(enemies), info);
            }

            // Leaving before the wait removes the circle right after the last banish: 3 ticks give
            // banish, wait, banish, wait, banish, destroy.
            if (ticks == 1)
            {
                break;
            }

            yield return new WaitForSeconds(tick_length);
        }

        Destroy(circle.gameObject);
    }
}

/*
 * After a delay, damages every enemy around the spot that was hit and spawns a scaled effect
 * there. The wait runs as a coroutine on the fight manager because a ScriptableObject cannot start
 * coroutines itself.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "DelayedAOE")]
public class DelayedAOEHitAttack : OnHitAttack
{
    [SerializeField]
    private float delay;
    [SerializeField]
    private float radius;
    [SerializeField]
    private UnitScalingEffect effect;

    [SerializeField]
    private Formula formula;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        FightManager.instance.StartCoroutine(Delay(hit, attacker, damage));
    }

    private IEnumerator Delay(Enemy hit, IDamageSource attacker, Damage damage)
    {
        // The position is captured before waiting, so the blast lands where the enemy was hit even
        // if that enemy moves or dies in the meantime.
        var position = (Vector2)hit.transform.position;
        yield return new WaitForSeconds(delay);
        // Damage and crit are decided after the delay, from the attacker's strength and a fresh
        // crit roll at that moment, not from the triggering hit.
        var template = new DamageTemplate(attacker, 
            formula.Get(attacker.unit.strength),
            Damage.Type.Normal, 
            attacker.unit.RollCrit());

        foreach (var e in Utilities.GetEnemiesWithinRange(position, radius * attacker.unit.area_of_effect))
        {
            template.GetDamage(e).DealDamage();
        }

        var new_effect = Instantiate(effect, position, Quaternion.identity);
        new_effect.SetRadius(attacker.unit, radius);
    }
}

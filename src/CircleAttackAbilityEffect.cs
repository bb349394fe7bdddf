/*
 * Spawns a circle visual at the cast point and hits every enemy inside the scaled effect range
 * with damage from one template, then runs the on-hit effects for each. Subclasses change the
 * damage source by overriding GetDamageTemplate, which is why formula is protected.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Targeted/CircleAttack")]
public class CircleAttackAbilityEffect : TargetedAbilityEffect
{
    [SerializeField] private UnitScalingEffect effect;
    [SerializeField] private OnHitEffects on_hit_effects;
    [SerializeField] protected Formula formula;

    public override void DoEffect(AbilityInstance info)
    {
        UnitScalingEffect circle = Instantiate(effect, info.position, Quaternion.identity);
        circle.SetRadius(info.unit, info.unit_modified_effect_range);

        // One template per cast means one crit roll shared by every enemy hit.
        DamageTemplate template = GetDamageTemplate(info);
        foreach (Enemy enemy in Utilities.GetEnemiesWithinRange(info.position, info.unit_modified_effect_range))
        {
            Damage damage = template.GetDamage(enemy);
            // Damage is dealt before on-hit effects run for that enemy.
            damage.DealDamage();
            on_hit_effects.Trigger(enemy, info, damage);
        }
    }

    protected virtual DamageTemplate GetDamageTemplate(AbilityInstance info)
    {
        return new DamageTemplate(info, formula.Get(info.strength), Damage.Type.Normal, info.unit.RollCrit());
    }
}

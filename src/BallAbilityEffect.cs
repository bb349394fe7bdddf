/*
 * Summons a ball at the cast point whose every hit on an enemy deals damage from one template
 * built at cast time. Damage comes from the formula applied to strength, and crit is rolled once
 * for the whole ball.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/BallAbility")]
public class BallAbilityEffect : AbilityEffect
{
    [SerializeField] private Ball ball;
    [SerializeField] private Formula formula;
    [SerializeField] private float attack_speed;
    [SerializeField] private float lifetime;

    public override void DoEffect(AbilityInstance info)
    {
        Ball new_ball = Instantiate(ball, info.position, Quaternion.identity);
        DamageTemplate damage_template = new DamageTemplate(info, formula.Get(info.unit.strength), Damage.Type.Normal, info.unit.RollCrit());
        new_ball.Summon((Enemy e) => OnHit(damage_template, e), attack_speed, lifetime);
        // The ball's radius is the ability's effect range scaled by the caster's area of effect.
        new_ball.SetRadius(info.unit_modified_effect_range);
    }

    private void OnHit(DamageTemplate template, Enemy hit)
    {
        Damage damage = template.GetDamage(hit);
        damage.DealDamage();
    }
}

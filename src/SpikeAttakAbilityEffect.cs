/*
 * Damages each enemy in a rectangle stretching from the caster's tower to the cast position, with
 * its width taken from the unit-modified effect range. Damage is the formula applied to the unit's
 * strength, and on-hit effects follow each hit.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/Spike")]
public class SpikeAttakAbilityEffect : AbilityEffect
{
    [SerializeField]
    private Formula damage;
    [SerializeField]
    private OnHitEffects on_hit_effects;

    public override void DoEffect(AbilityInstance info)
    {
        // A single template, so every enemy hit shares one crit roll.
        DamageTemplate template = new DamageTemplate(info, damage.Get(info.unit.strength), Damage.Type.Normal, info.unit.RollCrit());
        Tower tower = Singleton<FightManager>.instance.GetTowerIfSpawned(info.unit);
        List<Enemy> enemies = Utilities.GetEnemiesWithinRectangle(tower.transform.position, info.position, info.unit_modified_effect_range);

        foreach (Enemy target in enemies)
        {
            Damage damage = template.GetDamage(target);
            damage.DealDamage();
            on_hit_effects.Trigger(target, info, damage);
        }
    }
}

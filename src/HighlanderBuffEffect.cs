/*
 * Grants a unit attack speed and strength that scale with how many bonuses the player holds. Apply
 * attaches two modifiers, subscribes to the player's bonus-count changes and sets the modifiers
 * for the current count. Each later change rescales them to the asset values times the new count.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "Highlander")]
public class HighlanderBuffEffect : UnitBuffEffect
{
    [SerializeField]
    Modifier base_attack_speed_modifier;
    [SerializeField]
    Modifier strength_damage_modifier;
    public override Instance GetInstance()
    {
        return new HighlanderBuffInstance(this);
    }

    public class HighlanderBuffInstance : Instance<HighlanderBuffEffect>
    {
        Modifier attack_speed_modifier;
        Modifier strength_modifier;
        public HighlanderBuffInstance(HighlanderBuffEffect effect) : base(effect)
        {
            attack_speed_modifier = new Modifier(template.base_attack_speed_modifier);
            strength_modifier = new Modifier(template.strength_damage_modifier);
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.attack_speed.ApplyModifier(attack_speed_modifier);
            affected.strength.ApplyModifier(strength_modifier);

            GameManager.player.onBonusChange += UpdateModifier;
            // Sets the values for the current count straight away instead of waiting for the next
            // change.
            UpdateModifier(GameManager.player.bonus_count);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.attack_speed.RemoveModifier(attack_speed_modifier);
            affected.strength.RemoveModifier(strength_modifier);

            GameManager.player.onBonusChange -= UpdateModifier;
            UpdateModifier(GameManager.player.bonus_count);
        }
        void UpdateModifier(int count)
        {
            // With 4 bonuses, each modifier is set to four times its asset value. Stack count
            // plays no part here.
            attack_speed_modifier.Set(template.base_attack_speed_modifier * count);
            strength_modifier.Set(template.strength_damage_modifier * count);
        }
    }
}

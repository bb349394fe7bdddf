/*
 * Per-banish buff whose inherited modifier goes onto any mix of strength, attack speed and range,
 * chosen by three flags. This type only chooses which stats receive the modifier.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/StatPerBanish")]
public class StatPerBanishBuffEffect : PerBanishBuffEffect
{
    [SerializeField]
    private bool is_strength;
    [SerializeField]
    private bool is_attack_speed;
    [SerializeField]
    private bool is_range;

    public override Instance GetInstance()
    {
        return new StatPerBanishBuffInstance(this);
    }

    public class StatPerBanishBuffInstance : PerBanishBuffInstance<StatPerBanishBuffEffect>
    {
        public StatPerBanishBuffInstance(StatPerBanishBuffEffect effect) : base(effect)
        {

        }

        /// <summary>
        /// The flags are independent; if none is set, no stat changes.
        /// </summary>
        protected override void ApplyModifier(Unit unit)
        {
            if (template.is_strength)
            {
                unit.strength.ApplyModifier(modifier);
            }
            if(template.is_attack_speed)
            {
                unit.attack_speed.ApplyModifier(modifier);
            }
            if(template.is_range)
            {
                unit.range.ApplyModifier(modifier);
            }
        }

        /// <summary>
        /// Mirrors ApplyModifier, so the flags must be the same at remove as at apply for the
        /// modifier to come off.
        /// </summary>
        protected override void RemoveModifier(Unit unit)
        {
            if (template.is_strength)
            {
                unit.strength.RemoveModifier(modifier);
            }
            if (template.is_attack_speed)
            {
                unit.attack_speed.RemoveModifier(modifier);
            }
            if (template.is_range)
            {
                unit.range.RemoveModifier(modifier);
            }
        }
    }
}

/*
 * Adds a configured damage modifier effect to the enemy while the buff is active, and takes the
 * same effect off on removal.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/DamageModifier")]
public class DamageModifierBuffEffect : EnemyBuffEffect
{
    [SerializeField] private DamageModEffect modifier;

    public override Instance GetInstance()
    {
        return new DamageModifierBuffInstance(this);
    }

    public class DamageModifierBuffInstance : Instance<DamageModifierBuffEffect>
    {
        public DamageModifierBuffInstance(DamageModifierBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            // The asset's own modifier object is added, so Remove passes that same object back.
            // Stack count has no influence here because RecalculateStacks is not overridden.
            enemy.damage_modifier.AddEffect(template.modifier);
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.damage_modifier.RemoveEffect(template.modifier);
        }
    }
}

/*
 * Adds a configured on-hit attack to the tower of the buffed unit when the buff is applied, and
 * removes it when the buff is removed.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OnHit")]
public class OnHitBuffEffect : UnitBuffEffect {
    [SerializeField] private OnHitAttack on_hit;

    public override Instance GetInstance() {
        return new OnHitBuffEffectInstance(this);
    }

    public class OnHitBuffEffectInstance : Instance<OnHitBuffEffect> {
        public OnHitBuffEffectInstance(OnHitBuffEffect effect) : base(effect) { }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            // Apply needs a running fight and a spawned tower for the unit, because the result of
            // the lookup is used directly.
            FightManager.instance.GetTowerIfSpawned(affected).AddOnHitAttack(template.on_hit);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            // At teardown the FightManager may be destroyed, and a sold unit has no tower, so
            // removal is skipped.
            if (FightManager.has_instance) {
                var tower = FightManager.instance.GetTowerIfSpawned(affected);
                if (tower) tower.RemoveOnHitAttack(template.on_hit);
            }
        }
    }
}

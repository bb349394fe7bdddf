/*
 * Adds a configured on-hit attack to the buffed unit's tower while that tower is registered, and
 * takes the same asset reference off again when the tower or the buff is removed.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OTC/AddOnHit")]
public class AddOnHitBuffEffect : OnTowerCreatedBuffEffect {
    [SerializeField] private OnHitAttack on_hit;

    public override Instance GetInstance() {
        return new AddOnHitBuffInstance(this);
    }

    public class AddOnHitBuffInstance : OnTowerCreatedInstance<AddOnHitBuffEffect> {
        public AddOnHitBuffInstance(AddOnHitBuffEffect effect) : base(effect) { }

        protected override void ApplyTower(Tower tower) {
            tower.AddOnHitAttack(template.on_hit);
        }

        protected override void RemoveTower(Tower tower) {
            // Removal passes the same template asset that was added.
            tower.RemoveOnHitAttack(template.on_hit);
        }
    }
}

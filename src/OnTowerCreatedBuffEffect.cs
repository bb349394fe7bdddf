/*
 * Base for buffs that act on the buffed unit's tower rather than on the unit itself. Apply listens
 * for the unit's tower spawning and also registers a tower already present in a running fight.
 * Registration stores the tower, hooks its removal and calls ApplyTower. Remove drops those hooks
 * and calls RemoveTower for the stored tower.
 */
using UnityEngine;

public abstract class OnTowerCreatedBuffEffect : UnitBuffEffect {
    protected const string folder = "Buffs/Effects/Unit/OTC/";
    protected const int order = -11;

    public abstract class OnTowerCreatedInstance<T> : Instance<T> where T : OnTowerCreatedBuffEffect {
        protected Tower tower;
        
        public OnTowerCreatedInstance(T effect) : base(effect) { }

        /// <summary>
        /// Sealed so that subclasses change behaviour only through ApplyTower and RemoveTower.
        /// </summary>
        public sealed override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            affected.onTowerSpawned += RegisterTower;
            if (Singleton<FightManager>.has_instance) {
                var tower = FightManager.instance.GetTowerIfSpawned(affected);
                if (tower) {
                    RegisterTower(tower);
                }
            }
        }

        public sealed override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            affected.onTowerSpawned -= RegisterTower;
            if (tower) {
                RemoveTower(tower);
                tower.onRemoved -= RemoveTower;
            }
        }

        protected void RegisterTower(Tower tower) {
            this.tower = tower;
            // Removing the tower calls RemoveTower directly, so it can run before the buff's own
            // Remove.
            tower.onRemoved += RemoveTower;
            ApplyTower(tower);
        }

        protected virtual void ApplyTower(Tower tower) { }
        protected virtual void RemoveTower(Tower tower) { }
    }
}

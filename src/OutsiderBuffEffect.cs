/*
 * Grants a bonus buff to the tower only while every other tower within distance has the matching
 * alignment. All towers are rechecked when this tower is registered and whenever a unit is
 * removed. A newly placed tower is checked on its own, because a placement can only break the
 * condition. is_applied keeps the bonus from being applied or removed twice.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OTC/Outsider")]
public class OutsiderBuffEffect : OnTowerCreatedBuffEffect {
    [SerializeField] private BonusBuffController on_active_buff;
    [SerializeField] private float distance;
    [SerializeField] private Alignment.Type alignment_match;

    public override Instance GetInstance() {
        return new OutsiderBuffInstance(this);
    }

    public class OutsiderBuffInstance : OnTowerCreatedInstance<OutsiderBuffEffect> {
        private bool is_applied;
        
        public OutsiderBuffInstance(OutsiderBuffEffect effect) : base(effect) { }

        protected override void ApplyTower(Tower tower) {
            base.ApplyTower(tower);
            FightManager.instance.onTowerPlaced += CheckNewTower;
            FightManager.instance.onUnitRemoved += CheckAllTowers;
            CheckAllTowers();
        }

        protected override void RemoveTower(Tower tower) {
            base.RemoveTower(tower);
            FightManager.instance.onTowerPlaced -= CheckNewTower;
            FightManager.instance.onUnitRemoved -= CheckAllTowers;
            RemoveBuff();
        }

        private void CheckNewTower(Tower other) {
            if (!TowerCompatible(other)) {
                RemoveBuff();
            }
        }

        /// <summary>
        /// Adapter for the unit-removed event, which passes the removed unit.
        /// </summary>
        private void CheckAllTowers(Unit unit) {
            CheckAllTowers();
        }
        private void CheckAllTowers() {
            foreach (Tower other in FightManager.instance.towers) {
                // This instance's own tower is skipped, since it is always within distance of
                // itself.
                if(other == tower) continue;
                if (!TowerCompatible(other)) {
                    RemoveBuff();
                    return;
                }
            }
            ApplyBuff();
        }

        /// <summary>
        /// A tower counts as compatible when it is farther than distance or has the matching
        /// alignment. Example: with distance 3, a non-matching tower 2 away removes the buff and
        /// one 4 away does not.
        /// </summary>
        private bool TowerCompatible(Tower other) {
            if(Vector2.Distance(other.transform.position, tower.transform.position) > template.distance) {
                return true;
            }
            return other.unit.alignments.IsAlignment(template.alignment_match);
        }

        private void ApplyBuff() {
            if (!is_applied) {
                template.on_active_buff.Apply(tower.unit);
                is_applied = true;
            }
        }
        
        private void RemoveBuff() {
            if (is_applied) {
                is_applied = false;
                template.on_active_buff.Remove(tower.unit);
            }
        }
    }
}

/*
 * Gives a tower a chance to re-apply each buff it reports handing out. Once the unit's tower
 * exists, handlers are hooked to its enemy-buff and unit-buff events. Each handler rolls against
 * chance and, on success, applies the reported controller to the same target again.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OTC/AddExtraBuffStack", 
    order = OnTowerCreatedBuffEffect.order)]
public class AddExtraStackBuffEffect : OnTowerCreatedBuffEffect {
    /// <summary>
    /// Probability from 0 to 1. The roll uses &lt;=, so a chance of 1 re-applies on every event.
    /// </summary>
    [SerializeField] private float chance;

    public override Instance GetInstance() {
        return new AddExtraStackInstance(this);
    }

    public class AddExtraStackInstance : OnTowerCreatedInstance<AddExtraStackBuffEffect> {
        public AddExtraStackInstance(AddExtraStackBuffEffect effect) : base(effect) { }
        
        protected override void ApplyTower(Tower tower) {
            tower.onBuffEnemy += OnEnemyBuff;
            tower.onBuffUnit += OnUnitBuff;
        }
        protected override void RemoveTower(Tower tower) {
            tower.onBuffEnemy -= OnEnemyBuff;
            tower.onBuffUnit -= OnUnitBuff;
        }
        
        private void OnEnemyBuff(Enemy enemy, EnemyBuffController buff, Tower tower) {
            if (Random.Range(0f, 1f) <= template.chance) {
                buff.Apply(enemy, tower);
            }
        }

        private void OnUnitBuff(Unit unit, UnitBuffController buff, Tower tower) {
            if (Random.Range(0f, 1f) <= template.chance) {
                // For unit targets the source passed is the tower's unit, while enemy targets get
                // the tower itself.
                buff.Apply(unit, tower.unit);
            }
        }
    }
}

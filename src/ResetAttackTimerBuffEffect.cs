/*
 * On each attack of the buffed unit's tower, rolls against chance and, on success, resets that
 * tower's attack timer.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OTC/ResetAttack", 
    order = OnTowerCreatedBuffEffect.order)]
public class ResetAttackTimerBuffEffect : OnTowerCreatedBuffEffect {
    /// <summary>
    /// Probability from 0 to 1, compared with &lt;=, so a chance of 1 resets after every attack.
    /// </summary>
    [SerializeField] private float chance;

    public override Instance GetInstance() {
        return new ResetAttackTimerInstance(this);
    }

    public class ResetAttackTimerInstance : OnTowerCreatedInstance<ResetAttackTimerBuffEffect> {
        public ResetAttackTimerInstance(ResetAttackTimerBuffEffect effect) : base(effect) { }
        
        protected override void ApplyTower(Tower tower) {
            tower.onAttack += OnAttack;
        }

        protected override void RemoveTower(Tower tower) {
            tower.onAttack -= OnAttack;
        }

        private void OnAttack(Tower tower) {
            if (Random.Range(0f, 1f) <= template.chance) {
                // Uses the tower passed by the event, not the stored one.
                tower.ResetAttackTimer();
            }
        }
    }
}

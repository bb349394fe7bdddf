/*
 * Applies a child buff to the buffed unit again each time the player's gold or silver goes up.
 * Apply stores the unit and source and subscribes to the player's gold event. Remove unsubscribes
 * and clears the child buff.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OnGoldGained")]
public class OnGoldGainedBuffEffect : UnitBuffEffect {
    [SerializeField] private UnitBuffController child_buff;

    public override Instance GetInstance() {
        return new OnGoldGainedInstance(this);
    }

    public class OnGoldGainedInstance : Instance<OnGoldGainedBuffEffect> {
        private Unit affected;
        private IUnitBuffSource source;

        public OnGoldGainedInstance(OnGoldGainedBuffEffect effect) : base(effect) { }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            this.affected = affected;
            this.source = source;
            GameManager.player.onGoldChanged += OnGoldChange;
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            // Skipped when no GameManager exists, since the player is reached through it.
            if(Singleton<GameManager>.has_instance)
                GameManager.player.onGoldChanged -= OnGoldChange;
            // Clear is called on the template's controller asset, which decides what gets cleared.
            template.child_buff.Clear();
        }

        public void OnGoldChange(int gold_change, int silver_change, int current_gold, int current_silver) {
            // Returns unless gold or silver rose. Example: a change of (0, 3) applies the child
            // buff, while (-2, 0) or (0, 0) does not.
            if(gold_change < 1 && silver_change < 1) return;
            template.child_buff.Apply(affected, source);
        }
    }
}

/*
 * Pays the player a fixed gold and silver amount whenever the base class reports an enemy death,
 * optionally only for enemies of one tier.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OnEnemyDie/GainGold", 
    order = OnEnemyDieBuffEffect.order)]
public class OnEnemyDieGainGoldBuffEffect : OnEnemyDieBuffEffect {
    [SerializeField] private int gold;
    [SerializeField] private int silver;
    /// <summary>
    /// When false, tier is ignored and every reported death pays out.
    /// </summary>
    [SerializeField] private bool is_tier_checked;
    [SerializeField] private Enemy.Tier tier;

    public override Instance GetInstance() {
        return new OnEnemyDieGainGoldInstance(this);
    }

    public class OnEnemyDieGainGoldInstance : OnEnemyDieInstance<OnEnemyDieGainGoldBuffEffect> {
        public OnEnemyDieGainGoldInstance(OnEnemyDieGainGoldBuffEffect effect) : base(effect) { }

        protected override void OnEnemyDie(Enemy enemy) {
            // With the check on, an enemy of any other tier gives nothing.
            if(template.is_tier_checked && template.tier != enemy.tier) return;
            GameManager.player.AddGold(template.gold, template.silver);
        }
    }
}

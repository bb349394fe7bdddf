/*
 * Gives the player a chance at a gold and silver reward when a buffed enemy dies. The instance
 * subscribes the asset's roll method to the enemy's death event on Apply and unsubscribes it on
 * Remove.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/GenerateGold")]
public class GenerateGoldEnemyBuffEffect : EnemyBuffEffect
{
    [SerializeField, Range(0, 1)] private float chance;
    [SerializeField] private int gold;
    [SerializeField] private int silver;

    public override Instance GetInstance()
    {
        return new GenerateGoldInstance(this);
    }

    private void TryGenerateGold(Enemy enemy, Damage damage)
    {
        // A float roll from 0 to 1 compared against chance. For example, a chance of 0.25 pays out
        // on about a quarter of deaths.
        if(Random.Range(0, 1f) < chance)
        {
            GameManager.player.AddGold(gold, silver);
        }
    }

    public class GenerateGoldInstance : Instance<GenerateGoldEnemyBuffEffect>
    {
        public GenerateGoldInstance(GenerateGoldEnemyBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            // The handler belongs to the shared asset, so every instance subscribes the same
            // delegate. Each -= removes one matching subscription, so two applies on one enemy
            // need two removes.
            enemy.onDie += template.TryGenerateGold;
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.onDie -= template.TryGenerateGold;
        }
    }
}

/*
 * When an encounter begins, every enemy spawned after that point receives the configured enemy
 * buff, with the player's buff source as its source.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "GameBonus/BeginEncounter/BuffEnemies")]
public class BuffEnemies : OnBeginEncounterGameBonus
{
    [SerializeField] private EnemyBuffController enemy_buff;

    protected override void OnBeginEncounter()
    {
        FightManager.instance.onEnemySpawn += OnEnemySpawn;
    }

    private void OnEnemySpawn(Enemy enemy)
    {
        enemy_buff.Apply(enemy, GameManager.player.buff_source);
    }
}

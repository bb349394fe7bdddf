/*
 * When the health-block effect fires, the configured enemy buff is applied to this enemy, with the
 * world as its source.
 */
using UnityEngine;

public class BuffPartitionEffect : HealthBlockEffect
{
    [SerializeField]
    private EnemyBuffController buff;

    protected override void DoEffect()
    {
        buff.Apply(enemy, GameManager.world);
    }
}

/*
 * Hover target for an enemy set in the inspector; highlighting it makes that enemy FightManager's
 * focused enemy.
 */
using UnityEngine;

public class EnemyHover : HoverObject
{
    public override Type type => Type.Enemy;

    [SerializeField]
    private Enemy _enemy;

    public override IEnemyInfo enemy => _enemy;

    public override void OnHighlighted()
    {
        Singleton<FightManager>.instance.SetFocusedEnemy(_enemy);
    }
}

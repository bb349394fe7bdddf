/*
 * Applies an enemy buff to every enemy within the cast's scaled effect range, passing the cast as
 * the buff source.
 */
using UnityEngine;
using System.Collections.Generic;


[CreateAssetMenu(menuName = "Ability/Effect/Targeted/BuffCircle")]
public class BuffCircle : TargetedAbilityEffect
{
    [SerializeField] private EnemyBuffController buff;

    public override void DoEffect(AbilityInstance info)
    {
        List<Enemy> enemies = Utilities.GetEnemiesWithinRange(info.position, info.unit_modified_effect_range);
        foreach (Enemy enemy in enemies)
        {
            buff.Apply(enemy, info);
        }
    }
}

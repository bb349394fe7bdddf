/*
 * Executes each enemy currently reported by the linked tracking buff, passing a zero-amount,
 * normal, non-crit damage record as the source.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/ExecuteTracked")]
public class ExecuteTrackedEnemies : AbilityEffect
{
    [SerializeField]
    private TrackBuffEffect effect;

    public override void DoEffect(AbilityInstance info)
    {
        foreach (Enemy enemy in effect.GetEnemies()) enemy.Execute(new Damage(info, enemy, 0, Damage.Type.Normal, false));
    }
}

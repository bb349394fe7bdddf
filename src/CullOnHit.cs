/*
 * Executes the hit enemy when hit.health.percent is strictly below cull_percent (0 to 1). For
 * example, 0.1 culls below 0.1.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "CullOnHit")]
public class CullOnHit : OnHitAttack
{
    [SerializeField, Range(0f, 1f)]
    private float cull_percent;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        if (hit.health.percent < cull_percent)
        {
            hit.Execute(damage);
        }
    }
}

/*
 * Abstract asset base for on-hit effects. The folder constant prefixes their create-menu paths.
 */
using UnityEngine;

public abstract class OnHitAttack : ScriptableObject, IOnHitEffect
{
    public const string folder = "OnHitAttacks/";
    public abstract void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage);
}

/*
 * An effect run when an attacker's damage hits an enemy.
 */
using UnityEngine;

public interface IOnHitEffect
{
    void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage);
}

/*
 * Base for visual attack effects; the default SpawnEffect does nothing.
 */
using UnityEngine;

public class AttackEffect : MonoBehaviour
{
    public virtual void SpawnEffect(Tower tower, Enemy enemy) { }
}

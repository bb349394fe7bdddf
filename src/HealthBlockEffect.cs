/*
 * Base for effects that fire as an enemy's health falls through evenly spaced thresholds;
 * subclasses supply DoEffect.
 */
using UnityEngine;

public abstract class HealthBlockEffect : MonoBehaviour
{
    [SerializeField] protected Enemy enemy;
    [SerializeField] protected int partitions;
    protected int remaining_partitions;

    protected virtual void Start()
    {
        enemy.onTakeDamage += CheckPartition;
        remaining_partitions = partitions;
    }

    private void CheckPartition(Enemy e, Damage d)
    {
        // With partitions 3 the thresholds are 75%, 50% and 25%. Each damage event passes at most
        // one, so a hit from full health to 10% fires once and later hits fire the rest.
        if(e.health.percent < remaining_partitions / (partitions + 1f))
        {
            remaining_partitions -= 1;
            DoEffect();
        }
    }

    protected abstract void DoEffect();
}

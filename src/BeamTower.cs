/*
 * Abstract EnemyTargetTower subclass that adds only empty Start and Update methods.
 */
using UnityEngine;

public abstract class BeamTower : EnemyTargetTower
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

/*
 * A tower that never attacks: CanAttack is always false, so its timer only waits, while range
 * queries still work.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallTower : Tower
{
    public override Type type => Type.Wall;

    protected override bool CanAttack()
    {
        return false;
    }

    protected override void Attack(){}

    public override IReadOnlyList<Enemy> GetEnemiesInRange()
    {
        return Utilities.GetEnemiesWithinRange(transform.position, range);
    }
}

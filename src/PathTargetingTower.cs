/*
 * Attacks random path tiles within range instead of enemies. CanAttack rebuilds the cached tile
 * list whenever range has changed and refuses to attack while that list is empty, so Attack
 * depends on CanAttack having run first.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PathTargetingTower : Tower
{
    private List<Vector2> possible_tiles;

    protected abstract void AttackPosition(Vector2 position);

    public override IReadOnlyList<Enemy> GetEnemiesInRange()
    {
        return Utilities.GetEnemiesWithinRange(transform.position, range);
    }

    protected sealed override void Attack()
    {
        AttackPosition(possible_tiles.GetRandom());
    }

    protected override bool CanAttack()
    {
        // last_range starts at negative infinity, so the first check always builds the list.
        if (last_range != this.range)
            UpdatePossiblePositions();
        if (possible_tiles.Count < 1)
            return false;
        return base.CanAttack();
    }

    private void UpdatePossiblePositions()
    {
        IMapInfo map = FightManager.instance.map;
        possible_tiles = new List<Vector2>();
        // The scan covers a square of whole-number offsets: with range 2.5 that is -3 to 3 on each
        // axis, and offsets longer than 2.5 are then dropped.
        int range_int = Mathf.CeilToInt(this.range);
        for (int x = -range_int; x <= range_int; x++)
        {
            for (int y = -range_int; y <= range_int; y++)
            {
                Vector2 position = new Vector2(x, y);
                if (position.magnitude > this.range) continue;
                position += (Vector2)transform.position;
                if (!map.IsOnMap(position)) continue;
                Map.Tile tile = map.GetTile(position);
                // Goal tiles count as path but are never chosen as mine targets.
                if (tile.is_path && tile.type != Map.Tile.Type.Goal)
                {
                    possible_tiles.Add(position);
                }
            }
        }
        last_range = range;
    }

    private float last_range = float.NegativeInfinity;
}

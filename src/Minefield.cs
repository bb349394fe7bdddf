/*
 * Throws throw_count mines from the casting unit's tower onto random walkable path tiles. Each
 * throw runs as its own coroutine on the GameManager, because a ScriptableObject cannot run
 * coroutines. A mine moves toward its target at throw_speed per fixed step and is armed on
 * arrival. When triggered, it deals the unit's strength as normal damage to the enemy if that
 * enemy is still active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/Minefield")]
public class Minefield : AbilityEffect
{
    [SerializeField]
    private float throw_speed = 7f;
    [SerializeField]
    private int throw_count;
    [SerializeField]
    private Mine mine;

    public override void DoEffect(AbilityInstance info)
    {
        List<Vector2> valid_tiles = new List<Vector2>();

        foreach (Map.Tile tile in Singleton<FightManager>.instance.map.GetTilesOfType(Map.Tile.Type.Path))
        {
            if (!tile.can_path) continue;
            // Tile positions are corners, so half a unit is added to aim at the tile center.
            valid_tiles.Add((Vector2)tile.position + Vector2.one * 0.5f);
        }

        for (int i = 0; i < throw_count; i++)
        {
            // The same tile can be picked more than once.
            Vector2 position = valid_tiles.GetRandom();
            Singleton<GameManager>.instance.StartCoroutine(ThrowMine(position, info));
        }
    }

    private IEnumerator ThrowMine(Vector2 target, AbilityInstance info)
    {
        // Jitters the target: Vector2.one rotated randomly has length about 1.41, so scaled by up
        // to 0.25 the offset reaches about 0.35 units.
        target += (Vector2)((Quaternion.Euler(0, 0, Random.Range(0f, 360f)) * Vector2.one) * Random.Range(0f, 0.25f));
        Mine mine = Instantiate(this.mine, Singleton<FightManager>.instance.GetTowerIfSpawned(info.unit).transform.position, Quaternion.identity);
        mine.SetUnit(info.unit);
        yield return new WaitForFixedUpdate();
        while (Vector2.Distance(mine.transform.position, target) > 0.01f)
        {
            Vector2 direction = target - (Vector2)mine.transform.position;
            direction = direction.normalized * throw_speed * Time.fixedDeltaTime;
            // Snaps to the target when a step would overshoot. For example, speed 7 with a 0.02 s
            // fixed step moves 0.14 per step, so any remaining distance under that is closed at
            // once.
            if (direction.magnitude > Vector2.Distance(mine.transform.position, target))
            {
                mine.transform.position = target;
                break;
            }
            mine.transform.position += (Vector3)direction;
            yield return new WaitForFixedUpdate();
        }
        mine.Arm(e => MineExplode(e, info), info.unit);
    }

    private void MineExplode(Enemy enemy, AbilityInstance info)
    {
        if (!enemy.is_active) return;
        Damage dmg = new Damage(info, enemy, info.unit.strength, Damage.Type.Normal, info.unit.RollCrit());
        dmg.DealDamage();
    }
}

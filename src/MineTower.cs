/*
 * Throws one or more mines at a random path tile in range. Each mine flies there one physics step
 * at a time, then arms, and the enemy that sets it off takes the tower's strength with its own
 * crit roll.
 */
using System.Collections.Generic;
using UnityEngine;

public class MineTower : PathTargetingTower
{
    [SerializeField] private Mine mine;
    [SerializeField] private int base_mine_count = 1;
    [SerializeField] private int mine_count_per_rank = 0;
    [SerializeField] private float throw_speed = 7f;

    public override Type type => Tower.Type.Mine;

    protected override void AttackPosition(Vector2 position)
    {
        // Mine count grows with rank, and rank 0 already adds one step of per-rank mines, for
        // example base_mine_count 1, mine_count_per_rank 2 and rank 1 throw 1 + 2 * 2 = 5 mines.
        for (int i = 0; i < base_mine_count + mine_count_per_rank * (unit.rank + 1); i++)
        {
            StartCoroutine(ThrowMine(position));
        }
    }

    private System.Collections.IEnumerator ThrowMine(Vector2 target)
    {
        // Each landing point is moved by a small random amount in a random direction, so the mines
        // from one attack spread out around the chosen tile.
        target += (Vector2)(Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)) * Vector3.one * Random.Range(0f, 0.25f));
        Mine mine = Instantiate(this.mine, this.transform.position, Quaternion.identity);
        mine.SetUnit(unit);
        yield return new WaitForFixedUpdate();
        while (Vector2.Distance(mine.transform.position, target) > 0.01f)
        {
            Vector2 direction = target - (Vector2)mine.transform.position;
            direction = direction.normalized * throw_speed * Time.fixedDeltaTime;
            // If the next step would overshoot, the mine snaps to the landing point and the loop
            // ends, so it finishes exactly on target.
            if (direction.magnitude > Vector2.Distance(mine.transform.position, target))
            {
                mine.transform.position = target;
                break;
            }
            mine.transform.position += (Vector3)direction;
            yield return new WaitForFixedUpdate();
        }
        // Arm is called only once the mine has reached its landing point.
        mine.Arm(MineExplode, unit);
    }

    private void MineExplode(Enemy enemy)
    {
        if (!enemy.is_active) return;
        Damage damage = new Damage(
            source: this,
            target: enemy,
            base_damage: strength,
            damage_type: Damage.Type.Normal,
            is_crit: RollCrit()
        );
        damage.DealDamage();
        TriggerOnHit(enemy, this, damage);
    }
}

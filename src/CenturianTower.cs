/*
 * A ProjectileTower that fires once, plus once per adjacent tower, on each attack. Towers closer
 * than 1.1 count as adjacent. The count is rebuilt from existing towers on activation and grows as
 * new towers are placed.
 */
using UnityEngine;

public class CenturianTower : ProjectileTower
{
    private int adjacent_count;

    protected override void Attack()
	{
        // Starting at -1 gives adjacent_count + 1 shots, e.g. 2 neighbours fire 3 projectiles.
        for (int i = -1; i < adjacent_count; i++) {
            base.Attack();
		}
	}

    protected override void OnSetActive(bool active)
    {
        if (active)
        {
            adjacent_count = 0;
            foreach (Tower tower in Singleton<FightManager>.instance.towers)
            {
                if (tower == this) continue;
                CheckTower(tower);
            }
            Singleton<FightManager>.instance.onTowerPlaced += CheckTower;
        }
        else if (Singleton<FightManager>.has_instance) Singleton<FightManager>.instance.onTowerPlaced -= CheckTower;
    }

    private void CheckTower(Tower tower)
    {
        if (tower != this && Vector2.Distance(tower.position, this.transform.position) < 1.1f) 
        {
            adjacent_count++;
        }
    }
}

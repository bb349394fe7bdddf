/*
 * Never attacks. While active, it applies nearby_unit_buff to the unit of each tower within range,
 * including towers placed later. On deactivation it removes every buff it applied, using the
 * stored ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnchanterTower : Tower
{
    [SerializeField]
    private UnitBuffController nearby_unit_buff;

    [SerializeField]
    private bool can_buff_self = false;

    /// <summary>
    /// Ids returned by Apply, recreated on each activation and used for removal on deactivation.
    /// </summary>
    private List<int> applied_buffs;

    public override Type type => Type.Enchanter;

    public override IReadOnlyList<Enemy> GetEnemiesInRange()
    {
        return Utilities.GetEnemiesWithinRange(transform.position, range);
    }

    protected override void Attack() { }

    protected override bool CanAttack()
    {
        return false;
    }

    protected override void OnSetActive(bool active)
    {
        if (active)
        {
            applied_buffs = new List<int>();
            foreach (Tower tower in Singleton<FightManager>.instance.towers)
            {
               TryApplyBuff(tower);
            }
            Singleton<FightManager>.instance.onTowerPlaced += TryApplyBuff;
        }
        else
        {
            Singleton<FightManager>.instance.onTowerPlaced -= TryApplyBuff;
            // Walks the ids backwards from the last applied.
            for (int i = applied_buffs.Count-1; i >=0; i--)
            {
                nearby_unit_buff.Remove(applied_buffs[i]);
            }
        }
    }

    private void TryApplyBuff(Tower t)
    {
        if (t == this && !can_buff_self)
            return;
        // Distance is checked once, when the tower is activated or placed. With can_buff_self set,
        // this tower qualifies at distance 0.
        if (Vector2.Distance(t.position, transform.position) <= range)
        {
            applied_buffs.Add(nearby_unit_buff.Apply(t.unit, this));
        }
    }
}

/*
 * Adds crit chance and crit damage to a tower for each wall next to its board position. Apply
 * attaches two modifiers that start at zero, counts walls already placed and then listens for new
 * walls. Each adjacent wall raises the count and resets both modifiers to the per-wall asset
 * values times the count.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "WallCritLOL")]
public class CritPerAdjacentWall : UnitBuffEffect
{
    [SerializeField]
    Modifier chance_per_wall;
    [SerializeField]
    Modifier damage_per_wall;
    public override Instance GetInstance()
    {
        return new CritPerAdjacentWallInstance(this);
    }

    public class CritPerAdjacentWallInstance : Instance<CritPerAdjacentWall>
    {
        Modifier chance_per_wall;
        Modifier damage_per_wall;
        int wall_count;
        /// <summary>
        /// The tower position captured at Apply; every wall is measured against it.
        /// </summary>
        Vector2 home;
        public CritPerAdjacentWallInstance(CritPerAdjacentWall effect) : base(effect)
        {
            chance_per_wall = new Modifier(0, 0);
            damage_per_wall = new Modifier(0, 0);
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.crit_chance.ApplyModifier(chance_per_wall);
            affected.crit_damage.ApplyModifier(damage_per_wall);

            Tower tower = Singleton<FightManager>.instance.GetTowerIfSpawned(affected);

            home = tower.position;
            foreach(var wall in Singleton<FightManager>.instance.wall_positions)
            {
                CheckWall(wall);
            }

            Singleton<FightManager>.instance.onWallPlaced += CheckWall;

        }
        void CheckWall(Vector2 position)
        {
            // A wall exactly 1 unit away counts as adjacent, while one about 1.41 units away does
            // not.
            if(Vector2.Distance(home, position) < 1.1f)
            {
                wall_count++;
                UpdateModifiers();
            }
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.crit_chance.RemoveModifier(chance_per_wall);
            affected.crit_damage.RemoveModifier(damage_per_wall);
            // At teardown the FightManager may already be gone.
            if (Singleton<FightManager>.has_instance) Singleton<FightManager>.instance.onWallPlaced -= CheckWall;
        }

        void UpdateModifiers()
        {
            // The per-wall values are multiplied by the running count, so two adjacent walls give
            // twice the asset values.
            chance_per_wall.Set(template.chance_per_wall * wall_count);
            damage_per_wall.Set(template.damage_per_wall * wall_count);
        }
    }
}

/*
 * Holds a run's unit roster grouped by tier, plus a list of upgrade levels that each weight tiers
 * 1–5. GameManager fills it with SetUnits and ResetLevel at game start and raises it with
 * AddLevel. GetRandom then draws a tier by the current level's weights and picks a random unit of
 * that tier. The level and roster are kept on the asset instance rather than on a scene object.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Shop")]
public class Shop : ScriptableObject
{
    [SerializeField] List<TierDistribution> levels;

    Dictionary<int,List<Unit>> units_by_tier;

    [System.Serializable]
    class TierDistribution : ISerializationCallbackReceiver, IShopWeight
    {
        /// <summary>
        /// tiers and max are rebuilt from the serialized weights in OnAfterDeserialize.
        /// </summary>
        float[] tiers;

        [SerializeField] float t1,t2,t3,t4,t5;

        public float max { get; private set; }

        public float tier_1 { get => t1; }
        public float tier_2 { get => t2; }
        public float tier_3 { get => t3; }
        public float tier_4 { get => t4; }
        public float tier_5 { get => t5; }

        public float GetWeight(int index)
        {
            // The index is 0-based, one below the tier number, and any index outside 0–4 weighs 0.
            if (index < 0)
                return 0;
            if (index > 4)
                return 0;
            return tiers[index];
        }

        public int GetRandom()
        {
            // Weights form consecutive bands. With weights 5, 3, 2, 0, 0 (max 10), a roll of 6
            // passes tier 1, leaves 1 and lands in tier 2. The tier returned is 1-based.
            float random = Random.Range(0, max);
            if (tier_1 > random)
                return 1;
            random -= tier_1;
            if (tier_2 > random)
                return 2;
            random -= tier_2;
            if (tier_3 > random)
                return 3;
            random -= tier_3;
            if (tier_4 > random)
                return 4;
            return 5;
        }

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            max = tier_1 + tier_2 + tier_3 + tier_4 + tier_5;
            tiers = new float[] { tier_1, tier_2, tier_3, tier_4, tier_5 };
        }
    }

    public IShopWeight current_distribution {
        get
        {
            return levels[current_level];
        }
    }
    public IShopWeight next_distribution
    {
        get
        {
            // At the top level, the next distribution is the current one.
            return is_max ? levels[current_level] : levels[current_level+1];
        }
    }

    public int current_level { get; private set; }
    public bool is_max { get { return current_level == (levels.Count-1); } }

    public IReadOnlyList<Unit> GetUnitList()
    {
        List<Unit> ret = new List<Unit>();
        foreach (List<Unit> units in units_by_tier.Values)
        {
            ret.AddRange(units);
        }
        return ret;
    }
    public IReadOnlyList<Unit> GetCurrentUnitList()
    {
        List<Unit> ret = new List<Unit>();
        foreach (KeyValuePair<int, List<Unit>> kvp in units_by_tier)
        {
            // Keys are 1-based tiers, hence the -1 to match GetWeight. Tiers with zero weight at
            // this level are left out.
            if(current_distribution.GetWeight(kvp.Key-1)>0)
                ret.AddRange(kvp.Value);
        }
        return ret;
    }
    public void SetUnits(List<Unit> units)
    {
        // Replaces any earlier roster with units grouped by their tier.
        units_by_tier = new Dictionary<int, List<Unit>>();
        foreach(Unit unit in units)
        {
            if (!units_by_tier.ContainsKey(unit.tier))
            {
                units_by_tier.Add(unit.tier, new List<Unit>());
            }
            units_by_tier[unit.tier].Add(unit);
        }
    }
    public void ResetLevel()
    {
        current_level = 0;
    }
    public void AddLevel()
    {
        current_level += 1;
        // Clamped so that extra upgrades stay at the last level.
        if (current_level >= levels.Count)
            current_level = levels.Count - 1;
    }

    public Unit GetRandom()
    {
        // Each tier that has positive weight needs at least one unit, since the dictionary lookup
        // throws for a missing key.
        return Utilities.GetRandom(units_by_tier[levels[current_level].GetRandom()]);
    }
}

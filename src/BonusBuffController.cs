/*
 * Applies a list of unit buff effects to a unit and later removes them, keeping a record of the
 * instances it created for each unit. Apply makes a fresh instance of every effect, records it
 * under the unit and applies it. Remove undoes every recorded instance and empties that list.
 * OnEnable resets the records to empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Controllers/BonusBuffController")]
public class BonusBuffController : ScriptableObject
{
    [SerializeField]
    private List<UnitBuffEffect> effects;

    /// <summary>
    /// Instances made for each unit. Applying to the same unit twice adds a second set, and Remove
    /// then undoes both.
    /// </summary>
    private Dictionary<Unit, List<UnitBuffEffect.Instance>> unit_to_buffs;

    private void OnEnable()
    {
        unit_to_buffs = new Dictionary<Unit, List<UnitBuffEffect.Instance>>();
    }

    public void Apply(Unit affected)
    {
        if (!unit_to_buffs.ContainsKey(affected))
        {
            unit_to_buffs.Add(affected, new List<UnitBuffEffect.Instance>());
        }

        foreach (var e in effects)
        {
            var instance = e.GetInstance();
            unit_to_buffs[affected].Add(instance);

            instance.Apply(affected, affected, new BonusBuffInfo());
        }
    }

    public void Remove(Unit affected)
    {
        if (!unit_to_buffs.ContainsKey(affected))
            return;

        foreach (var e in unit_to_buffs[affected])
        {
            e.Remove(affected, affected, new BonusBuffInfo());
        }

        // The key stays in the dictionary with an empty list, so a later Apply reuses it.
        unit_to_buffs[affected].Clear();
    }

    /// <summary>
    /// Info handed to every instance: untimed, one stack, with a null unit and source.
    /// </summary>
    public class BonusBuffInfo : IUnitBuffInfo
    {
        public bool is_timed => false;
        public float duration => 0f;
        public float time_remaining => 0f;
        public int stack_count => 1;
        public Unit affected => null;
        public IUnitBuffSource source => null;
    }
}

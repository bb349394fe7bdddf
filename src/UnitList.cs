/*
 * Singleton registry of units with a lookup by name that is built in OnEnable. The static
 * accessors go through the shared instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitList : Singleton<UnitList>
{
    [SerializeField] List<Unit> _units;

    Dictionary<string, Unit> units_by_name;


    private void OnEnable()
    {
        // Only the first enabled instance becomes the shared one, but each instance builds its own
        // map.
        if (Singleton<UnitList>.instance == null)
        {
            Singleton<UnitList>.instance = this;
        }
        units_by_name = new Dictionary<string, Unit>();
        foreach (Unit unit in _units)
        {
            // Dictionary.Add throws on a repeated key, so unit names must be unique.
            units_by_name.Add(unit.name, unit);
        }
    }

    public static Unit GetUnit(string name)
    {
        // Any exception, including an unknown name, makes this return null.
        try
        {
            return instance.units_by_name[name];
        }
        catch
        {
            return null;
        }
    }

    public static IReadOnlyList<Unit> units => instance._units;

}

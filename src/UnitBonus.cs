using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Item/UnitBonus")]
public class UnitBonus : ScriptableObject {
    /// <summary>
    /// Flags naming which units the bonuses below apply to.
    /// </summary>
    [SerializeField]
    private UnitFlag[] _include_flags;
    public IReadOnlyList<UnitFlag> include_flags => _include_flags;

    [SerializeField]
    protected UnitStatBonus[] _unit_stat_bonus;
    /// <summary>
    /// Exposes the stat bonus array under the name special_bonus.
    /// </summary>
    public IReadOnlyList<UnitStatBonus> special_bonus => _unit_stat_bonus;

    [SerializeField]
    protected BehaviorBonus[] _behavior_bonus;
    public IReadOnlyList<BehaviorBonus> behavior_bonus => _behavior_bonus;
}

/*
 * An item asset holding display data, unit and game bonuses and an optional per-unit buff.
 * ApplyTarget applies the buff to one unit and keeps the id it returns, and ClearTarget removes
 * the buff by that id. Only one target is held at a time.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Item")]
public class Item : ScriptableObject {
    [SerializeField]
    private UnitBuffController _target_unit_buff;

    [SerializeField]
    private UnitBonus _unit_bonus;

    [SerializeField]
    private GameBonus _game_bonus;

    [SerializeField]
    private string _name;
    public string name => _name;

    [SerializeField]
    private string _description;
    public string description => _description;

    [SerializeField]
    private Sprite _icon;
    public Sprite icon => _icon;

    public UnitBonus unit_bonus => _unit_bonus;
    public GameBonus game_bonus => _game_bonus;

    /// <summary>
    /// Tells callers whether this item carries a per-unit buff.
    /// </summary>
    public bool has_target => this._target_unit_buff != null;

    private Unit target;
    private int id;

    public void ApplyTarget(Unit unit) {
        // Unity's object test treats a destroyed unit as null, so a destroyed target counts as no
        // target.
        if (target) return;
        this.id = _target_unit_buff.Apply(unit, unit);
        this.target = unit;
    }

    public void ClearTarget() {
        if (!target) return;
        this._target_unit_buff.Remove(id);
        this.target = null;
        this.id = -1;
    }
}

/*
 * The Alignments asset maps each alignment type to its data by pairing two serialized lists index
 * by index when it is enabled. After deserialization, each Alignment rebuilds rank-keyed
 * dictionaries of unit and game bonuses. It also records the highest rank among them as
 * last_bonus, which the display uses as its maximum. IsBonus and the Get methods read those
 * dictionaries, so they rely on OnAfterDeserialize having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu]
public class Alignments : ScriptableObject
{
    [SerializeField]
    private List<Alignment.Type> possible_alignments;
    [SerializeField]
    private List<Alignment> alignments;
    /// <summary>
    /// Built in OnEnable. GetAlignment uses the indexer, so it throws KeyNotFoundException for any
    /// type not listed.
    /// </summary>
    private Dictionary<Alignment.Type, Alignment> alignment_dict;

    public Alignment GetAlignment(Alignment.Type type)
    {
        return alignment_dict[type];
    }

    private void OnEnable()
    {
        alignment_dict = new Dictionary<Alignment.Type, Alignment>();

        // possible_alignments[i] pairs with alignments[i], so the lists must be in matching order
        // and alignments must be at least as long. A repeated type makes Add throw.
        for (int i = 0; i < possible_alignments.Count; i++)
        {
            alignment_dict.Add(possible_alignments[i], alignments[i]);
        }
    }

}

/// <summary>
/// Holds the data for one alignment, which activates its bonuses when the requirements are met
/// </summary>
[Serializable]
public class Alignment : ISerializationCallbackReceiver
{
    public enum Type
    {
        Bomber,
        Ranger,
        Mage,
        Wither,
        Cleric,
        Berserker,
        Merchant,
        Highlander,
        Assassin,
        Alchemist,
        Conduit,
        Mason,
        Saboteur,
        Sadist,
        Sorcerer,
        Enchanter,
        Tactician,
        Outsider,
    }


    // Main parameters, unique for each alignment
    [SerializeField]
    private Type _type = 0;
    [SerializeField]
    private string _name;
    [SerializeField]
    private Color _color;
    [SerializeField]
    private Sprite _icon;
    
    [SerializeField, FormerlySerializedAs("_bonuses")]
    private List<UnitBonus> _unit_bonuses;
    /// <summary>
    /// Rank-to-bonus lookups rebuilt from the serialized lists after deserialization; they are not
    /// serialized themselves.
    /// </summary>
    private Dictionary<int, UnitBonus> unit_bonuses;

    [SerializeField]
    private List<GameBonus> _game_bonuses;
    /// <summary>
    /// Same as unit_bonuses, but for game-wide bonuses.
    /// </summary>
    private Dictionary<int, GameBonus> game_bonuses;

    [SerializeField]
    private string _description;


    // Properties
    public Alignment.Type type { get => _type; }
    public string name { get => _name; }
    public Sprite icon { get => _icon; }
    public Color color { get => _color; }
    /// <summary>
    /// Highest rank among unit and game bonuses; stays 0 when there are none.
    /// </summary>
    public int last_bonus { get; private set; } = 0;
    public string description { get => _description; }


    /// <summary>
    /// True when the rank has a unit bonus, a game bonus, or both.
    /// </summary>
    public bool IsBonus(int rank)
    {
        return unit_bonuses.ContainsKey(rank) || game_bonuses.ContainsKey(rank);
    }

    /// <summary>
    /// Return the bonus corresponding to the current rank. If the number of copies doesn't have any matching bonus, return nothing
    /// </summary>
    public UnitBonus GetUnitBonus(int rank)
    {
        if (!unit_bonuses.ContainsKey(rank)) return null;
        return unit_bonuses[rank];
    }

    /// <summary>
    /// Returns null when no game bonus exists for the rank, as GetUnitBonus does.
    /// </summary>
    public GameBonus GetGameBonus(int rank)
    {
        if (!game_bonuses.ContainsKey(rank)) return null;
        return game_bonuses[rank];
    }

    public void OnBeforeSerialize(){}

    /// <summary>
    /// Only the first bonus listed for a rank is kept; later duplicates are ignored. For example,
    /// unit ranks 2 and 4 plus game rank 6 give a last_bonus of 6.
    /// </summary>
    public void OnAfterDeserialize()
    {
        unit_bonuses = new Dictionary<int, UnitBonus>();
        foreach (UnitBonus unit_bonus in _unit_bonuses)
        {
            if (!unit_bonuses.ContainsKey(unit_bonus.rank))
            {
                unit_bonuses.Add(unit_bonus.rank, unit_bonus);
                if (unit_bonus.rank > last_bonus)
                {
                    last_bonus = unit_bonus.rank;
                }
            }
        }

        game_bonuses = new Dictionary<int, GameBonus>();
        foreach (GameBonus game_bonus in _game_bonuses)
        {
            if (!game_bonuses.ContainsKey(game_bonus.rank))
            {
                game_bonuses.Add(game_bonus.rank, game_bonus);
                if (game_bonus.rank > last_bonus)
                {
                    last_bonus = game_bonus.rank;
                }
            }
        }
    }
}

/// <summary>
/// Serialized pairing of a rank with a unit condition and the buff it grants, exposed through
/// read-only properties.
/// </summary>
[Serializable]
public class UnitBonus
{
    [SerializeField]
    private int _rank;
    public int rank { get => _rank; }
    [SerializeField]
    private UnitCondition _condition;
    public UnitCondition condition { get => _condition; }
    [SerializeField]
    private BonusBuffController _buff;
    public BonusBuffController buff { get => _buff; }
}

/// <summary>
/// Serialized pairing of a rank with a game-wide effect.
/// </summary>
[Serializable]
public class GameBonus
{
    [SerializeField]
    private int _rank;
    public int rank { get => _rank; }
    [SerializeField]
    private GameBonusEffect _buff;
    public GameBonusEffect buff { get => _buff; }
}

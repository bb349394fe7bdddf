/*
 * Models a unit as a ScriptableObject asset that carries its rank-scaled stats, alignments,
 * ability, bonds, status counters and kill and damage tallies, and spawns towers that act for it.
 * OnEnable builds the runtime state that the other members rely on: description, ability link,
 * bond list, trackers, alignment owner and passive buff. XP flows through IncrementUnit into
 * GetRank and then into Stats.UpdateStats, which recomputes each RankStat from a quadratic in
 * rank. Towers from GetTower report kills and damage back to the unit, which re-raises them as
 * events and adds them to a lifetime tracker and a last-fight tracker. UnitAbility runs its
 * cooldown and auto-cast coroutines on FightManager, and rechecks availability whenever a cooldown
 * ends, silence lifts or a target appears.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Unit", menuName = "Unit")]
public class Unit : ScriptableObject, IUnitBuffSource
{
    public delegate void OnAbilityUse(Unit user);
    public delegate void OnKill(Enemy killed, Unit killed_by);
    public event Action<Unit> onXPChanged;
    public event Action<Tower> onTowerSpawned;
    public event Action<Unit, Unit> onBondFormed;
    public event Action<Unit, Unit> onBondCleared;
    public event Action<Unit> onCleared;
    public event OnKill onKill;

    public event Action<Unit, Alignment.Type> onAlignmentAdded;
    public event Action<Unit, Alignment.Type> onAlignmentRemoved;
    public event Action<Damage> onDamageDealt;
    public event Action<Unit> on_silenced;
    public event Action<Unit> on_silence_removed;
    public event Action<Unit> on_stunned;
    public event Action<Unit> on_stun_removed;
    /// <summary>
    /// These are counters rather than flags, so overlapping silences and stuns stack and the unit
    /// stays affected until all are removed; is_silenced and is_stunned test for a count above
    /// zero.
    /// </summary>
    int silences;
    int stuns;

    private UnitDescription unit_description;

    /// <summary>
    /// _tracker accumulates kills and damage over the asset's lifetime, while _last_fight_tracker
    /// is zeroed by ResetLastEncounterTracker; OnEnable creates both.
    /// </summary>
    private StatTracker _tracker;
    private StatTracker _last_fight_tracker;

    #region Unit
    [SerializeField] private string _name;
    [SerializeField] private string _attack_name;
    [SerializeField] private string _ability_name;
    [SerializeField] private int _tier;
    [SerializeField] private AlignmentGroup _alignment_group;
    [SerializeField] private string _description;
    #endregion
    #region Stats
    [SerializeField] Stats stats;
    [SerializeField] Tower _tower;
    [SerializeField] Color _color;
    [SerializeField] UnitAbility _ability;
    [SerializeField] DamageModifier _damage_modifier;
    [SerializeField] UnitBuffController passive_buff;
    #endregion

    #region XP
    public int rank { get; private set; }
    public int xp { get; private set; }
    /// <summary>
    /// This is the gap between this rank's threshold and the next as computed by GetRank: rank 2
    /// starts at 3 xp and rank 3 at 7, a gap of 4.
    /// </summary>
    public int xp_to_next_rank { get { return 2 * rank; } }
    #endregion

    #region Bonds
    List<Unit> bonded;
    #endregion

    #region Properties
    public string name { get => _name; }
    public string attack_name { get => _attack_name; }
    public string ability_name { get => _ability_name; }
    public int tier { get => _tier; }
    /// <summary>
    /// Cost equals tier, so a tier 3 unit costs 3.
    /// </summary>
    public int cost { get => _tier; }

    public IStatTracker tracker { get => _tracker; }
    public IStatTracker last_fight_tracker { get => _last_fight_tracker; }
    public Stat strength { get => stats.strength; }
    public Stat attack_speed { get => stats.attack_speed; }
    public Stat range { get => stats.range; }
    public Stat crit_chance { get => stats.crit_chance; }
    public Stat crit_damage { get => stats.crit_damage; }
    public Stat buff_duration { get => stats.buff_duration; }
    public Stat area_of_effect { get => stats.area_of_effect; }
    public Stat cooldown_reduction { get => stats.cooldown_reduction; }
    public Stat trap_duration { get => stats.trap_duration; }
    public Stat trap_rearm_chance { get => stats.trap_rearm_chance; }
    public Stat armor_pen { get => stats.armor_pen; }
    public Stat percent_armor_pen { get => stats.percent_armor_pen; }
    public Tower tower_prefab { get => _tower; }
    public AlignmentGroup alignments { get => _alignment_group; }
    public Color color { get => _color; }
    /// <summary>
    /// Returns an empty string until OnEnable has built unit_description.
    /// </summary>
    public string description { get => unit_description?.GetDescription() ?? ""; } 
    public DamageModifier damage_modifier { get => _damage_modifier; }
    public IAbility ability { get => _ability; }
    /// <summary>
    /// Exposes the live list, so callers see bonds that are added or cleared later.
    /// </summary>
    public IReadOnlyList<Unit> bonds { get => bonded; }
    public bool is_silenced { get { return silences > 0; } }
    public bool is_stunned { get { return stuns > 0; } }
    #endregion

    #region Interface
    /// <summary>
    /// Returns the unit itself, for code that reaches a unit through the IUnitBuffSource interface.
    /// </summary>
    public Unit unit { get => this; }
    #endregion

    /// <summary>
    /// Adds xp to the unit. If the unit passes a rank boundary this method updates 
    /// stats according to that boundary.
    /// </summary>
    /// <param name="xp_count">The amount of xp to add.</param>
    public void IncrementUnit(int xp_count=1)
    {
        // Stats are recomputed on every call, even when the rank does not change; a negative count
        // can lower xp, and any total of zero or less maps to rank 0.
        xp += xp_count;
        rank = GetRank(xp);
        stats.UpdateStats(rank);
        onXPChanged?.Invoke(this);
    }

    /// <summary>
    /// Returns the amount of XP needed to get to a specified rank.
    /// </summary>
    /// <param name="rank">The rank to find the amount of XP for.</param>
    /// <returns>The amount of XP needed to reach the provided rank.</returns>
    public int GetRankXP(int rank)
    {
        // Sums the gaps 2×(r−1) from the target rank down to 2, then adds the single xp that
        // reaches rank 1. For rank 3 that is 4 + 2 + 1 = 7, the same threshold GetRank uses. Rank
        // 1 and anything below it return 1.
        int xp = 0;
        while (rank > 1)
        {
            xp += (rank - 1) * 2;
            rank--;
        }
        xp++;
        return xp;
    }

    /// <summary>
    /// Sets the units' xp to 0 and rank to 0.
    /// </summary>
    public void ClearUnit()
    {
        // Raised before the reset so listeners still read the old xp and rank.
        onCleared?.Invoke(this);
        xp = 0;
        rank = 0;
        // Rank 0 gives each RankStat the same value as rank 1, because CalculateRank floors rank −
        // 1 at zero.
        stats.UpdateStats(rank);
    }

    public Tower GetTower(Vector2 position)
    {
        // Each call spawns a new tower from the prefab. This method does not raise onTowerSpawned;
        // callers fire that through TriggerOnTowerSpawned.
        Tower tower = Instantiate(tower_prefab, position, Quaternion.identity);
        tower.SetUnit(this);
        tower.damage_modifier.AddParent(damage_modifier);

        // These subscriptions route the tower's kills and damage back into this unit's events and
        // trackers.
        tower.onKill += OnTowerKill;
        tower.onDamageDealt += NoteTowerDamage;

        return tower;
    }

    public void TriggerOnTowerSpawned(Tower tower)
    {
        onTowerSpawned?.Invoke(tower);
    }

    /// <summary>
    /// Roll to determine if an attack is a critical strike.
    /// Based on crit_chance.
    /// </summary>
    /// <returns>True given a crit, false otherwise.</returns>
    public bool RollCrit()
    {
        // The Stat is read as a float probability, so with crit_chance 0.25 a uniform roll between
        // 0 and 1 crits about a quarter of the time.
        return UnityEngine.Random.Range(0f, 1f) <= (float)crit_chance;
    }

    /// <summary>
    /// Forms a bond with another unit.
    /// </summary>
    /// <param name="other">The unit to bond with.</param>
    public void FormBond(Unit other)
    {
        // Only this side of the bond is recorded, and there is no duplicate check; a reciprocal
        // bond needs a separate FormBond call on the other unit.
        bonded.Add(other);
        onBondFormed?.Invoke(this, other);
    }

    /// <summary>
    /// Clears the bond with another unit.
    /// </summary>
    /// <param name="other">The unit to clear the bond with.</param>
    public void ClearBond(Unit other) 
    {
        // A unit that is not bonded is ignored without raising onBondCleared, and only the first
        // matching entry is removed.
        if (bonded.Contains(other))
        {
            bonded.Remove(other);
            onBondCleared?.Invoke(this, other);
        }
    }

    /// <summary>
    /// Clears all bonds. Also calls ClearBond for each bonded unit to clear reciprocal
    /// bonds.
    /// </summary>
    public void ClearBonds()
    {
        // Each partner is told to drop its bond back to this unit. That edits the partner's list,
        // not the one being enumerated, and this list is emptied only after the loop.
        foreach (Unit unit in bonded) 
        {
            onBondCleared?.Invoke(this, unit);
            unit.ClearBond(this);
        }

        bonded.Clear();
    }

    public void AddSilence(int count = 1)
    {
        // Non-positive counts are ignored, and on_silenced is raised on every positive add, even
        // when the unit was already silenced.
        if (count > 0)
        {
            silences += count;
            on_silenced?.Invoke(this);
        }
    }

    public void RemoveSilence(int count = 1)
    {
        if (count < 1)
        {
            return;
        }
        // Removing at least as many as are held floors the count at zero and raises
        // on_silence_removed, which UnitAbility listens to for auto-casting. With 3 silences,
        // removing 1 leaves 2 with no event, and removing 2 more clears them and fires the event.
        if (silences <= count)
        {
            silences = 0;
            on_silence_removed?.Invoke(this);
        }
        else
        {
            silences -= count;
        }
    }

    /// <summary>
    /// Works the same way as AddSilence, but for stuns.
    /// </summary>
    public void AddStun(int count = 1)
    {
        if (count > 0)
        {
            stuns += count;
            on_stunned?.Invoke(this);
        }
    }

    public void RemoveStun(int count = 1)
    {
        if (count < 1) { 
            return; 
        }
        // Follows the same rule as RemoveSilence: a removal that reaches zero clears the count and
        // fires on_stun_removed, and any smaller removal just decrements.
        if (stuns <= count) {
            stuns = 0;
            on_stun_removed?.Invoke(this);
        }
        else
        {
            stuns -= count;
        }
    }

    /// <summary>
    /// The kill event credits the tower's unit, while the counts go to this unit's trackers.
    /// </summary>
    void OnTowerKill(Enemy e, Tower t)
    {
        onKill?.Invoke(e, t.unit);
        _tracker.kills.value += 1;
        _last_fight_tracker.kills.value += 1;
    }

    /// <summary>
    /// Handles kills made by the ability rather than a tower, and credits this unit directly.
    /// </summary>
    public void GiveAbilityKillCredit(Enemy e)
    {
        onKill?.Invoke(e, this);
        _tracker.kills.value += 1;
        _last_fight_tracker.kills.value += 1;
    }

    /// <summary>
    /// Tower damage and ability damage take the same path: the event fires first, then the raw
    /// damage amount is added to both trackers.
    /// </summary>
    public void NoteTowerDamage(Damage damage)
    {
        onDamageDealt?.Invoke(damage);
        _tracker.damage.value += damage.damage;
        _last_fight_tracker.damage.value += damage.damage;
    }

    public void NoteAbilityDamage(Damage damage)
    {
        onDamageDealt?.Invoke(damage);
        _tracker.damage.value += damage.damage;
        _last_fight_tracker.damage.value += damage.damage;
    }

    public void ResetLastEncounterTracker()
    {
        _last_fight_tracker.Reset();
    }

    /// <summary>
    /// Rank 1 costs 1 xp, and reaching rank r+1 costs 2r more. For xp 7: subtract 1 (rank 1, 6
    /// left), subtract 2 (rank 2, 4 left), subtract 4 (rank 3, 0 left); 0 is below 6, so the result
    /// is rank 3.
    /// </summary>
    private int GetRank(int xp)
    {
        int rank = 0;
        if (xp <= 0)
        {
            return rank;
        }

        xp -= 1;
        rank += 1;
        if (xp == 1)
        {
            return rank;
        }
        while (xp >= 2 * rank)
        {
            xp -= 2 * rank;
            rank += 1;
        }
        return rank;
    }

    /// <summary>
    /// Runs when the asset is loaded or enabled and rebuilds all runtime state, so bonds, trackers
    /// and the description start fresh; the other members assume it has run.
    /// </summary>
    private void OnEnable()
    {
        unit_description = new UnitDescription(this, _description);
        // The ability needs its owner before it can compute ranges and cooldowns or listen for
        // silence removal.
        _ability.SetUnit(this);
        bonded = new List<Unit>();
        _tracker = new StatTracker();
        _last_fight_tracker = new StatTracker();
        _alignment_group.SetUnit(unit);
        // Applies the passive buff, if one is set, passing this unit for both arguments.
        passive_buff?.Apply(this, this);
    }
    #region Serialized Classes
    /// <summary>
    /// Holds five rank-scaled stats set in the inspector, plus seven flat stats that start from
    /// fixed defaults and are not serialized.
    /// </summary>
    [Serializable]
    public class Stats
    {
        [SerializeField] private RankStat _strength;
        [SerializeField] private RankStat _range;
        [SerializeField] private RankStat _attack_speed;
        [SerializeField] private RankStat _crit_chance;
        [SerializeField] private RankStat _crit_damage;
        
        private Stat _area_of_effect = new Stat(1f);
        private Stat _cooldown_reduction = new Stat(0f);
        private Stat _trap_rearm_chance = new Stat(0f);
        private Stat _trap_duration = new Stat(1f);
        private Stat _buff_duration = new Stat(1f);
        private Stat _armor_pen = new Stat(0f);
        private Stat _percent_armor_pen = new Stat(0f);

        public Stat strength { get => _strength; }
        public Stat attack_speed { get => _attack_speed; }
        public Stat range { get => _range; }
        public Stat crit_chance { get => _crit_chance; }
        public Stat crit_damage { get => _crit_damage; }
        public Stat buff_duration { get => _buff_duration; }
        public Stat area_of_effect { get => _area_of_effect; }
        public Stat cooldown_reduction { get => _cooldown_reduction; }
        public Stat trap_rearm_chance { get => _trap_rearm_chance; }
        public Stat trap_duration { get => _trap_duration; }
        public Stat armor_pen { get => _armor_pen; }
        public Stat percent_armor_pen { get => _percent_armor_pen; }

        /// <summary>
        /// Only the rank-scaled stats change with rank; the flat stats keep whatever values other
        /// code has given them.
        /// </summary>
        public void UpdateStats(int rank)
        {
            _strength.UpdateStat(rank);
            _range.UpdateStat(rank);
            _attack_speed.UpdateStat(rank);
            _crit_chance.UpdateStat(rank);
            _crit_damage.UpdateStat(rank);
        }
    }
    
    /// <summary>
    /// Tracks innate alignments from the inspector plus bonus alignments added at runtime, with a
    /// per-type counter so that several sources can grant the same bonus.
    /// </summary>
    [Serializable]
    public class AlignmentGroup: ISerializationCallbackReceiver
    {
        /// <summary>
        /// These are the innate alignments; a type listed here never raises add or remove events
        /// through the bonus path.
        /// </summary>
        [SerializeField] List<Alignment.Type> _alignments;
        
        List<Alignment.Type> bonus_alignment_list;
        List<Alignment.Type> total_alignment_list;
        /// <summary>
        /// Counts the active grants per type. A type enters the bonus list when its count goes from
        /// 0 to 1 and leaves it when the count returns to 0.
        /// </summary>
        Dictionary<Alignment.Type, int> bonus_alignments;
        Unit unit;

        public IReadOnlyList<Alignment.Type> alignments { get => total_alignment_list; }


        /// <summary>
        /// SetUnit must have run first, because the event is raised on the owning unit. For
        /// example, if a unit that is innately Fire gains Fire twice and Water once, the Fire count
        /// goes to 2 with no event, while Water goes to 1, joins the total list and raises
        /// onAlignmentAdded.
        /// </summary>
        public void AddAlignment(Alignment.Type type)
        {
            bonus_alignments[type] += 1;
            if (bonus_alignments[type] == 1)
            {
                bonus_alignment_list.Add(type);
                if (!_alignments.Contains(type))
                {
                    total_alignment_list.Add(type);
                    unit.onAlignmentAdded?.Invoke(unit, type);
                }
            }
        }

        /// <summary>
        /// Reverses AddAlignment: only the removal that takes a count to 0 edits the lists, and
        /// innate types stay in the total list.
        /// </summary>
        public void RemoveAlignment(Alignment.Type type)
        {
            bonus_alignments[type] -= 1;
            if (bonus_alignments[type] == 0)
            {
                bonus_alignment_list.Remove(type);
                if (!_alignments.Contains(type))
                {
                    total_alignment_list.Remove(type);
                    unit.onAlignmentRemoved?.Invoke(unit, type);
                }
            }
        }

        public void SetUnit(Unit unit)
        {
            this.unit = unit;
        }

        public bool IsAlignment(Alignment.Type type)
        {
            return total_alignment_list.Contains(type);
        }

        public void OnBeforeSerialize() { }

        /// <summary>
        /// Rebuilds the runtime lists whenever Unity deserializes the group, seeding a zero count
        /// for every enum value so the dictionary indexer in Add and Remove always finds a key;
        /// bonus grants are lost at this point.
        /// </summary>
        public void OnAfterDeserialize()
        {
            bonus_alignments = new Dictionary<Alignment.Type, int>();
            bonus_alignment_list = new List<Alignment.Type>();
            total_alignment_list = new List<Alignment.Type>();
            foreach (Alignment.Type t in Enum.GetValues(typeof(Alignment.Type)))
            {
                bonus_alignments.Add(t, 0);
            }
            total_alignment_list.AddRange(_alignments);
        }
    }
    #endregion
}

/// <summary>
/// Wraps a Stat whose base value follows base + velocity·n + acceleration·n²/2, where n is rank − 1
/// floored at 0.
/// </summary>
[Serializable]
public class RankStat: ISerializationCallbackReceiver
{
    [SerializeField] Stat _stat;
    [SerializeField] float _base;
    [SerializeField] float _velocity;
    [SerializeField] float _acceleration;

    /// <summary>
    /// Code that needs a Stat receives the wrapped object itself, so reads through it see later
    /// base changes.
    /// </summary>
    public static implicit operator Stat(RankStat s) { return s._stat; }
    public void UpdateStat(int rank) { _stat.ChangeBase(CalculateRank(rank)); }

    /// <summary>
    /// For example, base 10, velocity 2 and acceleration 1 at rank 3 give n = 2 and 10 + 4 + 2 =
    /// 16; ranks 0 and 1 both give the base.
    /// </summary>
    private float CalculateRank(int rank)
    {
        rank = Math.Max(0, rank - 1);
        return _base + (_velocity * rank) + 
            (_acceleration * rank * rank / 2f);
    }

    public void OnBeforeSerialize() { }

    /// <summary>
    /// After loading, the stat starts at its rank-0 value, which equals the base.
    /// </summary>
    public void OnAfterDeserialize()
    {
        UpdateStat(0);
    }
}

/// <summary>
/// Drives an AbilityController for a unit: unlock rank, a cooldown scaled by the unit's cooldown
/// reduction, range, manual or auto cast, and the target search and waiting loops that auto cast
/// uses. Its coroutines run on FightManager.instance because this class is not a MonoBehaviour.
/// </summary>
[Serializable]
public class UnitAbility : IAbility
{
    public event Action<Unit> onUnitAbilityUsed;
    public event Action onAbilityUsed;
    public event Action onCooldownStart;
    public event Action onCooldownFinish;

    [SerializeField] int _unlock_rank;
    [SerializeField] float base_cooldown = 5f;
    [SerializeField] AbilityController ability;
    [TextArea]
    [SerializeField] string _description;

    [SerializeField] bool is_enemy_target = true;
    [SerializeField] bool _is_global = false;
    [SerializeField] bool is_self_ignored = true;
    [SerializeField] bool is_unit_range = true;
    [SerializeField] float _range_scalar = 1f;

    Unit unit;
    /// <summary>
    /// Time of the last cast; cooldown queries and refunds work by comparing this value or shifting
    /// it.
    /// </summary>
    float last_ability_time;
    /// <summary>
    /// Handle of the running cooldown coroutine, kept so that a new cast can stop the old one.
    /// </summary>
    Coroutine cooldown_tracker;

    #region Properties
    public int unlock_rank { get => _unlock_rank; }
    public bool is_targeted { get => ability.is_targeted; }
    /// <summary>
    /// The controller's base effect range, scaled by the unit's area of effect stat.
    /// </summary>
    public float effect_range { get => ability.effect_range * (float)unit.area_of_effect; }
    /// <summary>
    /// With is_unit_range set, the scalar multiplies the unit's range (range 3 and scalar 1.5 give
    /// 4.5); otherwise the scalar is the cast range itself.
    /// </summary>
    public float cast_range { get => is_unit_range ? (float)unit.range * _range_scalar : _range_scalar; }
    public string description { get => _description; }
    /// <summary>
    /// For example, a 5 s base with 0.2 cooldown reduction gives 4 s. It is recomputed on every
    /// read, so stat changes take effect during a running cooldown.
    /// </summary>
    public float cooldown { get => this.base_cooldown * (1 - (float)unit.cooldown_reduction); }
    /// <summary>
    /// This is 0 right after a cast and 1 once the cooldown has passed. It is not clamped, so it
    /// keeps growing afterwards, and remaining_cooldown turns negative.
    /// </summary>
    public float cooldown_percent { get => (Time.time - last_ability_time) / cooldown; }
    public float remaining_cooldown { get => cooldown + last_ability_time - Time.time; }
    public bool is_on_cooldown { get; private set; }
    public bool is_global { get => _is_global; }
    public Color color
    {
        get
        {
            return unit.color;
        }
    }
    public CastMode mode { get; private set; }
    #endregion

    /// <summary>
    /// Attaches a reference to the unit who owns the unit ability.
    /// </summary>
    /// <param name="unit">The reference to the unit that owns the unit ability.</param>
    public void SetUnit(Unit unit)
    {
        // Every ability starts in manual mode when its owner is set.
        this.unit = unit;
        mode = CastMode.Manual;
        unit.on_silence_removed += SilenceRemoved;
    }

    /// <summary>
    /// Swaps Unit Ability cast type between auto and manual cast, if auto casts
    /// the ability appropriately.
    /// </summary>
    public void ToggleCastMode()
    {
        if (mode == CastMode.Auto)
        {
            mode = CastMode.Manual;
        }
        else
        {
            mode = CastMode.Auto;
            // Switching to auto casts at once if the ability is ready; otherwise the next cooldown
            // end or silence removal triggers the cast.
            if (IsAvailable()) AutoUseAbility();
        }
    }

    /// <summary>
    /// Checks if a unit has reached the requirements to unlock and use the unit ability
    /// this turn.
    /// </summary>
    /// <param name="unit">The unit to check if it has unlocked this unit ability.</param>
    public bool IsUnlocked(Unit unit)
    {
        // Checks the unit that is passed in, not the stored owner.
        return unit.rank >= unlock_rank;
    }

    /// <summary>
    /// Fires the unit ability for the user.
    /// </summary>
    /// <param name="unit">The unit using the ability.</param>
    /// <param name="is_triggered">If true, does not start a cooldown for the unit ability.</param>
    public void UseAbility(Unit unit, bool is_triggered = false)
    {
        // Triggered casts skip the cooldown but still raise both used events.
        ability.UseAbility(unit, is_triggered);
        if (!is_triggered) StartCooldownTracker();
        onAbilityUsed?.Invoke();
        onUnitAbilityUsed?.Invoke(unit);
    }

    public void UseAbility(Unit unit, Vector2 position, bool is_triggered = false)
    {
        ability.UseAbility(unit, position, is_triggered);
        if (!is_triggered) StartCooldownTracker();
        onAbilityUsed?.Invoke();
        onUnitAbilityUsed?.Invoke(unit);
    }

    /// <summary>
    /// The parameterless and trigger overloads all act for the stored owner set by SetUnit.
    /// </summary>
    public void UseAbility()
    {
        UseAbility(unit);
    }

    public void UseAbility(Vector2 position)
    {
        UseAbility(unit, position);
    }

    public void TriggerAbility()
    {
        UseAbility(unit, true);
    }

    public void TriggerAbility(Vector2 position)
    {
        UseAbility(unit, position, true);
    }

    /// <summary>
    /// Checks if a unit ability is available to be cast.
    /// </summary>
    /// <returns>True if all conditions are met to cast this ability.</returns>
    public bool IsAvailable()
    {
        // The checks short-circuit in order, so FightManager is queried only after the unlock rank
        // and controller checks pass.
        bool available = IsUnlocked(unit)
            && ability != null
            && FightManager.instance.GetIsUnitPlaced(unit)
            && FightManager.instance.is_fight_active
            && !is_on_cooldown
            && !unit.is_silenced;

        return available;
    }

    private void SilenceRemoved(Unit u)
    {
        if (mode == CastMode.Auto && IsAvailable())
        {
            AutoUseAbility();
        }
    }

    private void AutoUseAbility()
    {
        // Targeted abilities need a position: enemy-targeted ones aim at a random enemy, and the
        // others aim at a random tower. When no target exists, the search is handed to a waiting
        // coroutine that retries later. Untargeted enemy abilities also wait until an enemy exists
        // but then cast without a position, and all other untargeted abilities cast straight away.
        if (ability.is_targeted)
        {
            if (is_enemy_target)
            {
                Enemy enemy = FindEnemyTarget();
                if (enemy == null)
                {
                    FightManager.instance.StartCoroutine(WaitForEnemyTarget());
                }
                else
                {
                    // Searches again rather than reusing enemy, so the cast may aim at a different
                    // random enemy than the one found above.
                    UseAbility(FindEnemyTarget().transform.position);
                }
            }
            else
            {
                Tower tower = FindTowerTarget();
                if (tower == null) FightManager.instance.StartCoroutine(WaitForTowerTarget());
                else UseAbility(tower.transform.position);
            }
        }
        else
        {
            if (is_enemy_target)
            {
                Enemy enemy = FindEnemyTarget();
                if (enemy == null) 
                {
                    FightManager.instance.StartCoroutine(WaitForEnemyTarget());
                }
                else
                {
                    UseAbility();
                }
            }
            else
            {
                UseAbility();
            }
        }
    }

    /// <summary>
    /// The state may have changed during the wait (the fight ended, a silence landed, a cooldown
    /// started), so availability is checked again before retrying the cast, which repeats the
    /// target search.
    /// </summary>
    private IEnumerator WaitForEnemyTarget()
    {
        if (is_global)
        {
            yield return WaitForGlobalEnemyTarget();
        }
        else
        {
            yield return WaitForLocalEnemyTarget();
        } 

        if (IsAvailable())
        {
            AutoUseAbility();
        }
    }

    /// <summary>
    /// Polls every fixed step, at least once, until a tower target appears or the ability stops
    /// being available.
    /// </summary>
    private IEnumerator WaitForTowerTarget()
    {
        do
        {
            yield return new WaitForFixedUpdate();
        } while (IsAvailable() && FindTowerTarget() == null);

        if (IsAvailable())
        {
            AutoUseAbility();
        }
    }

    /// <summary>
    /// Looks up the owner's tower once, then polls its in-range enemies every fixed step until
    /// there is at least one.
    /// </summary>
    private IEnumerator WaitForLocalEnemyTarget()
    {
        Tower tower = FightManager.instance.GetTowerIfSpawned(unit);
        do
        {
            yield return new WaitForFixedUpdate();
        } while (tower.GetEnemiesInRange().Count == 0);
    }

    private IEnumerator WaitForGlobalEnemyTarget()
    {
        do
        {
            yield return new WaitForFixedUpdate();
        } while (FightManager.instance.GetEnemies().Count == 0);
    }

    /// <summary>
    /// Global abilities pick from all enemies, and DefaultIfEmpty turns an empty set into a single
    /// null, so null comes back as the no-target signal. Local abilities pick only among enemies
    /// within the owner's tower range.
    /// </summary>
    private Enemy FindEnemyTarget()
    {
        if (is_global)
        {    
            return Utilities.GetRandomFromEnumerable(FightManager.instance.GetEnemies().DefaultIfEmpty());
        }
        else
        {
            Tower tower = FightManager.instance.GetTowerIfSpawned(unit);
            IReadOnlyList<Enemy> enemies = tower.GetEnemiesInRange();
            if (enemies.Count == 0)
            {
                return null;
            }
            return Utilities.GetRandom(enemies);
        }
    }

    private Tower FindTowerTarget()
    {
        // Copies the manager's tower collection so that removing the owner's own tower does not
        // change the shared collection.
        List<Tower> towers = new List<Tower>(FightManager.instance.towers);
        if (is_self_ignored)
        {
            towers.Remove(FightManager.instance.GetTowerIfSpawned(unit));
        }

        if (is_global) {
            return Utilities.GetRandomFromEnumerable(towers.DefaultIfEmpty());
        }
        // The local search keeps towers whose centre lies within the unit's range stat of the
        // owner's tower, not within cast_range.
        Vector2 tower_position = FightManager.instance.GetTowerIfSpawned(unit).transform.position;

        // filter towers within range of the base tower
        return Utilities.GetRandomFromEnumerable(towers.Where(
            a => Vector2.Distance(a.transform.position, tower_position) <= (float)unit.range)
        .DefaultIfEmpty());
    }

    /// <summary>
    /// Implements a coroutine that manages cooldown times. Stops a running cooldown
    /// timer if one is running for this unit ability. Sends cooldown updates.
    /// </summary>
    private void StartCooldownTracker()
    {
        // Only one cooldown coroutine runs at a time, so a new cast restarts the timer from now.
        if (cooldown_tracker != null)
        {
            FightManager.instance.StopCoroutine(cooldown_tracker);
        }
        last_ability_time = Time.time;
        cooldown_tracker = FightManager.instance.StartCoroutine(CooldownTracker());
    }

    private IEnumerator CooldownTracker()
    {
        is_on_cooldown = true;

        onCooldownStart?.Invoke();

        // The end time is recomputed every fixed step, so refunds that move last_ability_time back
        // and changes to cooldown reduction adjust the wait while it runs.
        while (last_ability_time + cooldown > Time.time)
        {
            yield return new WaitForFixedUpdate();
        }

        is_on_cooldown = false;

        onCooldownFinish?.Invoke();

        // In auto mode casts chain: each finished cooldown casts again if the ability is still
        // available.
        if (mode == CastMode.Auto && IsAvailable())
        {
            AutoUseAbility();
        }
    }

    /// <summary>
    /// Puts the unit ability on cooldown.
    /// </summary>
    public void SetOnCooldown()
    {
        StartCooldownTracker();
    }

    /// <summary>
    /// Gives a flat refund to cooldown timer. If unit ability is in auto mode, triggers
    /// ability if appropriate.
    /// </summary>
    /// <param name="refund">Seconds to refund in the cooldown timer.</param>
    public void RefundFlatCooldown(float refund)
    {
        // While a cooldown is running, IsAvailable is false, so the refund falls to the else
        // branch, and the cooldown coroutine ends on its next fixed step and auto-casts. For
        // example, with 1.5 s remaining, a 2 s refund moves last_ability_time back 2 s and leaves
        // −0.5 s. The first branch fires only when no cooldown is active.
        if (mode == CastMode.Auto)
        {
            // auto cast mode needs to immediately trigger cast if refund ends the cooldown
            if (refund > remaining_cooldown && IsAvailable())
            {
                AutoUseAbility();
            }
            else
            {
                last_ability_time -= refund;
            }
        }
        else if (mode == CastMode.Manual)
        {
            last_ability_time -= refund;
        }
    }
}

/// <summary>
/// Counts kills and damage for a unit and folds the change notifications from both tracks into one
/// onUpdate event that carries the tracker.
/// </summary>
public class StatTracker : IStatTracker
{
    public event Action<IStatTracker> onUpdate;

    public TrackInt kills { get; private set; }
    public TrackFloat damage { get; private set; }

    #region IStatTracker
    /// <summary>
    /// The interface exposes the tracks read-only, while the class keeps writable ones.
    /// </summary>
    IReadOnlyTrack<int> IStatTracker.kills { get => kills; }
    IReadOnlyTrack<float> IStatTracker.damage { get => damage; }
    #endregion

    public StatTracker()
    {
        kills = new TrackInt();
        damage = new TrackFloat();

        kills.onChanged += InvokeOnUpdate;
        damage.onChanged += InvokeOnUpdate;
    }

    /// <summary>
    /// Zeroes both counts; ResetLastEncounterTracker calls this for the per-fight tracker.
    /// </summary>
    public void Reset()
    {
        kills.value = 0;
        damage.value = 0f;
    }

    /// <summary>
    /// There are two overloads because the int and float tracks raise onChanged with different
    /// argument types.
    /// </summary>
    private void InvokeOnUpdate(int i) { onUpdate?.Invoke(this); }
    private void InvokeOnUpdate(float i) { onUpdate?.Invoke(this); }
}

/*
 * Holds the player's gold, silver, lives, items and owned units, and raises events when gold,
 * bonus count or lives change. Units go through the nested tracker, which counts alignments across
 * owned units and switches alignment bonuses on or off as those counts cross thresholds. It also
 * applies each active unit bonus to every owned unit that matches. Items put their unit bonus into
 * that same active list and apply their game bonus directly. Awake must run before the unit, item
 * and stat members are used, since it creates the tracker, the inventory and both stat trackers.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Player : MonoBehaviour {
	public delegate void GoldChange(int gold_change, int silver_change, int current_gold, int current_silver);
	public delegate void BonusChange(int count);
	public delegate void LiveLost(int lives_remaining, bool is_alive);

	public event GoldChange onGoldChanged;
	public event BonusChange onBonusChange;
	public event LiveLost onLiveLost;
	public event Action onAlignmentChanged;

	/// <summary>
	/// Keeps three things in step: the owned units, a member count per alignment, and the active
	/// unit bonuses. Every active bonus is applied to every listed unit that matches its condition.
	/// Adding or removing a unit or a bonus applies or removes the buff for each matching pair.
	/// </summary>
	private class UnitTracker : IUnitTracker {
		private List<Unit> _unit_list;
		/// <summary>
		/// Entries are created on the first increment and never removed, so a count can sit at
		/// zero.
		/// </summary>
		private Dictionary<Alignment.Type, int> alignment_count;
		private List<UnitBonus> active_bonuses;
		private Player player;

		public IReadOnlyList<Unit> unit_list { get { return _unit_list; } }
		/// <summary>
		/// Number of alignment thresholds currently met across all alignments; it moves only
		/// through the IsBonus checks in IncrementAlignment and DecrementAlignment.
		/// </summary>
		public int alignment_bonus_count { get; private set; }
		public AlignmentEvent onAlignmentUpdated { get; private set; }

		public event Action<Unit> onUnitAdded;
		public event Action<Unit> onUnitRemoved;

		public UnitTracker(Player player) {
			_unit_list = new List<Unit>();
			active_bonuses = new List<UnitBonus>();
			alignment_count = new Dictionary<Alignment.Type, int>();
			onAlignmentUpdated = new AlignmentEvent();
			this.player = player;
		}

		public bool HasAlignment(Alignment.Type type) {
			// The key alone is not enough, because counts stay in the dictionary after falling to
			// zero.
			return alignment_count.ContainsKey(type) && alignment_count[type] > 0;
		}

		public int GetAlignmentRank(Alignment.Type type) {
			// Uses the indexer directly, so an alignment that no owned unit has ever had throws
			// KeyNotFoundException instead of returning zero.
			return alignment_count[type];
		}

		public List<Alignment.Type> GetAlignments() {
			List<Alignment.Type> alignments = new List<Alignment.Type>();
			foreach (Alignment.Type alignment in alignment_count.Keys) {
				if (alignment_count[alignment] > 0) {
					alignments.Add(alignment);
				}
			}

			return alignments;
		}

		public void AddUnit(Unit unit) {
			// The unit is listed first so that bonuses switched on by IncrementAlignment below
			// reach it through AddBonus. The loop just after covers only bonuses that were already
			// active. Adding the same unit twice lists it twice and counts its alignments twice.
			_unit_list.Add(unit);

			foreach (UnitBonus bonus in active_bonuses) {
				if (bonus.condition.IsMatch(unit)) {
					bonus.buff.Apply(unit);
				}
			}

			foreach (Alignment.Type alignment in unit.alignments.alignments) {
				IncrementAlignment(alignment);
			}

			// Later alignment changes on this unit keep counts and buffs current; RemoveUnit
			// detaches these handlers.
			unit.onAlignmentAdded += UpdateAddAlignment;
			unit.onAlignmentRemoved += UpdateRemoveAlignment;

			onUnitAdded?.Invoke(unit);
		}

		public void RemoveUnit(Unit unit) {
			// Handlers come off first. Counts are then lowered while the unit is still listed, so
			// any bonus switched off by the decrement is removed from this unit by RemoveBonus.
			// The bonuses that remain active are stripped from it after it leaves the list.
			unit.onAlignmentAdded -= UpdateAddAlignment;
			unit.onAlignmentRemoved -= UpdateRemoveAlignment;

			foreach (Alignment.Type alignment in unit.alignments.alignments) {
				DecrementAlignment(alignment);
			}

			_unit_list.Remove(unit);

			foreach (UnitBonus bonus in active_bonuses) {
				if (bonus.condition.IsMatch(unit)) {
					bonus.buff.Remove(unit);
				}
			}

			onUnitRemoved?.Invoke(unit);
		}

		private void UpdateAddAlignment(Unit unit, Alignment.Type type) {
			// The unit's buffs are refreshed before the count changes. Bonuses switched on or off
			// by the new count are then handled for all units by AddBonus or RemoveBonus.
			RefreshBonusBuffs(unit);
			IncrementAlignment(type);
		}

		private void UpdateRemoveAlignment(Unit unit, Alignment.Type type) {
			RefreshBonusBuffs(unit);
			DecrementAlignment(type);
		}

		/// <summary>
		/// All active buffs are removed (a no-op where one never applied) and the matching ones
		/// reapplied, so a buff whose condition depends on alignments never stays stacked twice on
		/// one unit, nor stays once the unit no longer matches.
		/// </summary>
		private void RefreshBonusBuffs(Unit unit) {
			foreach (UnitBonus bonus in active_bonuses) {
				bonus.buff.Remove(unit);
			}

			foreach (UnitBonus bonus in active_bonuses) {
				if (bonus.condition.IsMatch(unit)) {
					bonus.buff.Apply(unit);
				}
			}
		}
		private void IncrementAlignment(Alignment.Type type) {
			Alignment alignment = GameManager.alignments.GetAlignment(type);

			if (!alignment_count.ContainsKey(type)) {
				alignment_count.Add(type, 0);
			}

			// The alignment-updated event fires on every change, before any bonus check.
			alignment_count[type]++;

			InvokeUpdateAlignment(alignment);

			// activate bonus when member count is high enough
			if (!alignment.IsBonus(alignment_count[type])) return;

			alignment_bonus_count += 1;
			player.onBonusChange?.Invoke(alignment_bonus_count);

			// unit bonuses
			UnitBonus bonus = GameManager.alignments.GetAlignment(type).GetUnitBonus(alignment_count[type]);
			if (bonus != null) {
				AddBonus(bonus);
			}

			// game bonuses
			GameBonus game_bonus = alignment.GetGameBonus(alignment_count[type]);
			// Game bonuses target no unit, so they are applied once rather than per unit.
			game_bonus?.buff.Apply();
		}
		private void DecrementAlignment(Alignment.Type type) {
			Alignment alignment = GameManager.alignments.GetAlignment(type);

			// The bonus checks use this pre-decrement count, so the threshold being left is the
			// one switched off. Example: 2 to 1 with IsBonus(2) true removes rank 2's unit and
			// game bonuses. The type must already have a key, or the indexer throws.
			int pre_decrement_count = alignment_count[type];

			alignment_count[type]--;

			InvokeUpdateAlignment(alignment);

			// deactivate bonus when the previous member count had one
			if (!alignment.IsBonus(pre_decrement_count)) return;

			alignment_bonus_count -= 1;
			player.onBonusChange?.Invoke(alignment_bonus_count);

			// unit bonuses
			UnitBonus bonus = alignment.GetUnitBonus(pre_decrement_count);
			if (bonus != null) {
				RemoveBonus(bonus);
			}

			// game bonuses
			GameBonus game_bonus = alignment.GetGameBonus(pre_decrement_count);
			game_bonus?.buff.Remove();
		}

		private void InvokeUpdateAlignment(Alignment alignment) {
			onAlignmentUpdated?.Invoke(alignment);
		}

		/// <summary>
		/// Item bonuses share the active list with alignment bonuses, so they reach units bought
		/// later and are refreshed with them.
		/// </summary>
		public void AddNonAlignmentBonus(UnitBonus bonus) {
			AddBonus(bonus);
		}

		public void RemoveNonAlignmentBonus(UnitBonus bonus) {
			RemoveBonus(bonus);
		}

		private void AddBonus(UnitBonus bonus) {
			// Listed first so units added later also get it; then applied to the units already
			// owned.
			active_bonuses.Add(bonus);

			foreach (Unit unit in _unit_list) {
				if (bonus.condition.IsMatch(unit)) {
					bonus.buff.Apply(unit);
				}
			}
		}

		private void RemoveBonus(UnitBonus bonus) {
			// List.Remove drops only the first equal entry, so a bonus added twice stays listed
			// once.
			active_bonuses.Remove(bonus);

			foreach (Unit unit in _unit_list) {
				if (bonus.condition.IsMatch(unit)) {
					bonus.buff.Remove(unit);
				}
			}
		}
	}

	/// <summary>
	/// Buff and damage source standing for the player itself. It has no unit and sits at the
	/// origin, and each stat getter builds a new Stat on every read: strength 0, duration 1, crit
	/// damage 1. Kill credit and damage notes are ignored.
	/// </summary>
	public class BuffSource : IEnemyBuffSource, IDamageSource {
		public Stat strength { get { return new Stat(0); } }
		public Stat buff_duration { get { return new Stat(1); } }
		public Color color { get { return Color.white; } }

		public Unit unit { get { return null; } }
		public Vector2 position { get { return Vector2.zero; } }

		public Damage.SourceType damage_source_type { get { return Damage.SourceType.Player; } }
		public DamageModifier damage_modifier { get { return new DamageModifier(); } }
		public Stat crit_damage { get { return new Stat(1); } }

		public int ApplyBuff(Enemy enemy, EnemyBuffController buff) {
			return buff.Apply(enemy, this);
		}

		public void GiveKillCredit(Enemy killed) {}
		public void NoteDamageDealt(Damage damage) {}
	}

	private UnitTracker tracker;
	private List<Item> inventory;
	private StatTracker _max_tracker;
	private StatTracker _max_encounter_tracker;

	/// <summary>
	/// A single instance shared by every caller of buff_source.
	/// </summary>
	private BuffSource _buff_source = new BuffSource();

	/// <summary>
	/// Starts at 1; EarnIncome pays its whole part as gold and its tenths as silver.
	/// </summary>
	private Stat _income = new Stat(1);
	public Stat income { get { return _income; } }
	private Stat _banish_chance = new Stat(0);
	public Stat banish_chance { get { return _banish_chance; } }

	public int gold { get; private set; }
	public int silver { get; private set; }
	private Stat _shields = new Stat(0);
	public Stat shields { get { return _shields; } }

	public IReadOnlyList<Item> items { get { return inventory; } }
	public IStatTracker max_tracker { get { return _max_tracker; } }
	public IStatTracker max_encounter_tracker { get { return _max_encounter_tracker; } }

	public IReadOnlyList<Unit> unit_list { get { return tracker.unit_list; } }
	public IUnitTracker units { get { return tracker; } }

	public int bonus_count { get { return tracker.alignment_bonus_count; } }
	
	public int lives { get; private set; }
	public BuffSource buff_source { get { return _buff_source; } }

	public void EarnIncome() {
		// Example: an income of 2.35 gives 2 gold, and (int)(0.35 * 10) = 3 silver; the hundredths
		// are dropped.
		int income_gold = (int)income;
		int income_silver = (int)(((float)income % 1) * 10);
		AddGold(income_gold, income_silver);
	}

	public void AddGold(int gold, int silver = 0) {
		this.gold += gold;
		this.silver += silver;

		// Carries silver into gold ten at a time. Example: 8 silver plus 5 makes 13, stored as 3
		// silver and one extra gold.
		while (this.silver >= 10) {
			this.silver -= 10;
			this.gold += 1;
		}

		// The event reports the amounts passed in, not the carried result, followed by the new
		// totals.
		onGoldChanged?.Invoke(gold, silver, this.gold, this.silver);
	}

	public bool TrySpendGold(int gold) {
		// Spending exactly all gold is allowed; silver is never spent here.
		if (gold > this.gold) {
			return false;
		}

		this.gold -= gold;

		onGoldChanged?.Invoke(-gold, 0, this.gold, this.silver);
		return true;
	}

	public void LoseLife(int amount) {
		// Lives are clamped at zero, and the event's second argument turns false once none remain.
		lives -= amount;
		if (lives < 0) {
			lives = 0;
		}

		onLiveLost?.Invoke(lives, lives > 0);
	}

	public void ResetLastEncounterTracker() {
		// Clears the player-wide encounter maxima and each owned unit's own encounter tracker.
		_max_encounter_tracker.Reset();

		foreach (Unit unit in unit_list) {
			unit.ResetLastEncounterTracker();
		}
	}

	public void AddUnit(Unit unit) {
		tracker.AddUnit(unit);

		// track in encounter
		unit.last_fight_tracker.kills.onChanged += TrackMaxEncounterKills;
		unit.last_fight_tracker.damage.onChanged += TrackMaxEncounterDamage;

		// track in match
		unit.tracker.kills.onChanged += TrackMaxGameKills;
		unit.tracker.damage.onChanged += TrackMaxGameDamage;
	}

	public void RemoveUnit(Unit unit) {
		tracker.RemoveUnit(unit);

		// stop tracking in encounter
		unit.last_fight_tracker.kills.onChanged -= TrackMaxEncounterKills;
		unit.last_fight_tracker.damage.onChanged -= TrackMaxEncounterDamage;

		// stop tracking in match
		unit.tracker.kills.onChanged -= TrackMaxGameKills;
		unit.tracker.damage.onChanged -= TrackMaxGameDamage;
	}

	public void AddItem(Item item) {
		inventory.Add(item);

		// Each bonus is skipped when its buff is null. The unit bonus goes through the tracker so
		// it also reaches units bought later.
		if (item.unit_bonus.buff != null) {
			tracker.AddNonAlignmentBonus(item.unit_bonus);
		}

		if (item.game_bonus.buff != null) {
			item.game_bonus.buff.Apply();
		}
	}

	public void RemoveItem(Item item) {
		inventory.Remove(item);

		// Reverses AddItem and also clears the item's target.
		item.ClearTarget();

		if (item.unit_bonus.buff != null) {
			tracker.RemoveNonAlignmentBonus(item.unit_bonus);
		}

		if (item.game_bonus.buff != null) {
			item.game_bonus.buff.Remove();
		}
	}

	public List<Alignment.Type> GetAlignments() {
		return tracker.GetAlignments();
	}

	public int GetAlignmentRank(Alignment.Type alignment) {
		return tracker.GetAlignmentRank(alignment);
	}

	private void Update() {
		// Pressing G at any time grants 100 gold and 1 silver.
		if (Input.GetKeyDown(KeyCode.G))
			AddGold(100, 1);
	}

	private void Awake() {
		tracker = new UnitTracker(this);
		inventory = new List<Item>();
		// Starting state is 3 gold, 0 silver and 20 lives.
		gold = 3;
		lives = 20;
		_max_tracker = new StatTracker();
		_max_encounter_tracker = new StatTracker();
	}

	private void TrackMaxEncounterKills(int kills) {
		// Values only ever rise here; ResetLastEncounterTracker is what lowers the encounter
		// maxima.
		if (_max_encounter_tracker.kills.value < kills) {
			_max_encounter_tracker.kills.value = kills;
		}
	}

	private void TrackMaxEncounterDamage(float damage) {
		if (_max_encounter_tracker.damage.value < damage) {
			_max_encounter_tracker.damage.value = damage;
		}
	}

	private void TrackMaxGameKills(int kills) {
		// The match-wide maximum is only raised here.
		if (_max_tracker.kills.value < kills) {
			_max_tracker.kills.value = kills;
		}
	}

	private void TrackMaxGameDamage(float damage) {
		if (_max_tracker.damage.value < damage) {
			_max_tracker.damage.value = damage;
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour, IEnemyInfo {
	[SerializeField]
	private Tier _tier;
	[SerializeField]
	private Info _info;
    [SerializeField]
    private ResourceStat _health;
	[SerializeField]
	private Stat _armor;
	[SerializeField]
	private Stat _speed;
	[SerializeField]
	private int _min_count;
	[SerializeField]
	private int _max_count;

	[SerializeField]
	private Pathfinder pathfinder;

	[SerializeField]
	private EnemyDieEvent on_die;

	[SerializeField]
	[HideInInspector]
	private DamageModifier _damage_modifier;

	/// <summary>
	/// Incremented before each use, so the first stun id is 1 and ids stay unique for this enemy.
	/// </summary>
	private int stun_id = 0;
	private HashSet<int> active_stuns;

	private bool is_goal_cancelled;

	public event System.Action<Enemy> onReachGoal;
	public event System.Action<Enemy, Damage> onDie;
	public event System.Action<Enemy, Damage> onTakeDamage;
	public event System.Action<Enemy> onRemove;

	public ResourceStat health => _health;

	public Stat armor => _armor;

	public Stat speed => _speed;

	public Tier tier => _tier;

	public Info info => _info;

	public IncomingDamageTracker incoming_damage_tracker { get; private set; }

	public IPathfinderInfo pathfinder_info => pathfinder;

	public DamageModifier damage_modifier => _damage_modifier;

	public bool is_active { get => !is_dead && !is_done; }

	public bool is_dead { get; private set; }

	public bool is_done { get; private set; }

	public int min_count => _min_count;

	public int max_count => _max_count;

    /// <summary>
    /// Bosses never report being stunned, even though their stun ids are still recorded.
    /// </summary>
    public bool is_stunned => tier != Tier.Boss && active_stuns.Count > 0;

	public int shields { get; private set; }

	public bool is_focused { get; set; }

    public void TakeDamage(Damage damage) {
		// Damage that arrives after death or after the goal is ignored.
		if(!is_active) return;

        _health.SubtractResource(damage.damage);
		onTakeDamage?.Invoke(this, damage);

		// Die runs after onTakeDamage, so listeners see the fatal hit before any death events.
		if(_health.IsEmpty()){
			Die(damage);
		}
	}

	public int AddStun() {
		++stun_id;
		active_stuns.Add(stun_id);
		return stun_id;
	}

	public void RemoveStun(int id) {
		active_stuns.Remove(id);
	}

	public void AddShield(int count) {
		shields += count;
	}

	public bool TryUseShield() {
		if(shields > 0) {
			--shields;
			return true;
		}
		return false;
	}

	public void RemoveShield(int count) {
		// Clamped at zero: with 1 shield, removing 3 leaves 0.
		shields -= count;

		if(shields < 0) {
			shields = 0;
		}
	}

	public void ResetReachGoal() {
		// This only has an effect while onReachGoal handlers are running. ReachGoal clears the
		// flag first, so a handler that calls this keeps the enemy active.
		is_goal_cancelled = true;
	}

	public string GetDescription() {
		return info.description;
	}

	private void ReachGoal() {
		if(is_done) return;

		is_goal_cancelled = false;
		onReachGoal?.Invoke(this);

		if(!is_goal_cancelled) {
			is_done = true;
			onRemove?.Invoke(this);

			enabled = false;
			gameObject.SetActive(false);
		}
	}

	public void Execute(Damage damage) {
		// Bosses cannot be executed.
		if(tier == Tier.Boss) return;

		if(!is_dead) Die(damage);
	}

	private void Die(Damage source) {
		if(is_dead) return;

		// is_dead is set before any event fires, so a re-entrant TakeDamage or Die call returns
		// early. Kill credit is given first, then on_die, onDie and onRemove are raised in that
		// order.
		is_dead = true;
		source.source.GiveKillCredit(this);
		on_die?.Invoke(this, source);
		onDie?.Invoke(this, source);
		onRemove?.Invoke(this);

		enabled = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits four fixed physics steps before destroying the GameObject.
	/// </summary>
	private IEnumerator DestroyAfter() {
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();

		Destroy(gameObject);
	}

	private void Awake() {
		pathfinder.onGoalReached += ReachGoal;
		incoming_damage_tracker = new IncomingDamageTracker(this);
		active_stuns = new HashSet<int>();
	}

	private void FixedUpdate() {
		// The step length is speed times the fixed timestep: 2 × 0.02 gives 0.04 units.
		if(!is_stunned)
			pathfinder.Move((float)speed * Time.fixedDeltaTime);
	}

	/// <summary>
	/// A focused enemy always sorts first. If both are focused, neither goes first.
	/// </summary>
	private static int EnemyFocus(Enemy a, Enemy b) {
		if(a.is_focused) {
			return b.is_focused ? 0 : -1;
		} else if(b.is_focused) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Puts the enemy with the smaller distance_to_goal first, using subtraction: 3 against 7 gives
	/// -4, so x comes first. Ties fall back to the smaller distance_to_target.
	/// </summary>
	public class DistanceComparer : IComparer<Enemy> {
		public int Compare(Enemy x, Enemy y) {
			int result = EnemyFocus(x, y);
			if(result != 0) {
				return result;
			}

			if(x.pathfinder.distance_to_goal == y.pathfinder.distance_to_goal) {
				return x.pathfinder.distance_to_target.CompareTo(y.pathfinder.distance_to_target);
			}
			return x.pathfinder.distance_to_goal - y.pathfinder.distance_to_goal;
		}
	}
	public class FurthestDistanceComparer : IComparer<Enemy> {
		public int Compare(Enemy x, Enemy y) {
			int result = EnemyFocus(x, y);
			if(result != 0) {
				return result;
			}

			if(x.pathfinder.distance_to_goal == y.pathfinder.distance_to_goal) {
				return x.pathfinder.distance_to_target.CompareTo(y.pathfinder.distance_to_target);
			}
			// Reverses the goal comparison so the larger distance_to_goal comes first. The
			// distance_to_target tie-break still favours the smaller value.
			return y.pathfinder.distance_to_goal - x.pathfinder.distance_to_goal;
		}
	}

	public class HighestHealthDistanceComparer : IComparer<Enemy> {
		public int Compare(Enemy x, Enemy y) {
			int result = EnemyFocus(x, y);
			if(result != 0) {
				return result;
			}

			if(Mathf.Approximately(x.health.percent, y.health.percent)) {
				if(x.pathfinder.distance_to_goal == y.pathfinder.distance_to_goal) {
					return x.pathfinder.distance_to_target.CompareTo(y.pathfinder.distance_to_target);
				}
				return x.pathfinder.distance_to_goal - y.pathfinder.distance_to_goal;
			}
			// Higher health percent comes first: 0.8 against 0.5 gives Sign(0.3) = 1, negated to
			// -1, so x comes first.
			return -(int)Mathf.Sign(x.health.percent - y.health.percent);
		}
	}

	public class HighestArmorDistanceComparer : IComparer<Enemy> {
		public int Compare(Enemy x, Enemy y) {
			int result = EnemyFocus(x, y);
			if(result != 0) {
				return result;
			}

			if(Mathf.Approximately(x.armor, y.armor)) {
				if(x.pathfinder.distance_to_goal == y.pathfinder.distance_to_goal) {
					return x.pathfinder.distance_to_target.CompareTo(y.pathfinder.distance_to_target);
				}
				return x.pathfinder.distance_to_goal - y.pathfinder.distance_to_goal;
			}
			// Higher armor comes first.
			return (int)Mathf.Sign(y.armor - x.armor);
		}
	}

	public class HighestTierDistanceComparer : IComparer<Enemy> {
		public int Compare(Enemy x, Enemy y) {
			int result = EnemyFocus(x, y);
			if(result != 0) {
				return result;
			}

			if(x.tier == y.tier) {
				if(x.pathfinder.distance_to_goal == y.pathfinder.distance_to_goal) {
					return x.pathfinder.distance_to_target.CompareTo(y.pathfinder.distance_to_target);
				}
				return x.pathfinder.distance_to_goal - y.pathfinder.distance_to_goal;
			}

    		// Higher enum value comes first, so Boss (2) sorts before Elite (1) and Special (3)
    		// sorts before Boss.
    		return System.Math.Sign((int)y.tier - (int)x.tier);
		}
	}

	public class LowestHealthDistanceComparer : IComparer<Enemy> {
		public int Compare(Enemy x, Enemy y) {
			int result = EnemyFocus(x, y);
			if(result != 0) {
				return result;
			}

			if(Mathf.Approximately(x.health.percent, y.health.percent)) {
				if(x.pathfinder.distance_to_goal == y.pathfinder.distance_to_goal) {
					return x.pathfinder.distance_to_target.CompareTo(y.pathfinder.distance_to_target);
				}
				return x.pathfinder.distance_to_goal - y.pathfinder.distance_to_goal;
			}
			// Lower health percent comes first.
			return (int)Mathf.Sign(x.health.percent - y.health.percent);
		}
	}

	/// <summary>
	/// HighestTierDistanceComparer ranks tiers by this declaration order.
	/// </summary>
	public enum Tier {
		Normal, Elite, Boss, Special
	}

	[System.Serializable]
	public class Info {
		[SerializeField]
		private Sprite _icon;
		[SerializeField]
		private string _name;
		[SerializeField]
		private string _description;
		[SerializeField]
		private string _tip;

		public string name => _name;
		public string description => _description;
		public string tip => _tip;
		public Sprite icon => _icon;
	}
}

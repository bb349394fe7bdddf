/*
 * Serializable wave: a list of enemy groups copied from the input, flag attributes marking it as
 * elite or boss, and any elite bonuses. enemy_count walks every group on each read and skips
 * Special-tier enemies.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Wave {
	/// <summary>
	/// Flags can combine, so Elite | Boss (value 3) marks both.
	/// </summary>
	[System.Flags]
	public enum Attribute {
		None = 0,
		Elite = 1,
		Boss = 2
	}

	[SerializeField] private List<EnemyGroup> _groups_to_spawn;
	private List<EliteBonus> _elite_buffs;

	public Attribute attribute { get; private set; }

	public IReadOnlyList<EnemyGroup> groups_to_spawn { get { return _groups_to_spawn; } }
	public IReadOnlyList<EliteBonus> elite_buffs { get { return _elite_buffs; } }

	public int enemy_count {
		get {
			int count = 0;
			foreach (var group in groups_to_spawn) {
				foreach (var enemy in group.enemies_to_spawn) {
					if (enemy.tier != Enemy.Tier.Special) {
						count++;
					}
				}
			}
			return count;
		}
	}

	public Wave(List<EnemyGroup> groups, Attribute attribute, params EliteBonus[] elite_buffs) {
		_groups_to_spawn = new List<EnemyGroup>(groups);
		this.attribute = attribute;
		// Elite bonuses are copied into a new list; the other constructor starts with an empty
		// one.
		_elite_buffs = new List<EliteBonus>(elite_buffs);
	}

	public Wave(List<EnemyGroup> groups, Attribute attribute = Attribute.None) {
		_groups_to_spawn = new List<EnemyGroup>(groups);
		this.attribute = attribute;
		_elite_buffs = new List<EliteBonus>();
	}
}

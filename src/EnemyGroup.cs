/*
 * Serializable group of enemies spawned together; each constructor builds its own list from the
 * input, which is exposed read-only with its count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyGroup {
	[SerializeField] private List<Enemy> _enemies_to_spawn;
	public int count { get { return _enemies_to_spawn.Count; } }
	public IReadOnlyList<Enemy> enemies_to_spawn { get { return _enemies_to_spawn; } }

	public EnemyGroup(Enemy enemy) {
		_enemies_to_spawn = new() { enemy };
	}

	public EnemyGroup(List<Enemy> enemies) {
		_enemies_to_spawn = new(enemies);
	}
}

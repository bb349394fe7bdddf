/*
 * While the linked enemy is active, spawns to_spawn every timer seconds through FightManager. It
 * uses spawn_point when one is set and the manager's default position otherwise.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour {
	[SerializeField]
	private Enemy enemy;
	[SerializeField]
	private float timer;
	[SerializeField]
	private Enemy to_spawn;
	[SerializeField]
	private Transform spawn_point;

	private float next_spawn;

	private void Awake() {
		next_spawn = Time.time + timer;
	}

	public void FixedUpdate() {
		if(enemy.is_active) {
			// The first spawn comes timer seconds after Awake. Because the check runs in
			// FixedUpdate, each interval ends on the next physics step after it expires.
			if(next_spawn < Time.time) {
				next_spawn = Time.time + timer;
				Spawn();
			}
		}
	}

	private void Spawn() {
		if(spawn_point != null) {
			Singleton<FightManager>.instance.SpawnEnemy(to_spawn, spawn_point.position);
		} else {
			Singleton<FightManager>.instance.SpawnEnemy(to_spawn);
		}
	}
}

/*
 * Spawns a shadow two units outside a random map edge and aims it at the opposite edge. Every
 * physics step the target drifts sideways along a randomly chosen axis direction, and the new
 * target is passed to ShadowPathfinder. Killing the shadow grants the player gold.
 */
using UnityEngine;

public class ShadowAI : MonoBehaviour {
	private IMapInfo map;
    private Vector2 start;
	private Vector2 end;
	private Vector2 direction;

	[SerializeField]
	private Enemy enemy;
	[SerializeField]
	private ShadowPathfinder pathfinder;
	[SerializeField]
	private float velocity;
	[SerializeField]
	private int reward;

	private void Awake() {
		map = Singleton<FightManager>.instance.map;
		enemy.onDie += Reward;

		// The integer overload excludes the max, so r is 0 to 3 and always matches one of the
		// branches.
		int r = Random.Range(0, 4);
		if(r == 0) {
			SpawnEast();
		} else if(r == 1) {
			SpawnNorth();
		} else if(r == 2) {
			SpawnSouth();
		} else if(r == 3) {
			SpawnWest();
		}
		transform.position = start;
    }

	private void FixedUpdate() {
		// velocity is in units per second: 1.5 × 0.02 moves the target 0.03 units per step.
		end += direction * velocity * Time.deltaTime;
		pathfinder.SetTarget(end);
	}

	private void SpawnSouth() {
		start = new Vector2(Random.Range(0, map.width), -2);
		end = new Vector2(start.x, map.height + 2);
		// Gives -1, 0 or 1, always perpendicular to the direction of travel. With 0 the target
		// stays fixed.
		direction = new Vector2(Random.Range(-1, 2), 0);
	}

	private void SpawnWest() {
		start = new Vector2(-2, Random.Range(0, map.height));
		end = new Vector2(map.width + 2, start.y);
		direction = new Vector2(0, Random.Range(-1, 2));
	}

	private void SpawnEast() {
		start = new Vector2(map.width + 2, Random.Range(0, map.height));
		end = new Vector2(-2, start.y);
		direction = new Vector2(0, Random.Range(-1, 2));
	}

	private void SpawnNorth() {
		start = new Vector2(Random.Range(0, map.width), map.height + 2);
		end = new Vector2(start.x, -2);
		direction = new Vector2(Random.Range(-1, 2), 0);
	}

	private void Reward(Enemy e, Damage d) {
		GameManager.player.AddGold(reward);
}
}

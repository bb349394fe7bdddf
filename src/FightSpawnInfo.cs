/*
 * Serializable fight setup: a list of waves copied from the input and exposed read-only, plus an
 * optional boss enemy that stays null when none is given.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FightSpawnInfo {
	[SerializeField] List<Wave> _waves_to_spawn;
	public int wave_count { get { return _waves_to_spawn.Count; } }
	public IReadOnlyList<Wave> waves_to_spawn { get { return _waves_to_spawn; } }
	public Enemy boss { get; private set; }

	public FightSpawnInfo(List<Wave> waves, Enemy boss = null) {
		_waves_to_spawn = new List<Wave>(waves);
		this.boss = boss;
	}
}

/*
 * Sends a vulture to a tower, preferring one that no other vulture has claimed, and applies the
 * unit buff when it arrives. On death or destroy the buff is removed and the tower claim is
 * released. If no towers exist, it heads for the nearest tile and polls every frame until a tower
 * appears.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VultureAI : MonoBehaviour {
	/// <summary>
	/// Static, so the claims are shared by all vultures; ClearTarget releases this vulture's claim.
	/// </summary>
	private static List<Tower> targeted = new List<Tower>();

	[SerializeField]
	private UnitBuffController buff;
	[SerializeField]
	private SpiderPathfinder flying_pathfinder;
	[SerializeField]
	private Enemy enemy;

	private Tower target;
	/// <summary>
	/// Stays -1 until ApplyBuff has run.
	/// </summary>
	private int buff_id = -1;

	private void Start() {
		enemy.onDie += RemoveBuff;
		flying_pathfinder.onTargetReached += ApplyBuff;

		IEnumerable<Tower> none_targeted = Singleton<FightManager>.instance.towers.Except(targeted);
		// When every tower is already claimed, a random tower is chosen, so several vultures can
		// share one.
		if(none_targeted.Count() > 0) {
			target = none_targeted.GetRandomFromEnumerable<Tower>();
		} else {
			if(Singleton<FightManager>.instance.towers.Count() == 0) {
				flying_pathfinder.SetTarget(Singleton<FightManager>.instance.map.GetClosestTile(transform.position));
				StartCoroutine(WaitForTarget());
				return;
			}
			target = Singleton<FightManager>.instance.towers.GetRandom<Tower>();
		}
		targeted.Add(target);
		flying_pathfinder.SetTarget(Singleton<FightManager>.instance.map.GetTile(target.position));
	}

	private IEnumerator WaitForTarget() {
		// Waits until a tower exists, then picks one.
		while(target == null) {
			if(Singleton<FightManager>.instance.towers.Count() > 0) {
				target = Singleton<FightManager>.instance.towers.GetRandom<Tower>();
				targeted.Add(target);
				flying_pathfinder.SetTarget(Singleton<FightManager>.instance.map.GetTile(target.position));
			}
			yield return null;
		}
	}

	private void ApplyBuff() {
		if(target == null) {
			return;
		}
		buff_id = buff.Apply(target.unit, GameManager.world);
	}

	private void RemoveBuff(Enemy e, Damage d) {
		RemoveBuff();
	}

	private void RemoveBuff() {
		buff.Remove(buff_id);

		if(target != null) {
			ClearTarget();
		}
	}

	private void ClearTarget() {
		targeted.Remove(target);
		target = null;
	}

	private void OnDestroy() {
		// After a death, target is already null, so only the controller's Remove call runs again.
		RemoveBuff();
	}
}

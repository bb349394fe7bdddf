/*
 * While S is held, logs every tower known to the fight manager with its unit's silenced flag, once
 * per frame.
 */
using UnityEngine;

public class ReadSilence : MonoBehaviour {
	[SerializeField] Tower tower;

	private void Start() {
		
	}

	private void Update() {
        if (Input.GetKey(KeyCode.S)) {
			foreach (Tower tower in Singleton<FightManager>.instance.towers) {
				Debug.Log(tower + " : " + tower.unit.is_silenced);
			}
        }
	}
}

/*
 * Its public methods pass scene-change requests on to the game manager and can serve as UI event
 * targets.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour {
	public void LoadFightScene() {
		GameManager.LoadFightScene();
	}

	public void LoadTitleScene() {
		Singleton<GameManager>.instance.LoadTitleScene();
	}

	public void LoadStatsScene() {
		Singleton<GameManager>.instance.LoadStatsScene();
	}
}

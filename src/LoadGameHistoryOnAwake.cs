/*
 * On Start, passes GameStatTracker's history to whatever handlers onLoad holds.
 */
using UnityEngine;

public class LoadGameHistoryOnAwake : MonoBehaviour {
    [SerializeField]
    private GameHistoryEvent onLoad;

    private void Start() {
        onLoad?.Invoke(Singleton<GameStatTracker>.instance.history);
    }
}

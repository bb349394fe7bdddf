/*
 * Shows the player's income as "+value G" and refreshes it whenever the income stat changes. The
 * handler is removed again on destroy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IncomeTracker : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI text;

    private void Start() {
        GameManager.player.income.on_changed += UpdateIncome;
        UpdateIncome(GameManager.player.income);
    }

    private void UpdateIncome(Stat income) {
        // The "0.#" format keeps at most one decimal, so 12.34 shows +12.3G and 12 shows +12G.
        text.text = "+" + income.value.ToString("0.#") + "G";
    }

    private void OnDestroy() {
        GameManager.player.income.on_changed -= UpdateIncome;
    }
}

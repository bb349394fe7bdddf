/*
 * Shows the income upgrade cost and, on Upgrade, asks GameManager to upgrade, refreshing the cost
 * only when the upgrade succeeds.
 */
using TMPro;
using UnityEngine;

public class IncomeUpgradeButton : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI cost;

    private void Awake() {
        cost.text = $"{GameManager.income_upgrade_cost}G";
    }

    public void Upgrade() {
        if (Singleton<GameManager>.instance.TryUpgradeIncome()) {
            cost.text = $"{GameManager.income_upgrade_cost}G";
        }
    }
}

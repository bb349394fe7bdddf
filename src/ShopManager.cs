/*
 * Runs the unit shop UI. Awake fills each button with a random unit from the shop pool and listens
 * for clicks. Buying spends gold, hides the button and raises the unit's count, adding the unit to
 * the player's list only when it is new. Refreshing rerolls and reshows every button, and a
 * successful upgrade redraws the odds and the upgrade cost.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ShopManager : MonoBehaviour {
	[SerializeField] private List<UnitShopButton> unit_buttons;
	[SerializeField] private ShopDistributionDisplay distribution_display;
	[SerializeField] private TextMeshProUGUI shop_upgrade_text;

	private void Awake() {
		foreach (UnitShopButton button in unit_buttons) {
			button.SetButton(GameManager.shop.GetRandom());
			button.onButtonClick += TryBuyUnit;
		}

		distribution_display.LoadCurrentDistribution();
		shop_upgrade_text.text = $"{GameManager.shop_upgrade_cost}G";
	}

	public void TryRefresh() {
		// A reroll costs a flat 2 gold; nothing changes if the player cannot pay.
		if (GameManager.player.TrySpendGold(2)) {
			Refresh();
		}
	}

	public void ForceRefresh() {
		Refresh();
	}

	/// <summary>
	/// Offers random units the player already owns instead of units from the shop pool.
	/// </summary>
	public void ForceRefreshFromPlayerList() {
		foreach (UnitShopButton button in unit_buttons) {
			button.SetButton(GameManager.player.unit_list.GetRandom());
			button.gameObject.SetActive(true);
		}
	}

	public void TryUpgrade() {
		if (Singleton<GameManager>.instance.TryUpgradeShop()) {
			distribution_display.LoadCurrentDistribution();
			shop_upgrade_text.text = $"{GameManager.shop_upgrade_cost}G";
		}
	}

	private void Refresh() {
		foreach (UnitShopButton button in unit_buttons) {
			button.gameObject.SetActive(true);
			button.SetButton(GameManager.shop.GetRandom());
		}
	}

	private void TryBuyUnit(UnitButton button) {
		Unit unit = button.unit;

		//Dont buy if cap is reached and the unit isnt in the list already
		if (GameManager.player.unit_list.Count >= GameManager.unit_cap &&
			!GameManager.player.unit_list.Contains(unit)
		) {
			return;
		}

		if (!GameManager.player.TrySpendGold(unit.cost)) {
			return;
		}

		// The button hides only after payment succeeds, so a failed purchase leaves it on offer.
		button.gameObject.SetActive(false);
		BuyUnit(unit);
	}

	private void BuyUnit(Unit unit) {
		unit.IncrementUnit(1);

		if (!GameManager.player.unit_list.Contains(unit)) {
			GameManager.player.AddUnit(unit);
		}
	}
}

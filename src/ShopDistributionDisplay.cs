/*
 * Shows the shop's five tier weights as percentage labels, taken from either the current or the
 * next distribution. Each weight is printed as it is with a percent sign appended, so a weight of
 * 35 reads 35%.
 */
using TMPro;
using UnityEngine;

public class ShopDistributionDisplay : MonoBehaviour {
	[SerializeField] private TextMeshProUGUI tier_1;
	[SerializeField] private TextMeshProUGUI tier_2;
	[SerializeField] private TextMeshProUGUI tier_3;
	[SerializeField] private TextMeshProUGUI tier_4;
	[SerializeField] private TextMeshProUGUI tier_5;

	public void LoadCurrentDistribution() {
		LoadUnitDistribution(GameManager.shop.current_distribution);
	}

	public void LoadNextDistribution() {
		LoadUnitDistribution(GameManager.shop.next_distribution);
	}

	/// <summary>
	/// Accepts any weight source, not only the shop's two.
	/// </summary>
	public void LoadUnitDistribution(IShopWeight distribution) {
		tier_1.text = $"{distribution.tier_1}%";
		tier_2.text = $"{distribution.tier_2}%";
		tier_3.text = $"{distribution.tier_3}%";
		tier_4.text = $"{distribution.tier_4}%";
		tier_5.text = $"{distribution.tier_5}%";
	}
}

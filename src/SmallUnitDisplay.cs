/*
 * Shows a unit's color and rank on a small icon, either from a live unit or from a stored unit
 * stat with a color given by the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SmallUnitDisplay : MonoBehaviour {
	[SerializeField] private Image icon;
	[SerializeField] private TextMeshProUGUI rank;

    public void Set(Unit unit) {
		icon.color = unit.color;
		rank.text = $"{unit.rank}";
	}

	public void Set(UnitStat unit, Color color) {
		icon.color = color;
		rank.text = $"{unit.rank}";
	}
}

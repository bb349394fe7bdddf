/*
 * Runs the shop screen, with four slots offering units from GameManager.shop and one sell button
 * per unit in the player's unit list. Start builds the owned buttons, fills the slots, wires slot
 * clicks to BuyUnit and subscribes to gold changes. Buying and selling go through
 * GameManager.player for gold and the unit list. Afterwards the alignment group, unit count and
 * button dictionary are updated to match that list. OnDestroy removes the handlers while a
 * GameManager still exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopUIManager : MonoBehaviour
{
	[SerializeField]
	private UnitButton unit_button_prefab;
	[SerializeField]
	private Transform unit_button_parent;
	[SerializeField]
	private UnitShopButton shop_button_1;
	[SerializeField]
	private UnitShopButton shop_button_2;
	[SerializeField]
	private UnitShopButton shop_button_3;
	[SerializeField]
	private UnitShopButton shop_button_4;
	[SerializeField]
	private TextMeshProUGUI gold_text;
	[SerializeField]
	private TextMeshProUGUI unit_count_text;
	[SerializeField]
	private Button refresh;
	[SerializeField]
	private Button buy_xp;
	[SerializeField]
	private AlignmentGroupDisplay alignments;
	[SerializeField]
	private ItemGroupDisplay items;
	[SerializeField]
	private TextMeshProUGUI tier_1;
	[SerializeField]
	private TextMeshProUGUI tier_2;
	[SerializeField]
	private TextMeshProUGUI tier_3;
	[SerializeField]
	private TextMeshProUGUI tier_4;
	[SerializeField]
	private TextMeshProUGUI tier_5;

	[SerializeField]
	private TextMeshProUGUI level;
	[SerializeField]
	private TextMeshProUGUI xp_text;
	[SerializeField]
	private Slider xp_slider;

	/// <summary>
	/// Maps each owned unit to its sell button. AddButton's Dictionary.Add throws if the unit is
	/// already a key, and RemoveButton's indexer throws if it is absent.
	/// </summary>
	Dictionary<Unit, UnitButton> buttons;

	/// <summary>
	/// Shows all four slots offering the same unit.
	/// </summary>
	public void FillShop(Unit unit)
	{
		shop_button_1.gameObject.SetActive(true);
		shop_button_2.gameObject.SetActive(true);
		shop_button_3.gameObject.SetActive(true);
		shop_button_4.gameObject.SetActive(true);
		shop_button_1.SetButton(unit);
		shop_button_2.SetButton(unit);
		shop_button_3.SetButton(unit);
		shop_button_4.SetButton(unit);
	}

	void Start()
	{
		buttons = new Dictionary<Unit, UnitButton>();
		foreach (Unit unit in GameManager.player.unit_list)
		{
			AddButton(unit);
		}

		refresh.onClick.AddListener(BuyRefresh);
		Refresh();
		items.DisplayItems(GameManager.player.items);

		shop_button_1.onButtonClick += BuyUnit;
		shop_button_2.onButtonClick += BuyUnit;
		shop_button_3.onButtonClick += BuyUnit;
		shop_button_4.onButtonClick += BuyUnit;

		alignments.UpdateAlignmentGroup();
		GameManager.player.onGoldChanged += UpdateGold;
		GameManager.onLevelChosen += SetLevel;
		// Zero changes, passed only to draw the current balance once before any gold event
		// arrives.
		UpdateGold(0, 0, GameManager.player.gold, GameManager.player.silver);
		UpdateUnitCount(GameManager.player.unit_list.Count);
	}

	void UpdateGold(int gold_change, int silver_change, int current_gold, int current_silver)
	{
		// Gold and silver are joined by a dot, so 12 gold and 5 silver read "Gold: 12.5".
		gold_text.text = "Gold: " + current_gold + "." + current_silver;
	}

	void UpdateUnitCount(int count)
	{
		unit_count_text.text = string.Format("{0}/{1}", count, GameManager.unit_cap);
	}

	void BuyUnit(UnitButton button)
	{
		// At the cap, a unit already in the list can still be bought, since it is not added again.
		Unit unit = button.unit;
		// Player can't buy any more units
		if (GameManager.player.unit_list.Count >= GameManager.unit_cap && !GameManager.player.unit_list.Contains(unit))
			return;

		// Gold is spent only after the cap check passes; a purchase that cannot be paid leaves the
		// slot visible.
		if (!GameManager.player.TrySpendGold(unit.cost))
			return;

		// Hides the bought slot until the next Refresh makes all four active again.
		button.gameObject.SetActive(false);
		unit.IncrementUnit(1);
		// If the unit was newly bought and not a unit the player already owns
		if (!GameManager.player.unit_list.Contains(unit))
		{
			GameManager.player.AddUnit(unit);
			AddButton(unit);
			alignments.UpdateAlignmentGroup();
			UpdateUnitCount(GameManager.player.unit_list.Count);
		}
	}

	void SetLevel()
	{
	}

	void BuyRefresh()
	{
		// A refresh costs 2 gold; without it the current offers stay.
		if(GameManager.player.TrySpendGold(2))
			Refresh();
	}

	void Refresh()
	{
		shop_button_1.gameObject.SetActive(true);
		shop_button_2.gameObject.SetActive(true);
		shop_button_3.gameObject.SetActive(true);
		shop_button_4.gameObject.SetActive(true);

		shop_button_1.SetButton(GameManager.shop.GetRandom());
		shop_button_2.SetButton(GameManager.shop.GetRandom());
		shop_button_3.SetButton(GameManager.shop.GetRandom());
		shop_button_4.SetButton(GameManager.shop.GetRandom());
	}

	void SellUnit(UnitButton button)
	{
		Unit unit = button.unit;
		// Sale price is 70% of xp times cost, rounded up: xp 3 and cost 2 give ceil(4.2) = 5 gold.
		GameManager.player.AddGold(Mathf.CeilToInt(unit.xp * unit.cost * 0.70f), 0);
		GameManager.player.RemoveUnit(unit);
		unit.ClearUnit();
		UpdateGold(0, 0, GameManager.player.gold, GameManager.player.silver);
		RemoveButton(unit);
		alignments.UpdateAlignmentGroup();
		UpdateUnitCount(GameManager.player.unit_list.Count);
	}

	void AddButton(Unit unit)
	{
		UnitButton button = Instantiate(unit_button_prefab, unit_button_parent);
		button.SetButton(unit);

		button.onButtonClick += SellUnit;

		buttons.Add(unit, button);
	}

	void RemoveButton(Unit unit)
	{
		Destroy(buttons[unit].gameObject);
		buttons.Remove(unit);
	}

	void OnDestroy()
	{
		// The handlers are reached through GameManager, so they are removed only while its
		// singleton exists.
		if (Singleton<GameManager>.has_instance)
		{
			GameManager.player.onGoldChanged -= UpdateGold;
			GameManager.onLevelChosen -= SetLevel;
		}
	}
}

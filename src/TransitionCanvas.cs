/*
 * Drives the overlay shown between encounters. Each Display method hides all panels, then fills
 * and shows one panel, and all of them except item targeting play the Open animation. is_open
 * makes the animator triggers fire only on real state changes. The shop stores the clicked
 * button's item in chosen_item. The targeting panel lists the player's units and applies
 * targeting_item to the clicked unit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; 
using UnityEngine.EventSystems; 
using TMPro;
using UnityEngine.Rendering;


public class TransitionCanvas : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI earned;
    [SerializeField]
    TextMeshProUGUI loot;
    [SerializeField]
    TextMeshProUGUI interest;
    [SerializeField]
    TextMeshProUGUI cap;
    [SerializeField]
    Animator animator;

    [SerializeField]
    GameObject end_encounter_panel;
    [SerializeField]
    GameObject shop_panel;
    [SerializeField]
    GameObject loading_panel;
    [SerializeField]
    GameObject target_panel;
    [SerializeField]
    GameObject win_panel;

    [SerializeField]
    List<ItemShopButton> item_buttons;
    [SerializeField]
    List<UnitButton> unit_buttons;

    [SerializeField]
    Image targeting_icon;

    public Item chosen_item { get; private set; }
    public Item targeting_item { get; private set; }

    bool is_open = false;

    public void DisplayEndEncounter(int earned, int looted_gold, int looted_silver, int interest, int silver_interest, bool is_cap_increased)
    {
        ClosePanels();

        SetEarned(earned);
        SetInterest(interest, silver_interest);
        SetLooted(looted_gold, looted_silver);
        SetCap(is_cap_increased);

        end_encounter_panel.SetActive(true);
        Open();
    }

    /// <summary>
    /// chosen_item is cleared first so a pick from an earlier shop cannot carry over; at least
    /// three item buttons are needed.
    /// </summary>
    public void DisplayShop( Item item_1, Item item_2, Item item_3)
    {
        chosen_item = null;
        ClosePanels();

        item_buttons[0].SetItem(item_1);
        item_buttons[1].SetItem(item_2);
        item_buttons[2].SetItem(item_3);
        shop_panel.SetActive(true);

        Open();
    }

    public void DisplayWinPanel()
    {
        ClosePanels();

        win_panel.SetActive(true);

        Open();
    }

    /// <summary>
    /// Does not call Open, so the canvas keeps its current open state.
    /// </summary>
    public void DisplayItemUnitSelection(Item item)
    {
        this.targeting_item = item;
        targeting_icon.sprite = item.icon;
        ClosePanels();

        // The first loop fills one button per unit up to the smaller count, and the second hides
        // leftover buttons. Example: five buttons and three units show three buttons and hide two.
        int i = 0;
        for( ; i < unit_buttons.Count && i < GameManager.player.unit_list.Count; i++ )
        {
            unit_buttons[i].gameObject.SetActive(true);
            unit_buttons[i].SetButton(GameManager.player.unit_list[i]);
        }
        for(; i < unit_buttons.Count; i++)
        {
            unit_buttons[i].gameObject.SetActive(false);
        }
        target_panel.SetActive(true);
    }
    public void Load()
    {
        ClosePanels();
        loading_panel.SetActive(true);
        Open();
    }

    /// <summary>
    /// Close and Open only set a trigger on a real state change, so repeated calls queue no extra
    /// animation triggers.
    /// </summary>
    public void Close()
    {
        if ( is_open )
        {
            animator.SetTrigger("Close");
            is_open = false;
        }
    }

    private void Open()
    {
        if ( !is_open )
        {
            animator.SetTrigger("Open");
            is_open = true;
        }
    }

    void ClosePanels()
    {
        end_encounter_panel.SetActive(false);
        loading_panel.SetActive(false);
        shop_panel.SetActive(false);
        target_panel.SetActive(false);
        win_panel.SetActive(false);
    }

    void SetEarned(int gold)
    {
        earned.text = $"Gold Earned: {gold}";
    }
    /// <summary>
    /// Amounts print as gold.silver, so 3 gold and 5 silver show as 3.5.
    /// </summary>
    void SetLooted(int gold, int silver)
    {
        loot.text = $"Looted: {gold}.{silver}";
    }
    void SetCap(bool is_cap)
    {
        cap.enabled = is_cap;
    }
    void SetInterest(int gold, int silver)
    {
        interest.text = $"Interest: {gold}.{silver}";
    }



    /// <summary>
    /// Each lambda captures a fixed list element, so the handler knows which shop button was
    /// clicked.
    /// </summary>
    void Awake()
    {
        item_buttons[0].button.onClick.AddListener( ()=> OnShopButtonUsed(item_buttons[0]));
        item_buttons[1].button.onClick.AddListener( ()=> OnShopButtonUsed(item_buttons[1]));
        item_buttons[2].button.onClick.AddListener( ()=> OnShopButtonUsed(item_buttons[2]));

        foreach( UnitButton unit_button in unit_buttons)
        {
            unit_button.onButtonClick += ItemTargetClick;
        }
    }

    /// <summary>
    /// Clicks are ignored when no item is waiting for a target; an item is applied once and then
    /// cleared.
    /// </summary>
    void ItemTargetClick(UnitButton button)
    {
        if( targeting_item != null)
        {
            targeting_item.ApplyTarget(button.unit);
            targeting_item = null;
        }
    }

    /// <summary>
    /// Only records the choice; no panel closes here.
    /// </summary>
    void OnShopButtonUsed(ItemShopButton button)
    {
        chosen_item = button.item;
    }
}

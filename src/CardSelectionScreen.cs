/*
 * Lists one shop button per unit and reports clicks through onUnitSelected with the clicked unit.
 * LoadCardlist creates the buttons list, so it must run before SetVisibleUnits, which only shows
 * or hides buttons that already exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardSelectionScreen : MonoBehaviour
{
    [SerializeField]
    private UnitShopButton button;
    [SerializeField]
    private Transform content;

    private List<UnitShopButton> buttons;

    public event System.Action<Unit> onUnitSelected;

    public void LoadCardlist(IEnumerable<Unit> units)
    {
        Utilities.DestroyChildren(content);
        buttons = new List<UnitShopButton>();
        foreach(Unit unit in units)
        {
            UnitShopButton b = Instantiate(button, content);
            b.SetButton(unit);
            b.onButtonClick += SelectUnit;
            buttons.Add(b);
        }
    }

    public void SetVisibleUnits(IEnumerable<Unit> units)
    {
        // The set gives quick lookups per button; units that have no button are ignored.
        HashSet<Unit> u = new HashSet<Unit>(units);
        foreach (UnitShopButton button in buttons)
        {
            if (u.Contains(button.unit))
            {
                button.gameObject.SetActive(true);
                // Each button that stays visible is refreshed with its own unit.
                button.SetButton(button.unit);
            }
            else
            {
                button.gameObject.SetActive(false);
            }
        }
    }

    private void SelectUnit(UnitButton button)
    {
        onUnitSelected?.Invoke(button.unit);
    }
}

/*
 * Shows the player's unit count against the unit cap in a text label, refreshing whenever a unit
 * is added or removed.
 */
using TMPro;
using UnityEngine;

public class UnitCountTracker : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text;

    public void Awake()
    {
        GameManager.player.units.onUnitAdded += UpdateUnit;
        GameManager.player.units.onUnitRemoved += UpdateUnit;
        // Fills the label once at start; the unit argument is not used.
        UpdateUnit(null);
    }

    private void UpdateUnit(Unit unit)
    {
        if (Singleton<GameManager>.has_instance) 
            text.text = 
                string.Format("Units: {0}/{1}", 
                GameManager.player.unit_list.Count, 
                GameManager.unit_cap);
    }

    private void OnDestroy()
    {
        // Unsubscribes only while the GameManager still exists.
        if (Singleton<GameManager>.has_instance)
        {
            GameManager.player.units.onUnitAdded -= UpdateUnit;
            GameManager.player.units.onUnitRemoved -= UpdateUnit;
        }
    }
}

/*
 * Shows the player's gold and silver in two text fields. It paints the current values in Awake and
 * repaints on each gold change until destroyed.
 */
using UnityEngine;
using TMPro;

public class GoldTracker : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI gold;
    [SerializeField] TextMeshProUGUI silver;
    public void Awake()
    {
        GameManager.player.onGoldChanged += UpdateGold;
        UpdateGold(0, 0, GameManager.player.gold, GameManager.player.silver);
    }
    void UpdateGold(int gold_change,int silver_change,int current_gold, int current_silver)
    {
        gold.text = $"{current_gold}";
        silver.text = $"{current_silver}";
    }
    void OnDestroy()
    {
        // Detaches from the player's event so it no longer calls this destroyed component.
        GameManager.player.onGoldChanged -= UpdateGold;
    }
}

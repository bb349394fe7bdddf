/*
 * Writes fight progress into two labels: the wave line from the spawn info's wave count and a
 * zero-based index, and the count of remaining enemies.
 */
using UnityEngine;
using TMPro;

public class StatusPanelUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI status_text;

    [SerializeField]
    private TextMeshProUGUI enemy_count_text;


    public void UpdateWaveText(FightSpawnInfo info, Wave wave, int wave_index)
    {
        // wave_index is zero-based, so the first wave reads "Wave 1/N".
        status_text.text = "Wave " + (wave_index + 1) + "/" + info.wave_count;
    }

    public void UpdateEnemyCount(int count)
    {
        enemy_count_text.text = count + " Enemies Remaining";
    }
}

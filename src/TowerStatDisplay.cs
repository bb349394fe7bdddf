/*
 * Fills one row of a unit stats summary, with damage and kill bars scaled against maxima supplied
 * by the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class TowerStatDisplay : MonoBehaviour
{
    [SerializeField]
    StringSlider damage_slider;
    [SerializeField]
    StringSlider kills_slider;
    [SerializeField]
    TextMeshProUGUI unit_name;
    [SerializeField]
    TextMeshProUGUI xp;
    [SerializeField]
    TextMeshProUGUI rank;
    [SerializeField]
    Image background;

    public void Set(IUnitStat stat, float damage_max, int kills_max, Color color)
    {
        unit_name.text = stat.name;
        xp.text = $"XP {stat.xp}";
        rank.text = $"Rank {stat.rank}";
        // Fill is the fraction of the maximum: 250 damage against 1000 gives 0.25. The label
        // truncates damage to an integer.
        damage_slider.Set(stat.damage_dealt/damage_max, $"{(int)stat.damage_dealt}");
        // The cast avoids integer division, which would give 0 for any count below the maximum.
        kills_slider.Set(((float)(stat.enemies_slain))/kills_max, $"{stat.enemies_slain}");
        background.color = color;
    }
}

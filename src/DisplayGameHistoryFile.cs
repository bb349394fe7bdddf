/*
 * Fills a summary entry for a past run: the title, the number of stages completed, and the final
 * team sorted highest rank first. Each unit is drawn in its colour, looked up by name. The
 * three-argument form also wires up the button.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DisplayGameHistoryFile : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI stages_completed;
    [SerializeField]
    private Transform units;
    [SerializeField]
    private SmallUnitDisplay small_unit_display_prefab;
    [SerializeField]
    private Button button;

    public void Display(GameHistory history, string title)
    {
        this.title.text = title;
        // Shows stages attempted minus one, so 5 attempted displays 4.
        stages_completed.text = $"Stages Completed: {history.stages_attempted - 1}";
        foreach(UnitStat stat in history.final_team.OrderByDescending(unit => unit.rank))
        {
            SmallUnitDisplay d = Instantiate(small_unit_display_prefab, units);
            d.Set(stat, UnitList.GetUnit(stat.name).color);
        }
    }

    public void Display(GameHistory history, string title, UnityAction onClick)
    {
        Display(history, title);
        // Each call adds another listener; none are removed here.
        button.onClick.AddListener(onClick);
    }
}

/*
 * Fills a stats screen from a GameHistory. It adds one "Final" button for the whole run and one
 * button per stage, newest first. Each button reloads the shared LabelValue rows and the per-tower
 * displays. LoadNewStats must run first, since both loaders read the history it stores. Rows that
 * change meaning between views, such as bosses and stage, get a new caption through Set, and the
 * other rows change only their value.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LoadStats : MonoBehaviour {
    [SerializeField]
    private LabelValue boss_count;

    [SerializeField]
    private LabelValue enemy_count;

    [SerializeField]
    private LabelValue damage_count;

    [SerializeField]
    private LabelValue gold_count;

    [SerializeField]
    private LabelValue lives_count;

    [SerializeField]
    private LabelValue stage_count;

    [SerializeField]
    private Transform button_parent;

    [SerializeField]
    private LabelButton button;

    [SerializeField]
    private TowerStatDisplay stat_display_prefab;

    [SerializeField]
    private Transform stat_display_parent;

    private GameHistory history;

    public void LoadNewStats(GameHistory history) {
        this.history = history;

        button_parent.DestroyChildren();
        LabelButton final = Instantiate(button, button_parent);
        final.SetLabel("Final");
        final.onClick.AddListener(LoadFinalStats);

        // The loop runs backward so buttons list from the last stage down. current_index copies i
        // so that each lambda keeps its own stage number.
        for (int i = history.stages.Count - 1; i >= 0; i--) {
            LabelButton stage = Instantiate(button, button_parent);
            stage.SetLabel($"Stage {i + 1}");
            IStageStat current = history.stages[i];
            int current_index = i;
            stage.onClick.AddListener(() => LoadStageStats(current, current_index + 1));
        }

        LoadFinalStats();
    }

    private void LoadFinalStats() {
        // Every fifth stage attempted counts as a boss, so 12 attempted gives 2 bosses and 11
        // stages completed.
        this.boss_count.Set("Bosses Defeated", $"{history.stages_attempted / 5}");
        this.enemy_count.SetValue($"{history.enemies_slain}");
        this.stage_count.Set("Stages Completed", $"{history.stages_attempted - 1}");
        this.damage_count.SetValue($"{(int)history.damage_dealt}");
        // Gold and silver are joined by a dot, so 5 gold and 3 silver show as "5.3".
        this.gold_count.SetValue($"{history.gold_earned}.{history.silver_earned}");
        this.lives_count.SetValue($"{history.lives_lost}");

        stat_display_parent.DestroyChildren();

        // Towers are sorted by xp, highest first. Each display gets the run's totals and the
        // unit's color, looked up by name.
        foreach (var stat in history.final_team.OrderByDescending(a => a.xp)) {
            TowerStatDisplay display = Instantiate(stat_display_prefab, stat_display_parent);
            display.Set(stat, history.damage_dealt, history.enemies_slain, UnitList.GetUnit(stat.name).color);
        }
    }

    private void LoadStageStats(IStageStat stat, int index) {
        this.boss_count.Set("Boss", stat.is_boss ? stat.boss_name : "None");
        this.enemy_count.SetValue($"{stat.enemies_slain}");
        // index is already one-based, because the button passed current_index + 1.
        this.stage_count.Set("Stage", $"{index}");
        this.damage_count.SetValue($"{(int)stat.damage_dealt}");
        this.gold_count.SetValue($"{stat.gold_earned}.{stat.silver_earned}");
        this.lives_count.SetValue($"{stat.lives_lost}");

        stat_display_parent.DestroyChildren();

        foreach (var unit in stat.active_unit_list.OrderByDescending(a => a.xp)) {
            TowerStatDisplay display = Instantiate(stat_display_prefab, stat_display_parent);
            display.Set(unit, stat.damage_dealt, stat.enemies_slain, UnitList.GetUnit(unit.name).color);
        }
    }
}

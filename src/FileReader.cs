/*
 * Lists saved replays. Start makes sure a Replays folder exists under the persistent data path,
 * reads every .rep file newest first by creation time, and adds one display row for each file that
 * deserializes. Each file is read with BinaryFormatter limited by HistoryBinder, and clicking a
 * row raises onSelected with that GameHistory. GameHistory stores one StageStat per stage and the
 * final team as UnitStats. Its totals are sums over stages, and each stage's kills and damage are
 * sums over that stage's units.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;

public class FileReader : MonoBehaviour
{
    [SerializeField] private DisplayGameHistoryFile display_prefab;
    [SerializeField] private Transform content;
    [SerializeField] private GameHistoryEvent onSelected;

    private void Start()
    {
        // CreateDirectory does nothing if the folder already exists, so GetFiles never meets a
        // missing folder.
        Directory.CreateDirectory(Application.persistentDataPath + "/Replays");
        var file_list = Directory.GetFiles(Application.persistentDataPath + "/Replays", "*.rep").Select(fn => new FileInfo(fn)).OrderByDescending(f => f.CreationTime);
        Debug.Log(file_list.Count());
        foreach (var file in file_list)
        {
            ReadFile(file);
        }
    }

    /// <summary>
    /// Only SerializationException is caught, including the one HistoryBinder throws for foreign
    /// types. Such a file is skipped with a log and gets no row.
    /// </summary>
    private void ReadFile(FileInfo file)
    {
        var s = file.OpenRead();
        GameHistory history;
        try
        {
            var bf = new BinaryFormatter();
            bf.Binder = new HistoryBinder();
            history = (GameHistory)bf.Deserialize(s);
        }
        catch (SerializationException e)
        {
            Debug.Log("Failed to deserialize. Reason: " + e.Message);
            return;
        }
        finally
        {
            // Closes the stream on every path, including the early return.
            s.Close();
        }

        var display = Instantiate(display_prefab, content);

        // The row label is the file name without its extension, so game1.rep shows as game1.
        display.Display(history, Path.GetFileNameWithoutExtension(s.Name),
            () => {
                onSelected?.Invoke(history);
            });
    }

    /// <summary>
    /// Lets a replay file make only the history's own types; any other type fails the read.
    /// </summary>
    private class HistoryBinder : SerializationBinder
    {
        static readonly Type[] history_types = { typeof(GameHistory), typeof(StageStat), typeof(UnitStat), typeof(List<StageStat>), typeof(List<UnitStat>), typeof(StageStat[]), typeof(UnitStat[]) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Compares typeName against each listed type's FullName and ignores assemblyName.
            var type = history_types.FirstOrDefault(t => t.FullName == typeName);
            if (type == null)
                throw new SerializationException("Not a replay type: " + typeName);
            return type;
        }
    }
}



[Serializable]
public class GameHistory: IGameHistory
{
    /// <summary>
    /// These two lists are the only serialized fields; the totals below are computed from them on
    /// each read.
    /// </summary>
    List<StageStat> stage_stat_list;
    List<UnitStat> _final_team;

    
    
    public int stages_attempted { get { return stage_stat_list.Count; } }
    public IReadOnlyList<UnitStat> final_team { get { return _final_team; } }

    #region Not Serialized
    /// <summary>
    /// Each total sums over the stages, so it is 0 when no stage has been added.
    /// </summary>
    public int enemies_slain { get {return stage_stat_list.Sum(a => a.enemies_slain);}}
    public float damage_dealt { get {return stage_stat_list.Sum(a => a.damage_dealt);}}

    public int gold_earned { get {return stage_stat_list.Sum(a => a.gold_earned);}}
    public int silver_earned { get {return stage_stat_list.Sum(a => a.silver_earned);}}

    public int gold_spent { get {return stage_stat_list.Sum(a => a.gold_spent);}}
    public int lives_lost { get {return stage_stat_list.Sum(a => a.lives_lost);}}
    #endregion Not Serialized

    

    
    public IReadOnlyList<IStageStat> stages { get { return stage_stat_list; } }
    
    public GameHistory()
    {
        stage_stat_list = new List<StageStat>();
        _final_team = new List<UnitStat>();
    }

    public void AddStageStat(StageStat stat)
    {
        stage_stat_list.Add(stat);
    }

    public void AddStageStat(Player player)
    {
        stage_stat_list.Add(new StageStat(player));
    }

    public void AddStageStat(Player player, Enemy boss)
    {
        stage_stat_list.Add(new StageStat(player, boss));
    }
    
    /// <summary>
    /// Replaces any earlier final team with each unit's whole-run totals rather than its last-fight
    /// figures.
    /// </summary>
    public void AddFinalStat(Player player)
    {
        _final_team = new List<UnitStat>();
        foreach (var unit in player.unit_list)
        {
            _final_team.Add(new UnitStat(unit, true));
        }
    }
}

[Serializable]
public class StageStat: IStageStat
{
    List<UnitStat> _active_unit_list;

    public int lives_lost { get; set; }

    /// <summary>
    /// Kills and damage are sums over this stage's units, not stored values.
    /// </summary>
    public int enemies_slain { get { return active_unit_list.Sum(a => a.enemies_slain); } }
    public float damage_dealt { get { return active_unit_list.Sum(a => a.damage_dealt); } }

    public int gold_earned { get; set; }
    public int silver_earned { get; set; }

    public int gold_spent { get; set; }

    public IReadOnlyList<IUnitStat> active_unit_list { get { return _active_unit_list; } }
    public bool is_boss { get; private set; }
    public string boss_name { get; private set; }

    /// <summary>
    /// Takes a snapshot of every unit in the player's list, with its last-fight figures at
    /// construction time.
    /// </summary>
    public StageStat(Player player)
    {
        
        _active_unit_list = new List<UnitStat>();
        foreach (var unit in player.unit_list)
        {
            _active_unit_list.Add(new UnitStat(unit));
        }
    }

    /// <summary>
    /// Without a boss, is_boss stays false and boss_name stays null.
    /// </summary>
    public StageStat(Player player, Enemy boss) : this(player)
    {
        if (boss != null)
        {
            is_boss = true;
            boss_name = boss.info.name;
        }
    }
}

[Serializable]
public class UnitStat: IUnitStat
{
    public string name { get; private set; }
    public float damage_dealt { get; private set; }
    public int enemies_slain { get; private set; }
    public int rank { get; private set; }
    public int xp { get; private set; }

    /// <summary>
    /// is_total selects the unit's overall tracker; otherwise the last fight's tracker is read.
    /// </summary>
    public UnitStat(Unit unit, bool is_total = false)
    {
        name = unit.name;
        if (is_total)
        {
            damage_dealt = unit.tracker.damage.value;
            enemies_slain = unit.tracker.kills.value;
        }
        else
        {
            damage_dealt = unit.last_fight_tracker.damage.value;
            enemies_slain = unit.last_fight_tracker.kills.value;
        }
        rank = unit.rank;
        xp = unit.xp;
    }

    /// <summary>
    /// Copies name, rank and xp from another stat but takes the given damage and kills.
    /// </summary>
    public UnitStat(UnitStat unit, float damage, int kills)
    {
        name = unit.name;
        damage_dealt = damage;
        enemies_slain = kills;
        rank = unit.rank;
        xp = unit.xp;
    }
}

/*
 * Collects statistics for each fight and writes the run's history to a replay file when the game
 * ends. Start subscribes permanently to GameManager's game-over and encounter-begin events. Each
 * encounter start hooks the current FightManager and zeroes the counters, so each StageStat covers
 * one fight. Gold and life events from the player feed the counters once OnGameStart has bound
 * them. AddStage snapshots the counters when a fight completes or fails.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public class GameStatTracker : Singleton<GameStatTracker>
{
    public GameHistory history { get; private set; }

    private int gold_spent;
    private int gold_gained;
    private int silver_gained;
    private int lives_lost;

    public void Start()
    {
        history = new GameHistory();
        ResetTrackers();
        RegisterPermanentEvents();
    }

    public void OnGameStart()
    {
        history = new GameHistory();
        ResetTrackers();
        // Binds only to the Player that GameManager holds at call time, so later player
        // replacements are not observed.
        RegisterPlayerEvents();
    }
    private void RegisterPlayerEvents()
    {
        GameManager.player.onGoldChanged += TrackGold;
        GameManager.player.onLiveLost += TrackLiveLost;
    }
    private void AddStage(FightInfo info)
    {
        StageStat stat = new StageStat(GameManager.player, info.boss);
        stat.lives_lost = lives_lost;
        stat.gold_earned = gold_gained;
        stat.silver_earned = silver_gained;
        stat.gold_spent = gold_spent;
        history.AddStageStat(stat);
    }
    private void AddFinal()
    {
        history.AddFinalStat(GameManager.player);
    }
    private void OnGameEnd()
    {
        AddFinal();
        SaveToFile();
    }
    private void SaveToFile()
    {
        // The timestamp has ':' and '/' replaced by '.', since those characters cannot appear in a
        // file name. Each finished game gets its own .rep file.
        System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Replays");
        // Save our stats
        FileStream fs = new FileStream(Application.persistentDataPath+$"/Replays/{System.DateTime.Now.ToString().Replace(':', '.').Replace('/', '.')}.rep", FileMode.Create);
            Debug.Log(Application.persistentDataPath);
        // Save under a file name with the timestamp

        BinaryFormatter formatter = new BinaryFormatter();

        // Serialization failures are logged and rethrown, and the finally block closes the stream
        // in both cases.
        try
        {
            // Serialize our project and write it under a file
            formatter.Serialize(fs, history);
        }
        catch (SerializationException e)
        {
            Debug.Log("Failed to serialize. Reason: " + e.Message);
            throw;
        }
        finally
        {
            fs.Close();
            Debug.Log("Game Saved");
        }
    }

    private void RegisterFightManager()
    {
        Singleton<FightManager>.instance.onFightCompleted += AddStage;
        Singleton<FightManager>.instance.onFightFailed += AddStage;
    }

    private void ResetTrackers()
    {
        gold_spent = 0;
        gold_gained = 0;
        silver_gained = 0;
        lives_lost = 0;
    }

    private void OnEncounterBegin()
    {
        RegisterFightManager();
        ResetTrackers();
    }

    private void RegisterPermanentEvents()
    {
        GameManager.onGameOver += OnGameEnd;
        GameManager.onEncounterBegin += OnEncounterBegin;
    }

    private void TrackLiveLost(int amount_remaining, bool is_alive)
    {
        // Counts each life-lost event as one, whatever amount remains.
        lives_lost += 1;
    }

    private void TrackGold(int gold_change,int silver_change, int gold, int silver)
    {
        // Negative changes are added to gold_spent as they arrive. Gains convert silver into gold
        // at ten to one, so gaining 3 gold and 14 silver adds 4 gold and leaves 4 silver.
        if (gold_change < 0)
        {
            gold_spent += gold_change;
        }
        else
        {
            gold_gained += gold_change;
            silver_gained += silver_change;
            while (silver_gained >= 10)
            {
                silver_gained -= 10;
                gold_gained += 1;
            }
        }
    }
}

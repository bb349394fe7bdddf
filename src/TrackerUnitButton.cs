/*
 * A unit button that also shows one tracked statistic, kills or damage, as a count and a slider
 * filled against the player's maximum for the chosen scope. The scope chooses between the unit's
 * tracker and its last_fight_tracker. The button subscribes to that tracker's onUpdate, and every
 * change of unit or scope unsubscribes from the old tracker first, so only one subscription is
 * live. It also listens to the encounter maximum so bars rescale when the top value changes.
 */
using UnityEngine;
using TMPro;


public class TrackerUnitButton : UnitButton
{

    [SerializeField]
    TrackScope scope = TrackScope.encounter; 
    [SerializeField]
    TextMeshProUGUI count;
    [SerializeField]
    TrackedStat tracked;

    [SerializeField]
    Slider slider;

    public enum TrackScope { game, encounter}
    public enum TrackedStat { none, kills, damage }

    /// <summary>
    /// The raw count, used by TrackerStatPanel for sorting; it keeps its last value while tracked
    /// is none.
    /// </summary>
    public float value { get; private set; } = 0;


    /// <summary>
    /// Unregisters the old unit before the base class swaps it and registers the new one after, so
    /// the old unit's tracker stops calling this button.
    /// </summary>
    public override void SetButton(Unit new_unit)
    {
        UnregisterUnit(unit);
        base.SetButton(new_unit);
        RegisterUnit(unit);
        if (unit == null)
        {
            return;
        }

        if( scope == TrackScope.encounter)
        {
            UpdateTracker( unit.last_fight_tracker, GameManager.player.max_encounter_tracker);
        }
        else if ( scope == TrackScope.game )
        {
            UpdateTracker(unit.tracker, GameManager.player.max_tracker);
        }
    }

    /// <summary>
    /// Scope is set before SetButton so registration targets the right tracker. SetTrackedStat then
    /// refreshes the display for the new stat.
    /// </summary>
    public void SetButton(Unit new_unit, TrackedStat tracked, TrackScope scope)
    {
        this.scope = scope;
        SetButton(new_unit);
        SetTrackedStat(tracked);
        return;
    }
    

    /// <summary>
    /// none hides the slider and count; any other stat shows them and refreshes from the trackers
    /// for the current scope.
    /// </summary>
    public virtual void SetTrackedStat(TrackedStat to_track)
    {
        if( to_track == TrackedStat.none)
        {
            slider.gameObject.SetActive(false);
            count.enabled = false;
        }
        else
        {
            slider.gameObject.SetActive(true);
            count.enabled = true;
        }

        this.tracked = to_track;
        if (unit == null)
        {
            return;
        }

        if( scope == TrackScope.encounter)
        {
            UpdateTracker( unit.last_fight_tracker, GameManager.player.max_encounter_tracker);
        }
        else if ( scope == TrackScope.game )
        {
            UpdateTracker(unit.tracker, GameManager.player.max_tracker);
        }

        return;
    }


    /// <summary>
    /// Unregistering must happen while scope still names the old tracker; otherwise the handler
    /// would stay attached to the old tracker.
    /// </summary>
    public void SetScope(TrackScope new_scope)
    {
        if( new_scope == scope )
        {
            return;
        }

        UnregisterUnit(unit);
        scope = new_scope;
        RegisterUnit(unit);
        if (unit == null)
        {
            return;
        }

        if( scope == TrackScope.encounter)
        {
            UpdateTracker( unit.last_fight_tracker, GameManager.player.max_encounter_tracker);
        }
        else if ( scope == TrackScope.game )
        {
            UpdateTracker(unit.tracker, GameManager.player.max_tracker);
        }
    }

    void UnregisterUnit(Unit unit)
    {
        if( unit == null )
        {
            return;
        }

        if( scope == TrackScope.game )
        {
            unit.tracker.onUpdate -= UpdateTracker;
        }
        else if (scope == TrackScope.encounter)
        {
            unit.last_fight_tracker.onUpdate -= UpdateTracker;
        }
    }
    void RegisterUnit(Unit unit)
    {
        if( unit == null )
        {
            return;
        }

        if( scope == TrackScope.game )
        {
            unit.tracker.onUpdate += UpdateTracker;
        }
        else if ( scope ==  TrackScope.encounter)
        {
            unit.last_fight_tracker.onUpdate += UpdateTracker;
        }
    }

    /// <summary>
    /// Skips the base XP update when no XP slider is assigned.
    /// </summary>
    protected override void UpdateXP(Unit unit)
    {
        if( xp_slider )
            base.UpdateXP(unit);
    }

    /// <summary>
    /// Handler for the unit tracker's onUpdate; it picks the maximum that matches the current
    /// scope.
    /// </summary>
    void UpdateTracker(IStatTracker tracker)
    {
        UpdateTracker(tracker, scope == TrackScope.game ? GameManager.player.max_tracker : GameManager.player.max_encounter_tracker);
    }
    /// <summary>
    /// With tracked set to none, the display is left unchanged.
    /// </summary>
    void UpdateTracker(IStatTracker tracker, IStatTracker max)
    {
         switch( tracked )
        {
        case TrackedStat.damage:
            UpdateTracker( tracker.damage.value, max.damage.value);
            break;
        case TrackedStat.kills:
            UpdateTracker( tracker.kills.value, max.kills.value);

            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Handler for the encounter maximum's onUpdate. It ignores the passed maximum and reloads this
    /// unit's trackers for the current scope, so game-scope buttons refresh too.
    /// </summary>
    void UpdateTrackerCap(IStatTracker max)
    {
        if( !unit )
        {}
        else if( scope == TrackScope.encounter)
        {
            UpdateTracker( unit.last_fight_tracker ,  GameManager.player.max_encounter_tracker );
        }
        else if( scope == TrackScope.game)
        {
            UpdateTracker( unit.tracker,  GameManager.player.max_tracker );
        }
    }

    /// <summary>
    /// Fill is count over max: 30 kills against 120 gives 0.25. A zero max gives an empty bar
    /// instead of an infinite or NaN fill.
    /// </summary>
    void UpdateTracker(float count, float max)
    {
        value = count;
        this.count.text = $"{(int)count}";

        if(max == 0)
        {
            this.slider.SetFill(0);
        }
        else
        {
            this.slider.SetFill(count/max);
        }
    }

    /// <summary>
    /// The subscription to the encounter maximum lasts for the button's lifetime, and OnDestroy
    /// removes it.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        GameManager.player.max_encounter_tracker.onUpdate += UpdateTrackerCap;
    }

    protected virtual void OnDestroy(){
        GameManager.player.max_encounter_tracker.onUpdate -= UpdateTrackerCap;
        UnregisterUnit(unit);
    }
}

/*
 * Drives the fight screen's controls: one tracker button per player unit, the lives and wall
 * counters, the send-wave button and a tracked-stat selector. Unit placement, wall placement and
 * ability targeting each run as a coroutine that reads the mouse every frame until a click or
 * Space/Escape. All three share one targeting_routine slot, so starting one stops the one running.
 * Unit buttons live in a dictionary keyed by unit, filled at Start and kept in step through the
 * player's unit added and removed events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using static System.Math;

public class FightUIManager : MonoBehaviour
{
    [SerializeField]
    FightUnitButton unit_button_prefab;
    [SerializeField]
    Transform unit_button_parent;
    [SerializeField]
    HighlightObject highlight_object;
    [SerializeField]
    HighlightObject ability_highlight_object;
    [SerializeField]
    TextMeshProUGUI lives_remaining;
    [SerializeField]
    List<UnitAbilityButton> unit_ability_buttons;
    [SerializeField]
    TextMeshProUGUI next_wave_text;
    [SerializeField]
    Button next_wave_button;
    [SerializeField]
    Button place_wall_button;
    [SerializeField]
    TextMeshProUGUI walls_text;
    [SerializeField]
    Button previous_track_type;
    [SerializeField]
    Button next_track_type;
    [SerializeField]
    TextMeshProUGUI current_track_text;
    [SerializeField]
    ShopManager shop;
    /// <summary>
    /// Stat shown on every unit button; new buttons take it at creation, and the selector arrows
    /// cycle it.
    /// </summary>
    TrackerUnitButton.TrackedStat current_tracker = TrackerUnitButton.TrackedStat.none;

    /// <summary>
    /// The single running placement or targeting coroutine; starting another stops this one first.
    /// </summary>
    Coroutine targeting_routine;

    Dictionary<Unit, TrackerUnitButton> buttons;

    public void UpdateWallsButton(int walls)
    {
        // With no walls in stock the button shows the price of one, suffixed G; otherwise it shows
        // the count.
        if (walls == 0)
        {
            walls_text.text = $"{Singleton<FightManager>.instance.wall_cost}G";
        }
        else
        {
            walls_text.text = $"{walls}";
        }
    }

    void Start()
    {
        GameManager.player.onLiveLost += UpdateLives;
        // Fills the lives text now instead of waiting for the first onLiveLost event.
        UpdateLives(GameManager.player.lives, true);

        // The dictionary must exist before the unit-added subscription and the loop below, because
        // both add to it.
        buttons = new Dictionary<Unit, TrackerUnitButton>();
        GameManager.player.units.onUnitAdded += AddUnitButton;
        GameManager.player.units.onUnitRemoved += RemoveUnitButton;
        foreach (var unit in GameManager.player.unit_list)
        {
            AddUnitButton(unit);
        }

        place_wall_button.onClick.AddListener(StartWallPlacement);
        previous_track_type.onClick.AddListener(DecrementTracker);
        next_track_type.onClick.AddListener(IncrementTracker);

        UpdateWallsButton(Singleton<FightManager>.instance.walls);
        UpdateCurrentTracker();
    }

    void AddUnitButton(Unit unit)
    {
        var button = Instantiate(unit_button_prefab, unit_button_parent);
        button.SetButton(unit, current_tracker, TrackerUnitButton.TrackScope.encounter);
        button.onButtonClick += StartTowerPlacement;
        button.onButtonRightClick += TrySellUnit;
        // Dictionary.Add throws on a unit that already has a button, so each unit must arrive here
        // only once.
        buttons.Add(unit, button);

        // The lambda reads button.unit at click time, so it uses that unit's current ability.
        button.SetAbilityOnClick(() => UseAbility(button.unit.ability, button.unit));
    }

    void TrySellUnit(UnitButton button)
    {
        var unit = button.unit;
        // Selling a unit the player no longer owns does nothing. The refund is ceil(xp × cost ×
        // 0.7): xp 1 and cost 3 give 2.1, paid as 3 gold.
        if (GameManager.player.unit_list.Contains(unit))
        {
            Singleton<FightManager>.instance.RemoveTower(unit);
            GameManager.player.AddGold(Mathf.CeilToInt(unit.xp * unit.cost * 0.7f));
            GameManager.player.RemoveUnit(unit);
            unit.ClearUnit();
        }
    }

    void RemoveUnitButton(Unit unit)
    {
        // The indexer throws if the unit never got a button.
        Destroy(buttons[unit].gameObject);
        buttons.Remove(unit);
    }

    void Update()
    {
        // Before the first wave the button is enabled and its text is left as it is. Once
        // fighting, it is disabled while no fight is active or after the last wave; otherwise it
        // shows the reward for sending early.
        if (!Singleton<FightManager>.instance.is_fight_started)
        {
            next_wave_button.interactable = true;
        }
        else if (!Singleton<FightManager>.instance.is_fight_active || Singleton<FightManager>.instance.is_last_wave_spawned)
        {
            next_wave_text.text = "Send Wave";
            next_wave_button.interactable = false;
        }
        else
        {
            next_wave_text.text = $"Send Wave: +{Singleton<FightManager>.instance.current_reward} S";
            next_wave_button.interactable = true;
        }
    }

    IEnumerator UnitPlacementRoutine(Unit unit)
    {
        highlight_object.gameObject.SetActive(true);
        // Loops once per frame until Space or Escape; GetKeyDown is true only on the frame of the
        // press.
        while (!Input.GetKeyDown(KeyCode.Space) && !Input.GetKeyDown(KeyCode.Escape))
        {
            var position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

            highlight_object.HighlightIntPosition(position, unit.range);

            if (Input.GetMouseButtonDown(0))
            {
                // The world point is floored to a grid cell, so (2.7, -0.3) becomes (2, -1). A
                // rejected placement keeps the loop running, and a successful one disables that
                // unit's button and ends it.
                if (Singleton<FightManager>.instance.PlaceUnit(unit, new Vector2Int(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y))))
                {
                    buttons[unit].Disable();
                    break;
                }
            }
            yield return null;
        }
        highlight_object.gameObject.SetActive(false);
    }

    IEnumerator WallPlacementRoutine()
    {
        highlight_object.gameObject.SetActive(true);
        while (!Input.GetKeyDown(KeyCode.Space) && !Input.GetKeyDown(KeyCode.Escape))
        {
            var position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

            highlight_object.HighlightIntPosition(position);

            if (Input.GetMouseButtonDown(0))
            {
                // Any click ends the routine: an owned wall goes on the floored cell if PlaceWall
                // succeeds, otherwise TryBuyWall is tried there.
                var pos = new Vector2Int(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y));
                if (Singleton<FightManager>.instance.PlaceWall(pos))
                {
                    break;
                }
                Singleton<FightManager>.instance.TryBuyWall(pos);
                break;
            }
            yield return null;
        }
        // Runs on every exit path, Space/Escape included, so the counter reflects walls used or
        // bought.
        UpdateWallsButton(Singleton<FightManager>.instance.walls);
        highlight_object.gameObject.SetActive(false);
    }

    IEnumerator AbilityTargetRoutine(IAbility ability, Unit unit)
    {
        // highlight_object shows the cast-range circle around the unit's tower and is skipped for
        // global abilities; ability_highlight_object follows the cursor with the effect radius.
        highlight_object.gameObject.SetActive(!ability.is_global);
        ability_highlight_object.gameObject.SetActive(true);
        
        var source = (Vector2)Singleton<FightManager>.instance.GetTowerIfSpawned(unit).transform.position;
        highlight_object.HighlightPosition(source, ability.cast_range);

        while (!Input.GetKeyDown(KeyCode.Space) && !Input.GetKeyDown(KeyCode.Escape))
        {
            var position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A cursor beyond cast range is pulled onto the circle: with source (0,0) and range 3,
            // a cursor at (6,8), distance 10, becomes (1.8, 2.4), and that clamped point is passed
            // to the ability.
            if (!ability.is_global && Vector2.Distance(source, position) > ability.cast_range)
                position = source + (position - source).normalized * ability.cast_range;

            ability_highlight_object.HighlightPosition(position, ability.effect_range);

            if (Input.GetMouseButtonDown(0))
            {
                ability.UseAbility(position);
                break;
            }
            yield return null;
        }
        ability_highlight_object.gameObject.SetActive(false);
        highlight_object.gameObject.SetActive(false);
    }

    void UpdateLives(int amount, bool is_alive)
    {
        lives_remaining.text = "Lives " + amount.ToString();
    }

    void StartTowerPlacement(UnitButton button)
    {
        if(targeting_routine != null)
        {
            StopCoroutine(targeting_routine);
            // A stopped ability routine never reaches its own cleanup.
            ability_highlight_object.gameObject.SetActive(false);
        }
        targeting_routine = StartCoroutine(UnitPlacementRoutine(button.unit));
    }

    void StartWallPlacement()
    {
        if(targeting_routine != null)
        {
            StopCoroutine(targeting_routine);
            // A stopped ability routine never reaches its own cleanup.
            ability_highlight_object.gameObject.SetActive(false);
        }
        targeting_routine = StartCoroutine(WallPlacementRoutine());
    }

    void UseAbility(IAbility ability, Unit unit)
    {
        // Unavailable abilities ignore the click; untargeted ones fire at once without starting a
        // routine.
        if (!ability.IsAvailable())
        {
            return;
        }
        if (ability.is_targeted)
        {
            StartAbilityTarget(ability, unit);
        }
        else
        {
            ability.UseAbility();
        }
    }

    void StartAbilityTarget(IAbility ability, Unit unit)
    {
        if(targeting_routine != null)
        {
            // Unlike the placement starters, this does not hide ability_highlight_object, because
            // the new routine turns it on anyway.
            StopCoroutine(targeting_routine);
        }
        targeting_routine = StartCoroutine(AbilityTargetRoutine(ability, unit));
    }

    void IncrementTracker()
    {
        // Steps forward through the enum by index and wraps the last value to the first; the
        // arithmetic treats the values as running 0 to count−1.
        current_tracker = (TrackerUnitButton.TrackedStat)(((int)current_tracker + 1) % Enum.GetValues(typeof(TrackerUnitButton.TrackedStat)).Length);
        UpdateCurrentTracker();
    }

    void DecrementTracker()
    {
        var len = Enum.GetValues(typeof(TrackerUnitButton.TrackedStat)).Length;
        // Adding len−1 instead of subtracting 1 keeps the left operand non-negative, since C# %
        // keeps the sign: with 4 values, index 0 becomes 3.
        current_tracker = (TrackerUnitButton.TrackedStat)(((int)current_tracker + (len - 1)) % len);
        UpdateCurrentTracker();
    }

    void UpdateCurrentTracker()
    {
        if(current_tracker == TrackerUnitButton.TrackedStat.none)
        {
            current_track_text.text = "Experience";
        }
        else
        {
            current_track_text.text = current_tracker.ToString();
        }

        foreach (var button in buttons.Values)
        {
            button.SetTrackedStat(current_tracker);
        }
    }

    void OnDestroy()
    {
        // Removes the three handlers added in Start so the player's events stop calling into this
        // destroyed component.
        GameManager.player.onLiveLost -= UpdateLives;
        GameManager.player.units.onUnitAdded -= AddUnitButton;
        GameManager.player.units.onUnitRemoved -= RemoveUnitButton;
    }
}

/*
 * Ability button for one unit. A left click runs a caller-supplied action, and a right click
 * toggles the ability's cast mode, with the border shown while that mode is Auto. Load subscribes
 * to the unit's cooldown and silence events and to FightManager's unit-placed event. A cooldown
 * start runs a coroutine that fills the image each frame, then rechecks availability. Handlers are
 * removed on reload and in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UnitAbilityButton : MonoBehaviour, IPointerClickHandler
{
	private Unit unit;
	
	[SerializeField]
	private AbilityHover hover;

	[SerializeField]
	private Button button;

	[SerializeField]
	private Image background;

	[SerializeField]
	private Image fill_image;

	[SerializeField]
	private Image border;

	[SerializeField]
	private TextMeshProUGUI text;

	[SerializeField]
	private TextMeshProUGUI charges;

	private System.Action on_click;

	void Awake()
	{
		button.onClick.AddListener(OnClick);
	}

	public void Load(Unit unit, System.Action on_click = null)
	{
        // Drops the previous unit's handlers before switching, so its events stop updating this
        // button.
        if (this.unit != null)
        {
            this.unit.ability.onCooldownStart -= OnUseAbility;
            this.unit.on_silenced -= UpdateDisplay;
            this.unit.on_silence_removed -= UpdateDisplay;
        }
        hover?.Set(unit.ability);
		this.unit = unit;
        unit.ability.onCooldownStart += OnUseAbility;
        unit.on_silenced += UpdateDisplay;
        unit.on_silence_removed += UpdateDisplay;
        text.text = unit.name;
		button.interactable = unit.ability.IsAvailable();
        border.enabled = unit.ability.mode == CastMode.Auto;
        // Unsubscribed first, so a button loaded again keeps one OnPlaced handler.
        Singleton<FightManager>.instance.onUnitPlaced -= OnPlaced;
        Singleton<FightManager>.instance.onUnitPlaced += OnPlaced;
        this.on_click = on_click;
	}

    public void SetOnClick(System.Action on_click)
    {
        this.on_click = on_click;
    }

	void OnUseAbility()
	{
		UpdateDisplay();
		// Each cooldown start begins its own coroutine.
		StartCoroutine(AbilityCooldown(unit.ability));
	}

    /// <summary>
    /// Matches the silence events' Unit signature; the argument is ignored in favour of the loaded
    /// unit.
    /// </summary>
    void UpdateDisplay(Unit unit)
    {
        UpdateDisplay();
    }

    void UpdateDisplay()
    {
        button.interactable = unit.ability.IsAvailable();
    }

	IEnumerator AbilityCooldown(IAbility ability)
	{
		while (ability.is_on_cooldown)
		{
			yield return null;
			// Updated after each frame's wait; a cooldown_percent of 0.25 gives a fill of 0.75.
			fill_image.fillAmount = 1f - ability.cooldown_percent;
		}
		button.interactable = unit.ability.IsAvailable();
	}

	void OnClick()
	{
        on_click?.Invoke();
	}

    /// <summary>
    /// Placing this button's unit is handled like a cooldown start.
    /// </summary>
    void OnPlaced(Unit unit)
    {
        if (this.unit == unit)
        {
            OnUseAbility();
        }
    }

	void OnDestroy()
	{
		// Skips when no unit was loaded.
		if (unit)
        {
            unit.ability.onCooldownStart -= OnUseAbility;
            unit.on_silenced -= UpdateDisplay;
            unit.on_silence_removed -= UpdateDisplay;
        }
        if(Singleton<FightManager>.has_instance) Singleton<FightManager>.instance.onUnitPlaced -= OnPlaced;
	}

    public void OnPointerClick(PointerEventData event_data)
    {
        if(event_data.button == PointerEventData.InputButton.Right)
        {
            unit.ability.ToggleCastMode();
            border.enabled = unit.ability.mode == CastMode.Auto;
            // Marks the click as used once the mode is toggled.
            event_data.Use();
        }
    }
}

/*
 * Button showing a unit's name, colour, level and XP progress. It raises onButtonClick with itself
 * so owners such as the shop can act on its unit. SetButton moves the XP subscription from the old
 * unit to the new one, and OnDestroy drops it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnitButton : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI tower_name;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private Image background;
	[SerializeField]
	private Button button;
    [SerializeField]
    protected TextMeshProUGUI level_label;
    [SerializeField]
    protected Slider xp_slider;
    [SerializeField]
    private UnitEvent onSetUnit;

    public Unit unit { get; private set; }

    public event System.Action<UnitButton> onButtonClick;
    public event System.Action<UnitButton> onButtonRightClick;

    protected virtual void Awake()
    {
        button?.onClick.AddListener(OnClick);
    }

    public void Disable()
    {
        if(button) button.interactable = false;
    }
	
    public virtual void SetButton(Unit new_unit)
    {
        if (unit != null)
        {
            unit.onXPChanged -= UpdateXP;
        }

        unit = new_unit;
		tower_name.text = new_unit.name;

		background.color = new_unit.color;
        UpdateXP(new_unit);

        new_unit.onXPChanged += UpdateXP;

        // The serialized event lets scene objects react to the newly shown unit.
        onSetUnit?.Invoke(new_unit);
    }

    protected virtual void UpdateXP(Unit unit)
    {
        level_label.text = "Lv. " + unit.rank;
        // Shows XP within the current rank: xp 130, rank start 100 and 50 to next rank pass 30 and
        // 50.
        xp_slider.SetFill(unit.xp - unit.GetRankXP(unit.rank), unit.xp_to_next_rank);
    }

	/// <summary>
	/// Click and RightClick raise the same events as a press. onButtonRightClick is raised only
	/// through RightClick.
	/// </summary>
	public void Click()
	{
        OnClick();
	}

    public void RightClick()
    {
        OnRightClick();
    }

    private void OnClick()
    {
        onButtonClick?.Invoke(this);
    }

    private void OnRightClick()
    {
        onButtonRightClick?.Invoke(this);
    }

    void OnDestroy()
    {
        if (unit) unit.onXPChanged -= UpdateXP;
    }
}

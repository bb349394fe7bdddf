/*
 * Shop slot form of UnitButton. After the base setup, it adds tier, attack and ability names with
 * description boxes, and base stats. It also adds one description entry per alignment, taken from
 * GameManager.alignments.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UnitShopButton : UnitButton
{
    [SerializeField]
    private TextMeshProUGUI tier;

    [SerializeField]
    private TextMeshProUGUI attack_name;
    [SerializeField]
    private TextMeshProUGUI ability_name;

    [SerializeField]
    private DescriptionBox attack_description;
    [SerializeField]
    private DescriptionBox ability_description;

    [SerializeField]
    private TextMeshProUGUI strength;
    [SerializeField]
    private TextMeshProUGUI range;
    [SerializeField]
    private TextMeshProUGUI speed;

    [SerializeField]
    private AutoDescriptionPanel description_panel;

    public override void SetButton(Unit unit)
    {
        base.SetButton(unit);
        tier.text = unit.tier.ToString() ?? "";

        attack_name.text = unit.attack_name;
        attack_description.SetText(unit.attack_name, unit.description);
        ability_name.text = unit.ability_name;
        // Opens the ability box with the cooldown: a cooldown of 8 reads "Cooldown: 8 seconds",
        // then a blank line and the description.
        ability_description.SetText(unit.ability_name, string.Format("Cooldown: {0} seconds\n\n{1}", unit.ability.cooldown, unit.ability.description));

        // Shows each stat's base_value, unlike the hover popup, which prints the stat object
        // itself.
        strength.text = unit.strength.base_value.ToString() ?? "";
        range.text = unit.range.base_value.ToString() ?? "";
        speed.text = unit.attack_speed.base_value.ToString() ?? "";
        // Cleared first so entries from the unit shown before do not pile up.
        description_panel.Clear();
        foreach (var active_alignment in unit.alignments.alignments)
        {
            description_panel.AddDescription(GameManager.alignments.GetAlignment(active_alignment));
        }
    }
    
    /// <summary>
    /// Empty, so the slot never writes level_label or xp_slider. Base SetButton still calls it and
    /// subscribes it to XP changes.
    /// </summary>
    protected override void UpdateXP(Unit unit) { }
}

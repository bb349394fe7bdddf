/*
 * Fills a tooltip panel with stats for a Unit or a placed Tower, with both methods writing the
 * same fields in the same order. They set the name colour, stats, crit rows, description,
 * alignments and tier. The layout under root is then rebuilt at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TowerHoverPopup : MonoBehaviour
{
    [SerializeField]
    private RectTransform root;
    [SerializeField]
    private TextMeshProUGUI tower_name;
    [SerializeField]
    private TextMeshProUGUI strength;
    [SerializeField]
    private TextMeshProUGUI attack_speed;
    [SerializeField]
    private TextMeshProUGUI range;
    [SerializeField]
    private TextMeshProUGUI chance;
    [SerializeField]
    private TextMeshProUGUI damage;
    [SerializeField]
    private TextMeshProUGUI description;
    [SerializeField]
    private TextMeshProUGUI alignment;
    [SerializeField]
    private TextMeshProUGUI tier;
    [SerializeField]
    private GameObject description_panel;
    [SerializeField]
    private GameObject chance_panel;
    [SerializeField]
    private GameObject damage_panel;
    [SerializeField]
    private Image name_background;

    public void DisplayUnit(Unit unit)
    {
        name_background.color = unit.unit.color;

        tower_name.text = unit.unit.name;
        // A null stat blanks its label instead of throwing.
        strength.text = unit.strength?.ToString() ?? "";
        attack_speed.text = unit.attack_speed?.ToString() ?? "";
        range.text = unit.range?.ToString() ?? "";

        // Crit rows appear only for a positive crit chance; zero hides both.
        if (unit.crit_chance > 0f)
        {
            chance_panel.SetActive(true);
            damage_panel.SetActive(true);
            // Chance is a fraction: 0.25 shows "25%".
            chance.text = string.Format("{0}%", unit.crit_chance * 100f);
            // crit_damage is added to a base of 1, so 0.5 shows "150%".
            damage.text = string.Format("{0}%", (unit.crit_damage + 1) * 100f);
        }
        else
        {
            chance_panel.SetActive(false);
            damage_panel.SetActive(false);
        }

        // Unit text and ability text are separated by a blank line.
        string desc_text = unit.description + System.Environment.NewLine + System.Environment.NewLine + unit.ability.description;

        if (desc_text == "")
        {
            description_panel.SetActive(false);
        }
        else
        {
            description.text = desc_text;
            description_panel.SetActive(true);
        }
        alignment.text = "";
        // Builds "X - Y - " and then trims spaces and dashes from both ends, giving "X - Y". An
        // empty alignment list gives "".
        foreach (Alignment.Type type in unit.unit.alignments.alignments)
        {
            alignment.text += type.ToString() + " - ";
        }
        alignment.text = alignment.text.Trim(new char[] { ' ', '-' });

        tier.text = string.Format("{0}", unit.tier);
        tier.color = unit.color;

        // Forces the layout now so the panel's size matches the new text in this frame rather than
        // after the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(root);
    }

    /// <summary>
    /// Mirrors DisplayUnit, but reads name, description, ability, alignments and tier through
    /// tower.unit. The stats, crit values and tier colour come from the tower itself.
    /// </summary>
    public void DisplayTower(Tower tower)
    {
        name_background.color = tower.unit.color;

        tower_name.text = tower.unit.name;
        strength.text = tower.strength?.ToString() ?? "";
        attack_speed.text = tower.attack_speed?.ToString() ?? "";
        range.text = tower.range?.ToString() ?? "";

        if (tower.crit_chance > 0f)
        {
            chance_panel.SetActive(true);
            damage_panel.SetActive(true);
            chance.text = string.Format("{0}%", tower.crit_chance * 100f);
            damage.text = string.Format("{0}%", (tower.crit_damage + 1) * 100f);
        }
        else
        {
			chance_panel.SetActive(false);
			damage_panel.SetActive(false);
        }

        string desc_text = tower.unit.description + System.Environment.NewLine + System.Environment.NewLine + tower.unit.ability.description;
        if (desc_text == "")
        {
            description_panel.SetActive(false);
        }
        else
        {
            description.text = desc_text;
            description_panel.SetActive(true);
        }
        alignment.text = "";
        foreach (Alignment.Type type in tower.unit.alignments.alignments)
        {
            alignment.text += type.ToString() + " - ";
        }
        alignment.text = alignment.text.Trim(new char[] { ' ', '-' });

        tier.text = string.Format("{0}", tower.unit.tier);
        tier.color = tower.color;

        LayoutRebuilder.ForceRebuildLayoutImmediate(root);
    }
}

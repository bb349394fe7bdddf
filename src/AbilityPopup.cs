/*
 * Fills a tooltip panel from an IAbility (cooldown, description, unlock rank, targeting mode,
 * effect range and tint), then rebuilds its layout in the same call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityPopup : MonoBehaviour
{
    [SerializeField]
    RectTransform root;
    [SerializeField]
    GameObject range_panel;
    [SerializeField]
    TextMeshProUGUI charges;
    [SerializeField]
    TextMeshProUGUI ability_name;
    [SerializeField]
    TextMeshProUGUI rank_unlock;
    [SerializeField]
    TextMeshProUGUI description;
    [SerializeField]
    TextMeshProUGUI targeted;
    [SerializeField]
    TextMeshProUGUI range;
    [SerializeField]
    Image image;

    public void Display(IAbility ability)
    {
        charges.text = ability.cooldown + " seconds";
        ability_name.text = "Ability";
        description.text = ability.description;

        rank_unlock.text = "Unlocked at Rank " + ability.unlock_rank;

        targeted.text = ability.is_targeted ? "Targeted" : "Untargeted";

        range.text = ability.effect_range.ToString();
        // An effect range of exactly zero hides the range row, though its text is still set.
        range_panel.SetActive(ability.effect_range != 0);

        image.color = ability.color;

        // Rebuilding now lets the panel size itself to the new text before it is drawn.
        LayoutRebuilder.ForceRebuildLayoutImmediate(root);
    }
}

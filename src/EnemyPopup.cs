/*
 * Fills an enemy info panel from an IEnemyInfo, hides the description label when the text is
 * empty, then forces a layout rebuild so the panel resizes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class EnemyPopup : MonoBehaviour
{
    [SerializeField]
    RectTransform root;

    [SerializeField]
    TextMeshProUGUI enemy_name;
    [SerializeField]
    TextMeshProUGUI enemy_type;
    [SerializeField]
    TextMeshProUGUI armor;
    [SerializeField]
    TextMeshProUGUI health;
    [SerializeField]
    TextMeshProUGUI speed;
    [SerializeField]
    TextMeshProUGUI description;

    public void Display(IEnemyInfo enemy)
    {
        enemy_name.text = enemy.info.name;
        enemy_type.text = enemy.tier.ToString();

        health.text = "Health " + enemy.health;
        armor.text = "Armor " + enemy.armor;
        speed.text = "Speed " + enemy.speed;

        string d = enemy.GetDescription();

        // An empty description turns its label off so it takes no space in the layout.
        if( d == "" )
        {
            description.gameObject.SetActive(false);
        }
        else
        {
            description.text = d;
            description.gameObject.SetActive(true);
        }

        // Rebuilding at once lets the root's size match the new text in this frame rather than
        // after the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(root);
    }
}

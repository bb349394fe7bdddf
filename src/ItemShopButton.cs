/*
 * Shows one item's icon and description and exposes its Button so owners can attach click
 * handlers. The item property holds the last item set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemShopButton : MonoBehaviour {
    [SerializeField]
    private Image icon;

    [SerializeField]
    private AutoDescriptionPanel description;

    [SerializeField]
    private Button _button;
    public Button button => _button;

    public Item item { get; private set; }

    public void SetItem(Item item) {
        this.icon.sprite = item.icon;

        // The panel is cleared first so that reusing a button does not stack descriptions.
        this.description.Clear();
        this.description.AddDescription(item);

        this.item = item;
    }
}

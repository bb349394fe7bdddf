/*
 * Builds one button under parent for each item the player holds at Start. Clicking a button
 * removes that item from the player and destroys the button.
 */
using UnityEngine;

public class InventoryManager : MonoBehaviour {
    [SerializeField]
    private Transform parent;

    [SerializeField]
    private ItemShopButton button_prefab;

    private void Start() {
        foreach (var item in GameManager.player.items) {
            LoadItemButton(item);
        }
    }

    private void LoadItemButton(Item item) {
        ItemShopButton new_button = Instantiate(button_prefab, parent);
        new_button.SetItem(item);
        // The lambda captures new_button, so each click sells the item of its own button.
        new_button.button.onClick.AddListener(() => SellItemButton(new_button));
    }

    private void SellItemButton(ItemShopButton item_button) {
        GameManager.player.RemoveItem(item_button.item);
        Destroy(item_button.gameObject);
    }
}

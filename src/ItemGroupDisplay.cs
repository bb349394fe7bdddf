/*
 * Replaces all of its children with one ItemShopButton per item in the given sequence. An empty
 * sequence leaves it empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGroupDisplay : MonoBehaviour {
    [SerializeField]
    private ItemShopButton prefab;

    public void DisplayItems(IEnumerable<Item> items) {
        this.transform.DestroyChildren();
        foreach (Item item in items) {
            ItemShopButton button = Instantiate(prefab, this.transform);
            button.SetItem(item);
        }
    }
}

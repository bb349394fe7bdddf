/*
 * When is_enabled is set, GivePlayerItem adds the configured item to the player through
 * GameManager.
 */
using UnityEngine;

public class TestItem : MonoBehaviour
{
    [SerializeField]
    private bool is_enabled;

    [SerializeField]
    private Item item;

    public void GivePlayerItem()
    {
        if (is_enabled)
            GameManager.player.AddItem(item);
    }
}

/*
 * Forces the scene's ShopManager to refresh, using the player-list variant when is_from_list is
 * set. The manager is looked up again on each use.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/RefreshShop")]
public class RefreshShopAbilityEffect : AbilityEffect
{
    [SerializeField]
    private bool is_from_list;

    public override void DoEffect(AbilityInstance info)
    {
        ShopManager shop_manager = FindObjectOfType<ShopManager>();
        if (is_from_list) shop_manager.ForceRefreshFromPlayerList();
        else shop_manager.ForceRefresh();
    }
}

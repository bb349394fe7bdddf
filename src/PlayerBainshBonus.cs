using UnityEngine;

[CreateAssetMenu(menuName = folder + "Banish")]
public class PlayerBainshBonus : GameBonusEffect
{
    /// <summary>
    /// The same instance is applied and removed, so keep the reference stable between the two
    /// calls.
    /// </summary>
    [SerializeField]
    private Modifier modifier;

    protected override void _Apply()
    {
        GameManager.player.banish_chance.ApplyModifier(modifier);
    }
    protected override void _Remove()
    {
        GameManager.player.banish_chance.RemoveModifier(modifier);
    }
}

/*
 * Gives the player extra shields equal to count through a modifier held while the bonus is active.
 * _Apply resets the flat value from count before applying it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "Shield")]
public class GainShieldsGameBonus : GameBonusEffect
{
    [SerializeField]
    int count;
    Modifier shield_modifier;

    protected override void _Apply()
    {
        shield_modifier.SetFlat(count);
        GameManager.player.shields.ApplyModifier(shield_modifier);
    }
    protected override void _Remove()
    {
        GameManager.player.shields.RemoveModifier(shield_modifier);
    }

    private void Awake()
    {
        shield_modifier = new Modifier(count, 0);
    }
}

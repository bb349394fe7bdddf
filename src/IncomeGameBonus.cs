/*
 * Raises the player's income by the asset's modifier while the bonus is applied, and removes the
 * same object when the bonus is removed.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "IncomeGain")]
public class IncomeGameBonus : GameBonusEffect
{
    [SerializeField]
    private Modifier modifier;
    protected override void _Apply()
    {
        GameManager.player.income.ApplyModifier(modifier);
    }
    protected override void _Remove()
    {
        GameManager.player.income.RemoveModifier(modifier);
    }
}

/*
 * Gives the player a fixed amount of gold and silver on every hit, regardless of the target or the
 * damage.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "GainGold")]
public class GainGoldOnHit : OnHitAttack
{
    [SerializeField]
    private int gold;
    [SerializeField]
    private int silver;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        GameManager.player.AddGold(gold, silver);
    }
}

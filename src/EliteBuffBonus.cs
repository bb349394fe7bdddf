/*
 * Elite bonus asset that applies its serialized buff to the enemy within GameManager.world and
 * shows that buff's icon.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "EliteBonus/Buff")]
public class EliteBuffBonus : EliteBonus
{
    [SerializeField] private EnemyBuffController buff;

    public override Sprite icon { get { return buff.icon; } }

    public override void Apply(Enemy enemy)
    {
        buff.Apply(enemy, GameManager.world);
    }
}

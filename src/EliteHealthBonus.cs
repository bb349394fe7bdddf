/*
 * Elite bonus that raises an enemy's base health by a fraction, then refills its health.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "EliteBonus/Health")]
public class EliteHealthBonus : EliteBonus
{
    [SerializeField] private Sprite _icon;
    public override Sprite icon { get { return _icon; } }

    [SerializeField] private float percent_bonus;

    public override void Apply(Enemy enemy)
    {
        // percent_bonus is a fraction, so a base of 200 with 0.5 becomes 300; SetResource then
        // fills health to the new max.
        enemy.health.ChangeBase(enemy.health.base_value + enemy.health.base_value * percent_bonus);
        enemy.health.SetResource(enemy.health.max);
    }
}

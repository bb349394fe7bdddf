/*
 * Elite bonus asset that gives the enemy a fixed number of shields through AddShield, shown with
 * its own icon.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "EliteBonus/Shield")]
public class EliteShieldBonus : EliteBonus
{
    [SerializeField] private int count;
    [SerializeField] private Sprite _icon;
    public override Sprite icon { get { return _icon; } }

    public override void Apply(Enemy enemy)
    {
        enemy.AddShield(count);
    }
}

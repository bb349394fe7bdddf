/*
 * Damage modifier with a fixed modifier that applies only according to the distance between the
 * damage source and its target.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "DamageModifiers/Distance")]
public class DistanceDamageModifier : DamageModEffect
{
    [SerializeField]
    private Modifier _modifier;
    public override Modifier modifier 
    { 
        get { return _modifier; } 
    }

    [SerializeField]
    private bool is_close_affected;
    [SerializeField]
    private float range;

    /// <summary>
    /// The comparisons are strict, so at exactly range the modifier applies in neither mode. With
    /// range 5, close mode covers distances under 5 and far mode covers distances over 5.
    /// </summary>
    public override bool IsApplicable(Damage damage)
    {
        var distance = Vector2.Distance(damage.source.position, damage.target.transform.position);
        if (is_close_affected)
        {
            return distance < range;
        }
        else
        {
            return distance > range;
        }
    }
}

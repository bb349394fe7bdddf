/*
 * Damage modifier that reports its child's modifier but applies only when the damage passes each
 * enabled filter: source type, crit state and enemy tier.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "DamageModifiers/Conditional")]
public class ConditionalDamageModEffect : DamageModEffect
{
    [SerializeField]
    private DamageModEffect child;
    public override Modifier modifier 
    { 
        get { return child.modifier; } 
    }

    [SerializeField]
    private bool is_source_type = false;
    [SerializeField]
    private Damage.SourceType source_type;
    [SerializeField]
    private bool is_enemy_type = false;
    [SerializeField]
    private Enemy.Tier enemy_tier;

    [SerializeField]
    private bool is_crit_checked = false;
    [SerializeField]
    private bool is_crit = false;

    /// <summary>
    /// A filter is skipped unless its flag is on. For example, is_crit_checked with is_crit false
    /// rejects every crit. Damage that passes all the filters goes to the base check, which returns
    /// true.
    /// </summary>
    public override bool IsApplicable(Damage damage)
    {
        if (is_source_type && source_type != damage.source.damage_source_type) return false;
        if (is_crit_checked) { if (is_crit != damage.is_crit) return false; }
        if (is_enemy_type && enemy_tier != damage.target.tier) return false;

        return base.IsApplicable(damage);
    }
}

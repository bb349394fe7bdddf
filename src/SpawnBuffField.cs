/*
 * A field that applies an enemy buff to enemies that enter it and, if is_reapplied_on_hit is set,
 * again on each field hit. When is_removed_on_leave is set, it stores the handle from Apply for
 * each enemy and removes that buff when the enemy leaves; otherwise buffs persist. The handle
 * dictionary is recreated in OnEnable.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Targeted/BuffField")]
public class SpawnBuffField : SpawnField
{
    [SerializeField]
    private EnemyBuffController buff;
    [SerializeField]
    private bool is_removed_on_leave = true;
    [SerializeField]
    private bool is_reapplied_on_hit = false;
    private Dictionary<Enemy, int> buffs;

    protected override void OnFieldEnter(AbilityInstance instance, Enemy enemy)
    {
        if (is_removed_on_leave)
        {
            // Assumes enter and leave alternate for each enemy; a second entry without a leave
            // would make Add throw.
            buffs.Add(enemy, buff.Apply(enemy, instance));
        }
        else
        {
            buff.Apply(enemy, instance);
        }
    }

    protected override void OnFieldHit(AbilityInstance instance, Enemy enemy)
    {
        if (!is_reapplied_on_hit) return;

        if (is_removed_on_leave)
        {
            // For a tracked enemy, the buff is reapplied but the stored handle is kept, so leaving
            // removes only the stored one.
            if (buffs.ContainsKey(enemy))
            {
                buff.Apply(enemy, instance);
            }
            else
            {
                buffs.Add(enemy, buff.Apply(enemy, instance));
            }
        }
        else
        {
            buff.Apply(enemy, instance);
        }
    }

    protected override void OnFieldLeave(AbilityInstance instance, Enemy enemy)
    {
        if (!is_removed_on_leave) return;
        // Looks up the handle stored on entry; an enemy with no stored handle makes the indexer
        // throw.
        buff.Remove(buffs[enemy]);
        buffs.Remove(enemy);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        buffs = new Dictionary<Enemy, int>();
    }
}

/*
 * Decides whether a unit's current alignments, including bonus ones, pass a configurable filter:
 * first a required match of all or any listed types, then a rejection list. Each check is skipped
 * when its flag is off, so a condition with both flags off accepts every unit.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnitCondition {

    [SerializeField]
    bool is_alignment_match_checked;
    [SerializeField]
    bool is_all_match_required;
    [SerializeField]
    bool is_alignment_reject_checked;
    [SerializeField]
    List<Alignment.Type> match_types;
    [SerializeField]
    List<Alignment.Type> reject_types;

    public bool IsMatch(Unit unit) 
    {
        if (is_alignment_match_checked)
        {        
            if (is_all_match_required)
            {
                foreach (Alignment.Type a in match_types) 
                {
                    if (!unit.alignments.IsAlignment(a))
                    {
                        return false;
                    }
                }
            }
            else
            {
                // In any-match mode an empty match_types list fails every unit, while in all-match
                // mode an empty list passes.
                bool found_one = false;
                foreach(Alignment.Type t in match_types)
                {
                    if (unit.alignments.IsAlignment(t))
                    {
                        found_one = true;
                        break;
                    }
                }
                if (!found_one)
                {
                    return false;
                }
            }
        }

        if (is_alignment_reject_checked)
        {
            foreach (Alignment.Type a in reject_types)
            {
                if (unit.alignments.IsAlignment(a))
                {
                    return false;
                }
            }
        }

        return true;
    }
}

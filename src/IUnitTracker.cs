/*
 * Tracks the team's units, raising add and remove events and reporting alignment bonuses.
 */
using System.Collections.Generic;

public interface IUnitTracker
{
    event System.Action<Unit> onUnitAdded;
    event System.Action<Unit> onUnitRemoved;

    AlignmentEvent onAlignmentUpdated { get; }

    IReadOnlyList<Unit> unit_list { get; }
    int alignment_bonus_count { get; }

    bool HasAlignment(Alignment.Type type);
}

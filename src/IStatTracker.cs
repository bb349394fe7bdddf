/*
 * Exposes watchable kill and damage totals and an update event carrying the tracker.
 */
using System;

public interface IStatTracker
{
    IReadOnlyTrack<int> kills { get; }
    IReadOnlyTrack<float> damage { get; }

    event Action<IStatTracker> onUpdate;
}

/*
 * A damage source that also supplies buff strength and duration stats.
 */
using UnityEngine;

public interface IEnemyBuffSource : IDamageSource
{
    Stat strength { get; }
    Stat buff_duration { get; }
}

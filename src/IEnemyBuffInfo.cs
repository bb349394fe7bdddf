/*
 * Exposes read-only state of a buff on an enemy, with a removal event.
 */
using UnityEngine;

public interface IEnemyBuffInfo
{
    event System.Action onRemove;

    bool is_timed { get; }
    float duration { get; }
    float time_remaining { get; }
    int stack_count { get; }

    Enemy affected { get; }
    IEnemyBuffSource source { get; }
}

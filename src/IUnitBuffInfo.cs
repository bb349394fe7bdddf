/*
 * Read-only state of a buff on a unit: its source, timing and stacks.
 */
using UnityEngine;

public interface IUnitBuffInfo
{
    Unit affected { get; }
    IUnitBuffSource source { get; }

    bool is_timed { get; }
    float duration { get; }
    float time_remaining { get; }

    int stack_count { get; }
}

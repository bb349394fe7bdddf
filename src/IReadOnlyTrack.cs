/*
 * A value of type T that can be read and watched for changes.
 */
using System;

public interface IReadOnlyTrack<T>
{
    event Action<T> onChanged;

    T value { get; }
}

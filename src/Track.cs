using System;
using UnityEngine;

/// Same as a delegate except you can request the value of the delegate
public class Track<T> : IReadOnlyTrack<T>
{
    private T _value = default;
    public event Action<T> onChanged;
    public T value
    {
        get { return _value; }
        // Every assignment fires onChanged, even when the value is unchanged.
        set
        {
            _value = value;
            onChanged?.Invoke(_value);
        }
    }

    /// <summary>
    /// Lets a Track be read wherever a T is expected. A null track throws here.
    /// </summary>
    public static implicit operator T(Track<T> s)
    {
        return s.value;
    }
}

public class TrackInt : Track<int>, IReadOnlyTrack<int>
{
    
}

public class TrackFloat : Track<float>, IReadOnlyTrack<float>
{

}

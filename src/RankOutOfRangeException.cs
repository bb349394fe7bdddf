/*
 * Exception that records a rank and its cap. Its message names both values, which are kept only in
 * private fields.
 */
using System;
using UnityEngine;

public class RankOutOfRangeException : Exception
{
    int rank;
    int cap;
    /// <summary>
    /// This form leaves rank and cap at 0.
    /// </summary>
    public RankOutOfRangeException() { }
    public RankOutOfRangeException(int rank, int cap) : base("Rank " + rank + " out of range. Maximum allowed " + cap) 
    { 
        this.rank = rank;
        this.cap = cap;
    }
    public RankOutOfRangeException(int rank, int cap, Exception inner) : base("Rank " + rank + " out of range. Maximum allowed " + cap, inner) 
    {
        this.rank = rank;
        this.cap = cap;
    }
}

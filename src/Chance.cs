/*
 * Serializable probability from 0 to 1. IsSuccess rolls a uniform value and succeeds when the roll
 * is at or below the chance.
 */
using UnityEngine;

[System.Serializable]
public class Chance
{
    public Chance(float chance)
    {
        this.chance = chance;
    }

    [SerializeField, Range(0f, 1f)]
    private float chance;

    public bool IsSuccess()
    {
        return Random.Range(0f, 1f) <= chance;
    }
}

/*
 * Serializable linear formula: base_amount plus multiplier times the given factor.
 */
using UnityEngine;

[System.Serializable]
public class Formula
{
    [SerializeField] float base_amount;
    [SerializeField] float multiplier;
    public float Get(float factor)
    {
        return base_amount + multiplier * factor;
    }
}

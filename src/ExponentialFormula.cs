/*
 * Formula asset that evaluates a polynomial in time, with factors[i] as the coefficient of time^i.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Exponential")]
public class ExponentialFormula : FormulaSO
{
    [SerializeField, Tooltip("Factor[0]*x^0 + Factor[1]*x^1 + Factor[2]*x^2 . . . ")] private float[] factors;

    public override float Get(float time)
    {
        float result = 0;

        // With no factors, the sum stays 0.
        for(int i = 0; i < factors.Length; i++)
        {
            result += factors[i] * Mathf.Pow(time, i);
        }

        return result;
    }
}

/*
 * Formula asset that returns the configured constant for every time.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Formula/Constant")]
public class Constant : FormulaSO
{
    [SerializeField] float constant;
    public override float Get(float time)
    {
        return constant;
    }
}

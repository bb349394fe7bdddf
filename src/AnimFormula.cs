/*
 * Evaluates an animation curve at a time and multiplies the result by scale. When is_interpolated
 * is set and the time is before the curve's last key, it returns a straight ramp from zero
 * instead. That ramp's slope is computed after Unity loads the asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Formula/Anim")]
public class AnimFormula : FormulaSO, ISerializationCallbackReceiver
{
    [SerializeField] private float scale;
    [SerializeField] bool is_interpolated;
    [SerializeField] AnimationCurve curve;

    private float interpolation_factor;

    public override float Get(float time)
    {
        // The ramp is unscaled. With a first key value of 0 and a last key of 10 at time 5, the
        // factor is 2, so a time of 2 returns 4.
        if (is_interpolated && curve.keys[curve.length - 1].time > time)
            return time * interpolation_factor;
        return curve.Evaluate(time)  * scale;
    }

    public void OnAfterDeserialize()
    {
        float min = curve.keys[0].value;
        float max = curve.keys[curve.length - 1].value;
        float max_time = curve.keys[curve.length - 1].time;
        interpolation_factor = (max - min) / max_time;
    }

    public void OnBeforeSerialize() { }
}

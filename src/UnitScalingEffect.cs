using UnityEngine;

public class UnitScalingEffect : MonoBehaviour
{
    [SerializeField] Transform scale_transform;
    [SerializeField] ColorEvent color_event;
    /// <summary>
    /// Its "Close" trigger ends the effect; it is null-checked, so it may be left unset.
    /// </summary>
    [SerializeField] Animator animator; // for ending effect
    [SerializeField] bool is_alpha_override;
    [SerializeField] float alpha;

    Vector3 base_scale;

    public void ScaleRadius(Unit unit) {
        // Scales from the prefab's original scale captured in Awake, so calling this again does
        // not compound the scale.
        scale_transform.localScale = base_scale * 2f * (float)unit.area_of_effect;
        ColorTrigger(unit.color); 
    }

    public void SetRadius(Unit unit, float radius) { 
        // Radius is doubled because localScale sets a diameter. Example: radius 1.5 with area of
        // effect 2 gives a scale of 6.
        scale_transform.localScale = Vector2.one * 2f * radius * (float)unit.area_of_effect;
        ColorTrigger(unit.color);
    }

    public void SetUnscaledRadius(Unit unit, float radius)
    {
        scale_transform.localScale = Vector2.one * 2f * radius;
        ColorTrigger(unit.color);
    }

    /// <summary>
    /// Sets a unit indicator manually. Lasts for length and is not unit area of effect
    /// scaled.
    /// </summary>
    /// <param name="color">The color of the indicator.</param>
    /// <param name="radius">The unscaled radius of the indicator.</param>
    /// <param name="length">The length of the indicator's life in seconds.</param>
    public void Set(Color color, float radius, float length) {
        scale_transform.localScale = Vector2.one * 2f * radius;
        ColorTrigger(color);
        StartCoroutine(WaitForTime(length));
    }

    /// <summary>
    /// Sets a unit indicator manually. Lasts for length and is not unit area of effect
    /// scaled.
    /// </summary>
    /// <param name="color">The color of the indicator.</param>
    /// <param name="alpha">Replaces the alpha in the indicator.</param>
    /// <param name="radius">The unscaled radius of the indicator.</param>
    /// <param name="length">The length of the indicator's life in seconds.</param>
    public void Set(Color color, float alpha, float radius, float length)
    {
        // The alpha argument is applied first, but is_alpha_override in ColorTrigger still
        // replaces it when set.
        scale_transform.localScale = Vector2.one * 2f * radius;
        color.a = alpha;
        ColorTrigger(color);
        StartCoroutine(WaitForTime(length));
    }

    private void ColorTrigger(Color color)
    {
        if (is_alpha_override)
        {
            color.a = alpha;
        }
        color_event?.Invoke(color);
    }

    private System.Collections.IEnumerator WaitForTime(float length)
    {
        yield return new WaitForSeconds(length);
        End();
    }

    public void End()
    {
        animator?.SetTrigger("Close");
    }

    private void Awake()
    {
        // Captured before any scaling so ScaleRadius always multiplies the original size.
        base_scale = scale_transform.localScale;
    }
}

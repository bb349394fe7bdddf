/*
 * Colors one indicator pip: the foreground shows filled or unfilled, the background shows normal
 * or bonus, and is_bonus selects which color set both use.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pip : MonoBehaviour
{
    [SerializeField]
    Image foreground_image;
    [SerializeField]
    Image background_image;

    [SerializeField]
    Color background_color;
    [SerializeField]
    Color foreground_color;
    [SerializeField]
    Color unfilled_color;

    [SerializeField]
    Color bonus_background_color;
    [SerializeField]
    Color bonus_foreground_color;
    [SerializeField]
    Color bonus_unfilled_color;

    bool is_bonus;

    public void SetBonusColor(Color color)
    {
        bonus_foreground_color = color;
        bonus_background_color = color;
        // Only the background is recolored now, and the foreground picks up the new color on the
        // next Fill. The bonus unfilled color is left unchanged.
        if (is_bonus) { SetBonus(); }
    }

    public void SetFill(bool is_fill)
    {
        if (is_fill)
        {
            Fill();
        }
        else
        {
            Empty();
        }
    }

    /// <summary>
    /// Fill and Empty read is_bonus, so call SetBonus before SetFill; SetBonus alone leaves the
    /// foreground color as it was.
    /// </summary>
    public void Fill()
    {
        foreground_image.color = is_bonus ? bonus_foreground_color : foreground_color;
    }

    public void Empty()
    {
        foreground_image.color = is_bonus ? bonus_unfilled_color : unfilled_color;
    }

    public void SetBonus(bool is_bonus)
    {
        if (is_bonus)
        {
            SetBonus();
        }
        else
        {
            SetNoBonus();
        }
    }

    void SetNoBonus()
    {
        background_image.color = background_color;
        is_bonus = false;
    }

    void SetBonus()
    {
        background_image.color = bonus_background_color;
        is_bonus = true;
    }
}

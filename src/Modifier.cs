/*
 * Holds a stat modifier made of a flat part and a multiplier part, applied as (X + flat) * (1 +
 * multi). Its values can be replaced or merged with another modifier in place. Every setter and
 * combine method raises on_changed, but the constructors and the scaling operator do not. The
 * string methods format both parts for display, showing the multiplier as a percentage.
 */
using System;
using UnityEngine;

[Serializable]
public class Modifier : IStatModifier
{
    /// <summary>
    /// Flat value added onto final calculation before multiplier
    /// (X + flat) * (1 + multi)
    /// </summary>
    [SerializeField] float _flat;
    /// <summary>
    /// When this is true, Apply returns its input unchanged.
    /// </summary>
    public bool is_zero => flat == 0f && multi == 0f;
    public float flat { get => _flat; private set => _flat = value; }

    /// <summary>
    /// Multiplier to be applied after addition 
    /// (X + flat) * (1 + multi)
    /// </summary>
    [SerializeField] float _multi;
    public float multi { get => _multi; private set => _multi = value; }

    public event Action on_changed;
    public Modifier(float flat = 0f, float multi = 0f)
    {
        this.multi = multi;
        this.flat = flat;
    }
    public Modifier(Modifier other)
    {
        multi = other.multi;
        flat = other.flat;
    }

    /// <summary>
    /// Example: with flat 5 and multi 0.2, an input of 10 gives (10 + 5) * 1.2 = 18.
    /// </summary>
    public float Apply(float number)
    {
        number += flat;
        number *= 1f + multi;
        return number;
    }
    public float ApplyFlat(float number)
    {
        number += flat;
        return number;
    }
    public float ApplyMulti(float number)
    {
        number *= 1f + multi;
        return number;
    }

    public void Set(float flat, float multi)
    {
        this.multi = multi;
        this.flat = flat;
        on_changed?.Invoke();
    }

    public void Set(Modifier other)
    {
        multi = other.multi;
        flat = other.flat;
        on_changed?.Invoke();
    }

    public void SetMulti(float multi)
    {
        this.multi = multi;
        on_changed?.Invoke();
    }
    public void SetFlat(float flat)
    {
        this.flat = flat;
        on_changed?.Invoke();
    }

    /// <summary>
    /// Returns a new modifier with both parts scaled, leaving the operand untouched, and raises no
    /// event.
    /// </summary>
    public static Modifier operator *(Modifier modifier, float multiplier)
    {
        return new Modifier(modifier.flat * multiplier, modifier.multi * multiplier);
    }

    /// <summary>
    /// Adds both parts into this instance and returns it for chaining. For example, multi values of
    /// 0.2 and 0.3 give 0.5.
    /// </summary>
    public Modifier CombineAdditive(Modifier other)
    {
        flat += other.flat;
        multi += other.multi;
        on_changed?.Invoke();
        return this;
    }

    public Modifier CombineMultiplicitive(Modifier other)
    {
        flat += other.flat;
        // The growth factors compound: 0.2 and 0.5 give 1.2 * 1.5 - 1 = 0.8, not 0.7.
        multi = (1f + multi) * (1f + other.multi) - 1f;
        on_changed?.Invoke();
        return this;
    }

    /// <summary>
    /// Example: flat 5 with multi 0.25 gives "+5 : +25%", and a modifier with both parts at 0 gives
    /// "---".
    /// </summary>
    public override string ToString()
    {
        string output = "";
        if(flat != 0f)
        {
            if (flat > 0f)
            {
                output += "+";
            }
            output += flat.ToString("0.##");
        }

        if(multi != 0f)
        {
            if(flat != 0f)
            {
                output += " : ";
            }
            if(multi > 0f)
            {
                output += "+";
            }
            output += (multi * 100f).ToString("0.##") + "%";
        }

        return output == "" ? "---" : output;
    }

    /// <summary>
    /// Unlike ToString, this shows a zero multiplier too, as "0%".
    /// </summary>
    public string MultiToString()
    {
        string output = "";
        if (multi > 0f)
        {
            output += "+";
        }
        output += (multi * 100f).ToString("0.##") + "%";
        return output;
    }
    
    public string FlatToString()
    {
        string output = "";
        if (flat > 0f)
        {
            output += "+";
        }
        output += flat.ToString("0.##");
        return output;
    }
}

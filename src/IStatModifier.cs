using UnityEngine;

public interface IStatModifier
{
    event System.Action on_changed;
    /// <summary>
    /// Modifies a number over time
    /// </summary>
    /// <param name="number">Base number</param>
    /// <returns>Modified number</returns>
    float Apply(float number);

    /// <summary>
    /// Modifies the flat addition across time
    /// </summary>
    /// <param name="number">Base number</param>
    /// <returns>Modified number</returns>
    float ApplyFlat(float number);

    /// <summary>
    /// Modifies the multi addition across time
    /// </summary>
    /// <param name="number">Base number</param>
    /// <returns>Modified number</returns>
    float ApplyMulti(float number);

    string ToString();

    string FlatToString();

    string MultiToString();
}

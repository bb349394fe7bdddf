/// <summary>
/// Anything that buffs units and can report the unit behind it.
/// </summary>
public interface IUnitBuffSource
{
    Unit unit { get; }
}

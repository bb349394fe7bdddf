/// <summary>
/// Per-unit results: name, damage dealt, kills, rank and experience.
/// </summary>
public interface IUnitStat
{
    string name { get; }
    float damage_dealt { get; }
    int enemies_slain { get; }
    int rank { get; }
    int xp { get; }
}

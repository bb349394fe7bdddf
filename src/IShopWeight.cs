/// <summary>
/// Shop weights for tiers one to five, a max, and indexed lookup.
/// </summary>
public interface IShopWeight
{
    float max { get; }
    float tier_1 { get; }
    float tier_2 { get; }
    float tier_3 { get; }
    float tier_4 { get; }
    float tier_5 { get; }

    float GetWeight(int index);
}

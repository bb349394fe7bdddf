/// <summary>
/// Lets an area attack set its radius from a bonus size.
/// </summary>
public interface IAOEAttack
{
    void SetRadius(float bonus_size);
}

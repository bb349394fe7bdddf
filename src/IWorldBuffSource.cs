/// <summary>
/// The world as a source of buffs and damage that no unit owns.
/// </summary>
public interface IWorldBuffSource : IEnemyBuffSource, IUnitBuffSource, IDamageSource
{
}

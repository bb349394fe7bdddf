/// <summary>
/// Base for bonuses that act at each encounter start. Applying subscribes the subclass hook to the
/// encounter-begin event and removing unsubscribes it; subclasses cannot override either step.
/// </summary>
public abstract class OnBeginEncounterGameBonus : GameBonusEffect
{
    protected const string folder = GameBonusEffect.folder + "BeginEncounter/";
    protected abstract void OnBeginEncounter();

    protected sealed override void _Apply()
    {
        GameManager.onEncounterBegin += OnBeginEncounter;
    }
    protected sealed override void _Remove()
    {
        GameManager.onEncounterBegin -= OnBeginEncounter;
    }
}

/*
 * At each encounter start, listens for banished enemies and executes each one with the configured
 * probability. The execution passes a zero-damage True hit from the banishing source.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + nameof(ExecuteOnBanish))]
public class ExecuteOnBanish : OnBeginEncounterGameBonus
{
    [SerializeField, Range(0, 1)]
    private float chance;

    protected override void OnBeginEncounter()
    {
        FightManager.instance.onUnitBanish += OnBanish;
    }

    private void OnBanish(Enemy enemy, IDamageSource source)
    {
        if (Random.Range(0f, 1f) < chance)
            enemy.Execute(new Damage(source, enemy, 0, Damage.Type.True, false));
    }
}

/*
 * Adds the configured number of walls at the start of each encounter.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "Walls")]
public class GainWalls : OnBeginEncounterGameBonus
{
    [SerializeField]
    int count;
    protected override void OnBeginEncounter()
    {
        Singleton<FightManager>.instance.AddWall(count);
    }
}

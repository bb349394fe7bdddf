/*
 * Asset whose Trigger spawns a line effect from the ability's owning tower to the ability's
 * position, twice the modified effect range wide and tinted in the ability's color.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Triggers/SpawnLine")]
public class SpawnLineTrigger : ScriptableObject {
    [SerializeField] private LineRendererEffect line_prefab;

    public void Trigger(AbilityInstance info) {
        Tower owner = Singleton<FightManager>.instance.GetTowerIfSpawned(info.unit);
        LineRendererEffect line = Instantiate(line_prefab);

        line.SetWidth(info.unit_modified_effect_range * 2);
        line.SetColor(info.color);
        line.StartEffect(owner.position, info.position);
    }
}

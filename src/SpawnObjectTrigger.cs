/*
 * Asset whose Trigger spawns a scaling effect at the ability's position and passes it the unit's
 * color, the modified effect range and the configured effect length.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Triggers/SpawnObject")]
public class SpawnObjectTrigger : ScriptableObject {
    [SerializeField] private UnitScalingEffect effect_prefab;
    [SerializeField] private float effect_length;

    public void Trigger(AbilityInstance instance) {
        UnitScalingEffect effect = Instantiate(effect_prefab, 
            instance.position, Quaternion.identity
        );

        effect.Set(instance.unit.color, instance.unit_modified_effect_range, 
            effect_length
        );
    }
}

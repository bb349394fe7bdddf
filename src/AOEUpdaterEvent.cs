/*
 * Relays a tower's area-of-effect stat to two serialized events, as the raw value and as a uniform
 * vector of twice that value, whenever the stat changes.
 */
using UnityEngine;

public class AOEUpdaterEvent : MonoBehaviour
{
    [SerializeField] Tower tower;
    [SerializeField] FloatChangeEvent onAOEUpdate;
    [SerializeField] Vector3ChangeEvent onAOEUpdateV3;

    void Start()
    {
        tower.area_of_effect.on_changed += UpdateAOE;
        // Pushes the current value once, since the change event only covers later updates.
        UpdateAOE(tower.area_of_effect);
    }

    private void OnDestroy()
    {
        tower.area_of_effect.on_changed -= UpdateAOE;
    }

    void UpdateAOE(Stat stat)
    {
        // For example, a stat of 1.5 gives the vector (3, 3, 3).
        float aoe = stat * 2;
        onAOEUpdate?.Invoke(stat);
        onAOEUpdateV3?.Invoke(new Vector3(aoe, aoe, aoe));
    }
}

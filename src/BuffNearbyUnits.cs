/*
 * Makes this enemy pulse periodically. Each pulse shows a blue ring of the given range and applies
 * a unit buff to the unit of every tower within that range. FixedUpdate compares game time against
 * next_pulse and schedules the next pulse cooldown seconds ahead.
 */
using UnityEngine;

public class BuffNearbyUnits : MonoBehaviour
{
    [SerializeField]
    private Enemy enemy;
    [SerializeField]
    private UnitBuffController buff;
    [SerializeField]
    private UnitScalingEffect effect_template;
    [SerializeField]
    private int cooldown;
    [SerializeField]
    private int range;

    private float next_pulse;

    private void Start()
    {
        // The first pulse waits until game time passes 3 seconds. With cooldown 5, later pulses
        // come at about 8, 13 and so on.
        next_pulse = 3;
    }

    private void FixedUpdate()
    {
        if(Time.time > next_pulse)
        {
            next_pulse = Time.time + cooldown;
            Pulse();
        }
    }

    private void Pulse()
    {
        UnitScalingEffect effect = Instantiate(effect_template, transform.position, Quaternion.identity);
        effect.Set(Color.blue, range, 0.1f);
        //pulse units in nearby
        foreach (Tower tower in Utilities.GetTowersWithinRange(transform.position, range))
        {
            buff.Apply(tower.unit, GameManager.world);
        }
    }
}

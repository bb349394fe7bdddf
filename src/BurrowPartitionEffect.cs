/*
 * Makes the enemy burrow for burrow_time seconds each time the health-block effect fires. Firing
 * again during a burrow extends the end time instead of starting a second coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BurrowPartitionEffect : HealthBlockEffect
{
    [SerializeField]
    private UnityEvent on_begin_burrow;
    [SerializeField]
    private UnityEvent on_end_burrow;
    [SerializeField]
    private float burrow_time;

    private EnemyBuffEffect burrow_buff;
    private bool is_burrowing;
    private float burrow_end_time;

    protected override void DoEffect()
    {
        // Example: with burrow_time 2, firing at t=10 ends the burrow at 12; firing again at 11
        // moves the end to 14.
        if (is_burrowing)
        {
            burrow_end_time += burrow_time;
        }
        else
        {
            burrow_end_time = Time.time + burrow_time;
            StartCoroutine(Burrow());
        }
    }

    private IEnumerator Burrow()
    {
        is_burrowing = true;
        on_begin_burrow?.Invoke();
        while (burrow_end_time > Time.time)
        {
            yield return new WaitForFixedUpdate();
        }
        // on_end_burrow fires and the flag clears only if the enemy is still active.
        if (enemy.is_active)
        {
            on_end_burrow?.Invoke();
            is_burrowing = false;
        }
    }
}

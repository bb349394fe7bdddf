/*
 * A homing shot that, after one Launch, steers toward its target's current position each physics
 * step and hits when close enough. If the target is gone, it flies on to the last known position.
 * An optional starting angle bends the path at first and decays toward zero. Hits are not allowed
 * until the lockout time has passed. On arrival it calls the hit callback only if the target still
 * exists, always raises onTargetReached with a position, and destroys itself.
 */
using UnityEngine;

public class Projectile : Attack
{
    const float CLOSE_DISTANTCE = 0.04f;
    [SerializeField] private float speed;
    [SerializeField] private float lockout_time;
    protected Enemy target;
    protected Vector3 target_position;
    float angle_variance;
    public bool is_launched { get; private set; } = false;
    float spawn_time;

    public delegate void OnTargetReached(Enemy target, Vector2 target_position);
    public event OnTargetReached onTargetReached;

    public void Launch(Enemy target, OnHit on_hit_delegate, float angle_variance = 0)
    {
        if(is_launched) { return; }
        is_launched = true;
        this.target = target;
        on_hit = on_hit_delegate;
        this.angle_variance = angle_variance;
        spawn_time = Time.time;

        target_position = target.transform.position;
        // Turns the serialized lockout duration into an absolute end time.
        lockout_time += spawn_time;
    }

    private void FixedUpdate()
    {
        if(target) target_position = target.transform.position;

        float target_distance = Vector2.Distance(target_position, transform.position);
        // The step is capped at the remaining distance, so the shot lands instead of overshooting:
        // a gap of 0.03 with a step of 0.1 moves just 0.03.
        Vector3 velocity = (target_position - transform.position).normalized * Mathf.Min(target_distance, speed * Time.fixedDeltaTime);

        if (angle_variance != 0)
        {
            velocity = Quaternion.Euler(0, 0, angle_variance) * velocity;
            // The Lerp factor is the seconds since launch, so the bend shrinks faster over time
            // and is gone after 1 s; 30° at 0.1 s becomes 27°.
            angle_variance = Mathf.Lerp(angle_variance, 0, Time.time - spawn_time);
        }

        transform.position += velocity;
        transform.up = velocity.normalized;

        // During the lockout the shot keeps moving but cannot hit.
        if (lockout_time > Time.time)
        {
            return;
        }

        if (Vector2.Distance(target_position, transform.position) < CLOSE_DISTANTCE)
        {
            OnHitTarget();
        }
    }

    protected virtual void OnHitTarget()
    {
        if (target)
        {
            on_hit?.Invoke(target);
            // Reports the target's live position.
            onTargetReached?.Invoke(target, target.transform.position);
        }
        else
        {
            // The target no longer exists, so on_hit is skipped and the last known position is
            // reported.
            onTargetReached?.Invoke(target, target_position);
        }
        Destroy(gameObject);
    }
}

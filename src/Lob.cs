/*
 * An arcing shot that flies in a straight line from its spawn point to a target point over a fixed
 * time. The sprite scale rises to double at mid-flight to suggest height. Launch takes either an
 * enemy, whose position is led along its path, or a fixed point, and does nothing if the lob is
 * already in flight. On landing, Hit calls the hit callback for every enemy in the blast radius,
 * raises onExplode with the landing point, and the lob destroys itself.
 */
using UnityEngine;

public class Lob : Attack
{
    const float CLOSE_DISTANTCE = 0.04f;
    [SerializeField] private LayerMask hit_mask;
    [SerializeField] private Transform sprite_transform;
    Vector3 target_position;
    Vector3 start_position;
    float time = 0;
    float travel_time = 0;
    float radius = 1;
    bool is_launched = false;

    public delegate void OnExplode(Vector2 position);
    public event OnExplode onExplode;

    public void Launch(Enemy target, OnHit on_hit, float size, float duration = 0.5f)
    {
        if (is_launched) { return; }

        this.radius = size;
        this.travel_time = duration;

        time = 0;
        start_position = transform.position;
        // Needs travel_time, so it must come after travel_time is set above.
        LeadEnemy(target);
        is_launched = true;
        this.on_hit = on_hit;

        transform.up = (target_position - transform.position).normalized;
    }

    public void Launch(Vector2 target, OnHit on_hit, float size, float duration)
    {
        if (is_launched) { return; }

        this.radius = size;
        this.travel_time = duration;

        time = 0;
        start_position = transform.position;
        target_position = target;
        is_launched = true;
        this.on_hit = on_hit;

        transform.up = (target_position - transform.position).normalized;
    }

    void LeadEnemy(Enemy enemy)
    {
        // Asks for the spot the enemy reaches after covering speed times flight time, for example
        // 1 unit ahead for 0.5 s at speed 2.
        target_position = enemy.pathfinder_info.PredictPosition(travel_time * enemy.speed);
    }

    private void FixedUpdate()
    {
        time += Time.fixedDeltaTime;

        // With travel_time 0.5 the Lerp factor is 1 at launch (scale 1), 0 at 0.25 s (scale 2) and
        // 1 again at landing (scale 1).
        sprite_transform.localScale = Vector3.Lerp(Vector3.one * 2, Vector3.one, Mathf.Abs((time - travel_time / 2) / travel_time * 2));
        // Lerp clamps its factor at 1, so once the flight time is up the lob rests on the target
        // and the distance check below passes.
        transform.position = Vector3.Lerp(start_position, target_position, time / travel_time);

        if (Vector2.Distance(target_position, transform.position) < CLOSE_DISTANTCE)
        {
            Hit();
            Destroy(gameObject);
        }
    }

    private void Hit()
    {
        // Hits every enemy inside the radius, not only the one aimed at.
        foreach (Enemy enemy in Utilities.OverlapCircleCastAll<Enemy>(transform.position, radius, hit_mask))
        {
            on_hit?.Invoke(enemy);
        }

        onExplode?.Invoke(transform.position);
    }

}

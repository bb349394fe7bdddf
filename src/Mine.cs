/*
 * A trap that an arming unit sets; the first active enemy to touch it sets it off. Arm stores the
 * callback and the unit, enables the hitbox and sets an expiry of lifetime times the unit's trap
 * duration. Each explosion runs TriggerAttack, which subclasses override for other attack shapes.
 * A roll against the unit's rearm chance then either keeps the mine with a fresh expiry or
 * destroys it. The mine is also destroyed when it expires or when its unit raises onCleared, and
 * it unsubscribes from that event when it goes.
 */
using UnityEngine;

public class Mine : Attack
{
    [SerializeField] private LayerMask hit_mask = 0;
    [SerializeField] private Collider2D hitbox = null;
    [SerializeField] private float lifetime = 7;
    /// <summary>
    /// The maximum value means a mine that is never armed never expires.
    /// </summary>
    float end_of_life = float.MaxValue;
    bool is_armed = false;
    bool is_exploded = false;
    float rearm_chance;
    Unit source;

    public virtual void Arm(OnHit on_hit, Unit source)
    {
        this.on_hit = on_hit;
        this.source = source;
        hitbox.enabled = true;
        is_armed = true;
        rearm_chance = source.trap_rearm_chance;

        source.onCleared += SellUnit;

        // A lifetime of 7 with a trap duration of 1.5 expires the mine 10.5 s after arming.
        end_of_life = Time.time + lifetime * source.trap_duration;
    }

    protected virtual void Explode(Enemy enemy)
    {
        // Mines that are not armed, or have already exploded, ignore contacts.
        if (!is_armed || is_exploded) { return; }

        TriggerAttack(enemy);

        // A rearm chance of 0.25 keeps the mine about one time in four; a chance of 0 never keeps
        // it.
        if(Random.Range(0f, 1f) < rearm_chance)
        {
            end_of_life = Time.time + lifetime * source.trap_duration;
        }
        else
        {
            // Destroy takes effect at the end of the frame, so this flag stops other contacts in
            // the same step from exploding it again.
            is_exploded = true; 
            Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        if (Time.time > end_of_life)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void TriggerAttack(Enemy enemy)
    {
        on_hit?.Invoke(enemy);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        CheckCollision(collision);
    }

    private void CheckCollision(Collider2D collision)
    {
        if (collision.IsInLayerMask(hit_mask))
        {
            Enemy enemy = collision.gameObject.GetEnemy();
            // Only an active enemy sets the mine off.
            if (enemy.is_active) Explode(enemy);
        }
    }

    private void SellUnit(Unit unit)
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // A mine destroyed before Arm has no source.
        if (source) source.onCleared -= SellUnit;
    }
}

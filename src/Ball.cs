/*
 * An orb that hits one random enemy from its target collector at a fixed rate until its lifetime
 * ends. Launch sends it along a direction and counts the serialized lifetime from launch. Summon
 * leaves it in place and replaces the lifetime only when given a positive one. Each hit goes
 * through the stored callback and then the serialized attack event with the orb's position.
 * FixedUpdate moves the orb, fires when the next attack time has passed and a target exists, and
 * destroys it once the end time is behind the current time.
 */
using UnityEngine;

public class Ball : Attack, IAOEAttack
{
    [SerializeField] TargetCollector targets = null;
    [SerializeField] private float speed = 0;
    [SerializeField] private float lifetime = 0;
    [SerializeField] private GameObject child = null;
    [SerializeField] private AnonymousAttackEnemyEvent on_attack;

    private Vector2 direction = Vector2.zero;
    private float attack_speed = 0;
    private float next_attack = 0;

    public void SetRadius(float size)
    {
        // Multiplies rather than sets, so repeated calls compound: two calls with 2 give four
        // times the scale.
        child.transform.localScale *= size;
    }

    public void Launch(OnHit on_hit, Vector2 direction, float attack_speed)
    {
        this.on_hit = on_hit;
        this.direction = direction;
        this.attack_speed = attack_speed;

        transform.up = direction.normalized;
        // An attack speed of 2 gives the first hit 0.5 s after launch; a speed of 0 gives an
        // infinite time, so it never hits.
        next_attack = Time.time + 1 / attack_speed;
        // The serialized lifetime counts from the launch; FixedUpdate compares the end time.
        lifetime += Time.time;
    }

    public void Summon(OnHit on_hit, float attack_speed, float lifetime = 0)
    {
        this.on_hit = on_hit;
        this.direction = Vector2.zero;
        this.attack_speed = attack_speed;

        if(lifetime > 0)
        {
            this.lifetime = Time.time + lifetime;
        }

        next_attack = Time.time + 1 / attack_speed;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    private void Hit(Enemy enemy)
    {
        // Skips a random pick that is null or destroyed.
        if (!enemy) return;
        on_hit?.Invoke(enemy);
        on_attack?.Invoke(transform.position, enemy);
    }

    private void FixedUpdate()
    {
        if(direction != Vector2.zero)
        {
            // The direction is not normalized here, so its length scales the speed.
            Vector3 velocity = direction * speed * Time.deltaTime;
            transform.position += velocity;
        }

        if(Time.time > next_attack && targets.has_target)
        {
            Hit(targets.GetRandomTarget());

            // Counted from now rather than from the previous due time, so at most one hit lands
            // per physics step.
            next_attack = Time.time + 1 / attack_speed;
        }

        if (lifetime < Time.time)
        {
            Destroy();
        }
    }
}

/*
 * An area trigger that tracks the enemies inside it and hits each one repeatedly at a fixed
 * interval while it stays. Enter records the enemy and raises the enter callback and event. Each
 * stay contact asks CheckHit whether that enemy's due time has passed, and Hit advances the due
 * time by the timer interval. Exit forgets the enemy and raises the leave callback and event.
 * Enable must run before any trigger contact, because it creates the enemy list and the due-time
 * map. Close turns the hitbox off and either plays the Close animation or destroys the field at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Field : Attack, IAOEAttack
{
    [SerializeField] private LayerMask hit_mask = 0;
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private GameObject scale_object;
    [SerializeField] private ColorEvent colorEvent;
    [SerializeField] private Animator anim;

    private OnHit on_enter;
    private OnHit on_leave;
    private List<Enemy> enemies;
    Dictionary<Enemy, float> next_hit;

    public event System.Action<Field, Enemy> onFieldEnterGeneral;
    public event System.Action<Field, Enemy> onFieldExitGeneral;

    /// <summary>
    /// Seconds between hits on one enemy; the default gives three hits per second.
    /// </summary>
    [SerializeField] float timer = 1f/3f;

    public void SetRadius(float radius)
    {
        // Scale is the diameter, so a radius of 1.5 gives a scale of 3. Assigning a Vector2 sets
        // the Z scale to 0.
        if(scale_object) scale_object.transform.localScale = Vector2.one * radius * 2;
    }

    public void SetColor(Color color)
    {
        colorEvent?.Invoke(color);
    }

    public void Enable(OnHit on_hit = null, OnHit on_enter = null, OnHit on_leave = null)
    {
        this.on_hit = on_hit;
        this.on_enter = on_enter;
        this.on_leave = on_leave;
        next_hit = new Dictionary<Enemy, float>();
        enemies = new List<Enemy>();
        hitbox.enabled = true;
    }

    public void Close()
    {
        Disable();
        // Without an animator, the field is destroyed at once.
        if(anim) anim?.SetTrigger("Close");
        else Destroy();
    }

    public void Disable()
    {
        hitbox.enabled = false;
    }

    public void Destroy()
    {
        Disable();
        Destroy(gameObject);
    }

    private void Enter(Enemy enemy)
    {
        // Skips contacts that did not resolve to an enemy.
        if (!enemy) return;
        enemies.Add(enemy);
        on_enter?.Invoke(enemy);
        onFieldEnterGeneral?.Invoke(this, enemy);
    }

    private void Hit(Enemy enemy)
    {
        if (!enemy) return;
        on_hit?.Invoke(enemy);
        // Advances from the previous due time, not from now: an enemy first hit at 10.0 is next
        // due at about 10.33 and then 10.67, whenever the stay contacts land.
        next_hit[enemy] += timer;
    }

    private void Exit(Enemy enemy)
    {
        if (!enemy) return;
        enemies.Remove(enemy);
        // Forgets the due time, so an enemy that comes back is hit as on first contact.
        next_hit.Remove(enemy);
        on_leave?.Invoke(enemy);
        onFieldExitGeneral?.Invoke(this, enemy);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.IsInLayerMask(hit_mask))
        {
            Enter(collision.gameObject.GetEnemy());
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.IsInLayerMask(hit_mask))
        {
            Enemy enemy = collision.gameObject.GetEnemy();
            if(CheckHit(enemy)) Hit(enemy);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.IsInLayerMask(hit_mask))
        {
            Exit(collision.gameObject.GetEnemy());
        }
    }

    private bool CheckHit(Enemy enemy)
    {
        if(!enemy)
        {
            return false;
        }

        // The first stay contact registers the enemy as due now and hits at once.
        if (!next_hit.ContainsKey(enemy))
        {
            next_hit.Add(enemy, Time.time);
            return true;
        }

        // Strictly later than the due time, so a contact at exactly that time waits for the next
        // step.
        return next_hit[enemy] < Time.time;
    }
}

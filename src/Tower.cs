/*
 * Base for placed towers that attack on a timer, using stats read from an attached Unit. SetUnit
 * must run before SetActive(true), because activation reads the unit's attack speed, active buff
 * and ability. While active, the AttackTimer coroutine waits until CanAttack passes, then calls
 * FindTarget and Attack, reschedules from attack speed and raises the attack events. Subclasses
 * supply Attack and enemy queries. Buff, hit and kill helpers forward to events so listeners can
 * react, and OnHitEffects holds the on-hit effects that TriggerOnHit runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;


/// <summary>
/// Every stat and the color property dereference unit, so they need SetUnit to have run first.
/// </summary>
public abstract class Tower : MonoBehaviour, IDamageSource, IEnemyBuffSource, IUnitBuffSource
{
    public delegate void OnHit(Enemy hit, Tower hit_by, Damage damage);
    public delegate void OnKill(Enemy killed, Tower killed_by);
    public delegate void OnAttack(Tower tower);
    public delegate void OnBuffEnemy(Enemy enemy, EnemyBuffController buff, Tower tower);
    public delegate void OnBuffUnit(Unit unit, UnitBuffController buff, Tower tower);
    public delegate void OnDamageDealt(Damage damage);
    public event OnHit onHit;
    public event OnKill onKill;
    public event OnAttack onAttack;
    public event Action<Tower> onRemoved;
    public event OnDamageDealt onDamageDealt;
    public event OnBuffEnemy onBuffEnemy;
    public event OnBuffUnit onBuffUnit;

    public enum Type{ Projectile, Mine, Pulse, Buff, Lob, Bolt, RotatingHitbox, AOEHit, Chain, ArcLaser, Wall, RotatingOrb, Enchanter, Shockwave, RandomLob }

    public abstract Type type { get; }

    public Unit unit { get; private set; }

    [SerializeField, FormerlySerializedAs("_is_path_blocked")]
    bool _is_path_only;// if tower is "blocked", its not on the path, and only goes down if it would have no effect otherwise

    // constant base stats
    public Stat strength => unit.strength;
    public Stat attack_speed => unit.attack_speed;
    public Stat range => unit.range;
    public Stat crit_chance => unit.crit_chance;
    public Stat crit_damage => unit.crit_damage;
    public Stat buff_duration => unit.buff_duration;
    public Stat area_of_effect => unit.area_of_effect;
    public Stat trap_rearm_chance => unit.trap_rearm_chance;
    // ---


    public bool is_path_only => _is_path_only;
    /// <summary>
    /// Always the opposite of is_path_only.
    /// </summary>
    public bool is_pathing_blocked => !_is_path_only;

    public Vector2 position => transform.position;

    [SerializeField]
    Damage.SourceType _damage_source_type = Damage.SourceType.Tower;
    public Damage.SourceType damage_source_type => _damage_source_type;
    [SerializeField]
    DamageModifier _damage_modifier;
    public DamageModifier damage_modifier => _damage_modifier;


    [SerializeField]
    SpriteRenderer sprite;

    public Color color => unit.color;

    [SerializeField]
    AttackEvent on_attack;

    [SerializeField]
    OnHitEffects on_hit_effects;


    public bool is_active { get; private set; }

    float next_attack_time;// time of last attack + modified attack speed stat
    float last_attack_time;// when has the tower most recently attacked (used for seeding new attack time after changing attack speed stat)
    /// <summary>
    /// Handle of the running AttackTimer; it is null while inactive, which lets StartTimer avoid
    /// starting a second loop.
    /// </summary>
    Coroutine timer_routine;


    [SerializeField]
    UnitBuffController base_active_buff;
    /// <summary>
    /// Id from applying base_active_buff at activation; it stays null when no buff is configured,
    /// so deactivation only removes a buff that was applied.
    /// </summary>
    int? active_buff;
    /// <summary>
    /// Applies the buff with this tower as source, raises onBuffEnemy after the apply, and returns
    /// the controller's id for later removal.
    /// </summary>
    public int ApplyBuff(Enemy enemy, EnemyBuffController buff)
    {
        int id = buff.Apply(enemy, this);
        onBuffEnemy?.Invoke(enemy, buff, this);
        return id;
    }
    /// <summary>
    /// For unit buffs, the source passed to the controller is this tower's unit, while the event
    /// still reports the tower.
    /// </summary>
    public int ApplyBuff(Unit unit, UnitBuffController buff)
    {
        int id = buff.Apply(unit, this.unit);
        onBuffUnit?.Invoke(unit, buff, this);
        return id;
    }

    /// <summary>
    /// Only raises onKill; the kill itself is decided by the caller.
    /// </summary>
    public void GiveKillCredit(Enemy enemy){
        onKill?.Invoke(enemy, this);
    }


    [SerializeField] UnitEvent onUnitSet;
    /// <summary>
    /// Tints the sprite with the unit's color and notifies inspector listeners of the new unit.
    /// </summary>
    public virtual void SetUnit(Unit unit)
    {
        this.unit = unit;
        sprite.color = unit.color;
        onUnitSet?.Invoke(unit);
    }


    /// <summary>
    /// A call with the current state returns early, so event subscriptions and the active buff are
    /// never doubled.
    /// </summary>
    public void SetActive(bool active)
    {
        if (is_active == active) return;
        is_active = active;

        if( is_active )
        {

            // Keeps the pending attack time in step when attack speed changes during a cooldown.
            attack_speed.on_changed += ReloadNextAttackTime;
            active_buff = base_active_buff?.Apply(unit, unit);
            unit.ability.SetOnCooldown();
            StartTimer();
        }
        else if ( !is_active)
        {
            attack_speed.on_changed -= ReloadNextAttackTime;
            if (active_buff != null) base_active_buff.Remove(active_buff.Value);

            // Clearing the handle lets the next activation start a fresh timer.
            StopCoroutine(timer_routine);
            timer_routine = null;
        }

        // The subclass hook runs after the state, buff and timer are updated.
        OnSetActive(is_active);
    }

    protected virtual void OnSetActive(bool active) { }


    /// <summary>
    /// The float Random.Range includes both ends, so a crit chance of 1 always crits. A chance of
    /// 0.25 crits on rolls from 0 to 0.25, about a quarter of the time.
    /// </summary>
    public bool RollCrit()
    {
        return (UnityEngine.Random.Range(0f, 1f) <= crit_chance);
    }

    /// <summary>
    /// Setting the due time to now ends the AttackTimer's cooldown wait on its next fixed step.
    /// </summary>
    public void ResetAttackTimer()
    {
        next_attack_time = Time.time;
    }

    /// <summary>
    /// Makes up to count extra attacks immediately, recursing once per remaining count, without
    /// touching the cooldown. CanAttack is checked before each one, and a failure stops all that
    /// remain. Example: a count of 3 gives three FindTarget, Attack and AttackTriggers rounds.
    /// </summary>
    public void TriggerBonusAttack(int count = 1)
    {
        if (!CanAttack())
        {
            
        }
        else
        {
            FindTarget();
            Attack();
            AttackTriggers();
            if (count > 1) { TriggerBonusAttack(count-1);}
        }

        return;
    }
    /// <summary>
    /// Does nothing in the base class; subclasses may override it.
    /// </summary>
    public virtual void TriggerBonusAttack(Enemy enemy)
    {

    }

    public void NoteDamageDealt(Damage damage)
    {
        onDamageDealt?.Invoke(damage);
    }

    /// <summary>
    /// Runtime effects join the same list that the serialized attacks are loaded into, so
    /// TriggerOnHit runs both kinds.
    /// </summary>
    public void AddOnHitAttack(IOnHitEffect onHit)
    {
        on_hit_effects.AddOnHit(onHit);
    }
    public void RemoveOnHitAttack(IOnHitEffect onHit)
    {
        on_hit_effects.RemoveOnHit(onHit);
    }
    /// <summary>
    /// Listeners receive onRemoved before the unit's bonds are cleared and the object is destroyed.
    /// Destroying the object also runs OnDisable, which deactivates the tower.
    /// </summary>
    public void DeleteTower()
    {
        onRemoved?.Invoke(this);
        unit.ClearBonds();
        Destroy(gameObject);
    }

    void StartTimer()
    {
        if (timer_routine == null)
        {
            timer_routine = StartCoroutine(AttackTimer());
        }
    }


    /// <summary>
    /// Same as the public overloads, but the id comes back through an out parameter.
    /// </summary>
    protected void ApplyBuff(Enemy enemy, EnemyBuffController buff, out int id)
    {
        id = buff.Apply(enemy, this);
        onBuffEnemy?.Invoke(enemy, buff, this);
    }
    protected void ApplyBuff(Unit unit, UnitBuffController buff, out int id)
    {
        id = buff.Apply(unit, this.unit);
        onBuffUnit?.Invoke(unit, buff, this);
    }

    /// <summary>
    /// Loops while is_active; SetActive(false) also stops it directly.
    /// </summary>
    protected IEnumerator AttackTimer()
    {
        while( is_active )
        {
            // A tower that cannot attack, such as one whose unit is stunned, polls every fixed
            // step until it can.
            while (!CanAttack()) 
            {
                yield return new WaitForFixedUpdate(); 
            }
            

            FindTarget();// search for a target in range

            Attack();// triggers any buffs and damage effects

            last_attack_time = Time.time;
            // Example: at attack speed 2, the next attack is due 0.5 s after this one.
            next_attack_time = last_attack_time + 1f/attack_speed;// reload next attack timer scaled off time attack startup
            
            AttackTriggers();


            if (attack_speed <= 0f)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                // The do-while yields at least one fixed step, so two timed attacks never happen
                // in the same step.
                do{ yield return new WaitForFixedUpdate(); }
                while (next_attack_time > Time.time);
            }

            
        }
    }

    /// <summary>
    /// Recomputes the due time from the last attack rather than from now. Example: with the last
    /// attack at t=10, raising speed from 1 to 2 moves the next attack from 11 to 10.5.
    /// </summary>
    private void ReloadNextAttackTime(Stat attack_speed)
    {
        next_attack_time = last_attack_time + 1f/attack_speed;
    }
    protected abstract void Attack();
    public abstract IReadOnlyList<Enemy> GetEnemiesInRange();
    /// <summary>
    /// Does nothing in the base class; targeting towers override it to choose a target before
    /// Attack.
    /// </summary>
    protected virtual void FindTarget() { }
    /// <summary>
    /// Runs after both timed and bonus attacks and raises the C# event and then the inspector
    /// event.
    /// </summary>
    protected virtual void AttackTriggers()
    {
        onAttack?.Invoke(this);
        on_attack?.Invoke(this);
    }
    /// <summary>
    /// In the base rule a stunned unit cannot attack; overrides may add conditions.
    /// </summary>
    protected virtual bool CanAttack(){ return (!unit.is_stunned); }
    

    /// <summary>
    /// All on-hit effects run before the onHit listeners.
    /// </summary>
    protected void TriggerOnHit(Enemy e, Tower t, Damage d)
    {
        on_hit_effects.Trigger(e, t, d);
        onHit?.Invoke(e, t, d);
    }

    protected virtual void OnDisable()
    {
        SetActive(false);
    }
}



/// <summary>
/// After each deserialization the effect list is rebuilt from the serialized OnHitAttack list, so
/// effects added at runtime are replaced whenever Unity deserializes this object.
/// </summary>
[Serializable]
public class OnHitEffects : ISerializationCallbackReceiver
{
    [SerializeField]
    private List<IOnHitEffect> _on_hit_effects;
    public IReadOnlyList<IOnHitEffect> on_hit_effects => _on_hit_effects;
    [SerializeField]
    List<OnHitAttack> _on_hit_attacks;
    public void AddOnHit(IOnHitEffect attack)
    {
        _on_hit_effects.Add(attack);
    }
    public void RemoveOnHit(IOnHitEffect attack)
    {
        _on_hit_effects.Remove(attack);
    }

    /// <summary>
    /// Runs the effects in list order, with the serialized attacks ahead of any added at runtime.
    /// </summary>
    public void Trigger(Enemy e, IDamageSource t, Damage d)
    {
        foreach( IOnHitEffect on_hit_effect in on_hit_effects)
        {
            on_hit_effect.TriggerOnHit(e, t, d);
        }

        return;
    }

    public void OnBeforeSerialize()
    {
        return;
    }
    public void OnAfterDeserialize()
    {
        _on_hit_effects = new List<IOnHitEffect>();
        _on_hit_effects.AddRange(_on_hit_attacks);
    }
}

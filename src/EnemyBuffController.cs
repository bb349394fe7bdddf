/*
 * Applies a set of enemy buff effects to enemies as tracked buff objects and removes them by id.
 * Each Apply creates an EnemyBuff that builds an instance of every configured effect, applies them
 * and registers the buff in applied_buffs under a new id. For unique controllers, a second Apply
 * on the same enemy adds a stack or refreshes the timer instead. Timed buffs run a fixed-update
 * timer on the enemy that drops stacks or removes the buff. Every removal goes through
 * EnemyBuff.Remove, whose on_removed callback drops the buff from both dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Controllers/EnemyBuffController")]
public class EnemyBuffController : ScriptableObject
{
    [SerializeField] private List<EnemyBuffEffect> effects;

    /// <summary>
    /// Base duration in seconds, before it is scaled by the source's buff_duration. A value of zero
    /// or less makes the buff untimed.
    /// </summary>
    [SerializeField] private float _duration;
    public Sprite icon { get => _icon; set => _icon = value; }
    [SerializeField] private Sprite _icon;

    /// <summary>
    /// When set, an enemy holds at most one buff from this controller, and applying again restacks
    /// or refreshes that buff.
    /// </summary>
    [SerializeField] private bool is_unique;
    [SerializeField] private bool can_stack;   // If this buff permits multiple stacks to be added on application.
    [SerializeField] private bool refreshes_on_new_stack;  // If this buff refreshes its duration when a new stack is added.
    [SerializeField] private int max_stacks;   // If this buff has a maximum number of stacks that can be applied (0 = no limit)
    [SerializeField] private bool has_incremental_falloff;    // If this buff loses one stack at a time when expiring

    public float duration { get => _duration; }
    public bool is_timed_buff { get => duration > 0; }

    /// <summary>
    /// Invoked with the buff and true when a new buff is created. It is invoked with the existing
    /// buff and false when a unique buff is restacked or refreshed.
    /// </summary>
    [SerializeField] private ApplyEnemyBuffEvent onApply;

    /// <summary>
    /// Incremented for each new buff, so later Apply calls on this asset don't reuse an id.
    /// </summary>
    private int next_id = 0;

    /// <summary>
    /// Used only for unique controllers. It maps each enemy to its one live buff so that applying
    /// again can find it.
    /// </summary>
    private Dictionary<Enemy, EnemyBuff> unique_buffs;
    /// <summary>
    /// Holds the live buffs by id. Entries leave through RemoveFromAppliedBuffs when a buff is
    /// removed.
    /// </summary>
    private Dictionary<int, EnemyBuff> applied_buffs;

    public bool IsApplied(int buff_id)
    {
        return applied_buffs.ContainsKey(buff_id);
    }

    /// <summary>
    /// Adds stacks by repeating single Apply calls. For example, stacks 3 on an enemy without the
    /// buff creates it, adds two stacks and returns its id. If stacks is zero or less on this path,
    /// nothing is applied and -1 is returned. Controllers that are not both unique and stacking
    /// apply once whatever stacks is.
    /// </summary>
    public int Apply(Enemy affected, IEnemyBuffSource source, int stacks)
    {
        if (!is_unique || !can_stack) return Apply(affected, source);

        int id = -1;

        for(int i = 0; i < stacks; ++i)
        {
            id = Apply(affected, source);
        }

        return id;
    }

    public int Apply(Enemy affected, IEnemyBuffSource source)
    {
        EnemyBuff buff;

        if (is_unique)
        {
            if (unique_buffs.ContainsKey(affected))
            {
                EnemyBuff existing = unique_buffs[affected];

                // Adds a stack while under the cap, where max_stacks of zero or less means no cap.
                // For example, with a cap of 3 and 3 stacks, no stack is added and a timed buff is
                // only refreshed.
                if (can_stack && (max_stacks > existing.stack_count || max_stacks <= 0))
                {
                    existing.AddStack();

                    if (is_timed_buff && refreshes_on_new_stack)
                    {
                        existing.Refresh();
                    }
                } else if(is_timed_buff)
                {
                    // At the cap, or when stacking is off, applying again still resets a timed
                    // buff's timer.
                    existing.Refresh();
                }

                onApply?.Invoke(existing, false);

                return existing.id;
            }

            // Records the first buff on this enemy so that later applies find it.
            buff = new EnemyBuff(next_id++, this, affected, source);
            unique_buffs.Add(affected, buff);
        } else
        {
            buff = new EnemyBuff(next_id++, this, affected, source);
        }

        buff.Apply();
        // The subscription lets a buff that expires on its timer, or is removed directly, clear
        // itself from applied_buffs and unique_buffs.
        buff.on_removed += RemoveFromAppliedBuffs;
        applied_buffs.Add(buff.id, buff);

        onApply?.Invoke(buff, true);

        return buff.id;
    }

    /// <summary>
    /// Returns false for an unknown id, which includes the id of a buff that has already expired or
    /// been removed.
    /// </summary>
    public bool Remove(int id)
    {
        if (applied_buffs.ContainsKey(id))
        {
            applied_buffs[id].Remove();
            return true;
        }

        return false;
    }

    public void Clear()
    {
        // The keys are copied because each Remove raises on_removed, which deletes from
        // applied_buffs while the loop runs.
        List<int> keys = new List<int>(applied_buffs.Keys);

        foreach(int k in keys)
        {
            applied_buffs[k].Remove();
        }

        applied_buffs.Clear();
    }

    private void RemoveFromAppliedBuffs(EnemyBuff buff)
    {
        if (is_unique)
        {
            // Finds the enemy through applied_buffs, so this has to run before the id is removed
            // on the next line.
            unique_buffs.Remove(applied_buffs[buff.id].affected);
        }

        applied_buffs.Remove(buff.id);
    }

    /// <summary>
    /// Both dictionaries are created fresh each time the asset is enabled, which drops any tracking
    /// left from before.
    /// </summary>
    private void OnEnable()
    {
        unique_buffs = new Dictionary<Enemy, EnemyBuff>();
        applied_buffs = new Dictionary<int, EnemyBuff>();
    }

    /// <summary>
    /// One live application of the controller to one enemy. It is also passed to the effects as
    /// their IEnemyBuffInfo, so they can read the stack count.
    /// </summary>
    public class EnemyBuff : IEnemyBuffInfo
    {
        public Enemy affected { get; private set; }
        public IEnemyBuffSource source { get; private set; }

        /// <summary>
        /// Seconds elapsed in the current timer cycle. A cycle ends when this reaches duration.
        /// </summary>
        private float time;

        public bool is_timed { get => template.duration > 0; }
        public bool is_active { get; private set; }

        public float duration { get; private set; }
        public float time_remaining { get => duration - time; }

        public int stack_count { get; private set; }

        /// <summary>
        /// There are two removal notifications. on_removed carries the buff and is the one the
        /// controller subscribes to, while onRemove carries no arguments.
        /// </summary>
        public event Action<EnemyBuff> on_removed;
        public event Action onRemove;

        private EnemyBuffController template;
        private List<EnemyBuffEffect.Instance> effects;

        public int id { get; private set; }

        /// <summary>
        /// Builds a separate instance of each configured effect, so per-enemy state such as
        /// coroutines and modifiers is not shared between buffs. Duration is the base duration
        /// times the source's buff_duration, for example 5 × 1.2 = 6 seconds.
        /// </summary>
        public EnemyBuff(int id, EnemyBuffController template, Enemy affected, IEnemyBuffSource source)
        {
            this.id = id;
            this.source = source;
            this.affected = affected;
            this.template = template;

            this.duration = template.duration * source.buff_duration;
            this.stack_count = 1;

            effects = new List<EnemyBuffEffect.Instance>();

            foreach(EnemyBuffEffect e in template.effects)
            {
                effects.Add(e.GetInstance());
            }
        }

        /// <summary>
        /// A second call does nothing. The effects see a stack count of 1 when they are first
        /// applied.
        /// </summary>
        public void Apply()
        {
            if (this.is_active) return;
            this.is_active = true;

            foreach(EnemyBuffEffect.Instance e in effects)
            {
                e.Apply(source, affected, this);
            }

            // The timer starts only on an active enemy. Otherwise a timed buff stays until
            // something removes it.
            if (is_timed && affected.is_active)
            {
                this.duration = template.duration * source.buff_duration;
                affected.StartCoroutine(Timer());
            }
        }

        /// <summary>
        /// Counts fixed-update steps until duration is reached. With incremental falloff and more
        /// than one stack, it drops one stack and carries the overshoot into the next cycle; for
        /// example, duration 2 and time 2.02 leave 0.02. Otherwise it removes the buff, which
        /// clears is_active and ends the loop.
        /// </summary>
        private IEnumerator Timer()
        {
            time = 0;
            while (is_active)
            {
                // duration is read again on every step, so a Refresh that resets time to 0
                // lengthens the current cycle.
                while (time < duration)
                {
                    yield return new WaitForFixedUpdate();
                    time += Time.fixedDeltaTime;
                }

                // Remove may have been called during the wait, so is_active is checked again here.
                if (is_active)
                {
                    if (stack_count > 1 && template.can_stack && template.has_incremental_falloff)
                    {
                        RemoveStack();
                        time -= duration;
                    }
                    else
                    {
                        Remove();
                    }
                }
            }
        }

        /// <summary>
        /// A second call returns at once. Effects are removed first, then is_active drops and the
        /// callbacks fire, so the controller's entries are cleared last.
        /// </summary>
        public void Remove()
        {
            if (!this.is_active) return;

            foreach(EnemyBuffEffect.Instance e in effects)
            {
                e.Remove(source, affected, this);
            }

            this.is_active = false;
            on_removed?.Invoke(this);
            onRemove?.Invoke();
        }

        public void AddStack()
        {
            SetStacks(stack_count + 1);
        }

        public void AddStack(int count)
        {
            SetStacks(stack_count + count);
        }

        public void RemoveStack()
        {
            SetStacks(stack_count - 1);
        }

        public void RemoveStack(int count)
        {
            SetStacks(stack_count - count);
        }

        /// <summary>
        /// Stores the count as given and has each effect recompute its stack-dependent state. The
        /// DOT effects instead read stack_count on each tick.
        /// </summary>
        public void SetStacks(int count)
        {
            stack_count = count;

            foreach(EnemyBuffEffect.Instance e in effects)
            {
                e.RecalculateStacks(this);
            }
        }

        /// <summary>
        /// Only a timed, active buff restarts. Its duration is recomputed from the source's current
        /// buff_duration, and the elapsed time resets to 0.
        /// </summary>
        public void Refresh()
        {
            if (is_timed && is_active)
            {
                duration = template.duration * source.buff_duration;
                time = 0;
            }
        }
    }
}

/*
 * Defines a buff as a list of effects plus stacking and timing rules, and tracks every live copy
 * of it. For a unique buff, Apply stacks or refreshes the unit's existing copy. Otherwise Apply
 * builds a new UnitBuff that creates one instance per effect, applies them and is recorded by id.
 * A UnitBuff with a duration removes itself when its timer runs out or the encounter ends. Its
 * on_remove event drops it from the controller's tables, so Remove, Clear and expiry share one
 * cleanup path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Controllers/" + nameof(UnitBuffController))]
public class UnitBuffController : ScriptableObject, ISerializationCallbackReceiver
{
    /// <summary>
    /// One live application of the buff on one unit. It owns its effect instances and is the info
    /// object they read stack_count from.
    /// </summary>
    public class UnitBuff : IUnitBuffInfo
    {
        private float time;
        private UnitBuffController template;
        private List<UnitBuffEffect.Instance> effects;

        public Unit affected { get; private set; }
        public IUnitBuffSource source { get; private set; }

        /// <summary>
        /// A duration of zero or less means the buff lasts until it is removed.
        /// </summary>
        public bool is_timed { get => template.duration > 0; }
        public bool is_active { get; private set; }
        public float duration { get => template.duration; }
        public float time_remaining { get => duration - time; }
        public int stack_count { get; private set; }


        public int id { get; private set; }
        public event Action<UnitBuff> on_remove;

        public UnitBuff(int id, UnitBuffController template, Unit affected, IUnitBuffSource source)
        {
            this.id = id;
            this.source = source;
            this.affected = affected;
            this.template = template;
            // Starts with one stack. The effects are built here but are not applied until Apply
            // runs.
            this.stack_count = 1;
            effects = new List<UnitBuffEffect.Instance>();
            foreach (var effect in template.effects)
            {
                effects.Add(effect.GetInstance());
            }
        }

        public void Apply()
        {
            // This guard makes a second Apply do nothing, so the effects and the timer never start
            // twice.
            if (is_active)
                return;
            is_active = true;
            foreach (var effect in effects)
            {
                effect.Apply(affected, source, this);
            }
            if (is_timed)
            {
                // Timed buffs subscribe to encounter end, which removes them.
                GameManager.onEncounterEnd += Remove;
                Singleton<GameManager>.instance.StartCoroutine(Timer());
            }
        }

        public void Remove()
        {
            if (!is_active)
                return;
            if (is_timed)
            {
                GameManager.onEncounterEnd -= Remove;
            }
            foreach (var effect in effects)
            {
                effect.Remove(affected, source, this);
            }
            // Cleared before on_remove fires; the controller's handler then drops this buff from
            // its tables.
            is_active = false;
            on_remove?.Invoke(this);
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
        /// No clamping is done. Any count, including zero or negative values, is stored and passed
        /// to every effect's RecalculateStacks.
        /// </summary>
        public void SetStacks(int count)
        {
            stack_count = count;
            foreach (var effect in effects)
            {
                effect.RecalculateStacks(this);
            }
        }

        public void Refresh()
        {
            // Restarts the countdown of a running timed buff, and the existing Timer carries on
            // from zero.
            if (is_timed && is_active)
            {
                time = 0;
            }
        }
        /// <summary>
        /// This overload matches the encounter-end event's signature and ignores the info.
        /// </summary>
        private void Remove(FightInfo info)
        {
            Remove();
        }

        private IEnumerator Timer()
        {
            time = 0;
            while (is_active)
            {
                // Advances in fixed steps, so expiry lands on the first fixed update at or past
                // the duration.
                while (time < duration && is_active)
                {
                    yield return new WaitForFixedUpdate();
                    time += Time.fixedDeltaTime;
                }
                if (is_active)
                {
                    // For example, with incremental falloff, a duration of 2 and 3 stacks, one
                    // stack is lost at 2s and another at 4s, and the buff is removed at 6s.
                    // Subtracting duration instead of zeroing the time keeps the overshoot from
                    // the last step.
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
    }

    [SerializeField]
    List<UnitBuffEffect> effects;

    [SerializeField]
    private float _duration;

    [SerializeField]
    Sprite _icon;

    [SerializeField]
    bool is_unique;
    [SerializeField]
    bool can_stack;
    [SerializeField]
    bool refreshes_on_new_stack;
    [SerializeField]
    int max_stacks;
    [SerializeField]
    bool has_incremental_falloff;


    [SerializeField]
    ApplyUnitBuffEvent onApply;

    /// <summary>
    /// Used only when is_unique is set. Maps each unit to its single copy of this buff.
    /// </summary>
    Dictionary<Unit, UnitBuff> unique_buffs;
    /// <summary>
    /// Holds every active copy by id. Entries leave only through each buff's on_remove event.
    /// </summary>
    Dictionary<int, UnitBuff> applied_buffs;

    /// <summary>
    /// Ids come from this controller alone, so they are unique only within it.
    /// </summary>
    int next_id = 0; 

    public Sprite icon 
    { 
        get 
        { 
            return _icon;
        } 
        set 
        {
            _icon = value;
        } 
    }
    public float duration { get { return _duration; } }
    public bool is_timed_buff { get { return duration > 0; } }

    public bool IsApplied(int buff_id)
    {
        return applied_buffs.ContainsKey(buff_id);
    }
    public int Apply(Unit affected, IUnitBuffSource source, int stacks)
    {
        // Non-unique or non-stacking buffs ignore stacks and are applied once. Otherwise this runs
        // stacks times and returns the id of the one shared copy. A stacks value of zero or less
        // returns -1.
        if (!is_unique || !can_stack)
            return Apply(affected, source);
        int id = -1;
        for(int i = 0; i < stacks; i++)
        {
            id = Apply(affected, source);
        }
        return id;
    }
    public int Apply(Unit affected, IUnitBuffSource source)
    {
        UnitBuff buff;
        if (is_unique)
        {
            if (unique_buffs.ContainsKey(affected))
            {
                var existing = unique_buffs[affected];
                // A max_stacks of zero or less means no limit. For example, with max_stacks 3 and
                // 3 stacks already present, no stack is added and a timed buff is only refreshed.
                if (can_stack && (max_stacks > existing.stack_count || max_stacks <= 0))
                {
                    existing.AddStack();
                    if (is_timed_buff && refreshes_on_new_stack)
                    {
                        existing.Refresh();
                    }
                }
                else if (is_timed_buff)
                {
                    existing.Refresh();
                }
                // The false flag tells listeners that an existing copy was updated; the true flag
                // below marks a new copy.
                onApply?.Invoke(existing, false);
                return existing.id;
            }
            buff = new UnitBuff(next_id++, this, affected, source);
            unique_buffs.Add(affected, buff);
        }
        else
        {
            buff = new UnitBuff(next_id++, this, affected, source);
        }
        buff.Apply();
        buff.on_remove += RemoveFromAppliedBuffs;
        applied_buffs.Add(buff.id, buff);
        onApply?.Invoke(buff, true);
        return buff.id;
    }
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
        // Copies the keys because each Remove fires on_remove, which deletes from applied_buffs.
        var ids = new List<int>(applied_buffs.Keys);
        foreach (var id in ids)
        {
            applied_buffs[id].Remove();
        }
        applied_buffs.Clear();
    }
    private void RemoveFromAppliedBuffs(UnitBuff buff)
    {
        if (is_unique)
        {
            // Finds the unit through the stored buff. Dropping the unique entry lets the next
            // Apply create a new copy.
            unique_buffs.Remove(applied_buffs[buff.id].affected);
        }
        applied_buffs.Remove(buff.id);
    }

    public void OnBeforeSerialize()
    {
    }

    /// <summary>
    /// Dictionaries are not serialized, so they are created here, empty, each time the asset loads.
    /// </summary>
    public void OnAfterDeserialize()
    {
        unique_buffs = new Dictionary<Unit, UnitBuff>();
        applied_buffs = new Dictionary<int, UnitBuff>();
    }
}

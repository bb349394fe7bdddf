/*
 * Splits a buff effect into a shared asset that holds settings and per-application Instance
 * objects that hold runtime state. Each UnitBuff gets its own instance from GetInstance and drives
 * Apply, Remove and RecalculateStacks on it.
 */
using UnityEngine;
public abstract class UnitBuffEffect : ScriptableObject
{
    protected const string folder = "Buffs/Effects/Unit/";
    public abstract Instance GetInstance();
    public abstract class Instance
    {
        public abstract void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info);
        public abstract void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info);
        /// <summary>
        /// The default does nothing, so effects that ignore stacks need not override it.
        /// </summary>
        public virtual void RecalculateStacks(IUnitBuffInfo info) { }
    }
    public abstract class Instance<T> : Instance where T : UnitBuffEffect
    {
        protected T template { get; private set; }

        public Instance(T template)
        {
            this.template = template;
        }
    }
}

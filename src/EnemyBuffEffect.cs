/*
 * Splits each enemy buff effect into a shared ScriptableObject asset that holds settings and a
 * per-application Instance that holds state for one enemy. GetInstance creates the Instance, and
 * Instance<T> gives subclasses typed access to their asset through template.
 */
using UnityEngine;

public abstract class EnemyBuffEffect : ScriptableObject
{
    public const string folder = "Buffs/Effects/Enemy/";

    public abstract Instance GetInstance();

    public abstract class Instance
    {
        public abstract void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info);
        public abstract void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info);
        /// <summary>
        /// Does nothing by default. Effects whose strength depends on the stack count override it.
        /// </summary>
        public virtual void RecalculateStacks(IEnemyBuffInfo info) { }
    }

    public abstract class Instance<T> : Instance where T : EnemyBuffEffect
    {
        protected T template { get; private set; }

        public Instance(T template)
        {
            this.template = template;
        }
    }
}

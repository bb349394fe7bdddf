/*
 * Base for buffs that act on each unit bonded to the buffed unit. The instance keeps bonded units
 * in a list and calls the per-pair Apply hook once for each newly bonded unit. It calls the
 * per-pair Remove hook once when that bond clears. Apply replays existing bonds, and Remove clears
 * every tracked bond, last first.
 */
using System.Collections.Generic;

public abstract class OnConduitBondCreatedBuffEffect : UnitBuffEffect
{
    public const string folder = UnitBuffEffect.folder + "OnConduitBond/";


    public class OnConduitBondCreatedInstance<T> : Instance<T> where T : OnConduitBondCreatedBuffEffect
    {
        /// <summary>
        /// Set in Apply. Remove uses this field rather than its own argument, so Apply must have
        /// run first.
        /// </summary>
        protected Unit unit;
        List<Unit> bond_list;

        public OnConduitBondCreatedInstance(T effect) : base(effect)
        {
            bond_list = new List<Unit>();
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            unit = affected;
            unit.onBondFormed += OnBondFormed;
            unit.onBondCleared += OnBondCleared;
            foreach (Unit bonded in unit.bonds) OnBondFormed(unit, bonded);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            unit.onBondFormed -= OnBondFormed;
            unit.onBondCleared -= OnBondCleared;

            // Counts down because OnBondCleared removes entries from bond_list during the loop.
            for(int i = bond_list.Count - 1; i >= 0; i--)
            {
                OnBondCleared(unit, bond_list[i]);
            }
        }

        protected void OnBondFormed(Unit unit, Unit bonded)
        {
            if (!bond_list.Contains(bonded))
            {
                bond_list.Add(bonded);
                Apply(unit, bonded);
            }
        }
        protected void OnBondCleared(Unit unit, Unit bonded)
        {
            if (bond_list.Contains(bonded))
            {
                bond_list.Remove(bonded);
                Remove(unit, bonded);
            }
        }

        protected virtual void Apply(Unit from, Unit to) { }
        protected virtual void Remove(Unit from, Unit to) { }
    }


}

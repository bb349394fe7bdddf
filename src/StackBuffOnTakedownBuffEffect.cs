/*
 * Each kill by the buffed unit applies another copy of a unit buff to the killer and stores the
 * returned id. All stacks are removed when this effect is removed, and also at the end of each
 * encounter if is_single_encounter is set.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/StackBuffOnKill")]
public class StackBuffOnTakedownBuffEffect : UnitBuffEffect
{
    [SerializeField]
    private bool is_single_encounter;
    [SerializeField]
    private UnitBuffController buff;

    public override Instance GetInstance()
    {
        return new StackBuffOnTakedownInstance(this);
    }

    public class StackBuffOnTakedownInstance : Instance<StackBuffOnTakedownBuffEffect>
    {
        /// <summary>
        /// Ids returned by the buff controller's Apply, used later to remove each stack.
        /// </summary>
        private HashSet<int> buffs;

        public StackBuffOnTakedownInstance(StackBuffOnTakedownBuffEffect effect) : base(effect)
        {
            buffs = new HashSet<int>();
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.onKill += OnKill;
            if(template.is_single_encounter)
            {
                GameManager.onEncounterEnd += ClearBuffs;
            }
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.onKill -= OnKill;
            if(template.is_single_encounter)
            {
                GameManager.onEncounterEnd -= ClearBuffs;
            }
            ClearBuffs();
        }

        private void OnKill(Enemy enemy, Unit killer)
        {
            // The killer is passed both as the target and as the buff source.
            buffs.Add(template.buff.Apply(killer, killer));
        }

        private void ClearBuffs(FightInfo info)
        {
            ClearBuffs();
        }

        private void ClearBuffs()
        {
            foreach (int b in buffs)
            {
                template.buff.Remove(b);
            }
            buffs.Clear();
        }
    }
}

/*
 * Stuns an enemy while the buff is active and lifts the stun through a handle when the buff is
 * removed.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Buffs/Effects/Enemy/Stun")]
public class StunEnemyBuffEffect : EnemyBuffEffect
{
    public override Instance GetInstance()
    {
        return new StunInstance(this);
    }

    public class StunInstance : Instance<StunEnemyBuffEffect>
    {
        int stun;

        public StunInstance(StunEnemyBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            // Keeps the handle that AddStun returns so that Remove passes the same handle back.
            stun = enemy.AddStun();
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.RemoveStun(stun);
        }

        /// <summary>
        /// Left empty, so adding or removing stacks has no effect on the stun.
        /// </summary>
        public override void RecalculateStacks(IEnemyBuffInfo info)
        {
        }
    }
}

/*
 * Lets a tower apply an enemy buff to every enemy it hits while this buff is on it. Apply
 * registers the instance as an on-hit effect on the affected unit's tower. Apply also stores the
 * tower of the unit that gave the buff, and TriggerOnHit passes that tower to the enemy buff as
 * its source.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "BuffOnHit")]
public class AddBuffOnHitBuffEffect : UnitBuffEffect
{
    [SerializeField]
    private EnemyBuffController enemy_buff;

    public override Instance GetInstance()
    {
        return new AddBuffOnHitInstance(this);
    }

    public class AddBuffOnHitInstance : Instance<AddBuffOnHitBuffEffect>, IOnHitEffect
    {
        /// <summary>
        /// The enemy buff is credited to this tower, set in Apply, and not to the tower that landed
        /// the hit.
        /// </summary>
        private Tower source; 

        public AddBuffOnHitInstance(AddBuffOnHitBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            this.source = Singleton<FightManager>.instance.GetTowerIfSpawned(source.unit);
            Singleton<FightManager>.instance.GetTowerIfSpawned(affected).AddOnHitAttack(this);
        }
        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            Singleton<FightManager>.instance.GetTowerIfSpawned(affected).RemoveOnHitAttack(this);
        }

        public void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
        {
            template.enemy_buff.Apply(hit, this.source);
        }
    }
}

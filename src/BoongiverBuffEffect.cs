/*
 * While a unit has this buff, each tower it is bonded to gains an on-hit effect. That effect deals
 * extra Normal damage equal to the buffed unit's strength, then raises a configured event with the
 * buffed unit's tower and the enemy that was hit. Apply subscribes to the unit's bond events and
 * replays the bonds that already exist. Remove unsubscribes and takes the effect off each bonded
 * tower it reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = folder + "Boongiver")]
public class BoongiverBuffEffect : UnitBuffEffect
{
    [SerializeField]
    AttackEnemyEvent onTrigger;

    public override Instance GetInstance()
    {
        return new BoongiverBuffInstance(this);
    }

    public class BoongiverBuffInstance : Instance<BoongiverBuffEffect>
    {
        /// <summary>
        /// Holds the bonded units whose towers currently carry on_hit. Remove works from this list,
        /// not from the unit's current bonds.
        /// </summary>
        List<Unit> applied;
        BoongiverOnHit on_hit;
        public BoongiverBuffInstance(BoongiverBuffEffect effect) : base(effect)
        {
            applied = new List<Unit>();

        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            // One on-hit object is created per Apply and shared by all bonded towers, so the same
            // reference can later be removed from each of them.
            on_hit = new BoongiverOnHit(affected, template.onTrigger.Invoke);
            affected.onBondFormed += OnBondFormed;
            affected.onBondCleared += OnBondCleared;
            foreach (Unit bonded in affected.bonds) OnBondFormed(affected, bonded);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.onBondFormed -= OnBondFormed;
            affected.onBondCleared -= OnBondCleared;

            // Iterates over a copy because OnBondCleared removes entries from applied during the
            // loop.
            var copy = new List<Unit>(applied);
            foreach (var unit in copy)
            {
                OnBondCleared(affected, unit);
            }
        }

        /// <summary>
        /// Duplicate bond events for the same unit are ignored, and so is a unit with no tower on
        /// the board (one being sold has already left it).
        /// </summary>
        private void OnBondFormed(Unit from, Unit other)
        {
            Tower tower = Singleton<FightManager>.instance.GetTowerIfSpawned(other);
            if (tower && !applied.Contains(other))
            {
                tower.AddOnHitAttack(on_hit);
                applied.Add(other);
            }
        }
        private void OnBondCleared(Unit from, Unit other)
        {
            if (applied.Contains(other))
            {
                Tower tower = Singleton<FightManager>.instance.GetTowerIfSpawned(other);
                if (tower) tower.RemoveOnHitAttack(on_hit);
                applied.Remove(other);
            }
        }
    }

    private class BoongiverOnHit : IOnHitEffect
    {
        Unit unit;
        Action<Tower, Enemy> onTrigger;
        public BoongiverOnHit(Unit unit, Action<Tower, Enemy> onTrigger)
        {
            this.unit = unit;
            this.onTrigger = onTrigger;
        }

        public void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
        {
            // The damage is attributed to the attacker passed in with the hit but is sized by the
            // buffed unit's strength, not the attacker's.
            Damage boong_dmg = new Damage(attacker, hit, unit.strength, Damage.Type.Normal, false);
            boong_dmg.DealDamage();

            onTrigger?.Invoke(Singleton<FightManager>.instance.GetTowerIfSpawned(unit), hit);
        }
    }
}

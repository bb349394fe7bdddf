/*
 * On each kill by the buffed unit, fires up to amount projectiles from the source tower at random
 * enemies in that tower's range. Enemies already predicted to die from incoming damage are
 * skipped. Each shot notes its damage on the target's tracker before launch, so later picks can
 * skip a target it will finish. Damage lands only when the projectile reports a hit on a still
 * active enemy.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/KillTriggerMagicMissle")]
public class OnKillUseFireMagicMissleBuffEffect : UnitBuffEffect {
    [SerializeField] private Projectile projectile;
    [SerializeField] private int amount;

    public override Instance GetInstance() {
        return new OnKillUseFireMagicMissleInstance(this);
    }

    public class OnKillUseFireMagicMissleInstance : Instance<OnKillUseFireMagicMissleBuffEffect> {
        /// <summary>
        /// The tower of the buff's source unit, resolved once in Apply, not the affected unit's
        /// tower.
        /// </summary>
        private Tower source;
        public OnKillUseFireMagicMissleInstance(OnKillUseFireMagicMissleBuffEffect effect) : base(effect) { }
        
        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            this.source = FightManager.instance.GetTowerIfSpawned(source.unit);
            affected.onKill += OnKill;
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            affected.onKill -= OnKill;
        }

        private void OnKill(Enemy killed, Unit killer) {
            var in_range = Utilities.GetEnemiesWithinRange(this.source.position, this.source.range);
            // Walks backwards so that RemoveAt does not shift entries still to be checked.
            for (int i = in_range.Count - 1; i >= 0; i--) {
                if(!in_range[i].incoming_damage_tracker.is_going_to_die) continue;
                in_range.RemoveAt(i);
            }
            
            // Stops early when no target is left. An enemy can be picked again until its noted
            // damage marks it as going to die.
            for (int i = 0; i < template.amount; i++) {
                if (in_range.Count == 0) {
                    break;
                }
                int index = Random.Range(0, in_range.Count);
                var enemy = in_range[index];
                // Each missile deals the source tower's strength with its own crit roll.
                var damage = new Damage(source, enemy, source.strength, Damage.Type.Normal, source.RollCrit());
                enemy.incoming_damage_tracker.NoteIncomingDamage(damage);
                var missile = Instantiate(template.projectile, source.transform.position, Quaternion.identity);
                missile.SetUnit(source.unit);
                // Spreads the last Launch argument across the shots. With amount 4 the values are
                // -60, -30, 0 and 30.
                missile.Launch(enemy, (e) => OnHit(e, damage), Mathf.Lerp(-60, 60, (float) i / template.amount));
                if(enemy.incoming_damage_tracker.is_going_to_die)
                    in_range.RemoveAt(index);
            }
        }

        private void OnHit(Enemy enemy, Damage damage) {
            if(!enemy.is_active) return;
            damage.DealDamage();
        }
    }
}

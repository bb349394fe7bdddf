/*
 * Base for buffs whose modifier follows the number of enemies banished in the current fight. Apply
 * resyncs with the running fight, if any, and with each encounter that begins, reading the fight's
 * banish count and listening for its banish events. Subclasses decide where the single modifier is
 * attached.
 */
using UnityEngine;

public abstract class PerBanishBuffEffect : UnitBuffEffect {
    [SerializeField] protected Modifier per_banish_modifier;
    
    public abstract class PerBanishBuffInstance<T> : Instance<T> where T : PerBanishBuffEffect {
        protected Modifier modifier;
        public PerBanishBuffInstance(T effect) : base(effect) {
            // Starts at zero and is filled only by RecalculateModifier.
            modifier = new Modifier(0, 0);
        }

        public sealed override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            if (Singleton<FightManager>.has_instance) OnFightStarted();
            GameManager.onEncounterBegin += OnFightStarted;
            ApplyModifier(affected);
        }

        public sealed override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            RemoveModifier(affected);
            // Guarded because the fight may already be gone when the buff is removed.
            if (Singleton<FightManager>.has_instance) FightManager.instance.onBanish -= OnBanish;
            GameManager.onEncounterBegin -= OnFightStarted;
        }

        /// <summary>
        /// Each fight has its own FightManager and banish count. The handler is removed first so it
        /// is never subscribed twice.
        /// </summary>
        private void OnFightStarted() {
            // Each fight has its own FightManager and banish count; removed first so that one is
            // never subscribed twice.
            RecalculateModifier(FightManager.instance.banish_count);
            FightManager.instance.onBanish -= OnBanish;
            FightManager.instance.onBanish += OnBanish;
        }

        protected abstract void ApplyModifier(Unit unit);
        protected abstract void RemoveModifier(Unit unit);

        private void OnBanish(Enemy enemy) {
            RecalculateModifier(FightManager.instance.banish_count);
        }

        private void RecalculateModifier(int count) {
            // The per-banish modifier is scaled by the count, so with 3 banishes the modifier
            // holds three times the base.
            modifier.Set(template.per_banish_modifier * count);
        }
    }
}

/*
 * Whenever the buffed unit kills an enemy, spawns an area visual at the kill point. Each enemy
 * within range may be banished by chance, and each one gets the armor shred modifier. The reach is
 * the configured radius times the killer's area of effect.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OnKillBanishShred")]
public class OnKillBanishArmorShredBuffEffect : UnitBuffEffect {
    /// <summary>
    /// Probability from 0 to 1, rolled separately for each enemy in range.
    /// </summary>
    [SerializeField] private float banish_chance;
    [SerializeField] private Modifier armor_shred;
    [SerializeField] private float radius;
    [SerializeField] private UnitScalingEffect effect;
    
    public override Instance GetInstance() {
        return new OnKillBanishArmorShredInstance(this);
    }

    public class OnKillBanishArmorShredInstance : Instance<OnKillBanishArmorShredBuffEffect> {
        public OnKillBanishArmorShredInstance(OnKillBanishArmorShredBuffEffect effect) : base(effect) { }
        
        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            affected.onKill += OnKill;
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            affected.onKill -= OnKill;
        }

        /// <summary>
        /// Example: radius 2 and a killer area of effect of 1.5 give a reach of 3 for both the
        /// visual and the search.
        /// </summary>
        private void OnKill(Enemy killed, Unit killed_by) {
            var clear = Instantiate(template.effect, killed.transform.position, Quaternion.identity);
            // The radius scales with the killer's area of effect, for the visual and the hit search
            // alike.
            clear.Set(killed_by.color, 0.2f, template.radius * killed_by.area_of_effect, 0.2f);

            foreach (Enemy enemy in Utilities.GetEnemiesWithinRange(killed.transform.position, template.radius * killed_by.area_of_effect)) {
                // Uses a strict < against the chance.
                if (Random.Range(0f, 1f) < template.banish_chance) {
                    FightManager.instance.Banish(enemy);
                }

                // Banish and shred are independent, so a banished enemy is shredded as well.
                enemy.armor.ApplyModifier(template.armor_shred);
            }
        }
    }
}

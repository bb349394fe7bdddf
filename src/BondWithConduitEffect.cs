/*
 * Links a tower to the nearest Conduit-aligned tower that is not itself and is not already bonded
 * to it. The two form a mutual bond and a gate is spawned between their positions. An enemy hit by
 * the gate takes two Normal hits, one credited to each tower and scaled by that tower's strength.
 * If the partner clears its bond to this unit while both towers are active, the gate is destroyed
 * and the search runs again. Removing the tower clears both bonds and destroys the gate.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OTC/Conduit")]
public class BondWithConduitEffect : OnTowerCreatedBuffEffect {
    [SerializeField] private ConduitGate conduit_gate;
    [SerializeField] private Formula conduit_damage;
    public override Instance GetInstance() {
        return new BondWithConduitInstance(this);
    }

    public class BondWithConduitInstance : OnTowerCreatedInstance<BondWithConduitEffect> {
        private Tower other;
        private ConduitGate gate;

        public BondWithConduitInstance(BondWithConduitEffect effect) : base(effect) { }

        protected override void ApplyTower(Tower tower) {
            FindBond();
        }

        private void FindBond() {
            Tower choice = null;
            float distance = float.MaxValue;
            // The loop variable shadows the partner field, and the field is only set after a
            // choice is made.
            foreach (Tower other in FightManager.instance.towers) {
                if (other.unit.alignments.IsAlignment(Alignment.Type.Conduit)) {
                    if (other == tower) continue;
                    if (other.unit.bonds.Contains(tower.unit)) continue;
                    float d = Vector2.Distance(other.transform.position, tower.transform.position);
                    // The first candidate is taken outright. Later ones replace it only when
                    // strictly closer, so ties keep the earliest tower in the fight's order.
                    if (choice == null) {
                        choice = other;
                        distance = d;
                    }
                    else if (distance > d) {
                        choice = other;
                        distance = d;
                    }
                }
            }

            if (choice != null) {
                this.other = choice;
                // Bonds are formed in both directions, matching the two ClearBond calls in
                // RemoveTower.
                tower.unit.FormBond(this.other.unit);
                this.other.unit.FormBond(tower.unit);
                gate = Instantiate(template.conduit_gate);
                gate.Enable(OnHit, tower.position, choice.position);
                // The handler is subscribed on the partner's unit, so RemoveTower and
                // CheckDestroyGate unsubscribe from that same unit.
                choice.unit.onBondCleared += CheckDestroyGate;
            }
        }

        protected override void RemoveTower(Tower tower) {
            // Unity's object truth test is false when no partner was found or the partner object
            // was destroyed.
            if (other) {
                other.unit.onBondCleared -= CheckDestroyGate;
                tower.unit.ClearBond(other.unit);
                other.unit.ClearBond(tower.unit);
            }

            DestroyGate();
        }

        private void CheckDestroyGate(Unit from, Unit to) {
            // Calls made while either tower is inactive are ignored.
            if (!tower.is_active || !other.is_active) return;
            // Reacts only when the partner clears its bond to this tower's unit.
            if (from == other.unit && to == tower.unit) {
                DestroyGate();
                // After losing the partner, it stops listening to it and looks again for the
                // nearest free Conduit.
                other.unit.onBondCleared -= CheckDestroyGate;
                FindBond();
            }
        }

        private void DestroyGate() {
            if(gate)Destroy(gate.gameObject);
        }

        private void OnHit(Enemy e) {
            // Each hit evaluates the formula on its own tower's strength and rolls that tower's
            // crit.
            var damage = new Damage(tower, e, template.conduit_damage.Get(tower.strength),
                Damage.Type.Normal, tower.RollCrit());
            var o_damage = new Damage(other, e, template.conduit_damage.Get(other.strength),
                Damage.Type.Normal, other.RollCrit());
            damage.DealDamage();
            o_damage.DealDamage();
        }
    }
}

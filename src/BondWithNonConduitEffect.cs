/*
 * Bonds a tower to the nearest tower in the fight that is not Conduit-aligned. It forms mutual
 * bonds, spawns a gate between them and grants the partner the Conduit alignment while the bond
 * lasts. Each enemy the gate hits takes the flat conduit damage split evenly between the two
 * towers. The bond is torn down when the tower is removed, when the buff ends, or when the fight
 * completes. The partner clearing its bond only destroys the gate.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OTC/NonConduit")]
public class BondWithNonConduitEffect : OnTowerCreatedBuffEffect {
    [SerializeField] private ConduitGate conduit_gate;
    [SerializeField] private float conduit_damage;

    public override Instance GetInstance() {
        return new BondWithNonConduitInstance(this);
    }

    public class BondWithNonConduitInstance : OnTowerCreatedInstance<BondWithNonConduitEffect> {
        private Tower other;
        private ConduitGate gate;

        public BondWithNonConduitInstance(BondWithNonConduitEffect effect) : base(effect) { }

        protected override void ApplyTower(Tower tower) {
            Tower choice = null;
            float distance = float.MaxValue;
            foreach (Tower other in FightManager.instance.towers) {
                if (!other.unit.alignments.IsAlignment(Alignment.Type.Conduit)) {
                    float d = Vector2.Distance(other.transform.position, tower.transform.position);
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
                tower.unit.FormBond(this.other.unit);
                this.other.unit.FormBond(tower.unit);
                gate = Instantiate(template.conduit_gate);
                gate.Enable(OnHit, tower.position, choice.position);
                choice.unit.onBondCleared += CheckDestroyGate;
                // Gives the partner the Conduit alignment, which RemoveTower takes away again.
                choice.unit.alignments.AddAlignment(Alignment.Type.Conduit);
                // Tears the bond down at fight end. RemoveTower nulls the partner, so a later call
                // only tries to destroy the gate.
                FightManager.instance.onFightCompleted += (FightInfo a) => RemoveTower(tower);
            }
        }

        protected override void RemoveTower(Tower tower) {
            // "is object" is a plain reference check, unlike Unity's overloaded truth test, so a
            // destroyed but still referenced tower still takes this path.
            if (other is object) {
                other.unit.onBondCleared -= CheckDestroyGate;
                tower.unit.ClearBond(other.unit);
                other.unit.ClearBond(tower.unit);
                other.unit.alignments.RemoveAlignment(Alignment.Type.Conduit);
                other = null;
            }
            DestroyGate();
        }

        private void CheckDestroyGate(Unit from, Unit to) {
            // Only the gate is destroyed here. The bonds and the granted alignment stay until
            // RemoveTower runs.
            if(from == other.unit && to == tower.unit) {
                DestroyGate();
            }
        }

        private void DestroyGate() {
            if(gate)Destroy(gate.gameObject);
        }
        
        private void OnHit(Enemy e) {
            // Example: conduit_damage 10 gives two hits of 5, each credited to one tower with its
            // own crit roll.
            var damage = new Damage(tower, e, template.conduit_damage / 2f, Damage.Type.Normal, tower.RollCrit());
            var o_damage = new Damage(other, e, template.conduit_damage / 2f, Damage.Type.Normal, other.RollCrit());
            damage.DealDamage();
            o_damage.DealDamage();
        }
    }
}

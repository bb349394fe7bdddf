/*
 * Adds a fixed number of walls to the current fight each time a tower for the buffed unit is
 * registered.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OTC/Walls")]
public class AddWallsOnTowerEffect : OnTowerCreatedBuffEffect {
    [SerializeField] private int count;

    public override Instance GetInstance() {
        return new AddWallsOnTowerInstance(this);
    }

    public class AddWallsOnTowerInstance : OnTowerCreatedInstance<AddWallsOnTowerEffect> {
        public AddWallsOnTowerInstance(AddWallsOnTowerEffect template) : base(template) { }
        
        protected override void ApplyTower(Tower tower) {
            FightManager.instance.AddWall(template.count);
        }

        /// <summary>
        /// Nothing is undone on removal, so walls already added are not taken back here.
        /// </summary>
        protected override void RemoveTower(Tower tower) { }
    }
}

/*
 * Scales one modifier on strength and attack speed by the number of walls placed in the current
 * fight times the buff's stack count. It listens for encounter starts to hook wall placement. It
 * reads the wall count only while a FightManager exists and counts zero otherwise.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/PerWallBuff")]
public class StackBuffPerWall : UnitBuffEffect
{
    [SerializeField]
    private Modifier base_modifier;

    public override Instance GetInstance()
    {
        return new StackBuffPerWallInstance(this);
    }

    public class StackBuffPerWallInstance : Instance<StackBuffPerWall>
    {
        private Modifier instance_modifier;
        private IUnitBuffInfo info;

        public StackBuffPerWallInstance(StackBuffPerWall effect) : base(effect)
        {
            instance_modifier = new Modifier(template.base_modifier);
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            this.info = info;
            GameManager.onEncounterBegin += OnFightStarted;
            GameManager.onEncounterEnd += OnFightEnded;
            // If a fight is already in progress, onEncounterBegin has already been raised, so the
            // fight is hooked here directly.
            if (Singleton<FightManager>.has_instance) OnFightStarted();
            RecalculateStacks(info);
            affected.strength.ApplyModifier(instance_modifier);
            affected.attack_speed.ApplyModifier(instance_modifier);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            GameManager.onEncounterBegin -= OnFightStarted;
            GameManager.onEncounterEnd -= OnFightEnded;
            affected.strength.RemoveModifier(instance_modifier);
            affected.attack_speed.RemoveModifier(instance_modifier);
        }

        public override void RecalculateStacks(IUnitBuffInfo info)
        {
            // Example: 3 walls and 2 stacks set the modifier to base_modifier * 6; with no fight
            // running it becomes base_modifier * 0.
            instance_modifier.Set(template.base_modifier * (Singleton<FightManager>.has_instance ? Singleton<FightManager>.instance.wall_positions.Count : 0) * info.stack_count);
        }

        private void OnFightStarted()
        {
            // Each wall placement recalculates the modifier using the info stored at Apply.
            Singleton<FightManager>.instance.onWallPlaced += (v) => RecalculateStacks(info);
            RecalculateStacks(info);
        }

        private void OnFightEnded(FightInfo info)
        {

        }
    }
}

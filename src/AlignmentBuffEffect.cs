/*
 * Gives a unit an extra alignment of the configured type while the buff lasts. Apply adds it and
 * Remove takes the same type away.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "AlignmentModifier")]
public class AlignmentBuffEffect : UnitBuffEffect
{
    /// <summary>
    /// Every instance reads this type from the shared asset, so Apply and Remove always act on the
    /// same alignment.
    /// </summary>
    [SerializeField]
    Alignment.Type type;

    public override Instance GetInstance()
    {
        return new AlignmentBuffInstance(this);
    }

    public class AlignmentBuffInstance : Instance<AlignmentBuffEffect>
    {
        public AlignmentBuffInstance(AlignmentBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.alignments.AddAlignment(template.type);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            Debug.Log("Remove");
            affected.alignments.RemoveAlignment(template.type);
        }
    }
}

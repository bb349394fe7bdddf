/*
 * Attaches a copy of a configured visual prefab to the enemy while the buff is active, and
 * destroys that copy on removal.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/ApplyVisual")]
public class ApplyVisualBuffEffect : EnemyBuffEffect
{
    [SerializeField] private GameObject visual;

    public override Instance GetInstance()
    {
        return new ApplyVisualBuffInstance(this);
    }

    public class ApplyVisualBuffInstance : Instance<ApplyVisualBuffEffect>
    {
        private GameObject visual;

        public ApplyVisualBuffInstance(ApplyVisualBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            // Parenting to the enemy's transform makes the copy follow it. The instance keeps the
            // copy so that Remove destroys its own object and not the prefab.
            visual = GameObject.Instantiate(template.visual, enemy.transform);
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            Destroy(visual);
        }
    }
}

/*
 * Applies a unit buff to every tower's unit whose alignment matches type, the caster included when
 * it matches, with the caster as the source.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/BuffAlignemnt")]
public class BuffAlignmentEffect : AbilityEffect
{
    [SerializeField] private Alignment.Type type;
    [SerializeField] private UnitBuffController buff;

    public override void DoEffect(AbilityInstance info)
    {
        foreach (Tower tower in Singleton<FightManager>.instance.towers)
        {
            if (tower.unit.alignments.IsAlignment(type))
            {
                buff.Apply(tower.unit, info.unit);
            }
        }
    }
}

/*
 * Makes the tower of every bonded unit of the ability's unit fire count bonus attacks.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/BondedUnitsAttack")]
public class BondedUnitsAttackAbilityEffect : AbilityEffect
{
	[SerializeField]
	private int count = 1;

	public override void DoEffect(AbilityInstance info)
	{
		foreach (Unit bond in info.unit.bonds)
		{
			Tower tower = Singleton<FightManager>.instance.GetTowerIfSpawned(bond);
			// Bonds with no spawned tower are skipped.
			if (tower)
			{
				tower.TriggerBonusAttack(count);
			}
		}
	}
}

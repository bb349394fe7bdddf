/*
 * Raises the enemy's base speed as health partitions are lost. Each lost partition adds buff times
 * the speed captured at Start, e.g. buff 0.2 with 2 lost gives 1.4 times.
 */
using UnityEngine;

public class SpeedChangePartitionEffect : HealthBlockEffect
{
	[SerializeField]
	private float buff;
	
	private float base_speed;

	protected override void Start()
	{
		base.Start();
		base_speed = enemy.speed.base_value;
	}

	protected override void DoEffect()
	{
		enemy.speed.ChangeBase(base_speed * (1f + buff * (partitions - remaining_partitions)));
	}
}

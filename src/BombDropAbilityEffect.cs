/*
 * Drops bomb_count bombs at random points within the cast's scaled effect range, one every
 * time_between_bombs seconds. Each bomb runs in its own coroutine on FightManager: it shows its
 * circle at once, waits after_spawn_bomb_delay, then damages every enemy inside it, so bombs can
 * overlap in time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[CreateAssetMenu(menuName = "Ability/Effect/Targeted/BombDrop")]
public class BombDropAbilityEffect : TargetedAbilityEffect
{
    [SerializeField] private UnitScalingEffect bomb;
    [SerializeField] private int bomb_count;
    [SerializeField] private float time_between_bombs;
    [SerializeField] private float bomb_size;
    [SerializeField] private float after_spawn_bomb_delay;
    [SerializeField] private Formula damage_formula;

    public override void DoEffect(AbilityInstance info)
    {
        Singleton<FightManager>.instance.StartCoroutine(DropBombs(info));
    }

    private IEnumerator DropBombs(AbilityInstance info)
    {
        for (int i = 0; i < bomb_count; i++)
        {
            // The wait comes before each drop, so the first bomb also appears after one interval.
            yield return new WaitForSeconds(time_between_bombs);
            Singleton<FightManager>.instance.StartCoroutine(DropBomb(info));
        }
    }

    private IEnumerator DropBomb(AbilityInstance info)
    {

        // Bomb radius scales with area of effect; the drop point is spread over the effect range.
        float size = bomb_size * info.unit.area_of_effect;
        Vector2 position = info.position + Random.insideUnitCircle * info.unit_modified_effect_range;
        UnitScalingEffect new_bomb = Instantiate(bomb, position, Quaternion.identity);
        new_bomb.SetRadius(info.unit, size);

        yield return new WaitForSeconds(after_spawn_bomb_delay);

        // Enemies are found after the delay, at the bomb's fixed position.
        List<Enemy> enemies = Utilities.GetEnemiesWithinRange(position, size);
        // Crit is rolled once per bomb and shared by every enemy it hits.
        bool is_crit = info.unit.RollCrit();
        foreach (Enemy enemy in enemies)
        {
            Damage damage = new Damage(info, enemy, damage_formula.Get(info.unit.strength), Damage.Type.Normal, is_crit);
            damage.DealDamage();
        }
    }
}

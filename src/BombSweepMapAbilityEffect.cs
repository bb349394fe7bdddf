/*
 * Sweeps bombs across the whole map: picks bomb_count random points inside the map's width and
 * height, sorts them by x, then drops one every time_between_bombs seconds on a FightManager
 * coroutine. Each bomb shows a circle scaled by area of effect and damages every enemy inside it
 * at once, with one crit roll per bomb.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/BombSweep")]
public class BombSweepMapAbilityEffect : AbilityEffect
{
    [SerializeField] private UnitScalingEffect bomb;
    [SerializeField] private int bomb_count;
    [SerializeField] private float time_between_bombs;
    [SerializeField] private float radius;
    [SerializeField] private Formula damage_formula;

    public override void DoEffect(AbilityInstance info)
    {
        Singleton<FightManager>.instance.StartCoroutine(DropBombs(info));
    }

    private IEnumerator DropBombs(AbilityInstance info)
    {
        List<Vector2> positions = new List<Vector2>();
        float width = Singleton<FightManager>.instance.map.width;
        float height = Singleton<FightManager>.instance.map.height;

        for (int i = 0; i < bomb_count; i++)
        {
            // Points are drawn from 0 to width and 0 to height.
            positions.Add(new Vector2(UnityEngine.Random.Range(0, width), UnityEngine.Random.Range(0, height)));
        }

        // Sorting by x makes the bombs land in order of increasing x rather than at random.
        positions.Sort((a, b) => Math.Sign(a.x - b.x));

        for (int i = 0; i < positions.Count; i++)
        {
            // Each drop, the first included, follows a wait.
            yield return new WaitForSeconds(time_between_bombs);
            DropBomb(info, positions[i]);
        }
    }

    private void DropBomb(AbilityInstance info, Vector2 position)
    {

        // For example, a radius of 2 and an area_of_effect of 1.5 give a 3-unit blast for both the
        // visual and the hit search.
        float size = radius * info.unit.area_of_effect;
        UnitScalingEffect new_bomb = Instantiate(bomb, position, Quaternion.identity);
        new_bomb.SetRadius(info.unit, size);

        List<Enemy> enemies = Utilities.GetEnemiesWithinRange(position, size);
        bool is_crit = info.unit.RollCrit();
        foreach (Enemy enemy in enemies)
        {
            Damage damage = new Damage(info, enemy, damage_formula.Get(info.unit.strength), Damage.Type.Normal, is_crit);
            damage.DealDamage();
        }
    }
}

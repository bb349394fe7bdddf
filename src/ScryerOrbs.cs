/*
 * Fires one projectile each at up to attack_count enemies, choosing the lowest-armor enemies first
 * and fanning the shots across arc degrees. Damage is computed at launch and noted on the target's
 * incoming-damage tracker. It is dealt on hit together with the on-hit effects.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/ScryerOrbs")]
public class ScryerOrbs : AbilityEffect
{
    [SerializeField]
    private Projectile projectile_prefab;
    [SerializeField]
    private OnHitEffects on_hits;
    [SerializeField]
    private int attack_count;
    [SerializeField, Range(0, 360)]
    private float arc;
    [SerializeField]
    private Formula formula;
    [SerializeField]
    private bool is_crit_forced;

    public override void DoEffect(AbilityInstance info)
    {


        // For example, an arc of 90 with 3 attacks gives 30 degrees between projectiles: 0, 30 and
        // 60.
        float segment = arc / attack_count;

        List<Enemy> enemies = Singleton<FightManager>.instance.GetEnemies();
        // Sorts by ascending armor, so the weakest-armored enemies are picked first.
        enemies.Sort((Enemy a, Enemy b) => ((float)a.armor).CompareTo((float)b.armor));

        // One crit result, forced or rolled, is shared by every projectile.
        bool crit = is_crit_forced || info.unit.RollCrit();
        for (int i = 0; i < Mathf.Min(attack_count, enemies.Count); i++)
        {
            Projectile projectile = Instantiate(projectile_prefab, info.position, Quaternion.Euler(0, segment * i, 0));
            projectile.SetUnit(info.unit);
            Enemy target = enemies[i % enemies.Count];
            Damage damage = new Damage(info, target, formula.Get(info.unit.strength), Damage.Type.Normal, crit);
            target.incoming_damage_tracker.NoteIncomingDamage(damage);
            // Applies the damage computed for this iteration to the target chosen in this
            // iteration.
            void OnProjectileHit(Enemy enemy)
            {
                OnHit(damage, target, info);
            }
            projectile.Launch(target, OnProjectileHit, segment * i);
        }
    }

    private void OnHit(Damage damage, Enemy hit, AbilityInstance info)
    {
        damage.DealDamage();
        // Unity's object check: on-hit effects run only while the target object still exists.
        if (hit)
        {
            on_hits.Trigger(hit, info, damage);
        }
    }
}

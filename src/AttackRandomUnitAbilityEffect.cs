/*
 * Fires attack_count projectiles from the cast point at shuffled enemies from the whole fight,
 * spreading their launch angles across the arc. Each projectile carries a Damage built at launch
 * and registered as incoming on its target; when it lands, the damage is dealt and the on-hit
 * effects run if the target still exists.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/AttackRandomUnit")]
public class AttackRandomUnitAbilityEffect : AbilityEffect
{
    [SerializeField] private Projectile projectile_prefab;
    [SerializeField] private OnHitEffects on_hits;
    [SerializeField] private int attack_count;
    [SerializeField, Range(0, 360)] private float arc;
    [SerializeField] private Formula formula;
    [SerializeField] private bool is_crit_forced = false;

    public override void DoEffect(AbilityInstance info)
    {
        // With an arc of 90 and 3 attacks, projectiles launch at 0, 30 and 60 degrees.
        float rotation_per_attack = arc / attack_count;
        List<Enemy> enemies = Singleton<FightManager>.instance.GetEnemies();
        Utilities.Shuffle(enemies);
        // Crit is decided once, so every projectile of this cast shares it.
        bool did_crit = is_crit_forced || info.unit.RollCrit();

        if (enemies.Count == 0)
        {
            return;
        }

        for (int i = 0; i < attack_count; i++)
        {
            Projectile projectile = Instantiate(projectile_prefab, info.position, Quaternion.Euler(0, rotation_per_attack * i, 0));
            projectile.SetUnit(info.unit);

            // Targets wrap around when there are more attacks than enemies: 5 attacks on 3 enemies
            // hit enemies 0, 1, 2, 0, 1.
            Enemy enemy = enemies[i % enemies.Count];
            Damage damage = new Damage(info, enemy, formula.Get(info.unit.strength), Damage.Type.Normal, did_crit);
            // The damage is noted as incoming before the projectile flies.
            enemy.incoming_damage_tracker.NoteIncomingDamage(damage);
            projectile.Launch(enemy, (Enemy hit) => OnHit(damage, enemy, info), rotation_per_attack * i);
        }
    }

    private void OnHit(Damage damage, Enemy hit, AbilityInstance info)
    {
        damage.DealDamage();
        // Unity's object check skips on-hit effects when the enemy has been destroyed.
        if (hit)
        {
            on_hits.Trigger(hit, info, damage);
        }
    }
}

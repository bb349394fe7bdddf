/*
 * For each tower in the fight, spawns an orb field at the tower, sized from orb_radius and the
 * tower's area of effect. It starts the orb's OrbLife coroutine on that tower, so the coroutine
 * stops if the tower's object is destroyed. Enemy hits deal the tower's own strength with its own
 * crit roll and skip inactive enemies.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/TowerOrbs")]
public partial class SpawnRotatingFieldOnTurret : AbilityEffect
{
    [SerializeField]
    private Field orb;
    [SerializeField]
    private Projectile orb_projectile;
    [SerializeField]
    private float lifetime;
    [SerializeField]
    private float orb_attack_speed;
    [SerializeField]
    private float orb_radius;
    [SerializeField]
    private float rotation_speed;
    [SerializeField]
    private float start_distance;
    [SerializeField]
    private float distance_growth;


    public override void DoEffect(AbilityInstance info)
    {
        foreach (Tower tower in Singleton<FightManager>.instance.towers)
        {
            Attack(tower);
        }
    }

    protected void Attack(Tower tower)
    {
        Field orb = Instantiate(this.orb, tower.transform.position, Quaternion.identity);
        // For example, an orb_radius of 0.5 and an area of effect of 1.2 give a radius of 1.2.
        orb.SetRadius(2f * orb_radius * tower.area_of_effect);
        tower.StartCoroutine(OrbLife(tower, orb));
    }

    private void OnEnemyHit(Enemy enemy, Tower tower)
    {
        if (!enemy.is_active) return;
        Damage dmg = new Damage(tower, enemy, tower.strength, Damage.Type.Normal, tower.RollCrit());
        dmg.DealDamage();
    }
}

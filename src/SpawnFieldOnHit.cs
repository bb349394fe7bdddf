/*
 * Spawns a field at the hit enemy, sized by the attacker's area of effect and tinted with its
 * color. The field reports hits, entries and exits back here, and each one forwards to an optional
 * on-hit asset. When a buff is set, an entering enemy gets it applied once per field and loses it
 * on leaving, tracked in a per-field map. A positive lifetime closes the field after that many
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "SpawnField")]
public class SpawnFieldOnHit : OnHitAttack
{
    [SerializeField]
    private float lifetime;
    [SerializeField]
    private float size;
    [SerializeField]
    private Field field_prefab;

    [SerializeField]
    private OnHitAttack on_hit;
    [SerializeField]
    private OnHitAttack on_enter;
    [SerializeField]
    private OnHitAttack on_leave;
    [SerializeField]
    private EnemyBuffController buff;

    /// <summary>
    /// For each field, stores the value buff.Apply returned for each enemy, which buff.Remove needs
    /// later. The map is created only when buff is set.
    /// </summary>
    private Dictionary<Field, Dictionary<Enemy, int>> buffs;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        var field = Instantiate(field_prefab, hit.transform.position, Quaternion.identity);
        field.SetRadius(size * attacker.unit.area_of_effect);
        field.SetColor(attacker.color);

        if (buff) buffs.Add(field, new Dictionary<Enemy, int>());

        // Each callback captures this attacker, the triggering damage and this field, so several
        // live fields stay independent.
        field.Enable((Enemy a) => OnHit(a, attacker, damage, field), (Enemy a) => OnEnter(a, attacker, damage, field), (Enemy a) => OnLeave(a, attacker, damage, field));
        // With a lifetime of zero or less, nothing here closes the field.
        if (lifetime > 0f) FightManager.instance.StartCoroutine(LifetimeTimer(field));
    }

    protected void OnEnter(Enemy enemy, IDamageSource tower, Damage damage, Field field)
    {
        on_enter?.TriggerOnHit(enemy, tower, damage);
        if (buff)
        {
            // An enemy already in this field's map is not buffed a second time.
            if (!buffs[field].ContainsKey(enemy))
            {
                buffs[field].Add(enemy, 
                    buff.Apply(enemy, FightManager.instance.GetTowerIfSpawned(tower.unit)));
            }
        }
    }

    protected void OnHit(Enemy enemy, IDamageSource tower, Damage damage, Field field)
    {
        on_hit?.TriggerOnHit(enemy, tower, damage);
    }

    protected void OnLeave(Enemy enemy, IDamageSource tower, Damage damage, Field field)
    {
        on_leave?.TriggerOnHit(enemy, tower, damage);
        if (buff)
        {
            // Only enemies that this field buffed have a buff removed.
            if (buffs[field].ContainsKey(enemy))
            {
                buff.Remove(buffs[field][enemy]);
                buffs[field].Remove(enemy);
            }
        }
    }

    private IEnumerator LifetimeTimer(Field field)
    {
        float end = Time.time + lifetime;
        while (Time.time < end)
        {
            yield return new WaitForFixedUpdate();
        }

        field.Close();
        if (buff) buffs.Remove(field);
    }

    private void OnEnable()
    {
        // The map exists only when buff is set, matching the same check that guards every use of
        // it.
        if (buff) buffs = new Dictionary<Field, Dictionary<Enemy, int>>();
    }
}

/*
 * Base for area effects. It spawns a field at the cast position, sized to the unit-modified effect
 * range and tinted with the instance color. It wires the field's hit, enter and leave callbacks to
 * overridable hooks and closes the field after duration seconds. Subclasses override only the
 * hooks they need, and the defaults do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SpawnField : TargetedAbilityEffect
{
    [SerializeField]
    private float duration;
    [SerializeField]
    private Field field;

    public override void DoEffect(AbilityInstance instance)
    {
        Field field = Instantiate(this.field, instance.position, Quaternion.identity);
        field.SetRadius(instance.unit_modified_effect_range);
        field.SetColor(instance.color);
        field.Enable(enemy => OnFieldHit(instance, enemy), enemy => OnFieldEnter(instance, enemy), enemy => OnFieldLeave(instance, enemy));
        // Runs on FightManager because a ScriptableObject cannot start coroutines itself.
        Singleton<FightManager>.instance.StartCoroutine(WaitDestroy(field));
    }

    private IEnumerator WaitDestroy(Field field)
    {
        yield return new WaitForSeconds(duration);
        field.Close();
    }

    protected virtual void OnFieldEnter(AbilityInstance instance, Enemy enemy) { }
    protected virtual void OnFieldLeave(AbilityInstance instance, Enemy enemy) { }
    protected virtual void OnFieldHit(AbilityInstance instance, Enemy enemy) { }
}

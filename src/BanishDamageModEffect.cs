/*
 * Damage modifier whose value is the per-banish modifier multiplied by the fight's current banish
 * count, rebuilt each time it is read.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "DamageModifiers/DamageFromBanish")]
public class BanishDamageModEffect : DamageModEffect
{
    [SerializeField]
    private Modifier per_banish_modifier;
    private Modifier _modifier;
    public override Modifier modifier 
    { 
        get 
        {
            // The value is recomputed on every read, so it tracks banishes made after the asset
            // was enabled.
            UpdateBanishMod();
            return _modifier;
        } 
    }

    private void OnEnable()
    {
        _modifier = new Modifier(0f, 0f);
        UpdateBanishMod();
    }

    private void UpdateBanishMod()
    {
        if (Singleton<FightManager>.has_instance)
        {
            _modifier.Set(per_banish_modifier * Singleton<FightManager>.instance.banish_count);
        }
        else
        {
            // With no fight manager instance, it falls back to a fresh Modifier(0f, 0f).
            _modifier = new Modifier(0f, 0f);
        }
    }
}

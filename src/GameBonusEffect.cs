/*
 * Base for player-wide bonus assets. The public Apply and Remove forward directly to the subclass
 * hooks.
 */
using UnityEngine;

public abstract class GameBonusEffect : ScriptableObject
{
    protected const string folder = "GameBonus/";
    protected abstract void _Apply();
    protected abstract void _Remove();
    public void Apply()
    {
        _Apply();
    }
    public void Remove()
    {
        _Remove();
    }
}

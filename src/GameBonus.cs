using UnityEngine;

[CreateAssetMenu(menuName = "Item/GameBonus")]
public abstract class GameBonus : ScriptableObject {
    public abstract void Apply(Board board);
    public abstract void Remove(Board board);
}

/*
 * Builds a list of description boxes: each Add method clones the serialized DescriptionBox prefab
 * under parent and sets its title and body from an alignment, item, enemy wave, boss or fixed
 * banish text. Clear hands parent to Utilities.DestroyChildren.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDescriptionPanel : MonoBehaviour
{
    [SerializeField]
    private DescriptionBox description_box;
    [SerializeField]
    private Transform parent;
    public void AddDescription(Alignment alignment)
    {
        DescriptionBox db = GetNewBox();
        db.SetText(alignment.name, alignment.description);
    }

    public void AddDescription(Item item)
    {
        DescriptionBox db = GetNewBox();
        db.SetText(item.name, item.description);
    }

    public void AddBanishDescription()
    {
        DescriptionBox db = GetNewBox();
        db.SetText("Banish", "Return an enemy to the beginning and deal 10% max health damage");
    }

    public void AddWaveDescription(Enemy enemy, int count, IEnumerable bonuses)
    {
        DescriptionBox db = GetNewBox();
        string modifier_string = "";
        // bonuses is non-generic, so each element is cast to EliteBonus, and any other element
        // type throws InvalidCastException.
        foreach (EliteBonus mod in bonuses)
        {
            modifier_string += mod.name + ", ";
        }
        // Drops the trailing separator, e.g. "Armored, Swift, " becomes "Armored, Swift"; no
        // bonuses leaves an empty first body line.
        modifier_string = modifier_string.Trim(new char[] {',', ' '});
        db.SetText(enemy.name + $" x{count} ", modifier_string + Environment.NewLine + enemy.GetDescription()); 
    }

    public void AddBossDescription(Enemy enemy)
    {
        DescriptionBox db = GetNewBox();
        db.SetText(enemy.name ?? "", enemy.GetDescription() ?? ""); 
    }

    public void Clear()
    {
        Utilities.DestroyChildren(parent);
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {

    }

    private DescriptionBox GetNewBox()
    {
        // Boxes are never reused, so repeated adds without Clear keep stacking new children.
        return Instantiate<DescriptionBox>(description_box, parent);
    }
}

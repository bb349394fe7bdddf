/*
 * Keeps the hits headed for one enemy, so callers can ask whether those hits already add up to a
 * kill. A hit joins through NoteIncomingDamage and drops out when its on_damage_finished fires,
 * whether the hit was dealt or absorbed by a shield.
 */
using System.Collections.Generic;
using UnityEngine;

public class IncomingDamageTracker
{
    public bool is_going_to_die => incoming_damage >= target.health;

    public float incoming_damage
    {
        get
        {
            // Adds up each hit's current amount; hits not yet dealt are recalculated on every
            // read.
            float dmg = 0;
            foreach (Damage d in incoming_damage_list)
            {
                dmg += d.damage;
            }
            return dmg;
        }
    }

    private Enemy target;
    private List<Damage> incoming_damage_list;

    public IncomingDamageTracker(Enemy target)
    {
        incoming_damage_list = new List<Damage>();
        this.target = target;
    }

    public void NoteIncomingDamage(Damage damage)
    {
        // Duplicates are ignored, so each hit is counted and subscribed only once.
        if (!incoming_damage_list.Contains(damage))
        {
            incoming_damage_list.Add(damage);
            damage.CalculateDamage();
            damage.on_damage_finished += RemoveDamage;
        }
    }

    public void RemoveDamage(Damage damage)
    {
        incoming_damage_list.Remove(damage);
    }

    public string DebugList()
    {
        string list = "";
        foreach (Damage d in incoming_damage_list)
        {
            list += d.source + " : " + d.target + " : " + d.was_damage_dealt + " : " + d.damage + System.Environment.NewLine;
        }
        return list;
    }
}

// The Conduit bond faults of ../shared/gaps.md (G8, G12): bonds formed by a Conduit bearer's
// NonConduit buff on the first fight's towers, with the ConduitGate prefab, the Conduit alignment
// entry and the buffs that the demo content lacks built here as the host builds its content; and
// the Prism's Boon on a bond the content's Conduit bonus forms (issue 23).
using System.Collections.Generic;
using GameHost;
using UnityEngine;
using Xunit;

public class BondFaultTests : Session
{
    static UnitBuffController Buff(string name, params UnitBuffEffect[] effects) => BuffSet.UnitBuff(name, 0f, false, effects);

    static UnitBuffController GainConduit() =>
        Buff("GainConduit", Make.Asset<AlignmentBuffEffect>("GainConduitEffect", "type", Alignment.Type.Conduit));

    /// <summary>
    /// The Conduit alignment's entry, and a buff that makes its bearer a Conduit bonded with the
    /// nearest non-Conduit tower through a gate (BondWithNonConduitEffect).
    /// </summary>
    static UnitBuffController BondBuff()
    {
        var conduit = Make.New<Alignment>("_type", Alignment.Type.Conduit, "_name", "Conduit", "_color", Color.white,
            "_unit_bonuses", new List<UnitBonus>(), "_game_bonuses", new List<GameBonus>(), "_description", "Bonds.");
        conduit.OnAfterDeserialize();
        ((Dictionary<Alignment.Type, Alignment>)Make.Get(GameManager.alignments, "alignment_dict"))[Alignment.Type.Conduit] = conduit;

        GameObject go = Make.Prefab("ConduitGate");
        GameObject pivot = Make.Object("pivot", go);
        BoxCollider2D hitbox = Make.Child<BoxCollider2D>(pivot, "hitbox");
        hitbox.isTrigger = true;
        hitbox.enabled = false;
        ConduitGate gate = Make.Add<ConduitGate>(go, "hit_mask", Attacks.EnemyMask, "hitbox", hitbox, "pivot", pivot);
        return Buff("ConduitBond", Make.Asset<AlignmentBuffEffect>("BearerConduit", "type", Alignment.Type.Conduit),
            Make.Asset<BondWithNonConduitEffect>("NonConduitBond", "conduit_gate", gate, "conduit_damage", 10f));
    }

    static int Gates() => Object.FindObjectsOfType<ConduitGate>().Length;

    // G8: a gate goes with its partner when the partner is sold, and a bearer sold mid-fight takes
    // the partner's Conduit back once only, so the partner can be a Conduit again after the fight.
    [Fact]
    public void A_sold_partner_takes_its_gate_and_a_sold_bearer_its_conduit_only_once()
    {
        StartRun();
        UnitBuffController bond = BondBuff();
        Unit zapper = Give("Zapper"), archer = Give("Archer"), pulsar = Give("Pulsar"), bomber = Give("Bomber");
        Place(zapper, 5, 3);
        Place(archer, 5, 2);
        Place(pulsar, 7, 3);
        Place(bomber, 7, 2);
        bond.Apply(zapper, zapper);   // bonds the Archer
        bond.Apply(pulsar, pulsar);   // bonds the Bomber
        Assert.Equal(2, Gates());
        Assert.Contains(archer, zapper.bonds);
        Assert.Contains(bomber, pulsar.bonds);
        Run("click NextWave", "wait 1");

        Run("rclick Bomber", "wait 0.1");
        Assert.Equal(1, Gates());
        Run("rclick Zapper", "wait 0.1");
        Assert.Equal(0, Gates());
        Assert.False(archer.alignments.IsAlignment(Alignment.Type.Conduit), "the Archer is a Conduit only while bonded");

        Run("key K", "wait 0.1");
        Assert.False(bomber.alignments.IsAlignment(Alignment.Type.Conduit), "the Bomber's Conduit ends with the fight");
        GainConduit().Apply(archer, archer);
        Assert.True(archer.alignments.IsAlignment(Alignment.Type.Conduit), "the Archer can gain Conduit again");
        NoExceptions();
    }

    // G12: ShareStats and Boongiver given to a bearer already bonded act on that bond: the partner
    // gets half the bearer's base stats, and each of its hits deals the Boongiver's extra hit of
    // the bearer's strength.
    [Fact]
    public void Bond_effects_act_on_bonds_that_exist_when_applied()
    {
        StartRun();
        UnitBuffController bond = BondBuff();
        Unit zapper = Give("Zapper"), archer = Give("Archer");
        Place(zapper, 5, 3);
        Place(archer, 5, 2);
        bond.Apply(zapper, zapper);
        Assert.Contains(archer, zapper.bonds);

        float strength = archer.strength;
        Buff("Share", Make.Asset<ShareStatsOnBondEffect>("ShareStats", "percent", 0.5f)).Apply(zapper, zapper);
        Assert.Equal(strength + zapper.strength.base_value * 0.5f, (float)archer.strength, 3);

        var dealt = new List<float>();
        archer.onDamageDealt += d => dealt.Add(d.base_damage);
        Buff("Boon", Make.Asset<BoongiverBuffEffect>("Boongiver", "onTrigger", new AttackEnemyEvent())).Apply(zapper, zapper);
        Run("click NextWave", "wait 10");
        Assert.Contains((float)archer.strength, dealt);
        Assert.Contains((float)zapper.strength, dealt);   // the Boongiver's extra hit
        NoExceptions();
    }

    // Issue 23, find 35: the Stormcaller, placed beside the Prism, bonds it (Conduit 2) and
    // carries the Prism's Boon; sold, it leaves the bond and the Boon without a fault.
    [Fact]
    public void A_sold_tower_bonded_to_the_Prism_leaves_its_boon_cleanly()
    {
        StartRun();
        Unit prism = Give("Prism"), stormcaller = Give("Stormcaller");
        Place(prism, 5, 3);
        Place(stormcaller, 5, 2);
        Assert.Contains(stormcaller, prism.bonds);
        Run("rclick Stormcaller", "wait 0.1");
        Assert.Empty(prism.bonds);
        NoExceptions();
    }
}

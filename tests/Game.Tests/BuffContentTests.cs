// Faults met while playing the unit buffs, on-hits, damage modifiers and game bonuses that the
// demo content carries (unit passives, tower buffs, alignment bonuses), one short test each.
using GameHost;
using Xunit;

public class BuffContentTests : Session
{
    // The Reaper is a Highlander: +5% strength for each alignment bonus on, a game-only bonus
    // (Cleric 2, a shield) included.
    [Fact]
    public void A_Highlander_counts_every_alignment_bonus_on()
    {
        StartRun();
        Unit reaper = Give("Reaper");
        Assert.Equal(16f * 1.05f, reaper.strength.value, 3);   // Highlander 1
        Give("Bulwark");                                       // Mason 1
        Give("Mystic");                                        // Cleric 2
        Assert.Equal(3, player.bonus_count);
        Assert.Equal(16f * 1.15f, reaper.strength.value, 3);
        NoExceptions();
    }
}

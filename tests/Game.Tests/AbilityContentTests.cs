// The units that carry the rest of the ability effects, played from the title: a path-only trap
// placed with a click off the map first, and every new unit's ability cast in a fight.
using System.Linq;
using Xunit;

public class AbilityContentTests : Session
{
    // gaps.md M6: a click off the map with a path-only tower in hand refuses the place; the next
    // click, on a path tile, places it there.
    [Fact]
    public void A_path_only_trap_is_refused_off_the_map_and_placed_on_the_path()
    {
        StartRun();
        Unit spikes = Give("Spikes");
        Run("click Spikes", "press -2.5 3.5", "press 5.5 2.5");
        Assert.False(fight.GetIsUnitPlaced(spikes));
        Run("press 6.5 3.5");
        Assert.Contains("towers: Spikes at 6,3", Show());
        NoExceptions();
    }
}

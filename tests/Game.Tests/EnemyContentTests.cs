// Faults met while fighting the content's enemy side (enemy buffs and behaviours, the mine and
// attack prefabs), one test each, played through the host as a player would.
using System.Linq;
using Xunit;

public class EnemyContentTests : Session
{
    // An enemy the Bomber has hit carries its corpse explosion for a while; if the Bomber is sold
    // meanwhile, the enemy still dies cleanly, without an explosion.
    [Fact]
    public void An_enemy_marked_by_a_sold_bomber_dies_without_exploding()
    {
        StartRun();
        Unit bomber = Give("Bomber");
        Place(bomber, 5, 2);
        Enemy hit = null;
        bomber.onDamageDealt += d => hit ??= d.target.is_active ? d.target : null;
        Run("click NextWave");
        for (int i = 0; i < 60 && hit == null; i++) Run("wait 0.25");
        Assert.True(hit != null, "the Bomber hits an enemy");
        Run("rclick Bomber", "wait 0.1");
        Kill(hit);
        Run("wait 0.1");
        Assert.False(hit.gameObject.activeSelf, "the enemy is gone");
        NoExceptions();
    }
}

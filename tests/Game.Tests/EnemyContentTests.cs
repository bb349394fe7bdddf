// Faults met while fighting the content's enemy side (enemy buffs and behaviours, the mine and
// attack prefabs), one test each, played through the host as a player would; those of issue 22
// go by their numbers there and, where the demo cannot reach the fault, shape it with GameHost.Make.
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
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

    // 21: a Slime whose splitting is switched off and on again (as a pool reusing it would) splits
    // into two Slimelets when it is killed, not four.
    [Fact]
    public void A_slime_enabled_again_splits_once()
    {
        StartRun();
        Run("key Space", "wait 0.5");
        var spawned = new List<Enemy>();
        fight.onEnemySpawn += spawned.Add;
        fight.SpawnEnemy(Game.content.enemies.Single(e => e.info.name == "Slime"), new Vector2(6.5f, 3.5f));
        Enemy slime = spawned.Single();
        var split = slime.GetComponent<OnTakeLethalSpawnEnemies>();
        split.enabled = false;
        split.enabled = true;
        new Damage(player.buff_source, slime, 1000f, Damage.Type.True).DealDamage();
        Run("wait 0.1");
        Assert.Equal(2, spawned.Count(e => e.info.name == "Slimelet"));
        NoExceptions();
    }

    // 15: on a lane whose path tiles all lie within five steps of the goal, the Spider Queen has no
    // tile to crawl to: she hatches where she came and stays there.
    [Fact]
    public void A_spider_queen_with_no_tile_to_crawl_to_stays_where_she_came()
    {
        Boot();
        foreach (Map map in Game.content.maps_by_tier.SelectMany(tier => tier))
        {
            using (UnityEngine.Host.Building())
                Make.Set(map, "tile_list", Make.Get(Maps.Parse("Short",
                    "........E...",
                    "........P...",
                    "........PPPG",
                    "............",
                    "............",
                    "............",
                    "............",
                    "............"), "tile_list"));
        }
        Run("click Start", "wait 2", "key Space", "wait 0.5");
        var spawned = new List<Enemy>();
        fight.onEnemySpawn += spawned.Add;
        fight.SpawnEnemy(Game.content.bosses.Single(e => e.name == "Spider Queen"), new Vector2(8.5f, 6.5f));
        Run("wait 3");
        Assert.Equal(new Vector2(8.5f, 6.5f), (Vector2)spawned[0].transform.position);
        Assert.Equal(3, spawned.Count(e => e.info.name == "Spiderling"));
        NoExceptions();
    }
}

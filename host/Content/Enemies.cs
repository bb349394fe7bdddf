// The demo's enemy prefabs and elite bonuses (wiring.md, Part 1 "Enemy prefab", Part 3 "Enemy
// special behaviours" and "Elite bonuses").
//
// Values are per prefab; WaveManager multiplies health, speed and armor by GameManager's
// enemy_scale (encounter + wave curves). Speed is in tiles per second; armor a reduces damage by
// 100 / (100 + a). Tuned for an enemy_scale whose encounter curves start at 1 and wave curves at 0
// (first wave x1), with a few percent of growth per wave: two tier-1 towers (strength about 10,
// one attack a second) hold the first encounter.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameHost
{
    public static class Enemies
    {
        /// <summary>
        /// Fills content.enemies (Grunt, Runner, Brute, Beetle, Mole, Scurrier, Slime, Shaman),
        /// content.specials (Beacon, Shadow, Vulture: Tier.Special, so the fight never waits for them),
        /// content.bosses (Spider Queen, Ogre, Warlord, Frost Giant) and content.elite_buffs (one each
        /// of EliteHealthBonus and EliteShieldBonus, and EliteBuffBonus with haste, a bounty, a brood
        /// and a martyr's haste).
        /// </summary>
        public static void Build(Content content)
        {
            Enemy grunt = Walker("Grunt", Enemy.Tier.Normal, health: 12f, speed: 1f, armor: 0f, min: 3, max: 5,
                "A plain walker.");
            Enemy runner = Walker("Runner", Enemy.Tier.Normal, health: 7f, speed: 1.8f, armor: 0f, min: 3, max: 6,
                "Fast and frail.");
            Enemy brute = Walker("Brute", Enemy.Tier.Normal, health: 30f, speed: 0.7f, armor: 20f, min: 1, max: 2,
                "Slow, tough and armored.");
            // The Runner's sprite jitters from side to side as it runs.
            Make.Add<Skitter>(runner.GetComponentsInChildren<SpriteRenderer>()[0].gameObject, "enemy", runner,
                "max_horizontal_skew", 0.15f, "max_angle_skew", 20f, "skew_acceleration", 2f, "jitter_length", 0.5f, "jitter_variance", 0.25f);
            content.enemies = new List<Enemy> { grunt, runner, brute, Beetle(), Mole(), Scurrier(), Slime(), Shaman() };

            content.specials = new List<Enemy> { Beacon(), Shadow(), Vulture() };

            Enemy spiderling = Walker("Spiderling", Enemy.Tier.Normal, health: 5f, speed: 1.5f, armor: 0f, min: 1, max: 1,
                "Hatched by the Spider Queen.");
            Enemy ogre = Walker("Ogre", Enemy.Tier.Boss, health: 150f, speed: 0.6f, armor: 20f, min: 1, max: 1,
                "A boss that walks to the goal.");
            content.bosses = new List<Enemy> { SpiderQueen(spiderling), ogre, Warlord(grunt), FrostGiant() };

            content.elite_buffs = new List<EliteBonus>
            {
                Make.Asset<EliteBuffBonus>("Elite Haste", "buff", BuffSet.EnemySpeed("Elite Haste Buff", 0.25f)),
                Make.Asset<EliteHealthBonus>("Elite Health", "percent_bonus", 0.5f),
                Make.Asset<EliteShieldBonus>("Elite Shield", "count", 1),
                Make.Asset<EliteBuffBonus>("Elite Bounty", "buff", BuffSet.EnemyBuff("Bounty", 0f, true, false, 0, false,
                    Make.Asset<GenerateGoldEnemyBuffEffect>("BountyGold", "chance", 0.5f, "gold", 2, "silver", 0))),
                Make.Asset<EliteBuffBonus>("Elite Brood", "buff", BuffSet.EnemyBuff("Brood", 0f, true, false, 0, false,
                    Make.Asset<SpawnEnemiesOnDeathBuffEffect>("BroodSpawn", "enemies", new[] { spiderling, spiderling }, "is_at_entrance", false))),
                Make.Asset<EliteBuffBonus>("Elite Martyr", "buff", BuffSet.EnemyBuff("Martyr", 0f, true, false, 0, false,
                    Make.Asset<OnDeathBuffNearbyEffect>("MartyrHaste", "enemy_buff", BuffSet.EnemyBuff("Martyr Haste", 3f, true, false, 0, false,
                        Make.Asset<SpeedEnemyBuffEffect>("MartyrSpeed", "modifier", new Modifier(0f, 0.5f))),
                        "visual", Attacks.explosion, "color", new Color(1f, 0.3f, 0.2f, 1f), "range", 2f))),
            };
        }

        /// <summary>
        /// The common body: the root on layer Enemy with Enemy, one trigger circle and a kinematic
        /// Rigidbody2D, the pathfinder P on the root turning the "Pivot" child (the sprite), a "Paint"
        /// child with PaintParticles, and a "Hover" child on the hover layer with EnemyHover.
        /// </summary>
        static Enemy Body<P>(string name, Enemy.Tier tier, float health, float speed, float armor, int min, int max,
            string description, out P pathfinder, float size = 0.3f) where P : Pathfinder
        {
            GameObject go = Make.Prefab(name);
            go.layer = LayerMask.NameToLayer("Enemy");
            Attacks.Trigger(go, size);
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.bodyType = RigidbodyType2D.Kinematic;
            body.sleepMode = RigidbodySleepMode2D.NeverSleep;

            GameObject pivot = Make.Object("Pivot", go);
            Make.Child<SpriteRenderer>(pivot, "Sprite");
            pathfinder = Make.Add<P>(go, "body", body, "pivot", pivot.transform);

            object info = Make.New(typeof(Enemy), "Info", "_name", name, "_description", description, "_tip", "");
            Enemy enemy = Make.Add<Enemy>(go, "_tier", tier, "_info", info, "_health", new ResourceStat(health),
                "_armor", new Stat(armor), "_speed", new Stat(speed), "_min_count", min, "_max_count", max,
                "pathfinder", pathfinder, "on_die", new EnemyDieEvent(), "_damage_modifier", new DamageModifier());

            // The paint drops: on death a one-shot burst of 6, 0.4 across, paints the paint layer.
            GameObject drops = Make.Object("Paint", go);
            var burst = (ParticleSystem.Burst)Make.Set<object>(new ParticleSystem.Burst(), "m_Count", new ParticleSystem.MinMaxCurve(6));
            ParticleSystem particles = Make.Add<ParticleSystem>(drops, "m_Duration", 0.3f, "m_Looping", false,
                "m_StartSize", new ParticleSystem.MinMaxCurve(0.4f), "m_Bursts", new[] { burst });
            Make.Listen(enemy, "on_die", Make.Add<PaintParticles>(drops, "particles", particles), "Burst");

            GameObject hover = Make.Object("Hover", go);
            hover.layer = ContentLayers.hover;
            Attacks.Trigger(hover, Mathf.Max(size, 0.4f));
            Make.Add<EnemyHover>(hover, "_enemy", enemy, "_can_hover", true, "_can_highlight", true);

            // The health bar: hidden at full health, its fill the health left.
            GameObject bar = Make.Object("HealthBar", go);
            Slider slider = Make.Add<Slider>(bar, "fill_image", Make.Child<Image>(bar, "Fill"));
            bar.SetActive(false);
            Make.Add<EnemyUI>(go, "enemy", enemy, "slider", slider, "health_bar", bar);
            return enemy;
        }

        /// <summary>Walks the map's path from an entrance to the goal.</summary>
        static Enemy Walker(string name, Enemy.Tier tier, float health, float speed, float armor, int min, int max,
            string description)
        {
            return Body<WalkingPathfinder>(name, tier, health, speed, armor, min, max, description, out _,
                size: tier == Enemy.Tier.Boss ? 0.45f : 0.3f);
        }

        /// <summary>
        /// Sits on a random unbuilt Open tile and raises one aura: haste on enemies within 2 tiles,
        /// or -25% attack speed on towers within 2 tiles.
        /// </summary>
        static Enemy Beacon()
        {
            const float range = 2f;
            Enemy enemy = Body<BeaconPathfinder>("Beacon", Enemy.Tier.Special, health: 20f, speed: 0f, armor: 0f, min: 1, max: 1,
                "Raises an aura where it lands.", out _, size: 0.4f);
            GameObject go = enemy.gameObject;

            GameObject aura = Make.Object("Aura", go);
            aura.layer = ContentLayers.range;
            Attacks.Trigger(aura, range);
            BuffTargetCollector collector = aura.AddComponent<BuffTargetCollector>();

            SpriteRenderer effect = Make.Child<SpriteRenderer>(go, "Effect");
            SpriteRenderer icon = Make.Child<SpriteRenderer>(go, "Icon");
            var buffs = Make.ListOf(typeof(BeaconAI).GetNestedType("Buff", System.Reflection.BindingFlags.NonPublic),
                Make.New(typeof(BeaconAI), "Buff", "enemy_buff_controller", BuffSet.EnemySpeed("Beacon Haste", 0.25f),
                    "_color", new Color(1f, 0.5f, 0f, 1f)),
                Make.New(typeof(BeaconAI), "Buff", "unit_buff_controller", BuffSet.UnitAttackSpeed("Beacon Dampening", -0.25f),
                    "_color", new Color(0.5f, 0f, 1f, 1f)));
            Make.Add<BeaconAI>(go, "enemy", enemy, "buffs", buffs, "range", range, "effect", effect, "icon", icon,
                "collector", collector);
            return enemy;
        }

        /// <summary>Crosses the map edge to edge, off the path; pays 2 gold when killed.</summary>
        static Enemy Shadow()
        {
            Enemy enemy = Body<ShadowPathfinder>("Shadow", Enemy.Tier.Special, health: 10f, speed: 1.5f, armor: 0f, min: 1, max: 1,
                "Drifts across the map. Kill it for gold.", out ShadowPathfinder pathfinder);
            Make.Add<ShadowAI>(enemy.gameObject, "enemy", enemy, "pathfinder", pathfinder, "velocity", 0.5f, "reward", 2);
            return enemy;
        }

        /// <summary>Flies to a tower and lowers its attack speed by 25% until killed.</summary>
        static Enemy Vulture()
        {
            Enemy enemy = Body<SpiderPathfinder>("Vulture", Enemy.Tier.Special, health: 10f, speed: 2f, armor: 0f, min: 1, max: 1,
                "Flies to a tower and weakens it.", out SpiderPathfinder pathfinder);
            Make.Set(pathfinder, "is_pivot", true);
            Make.Add<VultureAI>(enemy.gameObject, "buff", BuffSet.UnitAttackSpeed("Vulture Weakness", -0.25f),
                "flying_pathfinder", pathfinder, "enemy", enemy);
            return enemy;
        }

        /// <summary>
        /// A boss that crawls to a path tile at least 5 steps from the goal, hatches 3 spiderlings
        /// there (each costing it 5% of its health), then moves on. It never reaches the goal.
        /// </summary>
        static Enemy SpiderQueen(Enemy spiderling)
        {
            Enemy enemy = Body<SpiderPathfinder>("Spider Queen", Enemy.Tier.Boss, health: 120f, speed: 0.8f, armor: 10f,
                min: 1, max: 1, "A boss that hatches spiderlings on the path.", out SpiderPathfinder pathfinder, size: 0.45f);
            Make.Set(pathfinder, "is_pivot", true);
            Make.Add<SpiderAI>(enemy.gameObject, "boss", enemy, "pathfinder", pathfinder, "to_spawn", spiderling,
                "spawn_count", 3, "per_spawn_length", 0.5f, "health_drain_per_spawn", 0.05f);
            return enemy;
        }

        /// <summary>Takes 25% less damage after losing each third of its health.</summary>
        static Enemy Beetle()
        {
            Enemy enemy = Walker("Beetle", Enemy.Tier.Normal, health: 20f, speed: 0.9f, armor: 10f, min: 2, max: 3,
                "Its shell hardens each time it loses a third of its health.");
            EnemyBuffController hardened = BuffSet.EnemyBuff("Hardened", 0f, false, false, 0, false,
                Make.Asset<DamageModifierBuffEffect>("HardenedDamage", "modifier",
                    Make.Asset<BasicDamageModEffect>("HardenedShell", "_modifier", new Modifier(0f, -0.25f))));
            Make.Add<BuffPartitionEffect>(enemy.gameObject, "enemy", enemy, "partitions", 2, "buff", hardened);
            return enemy;
        }

        /// <summary>
        /// After losing each third of its health it burrows for 2 s: its collider off (nothing
        /// targets or hits it) and its sprite hidden, walking on underground.
        /// </summary>
        static Enemy Mole()
        {
            Enemy enemy = Body<WalkingPathfinder>("Mole", Enemy.Tier.Normal, health: 16f, speed: 1f, armor: 0f, min: 2, max: 3,
                "Burrows out of reach each time it loses a third of its health.", out WalkingPathfinder pathfinder);
            GameObject go = enemy.gameObject;
            CircleCollider2D body = go.GetComponent<CircleCollider2D>();
            GameObject pivot = ((Transform)Make.Get(pathfinder, "pivot")).gameObject;
            BurrowPartitionEffect burrow = Make.Add<BurrowPartitionEffect>(go, "enemy", enemy, "partitions", 2, "burrow_time", 2f);
            foreach (var (field, shown) in new[] { ("on_begin_burrow", false), ("on_end_burrow", true) })
            {
                UnityEventBase e = Make.Event(burrow, field);
                e.AddPersistentListener(body, "set_enabled", shown);
                e.AddPersistentListener(pivot, nameof(GameObject.SetActive), shown);
            }
            return enemy;
        }

        /// <summary>Its base speed grows by 25% after losing each quarter of its health.</summary>
        static Enemy Scurrier()
        {
            Enemy enemy = Walker("Scurrier", Enemy.Tier.Normal, health: 14f, speed: 0.8f, armor: 0f, min: 2, max: 4,
                "Runs faster the more it is hurt.");
            Make.Add<SpeedChangePartitionEffect>(enemy.gameObject, "enemy", enemy, "partitions", 3, "buff", 0.25f);
            return enemy;
        }

        /// <summary>The blow that kills it splits it into two Slimelets where it stood.</summary>
        static Enemy Slime()
        {
            Enemy slimelet = Walker("Slimelet", Enemy.Tier.Normal, health: 6f, speed: 1.2f, armor: 0f, min: 1, max: 1,
                "Split from a slime.");
            Enemy enemy = Walker("Slime", Enemy.Tier.Normal, health: 18f, speed: 0.8f, armor: 0f, min: 1, max: 2,
                "Splits in two when killed.");
            Make.Add<OnTakeLethalSpawnEnemies>(enemy.gameObject, "enemy", enemy, "to_spawn", slimelet, "count", 2,
                "spawn_points", new[] { enemy.transform });
            return enemy;
        }

        /// <summary>Every 4 s it slows the attacks of the towers within 2 tiles by 30% for 3 s.</summary>
        static Enemy Shaman()
        {
            Enemy enemy = Walker("Shaman", Enemy.Tier.Normal, health: 16f, speed: 0.9f, armor: 0f, min: 1, max: 2,
                "Every few seconds, towers near it attack slower for a while.");
            UnitBuffController dread = BuffSet.UnitBuff("Dread", 3f, true,
                BuffSet.Stat("DreadSpeed", "is_attack_speed_buff", new Modifier(0f, -0.3f)));
            Make.Add<BuffNearbyUnits>(enemy.gameObject, "enemy", enemy, "buff", dread, "effect_template", Attacks.explosion,
                "cooldown", 4, "range", 2);
            return enemy;
        }

        /// <summary>A boss that calls a Grunt from an entrance every 5 s while it lives.</summary>
        static Enemy Warlord(Enemy grunt)
        {
            Enemy enemy = Walker("Warlord", Enemy.Tier.Boss, health: 130f, speed: 0.6f, armor: 10f, min: 1, max: 1,
                "A boss that calls Grunts to the fight while it lives.");
            Make.Add<EnemySpawner>(enemy.gameObject, "enemy", enemy, "timer", 5f, "to_spawn", grunt);
            return enemy;
        }

        /// <summary>A boss that stuns and silences a random tower after losing each third of its health, until it dies.</summary>
        static Enemy FrostGiant()
        {
            Enemy enemy = Walker("Frost Giant", Enemy.Tier.Boss, health: 160f, speed: 0.5f, armor: 15f, min: 1, max: 1,
                "A boss that freezes a tower each time it loses a third of its health, until it dies.");
            Make.Add<FreezeUnits>(enemy.gameObject, "enemy", enemy, "breakpoints", 2, "onFreeze", new TowerEvent());
            return enemy;
        }
    }
}

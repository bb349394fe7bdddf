// The scenes Unity would load from the absent scene files, built in code as wiring.md (Part 2)
// says: the persistent first scene "Main", then TitleScreen, FightScene, LossScene and Stats, each
// with its objects, their serialized fields and the buttons' persistent listeners.
// UI objects are named as a player reads them off the screen and types them (click NAME).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static GameHost.UiPrefabs;

namespace GameHost
{
    /// <summary>
    /// Builds each scene's objects in code and keeps what the builders share in static state.
    /// BuildTitle and BuildFight use click, and BuildFight, TransitionCanvas and RunStats read ui,
    /// so they depend on BuildMain having run earlier in the same session.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Boot starts the session with Host.Start(Scenes.Main), so Main is the first builder to
        /// run.
        /// </summary>
        public const string Main = "Main", Title = "TitleScreen", Fight = "FightScene", Loss = "LossScene", Stats = "Stats";

        /// <summary>
        /// Set by BuildMain and cleared by Register. Game.content hands it to tests.
        /// </summary>
        public static Content content { get; private set; }
        /// <summary>
        /// The UI prefabs from UiPrefabs.Build, read through ui.* by the fight, transition and
        /// stats builders.
        /// </summary>
        public static UiPrefabs ui { get; private set; }
        /// <summary>
        /// The click sound asset. The Start and NextWave buttons get it as an extra persistent
        /// listener calling TryPlayClip, after their main listeners.
        /// </summary>
        static SFX click;

        /// <summary>Registers the builders of every scene; the content and UI prefabs are made
        /// once, with the first scene.</summary>
        public static void Register()
        {
            // Cleared on each Register so a new session does not keep the previous session's
            // content, prefabs or animator mappings; BuildMain makes them again.
            content = null;
            ui = null;
            transition_screens.Clear();
            // Each name is tied to its builder here; Boot calls Register just before
            // Host.Start(Scenes.Main).
            Host.RegisterScene(Main, BuildMain);
            Host.RegisterScene(Title, BuildTitle);
            Host.RegisterScene(Fight, BuildFight);
            Host.RegisterScene(Loss, BuildLoss);
            Host.RegisterScene(Stats, BuildStats);
        }

        /// <summary>The transition canvas's animator: "Open" shows its screen, "Close" hides it
        /// (the animation Unity would play).</summary>
        static readonly Dictionary<Animator, GameObject> transition_screens = new Dictionary<Animator, GameObject>();

        /// <summary>
        /// Guards the subscription, so Animator.TriggerSet gets OnTrigger once per process even
        /// though each Boot builds Main, and so TransitionCanvas, again. Register clears the
        /// dictionary but not this flag.
        /// </summary>
        static bool animator_hooked;

        /// <summary>
        /// Receives triggers from every animator. Only animators mapped in transition_screens act,
        /// and only "Open" (activate) and "Close" (deactivate); any other trigger or animator
        /// changes nothing.
        /// </summary>
        static void OnTrigger(Animator animator, string trigger)
        {
            // The null check uses Unity's Object comparison, so a screen that is mapped but
            // destroyed is skipped too.
            if (transition_screens.TryGetValue(animator, out GameObject screen) && screen != null)
            {
                if (trigger == "Open") screen.SetActive(true);
                else if (trigger == "Close") screen.SetActive(false);
            }
        }

        /// <summary>
        /// The camera gets no further setup here, and BuildMain discards the return value.
        /// </summary>
        static Camera MainCamera()
        {
            GameObject go = Make.Object("Main Camera");
            go.transform.position = new Vector3(6f, 4f, -10f);
            return go.AddComponent<Camera>();
        }

        /// <summary>
        /// A bare root object with a RectTransform and a Canvas and no parent. The callers hang
        /// their panels under it.
        /// </summary>
        static GameObject Canvas(string name)
        {
            GameObject go = Make.Object(name);
            go.AddComponent<RectTransform>();
            go.AddComponent<Canvas>();
            return go;
        }

        // ---- Main (persistent) ----

        static void BuildMain()
        {
            // Content and UI prefabs come first, because the rest of BuildMain and the later scene
            // builders read them.
            content = Content.Build();
            ui = UiPrefabs.Build();
            // Make.Asset sets the private _clip and _volume_scale fields by name on the new SFX
            // asset.
            click = Make.Asset<SFX>("Click", "_clip", new AudioClip { name = "click" }, "_volume_scale", 1f);

            MainCamera();
            // Kept so GameManager's onGameStart can call OnGameStart on it at the end.
            var tracker = Make.Object("GameStatTracker").AddComponent<GameStatTracker>();
            Make.Add<UnitList>(Make.Object("UnitList"), "_units", content.units);
            GameObject sfx = Make.Object("SFXManager");
            // The SFXManager plays through an AudioSource on its own object, with all three
            // volumes at 1.
            Make.Add<SFXManager>(sfx, "source", sfx.AddComponent<AudioSource>(),
                "sfx_volume", 1f, "music_volume", 1f, "master_volume", 1f);

            // Built before ObjectHoverManager and GameManager because both take these objects in
            // serialized fields.
            TransitionCanvas canvas = TransitionCanvas();
            HoverPopup popup = HoverPopup();
            GameObject hover = Make.Object("ObjectHoverManager");
            // A child of the hover manager that starts inactive. Its CircleRenderer is the
            // manager's tower_radius_display.
            GameObject range = Make.Object("TowerRange", hover);
            range.SetActive(false);
            var manager = Make.Add<ObjectHoverManager>(hover,
                "layer_mask", ContentLayers.hover_mask,
                "tower_radius_display", Circle(range),
                "hover_popup", popup);
            // Persistent listeners forward the manager's hover and highlight changes to the popup.
            Make.Listen(manager, "on_hover_changed", popup, "SetCurrentHover");
            Make.Listen(manager, "on_highlight_changed", popup, "SetCurrentHighlight");

            GameObject gm = Make.Object("GameManager");
            // The Player sits on the GameManager's own object and fills its _player field.
            Player player = gm.AddComponent<Player>();
            // maps nests two [Serializable] types: a MapPool whose map_list_by_tier holds one
            // MapList per tier of content.maps_by_tier. Select yields a List<object>, and
            // Make.Convert rebuilds it as the field's own list or array type, converting element
            // by element.
            var game = Make.Add<GameManager>(gm,
                "_player", player,
                "_alignments", content.alignments,
                "shop_distribution", content.shop,
                "enemy_scale", EnemyScale(),
                "canvas", canvas,
                "maps", Data(typeof(GameManager.MapPool), "map_list_by_tier",
                    content.maps_by_tier.Select(tier => Data(typeof(GameManager.MapList), "_list", tier)).ToList()),
                "enemies", content.enemies,
                "specials", content.specials,
                "bosses", content.bosses,
                "elite_buffs", content.elite_buffs,
                "item_pool", Data(typeof(GameManager.ItemList), "_list", content.items));
            // Each game start reaches the stat tracker through this persistent listener.
            Make.Listen(game, "onGameStart", tracker, "OnGameStart");
        }

        /// <summary>A [Serializable] object with its fields set (Make.New would read a first
        /// string as a nested type's name).</summary>
        static object Data(System.Type type, params object[] pairs) => Make.New(type, pairs);

        /// <summary>Enemy health, armor and speed scale with the encounter and the wave: the
        /// encounter curves start at 1 and the wave curves at 0, so the sum starts at 1.</summary>
        static object EnemyScale()
        {
            // Curve calls the Make.New overload that takes a nested type's name, because its
            // second argument is the string "ScalingStat". Each curve fills _base, _velocity and
            // _acceleration.
            System.Type f = typeof(GameManager.EnemyScaleFactor);
            object Curve(float b, float v, float a) => Make.New(f, "ScalingStat", "_base", b, "_velocity", v, "_acceleration", a);
            // Health has the largest velocity and acceleration values (0.35 and 0.1 per encounter,
            // 0.12 and 0.01 per wave), and speed has the smallest, with no acceleration.
            return Data(f,
                "encounter_health", Curve(1f, 0.35f, 0.1f), "wave_health", Curve(0f, 0.12f, 0.01f),
                "encounter_armor", Curve(1f, 0.1f, 0f), "wave_armor", Curve(0f, 0.02f, 0f),
                "encounter_speed", Curve(1f, 0.03f, 0f), "wave_speed", Curve(0f, 0.01f, 0f));
        }

        /// <summary>A line circle (tower range and placement highlights).</summary>
        static CircleRenderer Circle(GameObject go)
        {
            // The LineRenderer is added on the same object and passed in as lines, with 32 edges.
            return Make.Add<CircleRenderer>(go, "lines", go.AddComponent<LineRenderer>(), "edge_count", 32);
        }

        static TransitionCanvas TransitionCanvas()
        {
            // The SceneLoader on the root is the target of the Win panel's buttons below.
            GameObject root = Canvas("TransitionCanvas");
            var loader = root.AddComponent<SceneLoader>();
            var animator = root.AddComponent<Animator>();
            GameObject screen = Ui("Screen", root);
            screen.SetActive(false);
            // Mapping the animator to its hidden screen lets OnTrigger show and hide the screen
            // when the canvas sets Open or Close.
            transition_screens[animator] = screen;
            if (!animator_hooked)
            {
                Animator.TriggerSet += OnTrigger;
                animator_hooked = true;
            }

            GameObject end = Ui("EndEncounter", screen);
            GameObject shop = Ui("ItemChoice", screen);
            Text(shop, "Heading", "Choose an item");
            var items = new List<ItemShopButton>();
            // The three item offers share the one description box prefab.
            for (int i = 1; i <= 3; i++) items.Add(ItemButton(Ui("Item" + i, shop), ui.description_box));
            GameObject loading = Ui("Loading", screen);
            Make.Add<LoadEncounterCount>(loading, "count", Text(loading, "Encounter"));
            GameObject target = Ui("ChooseUnit", screen);
            Text(target, "Heading", "Choose a unit for the item");
            var units = new List<UnitButton>();
            // Nine unit buttons for choosing which unit gets an item.
            for (int i = 1; i <= 9; i++) units.Add(UnitButton(Ui("Unit" + i, target)));
            GameObject win = Ui("Win", screen);
            Text(win, "Heading", "Victory");
            // The screen and all five of its panels start inactive, so nothing of the transition
            // shows until the screen is opened and a panel is made active.
            foreach (GameObject panel in new[] { end, shop, loading, target, win }) panel.SetActive(false);

            // Make.Set converts the two button lists to the fields' types by name.
            var canvas = Make.Add<TransitionCanvas>(root,
                "animator", animator,
                "earned", Text(end, "earned"),
                "loot", Text(end, "loot"),
                "interest", Text(end, "interest"),
                "cap", Text(end, "cap", "Unit cap +1"),
                "end_encounter_panel", end,
                "shop_panel", shop,
                "loading_panel", loading,
                "target_panel", target,
                "win_panel", win,
                "item_buttons", items,
                "unit_buttons", units,
                "targeting_icon", Make.Child<Image>(target, "Icon"));
            // Continue has one listener. Menu has two, added in this order: the loader's
            // LoadTitleScene, then the canvas's Close.
            Button(win, "Continue", "Continue", (loader, "LoadFightScene"));
            Button(win, "Menu", "Menu", (loader, "LoadTitleScene"), (canvas, "Close"));
            return canvas;
        }

        /// <summary>
        /// Holds four popups, each on its own inactive child under one popup object.
        /// </summary>
        static HoverPopup HoverPopup()
        {
            GameObject canvas = Canvas("HoverCanvas");
            GameObject go = Ui("HoverPopup", canvas);
            go.AddComponent<Image>();
            // root is set before Blanks runs. Blanks skips any field already holding a live
            // object, so only the still-empty public or [SerializeField] visual fields get
            // placeholder children named after them.
            T Popup<T>(string name) where T : MonoBehaviour
            {
                GameObject p = Ui(name, go);
                p.SetActive(false);
                T popup = Make.Add<T>(p, "root", p.transform);
                Make.Blanks(popup);
                return popup;
            }
            var tower = Popup<TowerHoverPopup>("TowerPopup");
            var enemy = Popup<EnemyPopup>("EnemyPopup");
            var alignment = Popup<AlignmentPopup>("AlignmentPopup");
            var ability = Popup<AbilityPopup>("AbilityPopup");
            var popup = Make.Add<HoverPopup>(go,
                "hover_tower_popup", tower, "enemy_popup", enemy, "alignment_popup", alignment, "ability_popup", ability);
            // ScreenFitter is given the four popup transforms, 10 of padding and a (16, 16)
            // offset.
            Make.Add<ScreenFitter>(go,
                "children", new[] { tower.transform, enemy.transform, alignment.transform, ability.transform },
                "padding", 10f, "offset", new Vector2(16f, 16f));
            return popup;
        }

        // ---- TitleScreen ----

        static void BuildTitle()
        {
            GameObject canvas = Canvas("Title");
            // The menu controller and the loader share the title canvas; the buttons below call
            // into both.
            var menu = canvas.AddComponent<StartMenuController>();
            var loader = canvas.AddComponent<SceneLoader>();
            // Start gets two listeners: StartGame first, then the click sound.
            Button start = Button(canvas, "Start", "Start", (menu, "StartGame"));
            start.onClick.AddPersistentListener(click, "TryPlayClip");
            Button(canvas, "Stats", "Stats", (loader, "LoadStatsScene"));
            Button(canvas, "Quit", "Quit", (menu, "Quit"));
            GameObject version = Ui("Version", canvas);
            // The Version component's text field is the child text made here.
            Make.Add<Version>(version, "text", Text(version, "Version"));
        }

        // ---- FightScene ----

        static void BuildFight()
        {
            GameObject fm = Make.Object("FightManager");
            GameObject wm = Make.Object("WaveManager");
            GameObject map = Make.Object("Map");
            var fight = fm.AddComponent<FightManager>();
            // The wave timers are set here as 20 for each wave and 0.5 for each group.
            var waves = Make.Add<WaveManager>(wm, "per_wave_timer", 20f, "per_group_timer", 0.5f);
            // Every edge and corner sprite is a blank named for its slot. Only the colours and the
            // new Material carry real values.
            var board = Make.Add<MapManager>(map,
                "base_sprite", Blank("tile"), "top", Blank("top"), "right", Blank("right"), "bottom", Blank("bottom"), "left", Blank("left"),
                "top_right", Blank("top_right"), "bottom_right", Blank("bottom_right"), "bottom_left", Blank("bottom_left"), "top_left", Blank("top_left"),
                "blocked_sprite", Blank("blocked"), "material", new Material(),
                "path_color", new Color(0.8f, 0.7f, 0.5f, 1f), "entrance_color", new Color(0.9f, 0.3f, 0.3f, 1f),
                "goal_color", new Color(0.3f, 0.5f, 0.9f, 1f), "open_color", new Color(0.4f, 0.7f, 0.4f, 1f));

            GameObject highlight = Make.Object("Highlight");
            // Two separate HighlightObjects, each with a circle on a child and each starting
            // inactive. FightUIManager gets both below.
            var highlight_object = Make.Add<HighlightObject>(highlight, "circle", Circle(Make.Object("Circle", highlight)));
            highlight.SetActive(false);
            GameObject ability_highlight = Make.Object("AbilityHighlight");
            var ability_highlight_object = Make.Add<HighlightObject>(ability_highlight, "circle", Circle(Make.Object("Circle", ability_highlight)));
            ability_highlight.SetActive(false);

            GameObject targeting = Canvas("TargetingCanvas");
            GameObject wheel = Ui("TargetWheel", targeting);
            var images = new List<Image>();
            // One disabled image per targeting priority, named after it. The images list keeps
            // this order.
            foreach (string priority in new[] { "HighestHealth", "Closest", "Tier", "LowestHealth", "Furthest", "Armored" })
            {
                Image image = Make.Child<Image>(wheel, priority);
                image.enabled = false;
                images.Add(image);
            }
            // The line under the wheel. It gets its Image and MatchColorSaturation at the end of
            // BuildFight.
            GameObject line = Ui("Line", wheel);
            wheel.SetActive(false);
            var targeting_popup = Make.Add<TargetingPopup>(Make.Object("TargetingPopup", targeting),
                "child_transform", wheel.transform, "line", line.transform, "images", images);

            GameObject canvas = Canvas("Canvas");

            GameObject status_panel = Ui("Status", canvas);
            // Both status texts are updated by the listeners on FightManager and WaveManager near
            // the end of BuildFight.
            var status = Make.Add<StatusPanelUI>(status_panel,
                "status_text", Text(status_panel, "Wave"), "enemy_count_text", Text(status_panel, "Enemies"));
            var lives = Text(canvas, "Lives");
            GameObject gold = Ui("Gold", canvas);
            Make.Add<GoldTracker>(gold, "gold", Text(gold, "gold"), "silver", Text(gold, "silver"));
            GameObject income = Ui("Income", canvas);
            Make.Add<IncomeTracker>(income, "text", Text(income, "Income"));
            GameObject unit_count = Ui("UnitCount", canvas);
            Make.Add<UnitCountTracker>(unit_count, "text", Text(unit_count, "Units"));

            // The player's units (FightUIManager adds one button for each), before the shop, so
            // that a unit's name clicks its button rather than a card offering it again.
            GameObject unit_bar = Ui("Units", canvas);

            // Three listeners run on this button: SetNextWaveEarly, BeginFight, then the click
            // sound. FightUIManager's next_wave_text reads this button's first child, so the
            // Button helper must keep the label there.
            Button next_wave = Button(canvas, "NextWave", "Start Fight", (waves, "SetNextWaveEarly"), (fight, "BeginFight"));
            next_wave.onClick.AddPersistentListener(click, "TryPlayClip");
            // Walls has no listener of its own. It is handed to FightUIManager as
            // place_wall_button, together with its Count text.
            Button walls = Button(canvas, "Walls", "Walls");
            foreach (var (speed, scale) in new[] { ("Pause", 0f), ("Normal", 1f), ("Fast", 2f) })
                Button(canvas, speed, speed).onClick.AddPersistentListener(fight, "SetTimeScale", scale);
            GameObject tracker = Ui("Tracker", canvas);
            // These arrows get no listeners here. They and the Tracked text go to FightUIManager
            // as its track-type controls.
            Button previous = Button(tracker, "PreviousStat", "<");
            var tracked = Text(tracker, "Tracked");
            Button next = Button(tracker, "NextStat", ">");

            // The shop: five cards, reroll and upgrades, the tier odds.
            GameObject shop_panel = Ui("Shop", canvas);
            var cards = new List<UnitShopButton>();
            // Five shop cards that share the description box and card alignment prefabs.
            for (int i = 1; i <= 5; i++) cards.Add(ShopCard(Ui("Card" + i, shop_panel), ui.description_box, ui.card_alignment));
            GameObject odds = Ui("Odds", shop_panel);
            var distribution = Make.Add<ShopDistributionDisplay>(odds,
                "tier_1", Text(odds, "tier1"), "tier_2", Text(odds, "tier2"), "tier_3", Text(odds, "tier3"),
                "tier_4", Text(odds, "tier4"), "tier_5", Text(odds, "tier5"));
            // The ShopManager is added before its fields are filled, because the Reroll and
            // UpgradeShop buttons need it as a listener target. The Cost text only exists once
            // UpgradeShop has been made, so Make.Set comes after both.
            var shop = shop_panel.AddComponent<ShopManager>();
            Button(shop_panel, "Reroll", "Reroll 2G", (shop, "TryRefresh"));
            Button upgrade = Button(shop_panel, "UpgradeShop", "Upgrade shop", (shop, "TryUpgrade"));
            var upgrade_cost = Text(upgrade.gameObject, "Cost");
            Make.Set(shop, "unit_buttons", cards, "distribution_display", distribution, "shop_upgrade_text", upgrade_cost);
            // Pointer enter shows the next tier odds, and pointer exit goes back to the current
            // ones.
            var upgrade_hover = upgrade.gameObject.AddComponent<MouseOverEventHandler>();
            Make.Listen(upgrade_hover, "onPointerEnter", distribution, "LoadNextDistribution");
            Make.Listen(upgrade_hover, "onPointerExit", distribution, "LoadCurrentDistribution");
            Button income_upgrade = Button(shop_panel, "UpgradeIncome", "Upgrade income");
            // The IncomeUpgradeButton has to exist before the button's Upgrade listener can point
            // at it.
            var income_button = Make.Add<IncomeUpgradeButton>(income_upgrade.gameObject, "cost", Text(income_upgrade.gameObject, "Cost"));
            income_upgrade.onClick.AddPersistentListener(income_button, "Upgrade");

            GameObject alignments = Ui("Alignments", canvas);
            // The alignment displays go under the panel's own transform, as do the inventory's
            // item buttons below.
            Make.Add<AlignmentPanel>(alignments, "display", ui.alignment_display, "content", alignments.transform);
            GameObject inventory = Ui("Inventory", canvas);
            Make.Add<InventoryManager>(inventory, "parent", inventory.transform, "button_prefab", ui.item_button);
            GameObject wave_list = Ui("Waves", canvas);
            GameObject wave_panels = Ui("WaveList", wave_list);
            // The panel positions run from (0, 0) to (0, 100).
            var wave_ui = Make.Add<WaveUIManager>(wave_list,
                "wave_panel_prefab", ui.wave_panel, "parent_panel", wave_panels.transform, "wave_manager", waves,
                "min_position", new Vector2(0f, 0f), "max_position", new Vector2(0f, 100f));

            // unit_ability_buttons starts as an empty list.
            var fight_ui = Make.Add<FightUIManager>(canvas,
                "unit_button_prefab", ui.fight_unit_button,
                "unit_button_parent", unit_bar.transform,
                "highlight_object", highlight_object,
                "ability_highlight_object", ability_highlight_object,
                "lives_remaining", lives,
                "unit_ability_buttons", new List<UnitAbilityButton>(),
                "next_wave_text", next_wave.transform.GetChild(0).GetComponent<TextMeshProUGUI>(),
                "next_wave_button", next_wave,
                "place_wall_button", walls,
                "walls_text", Text(walls.gameObject, "Count"),
                "previous_track_type", previous,
                "next_track_type", next,
                "current_track_text", tracked,
                "shop", shop);

            // FightManager's references are set last, once the wave manager, the map and the UI
            // they refer to exist.
            Make.Set(fight, "wave_manager", waves, "map_manager", board, "wall", ui.wall);
            Make.Listen(fight, "onFightLoad", wave_ui, "LoadWavePanels");
            Make.Listen(fight, "onWallsChanged", fight_ui, "UpdateWallsButton");
            Make.Listen(fight, "onEnemyCountChange", status, "UpdateEnemyCount");
            Make.Listen(waves, "onWaveUnityEvent", status, "UpdateWaveText");

            // The paint layer: a grid of images that ImageDrawer's textures fill.
            GameObject paint = Canvas("PaintCanvas");
            // The grid below holds the images, with a GridLayoutGroup added on the same object as
            // its layout.
            Make.Add<ImageDrawer>(paint, "blocks", 2);
            GameObject grid = Ui("Paint", paint);
            Make.Add<ImageUpdater>(grid, "layout", grid.AddComponent<GridLayoutGroup>(), "prefab", ui.image);

            // The debug tools: D writes the enemies' damage lists, S logs silences, a button gives
            // the test item.
            GameObject debug = Ui("Debug", canvas);
            debug.AddComponent<DebugEnemyDamageList>();
            debug.AddComponent<ReadSilence>();
            // The test item is the first item in the content, or null when there are no items.
            var test_item = Make.Add<TestItem>(debug, "is_enabled", true, "item", content.items.FirstOrDefault());
            Button(debug, "TestItem", "Test item", (test_item, "GivePlayerItem"));

            // The units ranked by kills or damage, for this fight or the whole run.
            GameObject ranking = Ui("Ranking", canvas);
            // The ranking panel starts on kills. Its four arrows step through stats and scopes,
            // and the button prefabs go under List.
            var ranking_panel = ranking.AddComponent<TrackerStatPanel>();
            Button(ranking, "PreviousStat", "<", (ranking_panel, "PreviousStat"));
            var stat = Text(ranking, "Stat");
            Button(ranking, "NextStat", ">", (ranking_panel, "NextStat"));
            Button(ranking, "PreviousScope", "<", (ranking_panel, "PreviousScope"));
            var scope = Text(ranking, "Scope");
            Button(ranking, "NextScope", ">", (ranking_panel, "NextScope"));
            GameObject ranked = Ui("List", ranking);
            Make.Set(ranking_panel, "button_prefab", ui.ranked_unit, "button_panel", ranked.transform,
                "stat", TrackerUnitButton.TrackedStat.kills, "stat_label", stat, "scope_label", scope);

            // Hovering the shop upgrade shows the current and next odds.
            GameObject odds_info = Ui("OddsInfo", upgrade.gameObject);
            // Starts hidden under the upgrade button. Tooltip ties it to that button, and its ten
            // texts (t1 to t5, n1 to n5) are filled by UpdateInfoOnEnable.
            odds_info.SetActive(false);
            Make.Add<UpdateInfoOnEnable>(odds_info,
                "t1", Text(odds_info, "t1"), "t2", Text(odds_info, "t2"), "t3", Text(odds_info, "t3"),
                "t4", Text(odds_info, "t4"), "t5", Text(odds_info, "t5"),
                "n1", Text(odds_info, "n1"), "n2", Text(odds_info, "n2"), "n3", Text(odds_info, "n3"),
                "n4", Text(odds_info, "n4"), "n5", Text(odds_info, "n5"));
            Tooltip(upgrade.gameObject, odds_info);

            // The targeting wheel's line takes the tower's hue.
            var line_color = Make.Add<MatchColorSaturation>(line, "image", line.AddComponent<Image>());
            // The targeting popup's onTowerSet colours the line image through SetColor.
            Make.Listen(targeting_popup, "onTowerSet", line_color, "SetColor");
        }

        // ---- LossScene and Stats ----

        /// <summary>The run's stats: totals, a button per stage, a line per unit.</summary>
        static LoadStats RunStats(GameObject canvas)
        {
            GameObject panel = Ui("RunStats", canvas);
            // Six label/value rows, one for each run total passed to LoadStats.
            var stage_count = LabelValue(panel, "StageCount", "Stages Completed");
            var boss_count = LabelValue(panel, "BossCount", "Bosses Defeated");
            var enemy_count = LabelValue(panel, "EnemyCount", "Enemies Slain");
            var damage_count = LabelValue(panel, "DamageCount", "Damage Dealt");
            var gold_count = LabelValue(panel, "GoldCount", "Gold Earned");
            var lives_count = LabelValue(panel, "LivesCount", "Lives Lost");
            GameObject stages = Ui("Stages", panel);
            GameObject team = Ui("Team", panel);
            // Stage buttons go under Stages and unit lines under Team, from the label-button and
            // tower-stat-display prefabs.
            return Make.Add<LoadStats>(panel,
                "stage_count", stage_count, "boss_count", boss_count, "enemy_count", enemy_count,
                "damage_count", damage_count, "gold_count", gold_count, "lives_count", lives_count,
                "button_parent", stages.transform,
                "button", ui.label_button,
                "stat_display_parent", team.transform,
                "stat_display_prefab", ui.tower_stat_display);
        }

        static void BuildLoss()
        {
            GameObject canvas = Canvas("LossCanvas");
            Text(canvas, "Heading", "Defeat");
            var stats = RunStats(canvas);
            // The game history is loaded when the scene wakes, and its onLoad fills the run stats
            // panel.
            var load = canvas.AddComponent<LoadGameHistoryOnAwake>();
            Make.Listen(load, "onLoad", stats, "LoadNewStats");
            var menu = canvas.AddComponent<StartMenuController>();
            var loader = canvas.AddComponent<SceneLoader>();
            // Play again calls StartGame on this scene's own StartMenuController, as the title
            // screen's Start does.
            Button(canvas, "PlayAgain", "Play again", (menu, "StartGame"));
            Button(canvas, "Menu", "Menu", (loader, "LoadTitleScene"));
            Button(canvas, "History", "History", (loader, "LoadStatsScene"));
        }

        static void BuildStats()
        {
            GameObject canvas = Canvas("StatsCanvas");
            Text(canvas, "Heading", "Past runs");
            GameObject runs = Ui("Runs", canvas);
            var stats = RunStats(canvas);
            // Each past run gets a history-file entry under Runs. Selecting one sends it through
            // onSelected to LoadNewStats.
            var reader = Make.Add<FileReader>(canvas, "display_prefab", ui.history_file, "content", runs.transform);
            Make.Listen(reader, "onSelected", stats, "LoadNewStats");
            var loader = canvas.AddComponent<SceneLoader>();
            Button(canvas, "Back", "Back", (loader, "LoadTitleScene"));
        }
    }
}

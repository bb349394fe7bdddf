// The UI prefabs and the pieces of UI that the scenes repeat (wiring.md, Part 2, "UI prefabs"), made
// in code as Unity would load them from the absent prefab files. Each builder fills a given root, so
// the same piece serves as a never-awakened prefab and as an object placed in a scene.
// Names are the ones a player reads off the screen and types (click NAME).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace GameHost
{
    public class UiPrefabs
    {
        public DescriptionBox description_box;
        public FightUnitButton fight_unit_button;
        public ItemShopButton item_button;
        public AlignmentCircleDisplay alignment_display;
        public WavePanel wave_panel;
        public Image image;
        public DisplayGameHistoryFile history_file;
        public TowerStatDisplay tower_stat_display;
        public LabelButton label_button;
        public GameObject wall;
        public TrackerUnitButton ranked_unit;
        public CardAlignmentDisplay card_alignment;

        /// <summary>Makes every UI prefab (inside the engine's build scope).</summary>
        public static UiPrefabs Build()
        {
            var p = new UiPrefabs();
            p.description_box = DescriptionBox(Make.Prefab("Description"));
            p.image = Make.Prefab("Icon").AddComponent<Image>();
            p.fight_unit_button = FightUnitButton(Make.Prefab("Unit"));
            p.item_button = ItemButton(Make.Prefab("Item"), p.description_box);
            p.alignment_display = AlignmentDisplay(Make.Prefab("Alignment"), p.description_box);
            p.wave_panel = WavePanel(Make.Prefab("Wave"), p.description_box, p.image);
            p.history_file = HistoryFile(Make.Prefab("Run"), Make.Blanks(Make.Prefab("SmallUnit").AddComponent<SmallUnitDisplay>()));
            p.tower_stat_display = TowerStatDisplay(Make.Prefab("UnitStats"));
            p.label_button = LabelButton(Make.Prefab("StageButton"));
            p.wall = Make.Prefab("Wall");
            p.wall.AddComponent<SpriteRenderer>().sprite = Blank("wall");
            p.ranked_unit = RankedUnit(Make.Prefab("Ranked"));
            p.card_alignment = CardAlignment(Make.Prefab("CardAlignment"));
            return p;
        }

        // ---- small parts ----

        /// <summary>A UI object: a GameObject with a RectTransform under the parent.</summary>
        public static GameObject Ui(string name, GameObject parent)
        {
            GameObject go = Make.Object(name, parent);
            go.AddComponent<RectTransform>();
            return go;
        }

        public static TextMeshProUGUI Text(GameObject parent, string name, string text = "")
        {
            var t = Make.Child<TextMeshProUGUI>(parent, name);
            t.text = text;
            return t;
        }

        public static Sprite Blank(string name) => new Sprite { name = name };

        /// <summary>The game's Slider (fill bar) with its fill image.</summary>
        public static T Slider<T>(GameObject parent, string name) where T : Slider
        {
            GameObject go = Make.Object(name, parent);
            return Make.Add<T>(go, "fill_image", Make.Child<Image>(go, "fill"));
        }

        public static DescriptionBox DescriptionBox(GameObject go)
        {
            return Make.Add<DescriptionBox>(go, "title", Text(go, "title"), "text", Text(go, "text"));
        }

        /// <summary>A list of description boxes. It hides itself when disabled (a tooltip), so it
        /// starts hidden and a hover shows it (Tooltip).</summary>
        public static AutoDescriptionPanel AutoDescription(GameObject parent, string name, DescriptionBox box)
        {
            GameObject go = Ui(name, parent);
            go.SetActive(false);
            return Make.Add<AutoDescriptionPanel>(go, "description_box", box, "parent", go.transform);
        }

        /// <summary>Pointer enter on <paramref name="hovered"/> shows the objects, exit hides them,
        /// by a MouseOverEventHandler's events (as set in the inspector).</summary>
        public static MouseOverEventHandler Tooltip(GameObject hovered, params GameObject[] shown)
        {
            var handler = hovered.GetComponent<MouseOverEventHandler>() ?? hovered.AddComponent<MouseOverEventHandler>();
            foreach (GameObject go in shown)
            {
                Make.Event(handler, "onPointerEnter").AddPersistentListener(go, "SetActive", true);
                Make.Event(handler, "onPointerExit").AddPersistentListener(go, "SetActive", false);
            }
            return handler;
        }

        // ---- prefabs and repeated pieces ----

        /// <summary>UnitButton (TransitionCanvas target buttons): name, rank and xp bar; a click
        /// picks the unit.</summary>
        public static UnitButton UnitButton(GameObject go)
        {
            go.AddComponent<RectTransform>();
            Button button = go.AddComponent<Button>();
            var b = Make.Add<UnitButton>(go,
                "tower_name", Text(go, "tower_name"),
                "level_label", Text(go, "level_label"),
                "xp_slider", Slider<Slider>(go, "xp"),
                "button", button);
            Make.Blanks(b);
            Make.Add<UnitButtonHover>(go, "button", b, "_can_hover", true);
            return b;
        }

        /// <summary>The fight's unit button: a click places the tower, a right click sells the unit
        /// (MouseOverEventHandler.onRightClick → UnitButton.RightClick); its "Ability" button casts.</summary>
        public static FightUnitButton FightUnitButton(GameObject go)
        {
            go.AddComponent<RectTransform>();
            Button button = go.AddComponent<Button>();

            GameObject a = Ui("Ability", go);
            Button ability_click = a.AddComponent<Button>();
            var hover = Make.Add<AbilityHover>(a, "_can_hover", true);
            var ability = Make.Add<UnitAbilityButton>(a,
                "hover", hover,
                "button", ability_click,
                "text", Text(a, "text"),
                "charges", Text(a, "charges"));
            Make.Blanks(ability);

            var b = Make.Add<FightUnitButton>(go,
                "tower_name", Text(go, "tower_name"),
                "level_label", Text(go, "level_label"),
                "xp_slider", Slider<Slider>(go, "xp"),
                "count", Text(go, "count"),
                "slider", Slider<Slider>(go, "tracked"),
                "button", button,
                "ability_button", ability);
            Make.Blanks(b);
            var mouse = go.AddComponent<MouseOverEventHandler>();
            Make.Listen(mouse, "onRightClick", b, "RightClick");
            Make.Add<UnitButtonHover>(go, "button", b, "_can_hover", true);
            return b;
        }

        /// <summary>A shop card (UnitShopButton): name, tier, attack, ability and stats; a click buys.
        /// Hovering shows the descriptions. Its icons show the unit's alignments (CardAlignmentGroup).</summary>
        public static UnitShopButton ShopCard(GameObject go, DescriptionBox box, CardAlignmentDisplay icon)
        {
            go.AddComponent<RectTransform>();
            Button button = go.AddComponent<Button>();
            var name = Text(go, "tower_name");
            var tier = Text(go, "tier");
            var attack = Text(go, "attack");
            var ability = Text(go, "ability");
            var strength = Text(go, "strength");
            var range = Text(go, "range");
            var speed = Text(go, "speed");
            GameObject details = Ui("Details", go);
            details.SetActive(false);
            var alignments = AutoDescription(details, "Alignments", box);
            var card = Make.Add<UnitShopButton>(go,
                "tower_name", name, "tier", tier, "attack_name", attack, "ability_name", ability,
                "strength", strength, "range", range, "speed", speed,
                "attack_description", DescriptionBox(Ui("AttackDescription", details)),
                "ability_description", DescriptionBox(Ui("AbilityDescription", details)),
                "description_panel", alignments,
                "button", button);
            Make.Blanks(card);
            Tooltip(go, details, alignments.gameObject);
            Make.Add<UnitButtonHover>(go, "button", card, "_can_hover", true);
            GameObject icons = Ui("Icons", go);
            var group = Make.Add<CardAlignmentGroup>(icons, "display_prefab", icon, "display_parent", icons.transform);
            Make.Listen(card, "onSetUnit", group, "SetUnit");
            return card;
        }

        /// <summary>An item button (item choice and inventory): hovering shows the item's name and
        /// description.</summary>
        public static ItemShopButton ItemButton(GameObject go, DescriptionBox box)
        {
            go.AddComponent<RectTransform>();
            Button button = go.AddComponent<Button>();
            var description = AutoDescription(go, "Description", box);
            var item = Make.Add<ItemShopButton>(go, "_button", button, "description", description);
            Make.Blanks(item);
            Tooltip(go, description.gameObject);
            return item;
        }

        /// <summary>An alignment of the player's units: the rank count and a ring; hovering shows
        /// its description and the alignment popup.</summary>
        public static AlignmentCircleDisplay AlignmentDisplay(GameObject go, DescriptionBox box)
        {
            go.AddComponent<RectTransform>();
            var bars = new List<Image>();
            GameObject ring = Make.Object("Bars", go);
            for (int i = 0; i < 8; i++) bars.Add(Make.Child<Image>(ring, "bar" + (i + 1)));
            var description = AutoDescription(go, "Description", box);
            var display = Make.Add<AlignmentCircleDisplay>(go,
                "count", Text(go, "count"),
                "bars", bars.ToArray(),
                "description", description);
            Make.Blanks(display);
            var hover = Make.Add<AlignmentHover>(go, "_can_hover", true);
            Make.Listen(display, "onDisplayed", hover, "SetAlignment");
            Tooltip(go, description.gameObject);
            return display;
        }

        /// <summary>A wave of the fight: its number, the boss's name on a boss wave and the elite
        /// icons; hovering describes the wave.</summary>
        public static WavePanel WavePanel(GameObject go, DescriptionBox box, Image icon)
        {
            go.AddComponent<RectTransform>();
            var description = AutoDescription(go, "Description", box);
            var panel = Make.Add<WavePanel>(go,
                "count", Text(go, "count"),
                "text", Text(go, "boss"),
                "icon_transform", Make.Object("Elites", go).transform,
                "image_prefab", icon,
                "auto_description", description);
            Tooltip(go, description.gameObject);
            return panel;
        }

        /// <summary>A saved run in the Stats scene; a click shows its stats.</summary>
        public static DisplayGameHistoryFile HistoryFile(GameObject go, SmallUnitDisplay small)
        {
            go.AddComponent<RectTransform>();
            var file = Make.Add<DisplayGameHistoryFile>(go,
                "button", go.AddComponent<Button>(),
                "title", Text(go, "title"),
                "stages_completed", Text(go, "stages"),
                "units", Make.Object("Units", go).transform,
                "small_unit_display_prefab", small);
            return file;
        }

        /// <summary>A unit's line in the run stats: name, xp, rank, damage and kills bars.</summary>
        public static TowerStatDisplay TowerStatDisplay(GameObject go)
        {
            go.AddComponent<RectTransform>();
            var display = Make.Add<TowerStatDisplay>(go,
                "unit_name", Text(go, "name"),
                "xp", Text(go, "xp"),
                "rank", Text(go, "rank"),
                "damage_slider", StringSlider(go, "damage"),
                "kills_slider", StringSlider(go, "kills"));
            Make.Blanks(display);
            return display;
        }

        /// <summary>A bar whose text is set through its update_text_event (→ TMP text).</summary>
        static StringSlider StringSlider(GameObject parent, string name)
        {
            var slider = Slider<StringSlider>(parent, name);
            var text = Text(slider.gameObject, "text");
            Make.Listen(slider, "update_text_event", text, "set_text");
            return slider;
        }

        /// <summary>A button with a label set by code (the stage buttons of the run stats).</summary>
        public static LabelButton LabelButton(GameObject go)
        {
            go.AddComponent<RectTransform>();
            var text = Text(go, "label");
            return Make.Add<LabelButton>(go, "label", text);
        }

        /// <summary>A label and a value (a line of the run stats).</summary>
        public static LabelValue LabelValue(GameObject parent, string name, string label)
        {
            GameObject go = Ui(name, parent);
            return Make.Add<LabelValue>(go, "label", Text(go, "label", label), "value", Text(go, "value"));
        }

        /// <summary>A button named for the player, with a label of the same name and persistent
        /// listeners as the inspector would set them.</summary>
        public static Button Button(GameObject parent, string name, string label, params (Object target, string method)[] calls)
        {
            Button b = Make.Button(parent, name, calls);
            b.gameObject.AddComponent<RectTransform>();
            Text(b.gameObject, name, label);
            return b;
        }

        /// <summary>A unit's line in the fight's ranking (TrackerStatPanel): name, count and bar.</summary>
        public static TrackerUnitButton RankedUnit(GameObject go)
        {
            go.AddComponent<RectTransform>();
            return Make.Add<TrackerUnitButton>(go,
                "tower_name", Text(go, "tower_name"),
                "background", Make.Child<Image>(go, "background"),
                "count", Text(go, "count"),
                "slider", Slider<Slider>(go, "bar"));
        }

        /// <summary>An alignment's icon on a shop card; its particles play while the player's units
        /// have the alignment.</summary>
        public static CardAlignmentDisplay CardAlignment(GameObject go)
        {
            go.AddComponent<RectTransform>();
            return Make.Add<CardAlignmentDisplay>(go,
                "image", Make.Child<Image>(go, "icon"),
                "particles", Make.Child<ParticleSystem>(go, "particles"));
        }
    }
}

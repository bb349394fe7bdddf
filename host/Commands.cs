// The player's typed commands, one a line, run between frames of the game (design.md, "The start"):
//   wait SECONDS   game time passes
//   key KEY        a KeyCode pressed for one frame (Space, Escape, G, K, W, R, D, S ...)
//   click NAME     the active UI element of that name is clicked, as Unity's EventSystem would
//   rclick NAME    the same with the right button (e.g. a unit's button: sell it)
//   hover NAME     the pointer rests on the UI element (tooltips and hover popups show)
//   point X Y      the mouse over world X, Y (towers and enemies under it show their popup)
//   press X Y      the mouse there and a left click (place a tower or a wall, pick a target)
//   rdrag X1 Y1 X2 Y2  the right button down with the mouse at X1, Y1, released a frame later at
//                  X2, Y2 (a tower's targeting priority: the direction from the tower)
//   show           every active text on screen with its object's name (and named sprites and
//                  playing particles), and the board
//   quit           ends the session
// Lines starting with # are comments, and so is the rest of a line after " #". NAME is an object's
// name or the text of a text directly under it (a button's label, a unit's name); "A/B" is B inside
// A, "NAME#2" the second match. UI elements have no place on the board: while the pointer is on one,
// the mouse is off the board.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static class Commands
    {
        /// <summary>The UI objects under the pointer, root first (Unity's pointer-enter chain).</summary>
        static List<GameObject> hovered = new List<GameObject>();

        /// <summary>Where the mouse is while it is on the UI: away from the board.</summary>
        static readonly Vector2 off_board = new Vector2(-1000f, -1000f);

        public static bool quit { get; private set; }

        /// <summary>Exceptions thrown by game code called from a command (as the EventSystem would
        /// log them); the engine keeps those from its own callbacks (Host.Exceptions).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void Reset()
        {
            hovered = new List<GameObject>();
            quit = false;
            exceptions.Clear();
        }

        /// <summary>Runs one command line, writing what it prints to <paramref name="output"/>.</summary>
        public static void Run(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            var comment = System.Text.RegularExpressions.Regex.Match(line, @"\s#");
            if (comment.Success) line = line.Substring(0, comment.Index).Trim();
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "wait":
                    if (!TryNumbers(rest, 1, out float[] seconds, output, "wait SECONDS")) return;
                    Host.Run(seconds[0]);
                    break;
                case "key":
                    if (!Enum.TryParse(rest, true, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key))
                    {
                        output.WriteLine($"error: no key named '{rest}'");
                        return;
                    }
                    Host.PressKey(key);
                    Host.Step();
                    break;
                case "click":
                case "rclick":
                case "hover":
                    GameObject target = verb == "hover" ? Find(rest, output, Takes<IPointerEnterHandler>) : Find(rest, output, Takes<IPointerClickHandler>);
                    if (target == null) return;
                    Host.SetMouse(off_board);
                    Enter(target, output);
                    if (verb != "hover") Click(target, verb == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right, rest, output);
                    Host.Step();
                    break;
                case "point":
                case "press":
                    if (!TryNumbers(rest, 2, out float[] xy, output, verb + " X Y")) return;
                    Enter(null, output);
                    Host.SetMouse(new Vector2(xy[0], xy[1]));
                    if (verb == "press")
                    {
                        Host.Click(0);
                        Host.Step();
                    }
                    Host.Step();
                    break;
                case "rdrag":
                    if (!TryNumbers(rest, 4, out float[] drag, output, "rdrag X1 Y1 X2 Y2")) return;
                    Enter(null, output);
                    Host.SetMouse(new Vector2(drag[0], drag[1]));
                    Host.Step();    // the pointer comes over the first point
                    Host.Click(1);  // down in the next frame, up in the one after
                    Host.Step();
                    Host.SetMouse(new Vector2(drag[2], drag[3]));
                    Host.Step();    // released over the second point
                    break;
                case "show":
                    Show(output);
                    break;
                case "quit":
                    quit = true;
                    break;
                default:
                    output.WriteLine($"error: unknown command '{verb}' (wait, key, click, rclick, hover, point, press, rdrag, show, quit)");
                    break;
            }
        }

        static bool TryNumbers(string text, int count, out float[] values, TextWriter output, string usage)
        {
            string[] parts = text.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
            values = new float[count];
            bool ok = parts.Length == count;
            for (int i = 0; ok && i < count; i++)
                ok = float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
            if (!ok) output.WriteLine($"error: expected {usage}");
            return ok;
        }

        // ---- The scene tree as the screen shows it ----

        /// <summary>The active root objects of the loaded scenes, in the order they were made.</summary>
        static IEnumerable<GameObject> Roots() =>
            Object.FindObjectsOfType<GameObject>().Where(go => go.transform.parent == null);

        /// <summary>Every active object in hierarchy order (depth first).</summary>
        static IEnumerable<GameObject> Active(GameObject root)
        {
            if (root == null || !root.activeInHierarchy) yield break;
            yield return root;
            Transform t = root.transform;
            for (int i = 0; i < t.childCount; i++)
                foreach (GameObject go in Active(t.GetChild(i).gameObject)) yield return go;
        }

        static IEnumerable<GameObject> AllActive() => Roots().SelectMany(Active);

        static string Name(GameObject go) => go.name.EndsWith("(Clone)") ? go.name.Substring(0, go.name.Length - 7).TrimEnd() : go.name;

        static bool Visible(TMP_Text text) => text != null && text.enabled && text.gameObject.activeInHierarchy;

        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>The object's name, or the text of a visible text directly under it.</summary>
        static bool Matches(GameObject go, string name)
        {
            if (Same(Name(go), name)) return true;
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                TMP_Text text = t.GetChild(i).GetComponent<TMP_Text>();
                if (Visible(text) && Same(text.text, name)) return true;
            }
            return false;
        }

        /// <summary>The active object a player means by NAME ("A/B": B inside A; "NAME#k": the k-th).
        /// An object inside an earlier match does not count again.</summary>
        public static GameObject Find(string path, TextWriter output = null, Func<GameObject, bool> takes = null)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                output?.WriteLine("error: expected a NAME");
                return null;
            }
            GameObject found = Search(AllActive(), path.Split('/').Select(p => p.Trim()).ToArray(), 0, takes);
            if (found == null) output?.WriteLine($"error: nothing named '{path}' on screen");
            return found;
        }

        /// <summary>The match of parts[p..] in scope; an outer part without #k tries each of its
        /// matches in turn.</summary>
        static GameObject Search(IEnumerable<GameObject> scope, string[] parts, int p, Func<GameObject, bool> takes)
        {
            string name = parts[p];
            int index = 0;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int k) && k > 0)
            {
                index = k;
                name = name.Substring(0, hash).Trim();
            }
            bool last = p == parts.Length - 1;
            var matches = new List<GameObject>();
            foreach (GameObject go in scope)
            {
                if (matches.Any(m => IsInside(go.transform, m.transform))) continue;
                if (!Matches(go, name) || (last && takes != null && !takes(go))) continue;
                matches.Add(go);
                if (index > 0 && matches.Count != index) continue;
                GameObject found = last ? go : Search(Active(go).Skip(1), parts, p + 1, takes);
                if (found != null || index > 0) return found;
            }
            return null;
        }

        // ---- Pointer events, as the EventSystem sends them ----

        /// <summary>The components on the object itself that take events (enabled, on an active object).</summary>
        static List<Component> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return new List<Component>();
            return go.transform.GetComponentsInChildren<Component>()
                .Where(c => c.gameObject == go && c is T && (!(c is Behaviour b) || b.enabled)).ToList();
        }

        static void Execute<T>(GameObject go, Action<T> call, TextWriter output) where T : class, IEventSystemHandler
        {
            foreach (Component c in Handlers<T>(go)) Safe(() => call(c as T), output);
        }

        /// <summary>The object or one above it takes the event (as the EventSystem looks upwards).</summary>
        static bool Takes<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return true;
            return false;
        }

        static bool IsInside(Transform t, Transform ancestor)
        {
            for (; t != null; t = t.parent) if (t == ancestor) return true;
            return false;
        }

        /// <summary>Game code run from a command: an exception is logged (as Unity's EventSystem
        /// logs it) and the session carries on.</summary>
        static void Safe(Action action, TextWriter output)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is System.Reflection.TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
                exceptions.Add(e);
                output.WriteLine(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
            }
        }

        /// <summary>The pointer moves onto <paramref name="target"/> (null: off the UI): exit for the
        /// objects it leaves, then enter for those it reaches, each the innermost first (as Unity's
        /// EventSystem goes up from the object under the pointer).</summary>
        static void Enter(GameObject target, TextWriter output)
        {
            var chain = new List<GameObject>();
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent) chain.Insert(0, t.gameObject);
            var data = new PointerEventData();
            for (int i = hovered.Count - 1; i >= 0; i--)
            {
                GameObject go = hovered[i];
                if (go == null || chain.Contains(go)) continue;
                Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data), output);
            }
            foreach (GameObject go in Enumerable.Reverse(chain))
            {
                if (hovered.Contains(go)) continue;
                Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data), output);
            }
            hovered = chain;
        }

        /// <summary>A click on <paramref name="target"/>: the nearest object at or above it with a
        /// click handler gets it (a Button presses if interactable).</summary>
        static void Click(GameObject target, PointerEventData.InputButton button, string name, TextWriter output)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = Handlers<IPointerClickHandler>(t.gameObject);
                if (handlers.Count == 0) continue;
                if (button == PointerEventData.InputButton.Left && handlers.OfType<Selectable>().Any(s => !s.IsInteractable())
                    && !handlers.Any(h => !(h is Selectable)))
                    output.WriteLine($"({name} is disabled)");
                var data = new PointerEventData { button = button };
                foreach (IPointerClickHandler handler in handlers.Cast<IPointerClickHandler>())
                    Safe(() => handler.OnPointerClick(data), output);
                return;
            }
            output.WriteLine($"error: '{name}' cannot be clicked");
        }

        // ---- show ----

        static string OneLine(string text) => string.Join(" | ",
            text.Replace("\r", "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));

        /// <summary>Every visible, non-empty text, "parent/name: text", in hierarchy order, and the
        /// named sprites and playing particles; a button that does not take clicks is marked; then
        /// the board while a fight is loaded.</summary>
        public static void Show(TextWriter output)
        {
            foreach (GameObject go in AllActive())
            {
                TMP_Text text = go.GetComponent<TMP_Text>();
                string shown = Visible(text) && !string.IsNullOrWhiteSpace(text.text) ? OneLine(text.text) : Picture(go);
                if (shown == null) continue;
                Transform parent = go.transform.parent;
                string label = parent != null && parent.parent != null && Name(parent.gameObject) != Name(go)
                    ? Name(parent.gameObject) + "/" + Name(go) : Name(go);
                string off = Disabled(go) ? "  [disabled]" : "";
                output.WriteLine($"{label}: {shown}{off}");
            }
            Board(output);
        }

        /// <summary>What an object without text shows: an image's named sprite, playing particles.</summary>
        static string Picture(GameObject go)
        {
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null && image.sprite.name != "") return $"[sprite {image.sprite.name}]";
            ParticleSystem particles = go.GetComponent<ParticleSystem>();
            return particles != null && particles.isPlaying ? "[particles playing]" : null;
        }

        /// <summary>A button's label (its first text) when the button takes no clicks.</summary>
        static bool Disabled(GameObject label)
        {
            Transform parent = label.transform.parent;
            if (parent == null) return false;
            Selectable button = parent.GetComponent<Selectable>();
            if (button == null || button.IsInteractable()) return false;
            for (int i = 0; i < parent.childCount; i++)
            {
                GameObject child = parent.GetChild(i).gameObject;
                if (child.activeInHierarchy && child.GetComponent<TMP_Text>() != null) return child == label;
            }
            return false;
        }

        /// <summary>The board while a fight is loaded: one character a tile, the top row first.
        /// E entrance, G goal, - path, # blocked, . open, W wall, T tower, * enemy.</summary>
        static void Board(TextWriter output)
        {
            if (!Singleton<FightManager>.has_instance) return;
            FightManager fight = Singleton<FightManager>.instance;
            IMapInfo map;
            try { map = fight.map; } catch (Exception) { return; }
            if (map == null) return;
            var cells = new char[map.width, map.height];
            for (int x = 0; x < map.width; x++)
                for (int y = 0; y < map.height; y++)
                {
                    switch (map.GetTile(x, y).type)
                    {
                        case Map.Tile.Type.Entrance: cells[x, y] = 'E'; break;
                        case Map.Tile.Type.Goal: cells[x, y] = 'G'; break;
                        case Map.Tile.Type.Path: cells[x, y] = '-'; break;
                        case Map.Tile.Type.Blocked: cells[x, y] = '#'; break;
                        default: cells[x, y] = '.'; break;
                    }
                }
            void Put(Vector2 p, char c)
            {
                int x = Mathf.FloorToInt(p.x), y = Mathf.FloorToInt(p.y);
                if (map.IsOnMap(x, y)) cells[x, y] = c;
            }
            foreach (Vector2 wall in fight.wall_positions) Put(wall, 'W');
            var towers = new List<string>();
            foreach (Tower tower in fight.towers)
            {
                if (tower == null) continue;
                Put(tower.transform.position, 'T');
                Vector3 p = tower.transform.position;
                towers.Add($"{tower.unit?.name} at {Mathf.FloorToInt(p.x)},{Mathf.FloorToInt(p.y)}");
            }
            int enemies = 0;
            foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
            {
                Put(enemy.transform.position, '*');
                enemies++;
            }
            output.WriteLine("board: E entrance, G goal, - path, # blocked, . open, W wall, T tower, * enemy; tile x,y spans x..x+1, y..y+1");
            for (int y = map.height - 1; y >= 0; y--)
            {
                var row = new StringBuilder();
                for (int x = 0; x < map.width; x++) row.Append(cells[x, y]);
                output.WriteLine($"{y,3} {row}");
            }
            var ruler = new StringBuilder();
            for (int x = 0; x < map.width; x++) ruler.Append(x % 10);
            output.WriteLine($"    {ruler}");
            if (towers.Count > 0) output.WriteLine("towers: " + string.Join("; ", towers));
            if (enemies > 0) output.WriteLine($"enemies on the board: {enemies}");
        }
    }
}

// Unity's part: the player loop and the player's hands. Loads scene 0, feeds frames at 60 per second of game time
// and turns typed lines (tap, hold, release, click, key, wait, screen, state, quit) into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Host driver: Main builds the scene and then turns each input line into frames and fake
    /// input. The static pointer field carries the last held or tapped point from one command to
    /// the next.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Every stepped frame advances game time by exactly this amount. The wait command turns
        /// seconds into frames at the same rate, so one second of game time is always 60 steps,
        /// however long it takes to run.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        private const string Usage = "commands: tap x y | hold x y | release | click <name> | key <KeyCode> | wait <seconds> | screen | state | quit";
        /// <summary>
        /// Point of the last tap or hold. A release sends the mouse-up here, and before any tap or
        /// hold it is the default origin.
        /// </summary>
        private static Vector3 pointer;

        public static int Main(string[] args)
        {
            // Only argument pairs are read: i + 1 < Length means a trailing "--level" with no
            // value is ignored. If the flag appears more than once, the last value wins.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--level") SceneBuilder.DebugLevel = args[i + 1];
            }
            Console.WriteLine("PlayerPrefs folder: " + PlayerPrefs.Folder);
            // The scene must be loaded before any frame is stepped. The five frames let it settle
            // before the first command is read.
            SceneBuilder.Load();
            Frames(5);
            string line;
            // A null line means end of input and ends the loop just as quit does. Either way
            // PlayerPrefs are saved before Main returns.
            while ((line = Console.ReadLine()) != null)
            {
                if (!Run(line.Trim())) break;
            }
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>
        /// Steps the player loop count times with the fixed frame time. A count of zero or less
        /// steps nothing, so "wait 0" returns at once.
        /// </summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) PlayerLoop.Step(FrameTime);
        }

        // Runs one command; false means quit.
        public static bool Run(string line)
        {
            // Passing a null separator splits on any whitespace, and empty entries are dropped, so
            // "tap   10  20" gives exactly three words.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped quietly. They return true without
            // printing the usage text.
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            try
            {
                switch (words[0])
                {
                    case "tap":
                        Tap(Point(words));
                        return true;
                    // Hold presses the mouse and leaves it down across later commands until
                    // release. The point is stored so that release lets go at the same place.
                    case "hold":
                        pointer = Point(words);
                        Input.SetMouse(pointer, true);
                        Frames(1);
                        return true;
                    case "release":
                        Input.SetMouse(pointer, false);
                        Frames(1);
                        return true;
                    // The rest of the line is joined back with single spaces, so names containing
                    // spaces still match.
                    case "click":
                        Click(string.Join(" ", words.Skip(1)));
                        return true;
                    case "key":
                        // Key names are parsed without regard to case, so "key space" and "key
                        // Space" both press the Space key. An unknown name throws
                        // ArgumentException, which is caught below.
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                        Frames(1);
                        return true;
                    case "wait":
                        // Seconds are rounded to whole frames. For example, "wait 1.25" steps 75
                        // frames, and "wait 0.01" gives RoundToInt(0.6) = 1 frame.
                        Frames(Mathf.RoundToInt(float.Parse(words[1], CultureInfo.InvariantCulture) * 60f));
                        return true;
                    case "screen":
                        Console.Write(Screen());
                        return true;
                    case "state":
                        Console.Write(State());
                        return true;
                    case "quit":
                    case "exit":
                        return false;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line);
            }
            // Reached both after an unknown command word and after a bad command. The loop goes on
            // either way.
            Console.WriteLine(Usage);
            return true;
        }

        /// <summary>
        /// Numbers are parsed with the invariant culture, so "12.5" means the same on every machine
        /// locale. The z component is always 0.
        /// </summary>
        private static Vector3 Point(string[] words)
        {
            return new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f);
        }

        // A touch pressed and released at a screen point. The UI under it (or the start page, which takes taps
        // anywhere) gets the pointer click, as the EventSystem would deliver it.
        public static void Tap(Vector3 p)
        {
            pointer = p;
            // The raycast happens before the press, so the target is whatever was under the point
            // when the tap began.
            GameObject target = PointerEvents.Raycast(new Vector2(p.x, p.y));
            object tapToStart = GameManager() != null ? Member(GameManager(), "TapToStart") : null;
            // The start page is only a fallback: it is used when the raycast hit nothing and the
            // page is active in the hierarchy. UI under the point always wins.
            if (target == null && tapToStart is Component page && page != null && page.gameObject.activeInHierarchy) target = page.gameObject;
            // The press lasts one frame and the release comes before the click, in the order a
            // real touch produces them.
            Input.SetMouse(p, true);
            Frames(1);
            Input.SetMouse(p, false);
            // The target is checked again after the press frame, because that frame can deactivate
            // it. A target that vanished gets no click.
            if (target != null && target.activeInHierarchy) PointerEvents.Click(target, new Vector2(p.x, p.y));
            // One more frame lets the game react to the click before the next command.
            Frames(1);
        }

        // Presses the active button (or other clickable UI) with that name; "Parent/Child" narrows it down.
        public static bool Click(string name)
        {
            // The last segment is the object's own name, and any earlier segments must be
            // ancestors in that order. A name without "/" matches by name alone.
            string[] path = name.Split('/');
            // The first matching clickable component wins, so with duplicate names the search
            // order decides which object is pressed.
            GameObject found = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
                .Where(c => c is IPointerClickHandler && c.name == path[path.Length - 1] && Under(c.transform, path))
                .Select(c => c.gameObject).FirstOrDefault();
            if (found == null)
            {
                Console.WriteLine("no active button named " + name);
                return false;
            }
            // The click goes straight to the found object at its transform position, with no
            // raycast. UI lying over the button does not intercept it.
            Vector3 at = found.transform.position;
            PointerEvents.Click(found, new Vector2(at.x, at.y));
            Frames(1);
            return true;
        }

        /// <summary>
        /// Walks up from the parent, using each ancestor that matches the next expected segment and
        /// skipping any others. For "Menu/Play" on Play under Panel under Menu: i starts at 0,
        /// Panel is skipped, Menu matches, i becomes -1 and the result is true. A single-segment
        /// path starts at -1 and is always true.
        /// </summary>
        private static bool Under(Transform t, string[] path)
        {
            int i = path.Length - 2;
            for (Transform p = t.parent; p != null && i >= 0; p = p.parent)
            {
                if (p.name == path[i]) i--;
            }
            return i < 0;
        }

        // What the player would see: the active pages on the canvas with their shown texts and buttons.
        public static string Screen()
        {
            var text = new System.Text.StringBuilder();
            GameObject canvas = SceneBuilder.Canvas;
            // Before a scene is built there is no canvas to describe.
            if (canvas == null) return "(no scene)\n";
            // Only direct children of the canvas count as pages. Deeper objects are reported under
            // the page that contains them.
            foreach (Transform page in canvas.transform.Cast<Transform>())
            {
                if (!Shown(page)) continue;
                var items = new List<string>();
                // The search includes the page's own components. Each component is listed under
                // the first kind it matches, so Text comes before Selectable.
                foreach (Component c in page.GetComponentsInChildren<Component>())
                {
                    if (!Shown(c.transform)) continue;
                    if (c is Text t && t.text.Length > 0) items.Add(t.name + ": \"" + t.text + "\"");
                    else if (c is TMPro.TMP_Text tmp && tmp.text.Length > 0) items.Add(tmp.name + ": \"" + tmp.text + "\"");
                    else if (c is Selectable s) items.Add("[" + s.name + "]" + (s.IsInteractable() ? "" : " (disabled)"));
                    else if (c is IPointerClickHandler && c.GetType().Assembly != typeof(PointerClickTrigger).Assembly) items.Add("[" + c.name + "]");
                }
                // Pages with nothing visible are left out entirely, including pages whose content
                // sits under a CanvasGroup faded to zero.
                if (items.Count == 0) continue;
                text.Append(page.name).Append(": ").Append(string.Join("  ", items)).Append('\n');
            }
            // Text shown in the world (the tutorial's), while not faded out.
            foreach (TMPro.TextMeshPro world in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>())
            {
                if (world.color.a > 0.01f && world.text.Length > 0) text.Append("World: ").Append(world.name).Append(": \"").Append(world.text).Append("\"\n");
            }
            return text.ToString();
        }

        // Active, and no CanvasGroup above it is faded out.
        private static bool Shown(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return false;
            // The check starts at t itself, so a CanvasGroup on the object counts, as does any
            // group above it. An alpha of 0.01 or less counts as hidden.
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0.01f) return false;
            }
            return true;
        }

        // Game state, level, XP, rank, keys, equipped bow and hand, and the live guards in front of the camera with their screen points.
        public static string State()
        {
            object gm = GameManager();
            if (gm == null) return "no GameManager\n";
            Type prefs = SceneBuilder.T("Core.PrefsContainer");
            object rank = Member(gm, "RankController");
            var text = new System.Text.StringBuilder();
            // The level and rank indices are zero-based in the game and shown one-based here.
            // Saved level 0 prints as "level 1".
            text.Append("state ").Append(Member(gm, "GameState"))
                .Append("  level ").Append((int)Static(prefs, "Level") + 1)
                .Append("  xp ").Append(Static(prefs, "XP"))
                .Append("  rank ").Append((int)rank.GetType().GetMethod("GetCurrentRankDataIndex").Invoke(rank, null) + 1)
                .Append("  keys ").Append(Static(prefs, "LootKey"))
                .Append("  bow ").Append(Static(prefs, "SelectedBowIndex"))
                .Append("  hand ").Append(Static(prefs, "SelectedHandIndex"));
            object player = Member(gm, "MainCharacter");
            text.Append("  levelXp ").Append(Member(player, "XpForLevel")).Append('\n');
            Camera camera = Camera.main;
            // Only game-assembly behaviours whose type is, or derives from, StealthShooter.Enemy
            // are listed, so every guard subtype is included.
            foreach (MonoBehaviour enemy in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.GetType().Assembly == SceneBuilder.T("Core.PrefsContainer").Assembly && IsEnemy(c.GetType())))
            {
                if (!(bool)Member(enemy, "IsLive")) continue;
                // The body moves with the Agent child while the root stays where the guard was placed.
                Vector3 body = ((Component)Member(enemy, "_agent")).transform.position;
                // The screen point is taken one unit above the body, so a tap there lands on the
                // guard rather than at its feet.
                Vector3 screen = camera != null ? camera.WorldToScreenPoint(body + Vector3.up) : Vector3.zero;
                if (camera != null && screen.z <= 0f) continue; // behind the camera: no screen point
                text.Append("  guard ").Append(enemy.name).Append(" at screen ").Append(Mathf.RoundToInt(screen.x)).Append(' ').Append(Mathf.RoundToInt(screen.y)).Append('\n');
            }
            return text.ToString();
        }

        /// <summary>
        /// Compares full names while walking up the base types, because the enemy type is only
        /// known by name here.
        /// </summary>
        private static bool IsEnemy(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                if (t.FullName == "StealthShooter.Enemy") return true;
            }
            return false;
        }

        public static object GameManager()
        {
            object gm = SceneBuilder.T("StealthShooter.GameManager").GetProperty("Instance").GetValue(null);
            // A destroyed Unity object compares equal to null but is not a null reference. This
            // maps it to a real null, so callers can test with != null.
            return gm is UnityEngine.Object o && o == null ? null : gm;
        }

        // A property or field of an object, by name.
        public static object Member(object target, string name)
        {
            // Searches each type from the most derived up to object, looking at members declared
            // on that type only. This reaches private members of base classes. At each level a
            // property is tried before a field, and MissingMemberException is thrown if no level
            // has the name.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (p != null) return p.GetValue(target);
                FieldInfo f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().FullName, name);
        }

        private static object Static(Type type, string name)
        {
            // Only public static properties are read. A missing name makes GetProperty return null
            // and the call throw.
            return type.GetProperty(name, BindingFlags.Static | BindingFlags.Public).GetValue(null);
        }
    }
}

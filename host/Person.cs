// A person at the screen: prints what the views show and acts on them as a touch would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using GameFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Host
{
    /// <summary>
    /// Holds two cursors (errorsShown, audiosShown) so that errors and sounds are each printed
    /// once, by the first TakeErrors or Show call after they appear; frame timing comes from one
    /// Stopwatch that starts when the Person is constructed.
    /// </summary>
    public class Person
    {
        /// <summary>
        /// lastFrame starts at 0, so the first Frame measures its step from construction; Frame
        /// caps that step like any other.
        /// </summary>
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private double lastFrame;
        /// <summary>
        /// Count of error lines already returned by TakeErrors; entries below it in the filtered
        /// list are not printed again.
        /// </summary>
        private int errorsShown;
        /// <summary>
        /// Index into AudioManager's Played list; Show prints only the sounds from here on.
        /// </summary>
        private int audiosShown;

        public void Start()
        {
            new GameObject("GameMain").AddComponent<GameMain>();
        }

        /// <summary>Runs one frame with the real time passed since the last one.</summary>
        public void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            // The step is capped at 0.1 s, so a long stall, such as a slow command, advances the
            // engine by at most 0.1 s; a 0.5 s gap gives a step of 0.1.
            EngineLoop.Step((float)Math.Min(now - lastFrame, 0.1));
            lastFrame = now;
        }

        /// <summary>Runs frames at about 60 a second for the given time.</summary>
        public void Wait(double seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (clock.Elapsed.TotalSeconds < end)
            {
                // 1000 / 60 is integer division, 16 ms; the loop can run one frame past the end,
                // and a zero or negative time runs no frame.
                Thread.Sleep(1000 / 60);
                Frame();
            }
        }

        public string TakeErrors()
        {
            var sb = new StringBuilder();
            List<string> errors;
            // The log is read under its lock and copied, so the printing loop runs outside the
            // lock.
            lock (Debug.Logged)
            {
                // Only entries that begin with "Error" count; errorsShown indexes this filtered
                // list, not the whole log.
                errors = Debug.Logged.Where(l => l.StartsWith("Error")).ToList();
            }
            for (; errorsShown < errors.Count; errorsShown++)
            {
                sb.AppendLine("! " + errors[errorsShown]);
            }
            return sb.ToString();
        }

        public string Run(string command)
        {
            // Splits into at most two parts: the command word and everything after it, e.g. "click
            // Login/Ok" gives "click" and "Login/Ok"; a blank line gives no words and returns
            // empty.
            string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            string rest = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "show":
                    return Show();
                case "click":
                    Click(rest);
                    return "";
                case "type":
                    // Splits at the first space only, so the text may hold spaces: "type
                    // Login/Name Ann Lee" types "Ann Lee" into Login/Name; with no space the text
                    // is empty.
                    int space = rest.IndexOf(' ');
                    Type(space < 0 ? rest : rest.Substring(0, space), space < 0 ? "" : rest.Substring(space + 1));
                    return "";
                case "down":
                    Pointer(rest, (h, e) => h.OnPointerDown(e));
                    return "";
                case "up":
                    Pointer(rest, (h, e) => h.OnPointerUp(e));
                    return "";
                case "drag":
                    string[] p = rest.Split(' ');
                    // Coordinates are parsed with the invariant culture, so "1.5" reads the same
                    // whatever the machine's locale.
                    var at = new Vector2(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
                    Pointer(p[0], (h, e) => h.OnDrag(e), at);
                    return "";
                case "wait":
                    Wait(double.Parse(rest, CultureInfo.InvariantCulture));
                    return "";
                case "iap":
                    // The purchase sample, which has no view: a new one buys item 6 (or 12) and prints what it logged
                    int logged;
                    // Log size before the purchase, so the return below holds only the lines the
                    // purchase logged.
                    lock (UnityEngine.Debug.Logged) logged = UnityEngine.Debug.Logged.Count;
                    var iap = new GameObject("IAPManagerSample").AddComponent<IAPManagerSample>();
                    if (rest == "12") iap.OnBuyItem12Click(); else iap.OnBuyItem6Click();
                    lock (UnityEngine.Debug.Logged) return string.Join("\n", UnityEngine.Debug.Logged.Skip(logged)) + "\n";
                default:
                    // Any unknown command word returns this help text.
                    return "commands: show | click PATH | type PATH TEXT | down PATH | up PATH | drag PATH X Y | wait SECONDS | iap [12] | quit\n";
            }
        }

        /// <summary>Every active view: each object with something to see, with its path.</summary>
        public string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in EngineLoop.RootObjects.Where(r => r.activeSelf))
            {
                // Views sit under UIManager/UIRoot; their paths start at the view's name
                Transform views = root.transform.Find(GameConst.UIROOT_NAME);
                // Under a UI root, each child is a view and starts its own path; a root without
                // one is printed from its own name.
                foreach (Transform view in views != null ? views.Cast<Transform>() : new[] { root.transform })
                {
                    if (view.gameObject.activeSelf)
                    {
                        Print(view, view.name, sb);
                    }
                }
            }
            var played = Singleton<AudioManager>.Instance.Played;
            for (; audiosShown < played.Count; audiosShown++)
            {
                sb.AppendLine("~ sound " + played[audiosShown]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Lists what the object shows, in the fixed order text, input, button, slider, image, then
        /// recurses into active children; an object that shows nothing prints no line, but its
        /// children are still visited.
        /// </summary>
        private static void Print(Transform t, string path, StringBuilder sb)
        {
            var seen = new List<string>();
            var text = t.GetComponent<Text>();
            if (text != null) seen.Add("\"" + text.text + "\"");
            var input = t.GetComponent<InputField>();
            if (input != null) seen.Add("input \"" + input.text + "\"");
            var button = t.GetComponent<Button>();
            if (button != null) seen.Add(button.interactable ? "button" : "button (disabled)");
            var slider = t.GetComponent<Slider>();
            // "0.##" keeps at most two decimals: 0.5 prints "0.5", 1 prints "1", 0.333 prints
            // "0.33".
            if (slider != null) seen.Add("slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            var image = t.GetComponent<Image>();
            if (image != null && image.sprite != null) seen.Add("image " + image.sprite.name);
            if (seen.Count > 0)
            {
                sb.AppendLine(path + "  " + string.Join("  ", seen));
            }
            // Siblings are counted by name, inactive ones included, so a suffix matches Child's
            // count: with three children named Item, the second inactive, the third prints as
            // Item#3.
            var names = new Dictionary<string, int>();
            foreach (Transform child in t)
            {
                names[child.name] = names.TryGetValue(child.name, out int n) ? n + 1 : 1;
                if (child.gameObject.activeSelf)
                {
                    Print(child, path + "/" + child.name + (names[child.name] > 1 ? "#" + names[child.name] : ""), sb);
                }
            }
        }

        /// <summary>The active object at PATH: a view's name, then the path inside it; NAME#N is the Nth of that name.</summary>
        public GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            // The first part may name an object at any depth, not only a view; candidates are
            // tried in Views' order, and the first whose full path reaches an object active in the
            // hierarchy wins.
            foreach (Transform start in Views(parts[0]))
            {
                Transform t = start;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    t = Child(t, parts[i]);
                }
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            // Program prints this message as "! nothing active at PATH".
            throw new ArgumentException("nothing active at " + path);
        }

        private static IEnumerable<Transform> Views(string name)
        {
            // Roots are pushed reversed, and children likewise, so objects pop in depth-first
            // order, the same order Show prints; inactive objects and everything under them are
            // never visited.
            var stack = new Stack<Transform>(EngineLoop.RootObjects.Where(r => r.activeSelf).Select(r => r.transform).Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.name == name)
                {
                    yield return t;
                }
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    if (t.GetChild(i).gameObject.activeSelf) stack.Push(t.GetChild(i));
                }
            }
        }

        private static Transform Child(Transform t, string part)
        {
            // The last '#' marks the index, so "Item#2" means the second child named Item; text
            // after it that is not a number makes int.Parse throw.
            int hash = part.LastIndexOf('#');
            string name = hash < 0 ? part : part.Substring(0, hash);
            int nth = hash < 0 ? 1 : int.Parse(part.Substring(hash + 1));
            foreach (Transform child in t)
            {
                // nth counts down only on matching names, inactive children included; with fewer
                // matches than asked, the result is null.
                if (child.name == name && --nth == 0)
                {
                    return child;
                }
            }
            return null;
        }

        public void Click(string path)
        {
            GameObject go = Find(path);
            var button = go.GetComponent<Button>();
            // An object with an EventTrigger and no Button is tapped through its trigger; Pointer
            // looks the path up again.
            if (button == null && go.GetComponent<EventTrigger>() != null)
            {
                // A touch area (e.g. the battle's skill button) takes the tap as a click
                Pointer(path, (h, e) => h.OnPointerClick(e));
                return;
            }
            // A missing, disabled or non-interactable button throws instead of being clicked
            // silently.
            if (button == null || !button.interactable || !button.enabled)
            {
                throw new ArgumentException(path + " is not a button that can be clicked");
            }
            // The handler is called directly, with no raycast, so anything drawn over the button
            // does not block the click.
            button.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        public void Type(string path, string text)
        {
            Find(path).GetComponent<InputField>().text = text;
        }

        private void Pointer(string path, Action<EventTrigger, PointerEventData> act, Vector2? at = null)
        {
            GameObject go = Find(path);
            // down, up and tap touch at (0, 0); only drag passes a position.
            var data = new PointerEventData(EventSystem.current) { position = at ?? Vector2.zero };
            // The object is made the current selection before the handler runs, so handlers that
            // read the selection see it.
            EventSystem.current.currentSelectedGameObject = go;
            act(go.GetComponent<EventTrigger>(), data);
        }
    }
}

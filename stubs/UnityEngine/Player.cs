// Stand-in for the host that runs the game (the Unity player and a person at the screen): it starts
// the first registered scene and reads one command a line, running frames between them. Tests
// call the same methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Where log lines go (Debug.Log, sounds, ads, shares, purchases, URLs, scenes).</summary>
        public static TextWriter Out { get; set; } = Console.Out;

        public static bool HasQuit => Engine.hasQuit;
        public static string Scene => Engine.sceneName;

        public static void Log(string line) => Out.WriteLine(line);

        public static void RegisterScene(string name, Action build) => Engine.RegisterScene(name, build);

        public static void RegisterPrefab(string path, Func<GameObject> build) => Engine.RegisterPrefab(path, build);

        /// <summary>Builds a prefab kept outside the scene (for pools).</summary>
        public static GameObject BuildPrefab(Func<GameObject> build) => Engine.BuildPrefab(build);

        /// <summary>Clears everything and opens the first scene.</summary>
        public static void Start(string scene)
        {
            Engine.Restart();
            PlayerPrefs.Forget();
            Input.EndFrame();
            Input.mouseHeld = Input.backButtonLeavesApp = false;
            Input.touches = new Touch[0];
            Engine.StartScene(scene);
        }

        public static void Run(string scene, TextReader input)
        {
            Start(scene);
            string line;
            while (!HasQuit && (line = input.ReadLine()) != null) Do(line);
        }

        /// <summary>Runs one player command; see README for the list.</summary>
        public static void Do(string command)
        {
            var parts = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || HasQuit) return;
            string Arg(int i) => parts.Length > i ? parts[i] : null;
            float Num(int i) => float.Parse(parts[i], CultureInfo.InvariantCulture);
            switch (parts[0])
            {
                case "click":
                    Click(Arg(1));
                    break;
                case "drag" when parts.Length == 4:
                    Drag(Arg(1), null, new Vector2(Num(2), Num(3)));
                    break;
                case "drag":
                    Drag(Arg(1), Arg(2), Vector2.zero);
                    break;
                case "pinch":
                    Pinch(Arg(1), Num(2));
                    break;
                case "scroll":
                    Engine.Frame(() => Input.scroll = Num(1));
                    break;
                case "type":
                    With<InputField>(Arg(1), f => f.text = string.Join(" ", parts.Skip(2)));
                    break;
                case "slide":
                    With<Slider>(Arg(1), s => s.value = Num(2));
                    break;
                case "key":
                    var key = Enum.Parse<KeyCode>(Arg(1));
                    Engine.Frame(() =>
                    {
                        Input.keys.Add(key);
                        // On Android the back key leaves the app when the game asks for it.
                        if (key == KeyCode.Escape && Input.backButtonLeavesApp && Application.platform == RuntimePlatform.Android) Application.Quit();
                    });
                    break;
                case "wait":
                    // Time passes as 60 frames per second, rounded: "wait 0.5" runs 30 frames and
                    // "wait 0.001" runs none.
                    for (int i = (int)Math.Round(Num(1) * 60); i > 0 && !HasQuit; i--) Engine.Frame(null);
                    break;
                case "pause":
                    Engine.Broadcast("OnApplicationPause", true);
                    break;
                case "resume":
                    Engine.Broadcast("OnApplicationPause", false);
                    break;
                case "quit":
                    Application.Quit();
                    Engine.Frame(null);
                    break;
                case "show":
                    Out.Write(Show(Arg(1)));
                    break;
                case "add":
                    var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                        .FirstOrDefault(t => (t.Name == Arg(1) || t.FullName == Arg(1)) && typeof(Component).IsAssignableFrom(t));
                    if (type == null) Log("[player] no component " + Arg(1));
                    else Engine.Guard(() => new GameObject(type.Name).AddComponent(type));
                    break;
                default:
                    Log("[player] unknown command: " + command);
                    break;
            }
        }

        /// <summary>The object at PATH (root/child/..., "name[n]" picks the nth of that name), or null.</summary>
        public static GameObject Find(string path)
        {
            IEnumerable<Transform> level = Engine.objects.Where(o => o.transform.parent == null).Select(o => o.transform);
            Transform found = null;
            foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                var name = part;
                int index = 0, open = part.LastIndexOf('[');
                if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
                    name = part.Substring(0, open);
                found = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
                if (found == null) return null;
                level = found.children;
            }
            return found?.gameObject;
        }

        private static GameObject Target(string path)
        {
            if (path == null) return null;
            var go = Find(path);
            if (go != null && go.activeInHierarchy) return go;
            Log("[player] no active object at " + path);
            return null;
        }

        private static void With<T>(string path, Action<T> action)
        {
            var go = Target(path);
            var c = go != null ? go.GetComponent<T>() : default(T);
            if (c == null) Log($"[player] no {typeof(T).Name} at {path}");
            else Engine.Guard(() => action(c));
        }

        private static PointerEventData Event(GameObject target) =>
            new PointerEventData { position = target ? (Vector2)target.transform.position : Vector2.zero, pointerCurrentRaycast = new RaycastResult { gameObject = target } };

        /// <summary>Sends an event to the first object up from target that handles it.</summary>
        private static GameObject Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call)
        {
            for (var t = target ? target.transform : null; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) Engine.Guard(() => call(h, data));
                return t.gameObject;
            }
            return null;
        }

        public static void Click(string path)
        {
            var target = path == null ? null : Target(path);
            if (path != null && target == null) return;
            GameObject pressed = null;
            Engine.Frame(() =>
            {
                Input.mouseDown = Input.mouseHeld = true;
                // The target comes from its path, not from a raycast at the pointer, so an object
                // drawn over it never takes the press as it would in Unity's event system.
                if (target) Input.mouse = target.transform.position;
                pressed = Send<IPointerDownHandler>(target, Event(target), (h, e) => h.OnPointerDown(e));
            });
            Engine.Frame(() =>
            {
                Input.mouseHeld = false;
                Send<IPointerUpHandler>(pressed, Event(target), (h, e) => h.OnPointerUp(e));
                // The click reaches the target whether or not the press went to the same object,
                // whereas Unity's input module sends it only when press and release share an
                // object.
                if (target && target.activeInHierarchy) Send<IPointerClickHandler>(target, Event(target), (h, e) => h.OnPointerClick(e));
            });
        }

        private static void Drag(string fromPath, string toPath, Vector2 delta)
        {
            var from = Target(fromPath);
            var to = toPath == null ? null : Target(toPath);
            if (from == null || (toPath != null && to == null)) return;
            bool touch = Application.platform == RuntimePlatform.Android;
            Vector2 start = to ? (Vector2)from.transform.position : new Vector2(Screen.width / 2, Screen.height / 2);
            GameObject pressed = null, dragged = null;
            const int steps = 10;
            // Begin-drag is sent in the press frame, whereas Unity waits until the pointer has
            // moved past the event system's drag threshold.
            Engine.Frame(() =>
            {
                Input.mouseDown = Input.mouseHeld = true;
                Input.mouse = start;
                pressed = Send<IPointerDownHandler>(from, Event(from), (h, e) => h.OnPointerDown(e));
                dragged = Send<IBeginDragHandler>(from, Event(from), (h, e) => h.OnBeginDrag(e));
            });
            for (int i = 1; i <= steps; i++)
            {
                var step = delta * (1f / steps);
                var at = to ? (Vector2)to.transform.position : start + delta * ((float)i / steps);
                Engine.Frame(() =>
                {
                    Input.mouse = at;
                    if (touch) Input.touches = new[] { new Touch { position = at, deltaPosition = step, phase = TouchPhase.Moved } };
                    var data = Event(from);
                    data.position = at;
                    Send<IDragHandler>(dragged, data, (h, e) => h.OnDrag(e));
                });
            }
            Engine.Frame(() =>
            {
                Input.mouseHeld = false;
                Input.touches = new Touch[0];
                var data = Event(to ?? from);
                // Drop goes to the named object, not to whatever a raycast finds under the
                // pointer, so a drag by an offset drops on nothing.
                if (to) Send<IDropHandler>(to, data, (h, e) => h.OnDrop(e));
                Send<IEndDragHandler>(dragged, data, (h, e) => h.OnEndDrag(e));
                Send<IPointerUpHandler>(pressed, data, (h, e) => h.OnPointerUp(e));
            });
        }

        /// <summary>Two fingers pressed on PATH move apart by distance pixels (closer when negative).</summary>
        private static void Pinch(string path, float distance)
        {
            var target = Target(path);
            if (target == null) return;
            GameObject pressed = null;
            const int steps = 10;
            Engine.Frame(() => pressed = Send<IPointerDownHandler>(target, Event(target), (h, e) => h.OnPointerDown(e)));
            for (int i = 0; i <= steps; i++)
            {
                var gap = 200 + distance * i / steps;
                Engine.Frame(() => Input.touches = new[]
                {
                    new Touch { position = new Vector2(960 - gap / 2, 540), phase = TouchPhase.Moved },
                    new Touch { position = new Vector2(960 + gap / 2, 540), phase = TouchPhase.Moved },
                });
            }
            Engine.Frame(() =>
            {
                Input.touches = new Touch[0];
                Send<IPointerUpHandler>(pressed, Event(target), (h, e) => h.OnPointerUp(e));
            });
        }

        /// <summary>The active hierarchy under PATH (or the whole scene), one line per object.</summary>
        public static string Show(string path = null)
        {
            var text = new StringBuilder();
            var roots = path == null
                ? Engine.objects.Where(o => o.transform.parent == null).ToList()
                : new List<GameObject> { Find(path) }.Where(o => o != null).ToList();
            foreach (var root in roots) Describe(root, 0, text);
            return text.ToString();
        }

        private static string Round(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        private static void Describe(GameObject go, int depth, StringBuilder text)
        {
            if (!go.activeInHierarchy) return;
            var siblings = go.transform.parent?.children.Where(c => c.name == go.name).ToList();
            var index = siblings != null && siblings.Count > 1 ? $"[{siblings.IndexOf(go.transform)}]" : string.Empty;
            text.Append(' ', depth * 2).Append(go.name).Append(index);
            foreach (var c in go.components)
            {
                switch (c)
                {
                    case Text t when t.text.Length > 0:
                        text.Append($" \"{t.text.Replace("\n", "\\n")}\"");
                        break;
                    case InputField f:
                        text.Append($" [input \"{f.text}\"]");
                        break;
                    case Button b:
                        text.Append(b.interactable ? " [button]" : " [button off]");
                        break;
                    case Toggle t:
                        text.Append(t.isOn ? " [toggle on]" : " [toggle off]");
                        break;
                    case Slider s:
                        text.Append($" [slider {Round(s.value)}]");
                        break;
                    case ScrollRect r:
                        text.Append($" [scroll {Round(r.verticalNormalizedPosition)}]");
                        break;
                    case Cinemachine.CinemachineVirtualCamera v:
                        text.Append($" [camera {Round(v.transform.position.x)},{Round(v.transform.position.y)} size {Round(v.m_Lens.OrthographicSize)}]");
                        break;
                    case Image i when i.sprite:
                        text.Append($" [image {i.sprite.assetPath ?? i.sprite.name}]");
                        break;
                    case SpriteRenderer r when r.sprite:
                        text.Append($" [sprite {r.sprite.assetPath ?? r.sprite.name}]");
                        break;
                }
            }
            var scale = go.transform.localScale;
            if (scale.x != 1 || scale.y != 1) text.Append($" [scale {Round(scale.x)}{(scale.y != scale.x ? "," + Round(scale.y) : "")}]");
            text.Append('\n');
            foreach (var child in go.transform.children.ToList()) Describe(child.go, depth + 1, text);
        }
    }
}

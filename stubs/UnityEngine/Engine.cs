// Stand-in for the Unity engine (which can't run here): input, time, GUI and the rest of its static
// services, and Host, which does the engine's part: it builds levels, runs frames and prints a text
// screen in place of a renderer. examples/Play and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
    /// <summary>
    /// Only four key codes exist in this stub, while Unity's KeyCode has a value for every key and
    /// button.
    /// </summary>
    public enum KeyCode { None, Space, Escape, Home }

    public static class Input {
        static HashSet<object> _held = new HashSet<object>(), _down = new HashSet<object>(), _up = new HashSet<object>();
        static HashSet<object> _nextDown = new HashSet<object>(), _nextUp = new HashSet<object>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) => _held.Contains(button);
        public static bool GetMouseButtonDown(int button) => _down.Contains(button);
        public static bool GetMouseButtonUp(int button) => _up.Contains(button);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        /// <summary>Down and Up are true in the one frame after the change.</summary>
        internal static void Set(object buttonOrKey, bool pressed) {
            if (pressed)
                _held.Add(buttonOrKey);
            else
                _held.Remove(buttonOrKey);
            (pressed ? _nextDown : _nextUp).Add(buttonOrKey);
        }

        internal static void BeginFrame() {
            (_down, _nextDown) = (_nextDown, new HashSet<object>());
            (_up, _nextUp) = (_nextUp, new HashSet<object>());
        }
    }

    public static class Time {
        internal static double now;
        public static float time => (float)now;
        /// <summary>
        /// Every frame here advances by a fixed 0.02 s times timeScale, whereas Unity's deltaTime
        /// is the measured length of the last frame, scaled.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Screen {
        /// <summary>
        /// The screen is fixed at 480 by 800 in this stub, while Unity reports the real window or
        /// display size.
        /// </summary>
        public static int width => 480;
        public static int height => 800;
    }

    public static class Application {
        /// <summary>
        /// Here Quit prints a line and stops the Host loop, while Unity closes the player and
        /// ignores the call in the editor.
        /// </summary>
        public static void Quit() {
            Console.WriteLine("quit");
            Host.quit = true;
        }

        /// <summary>
        /// This returns nothing and loads the level at the end of the current Host frame, while
        /// Unity's version returns an AsyncOperation and loads in the background.
        /// </summary>
        public static void LoadLevelAsync(int index) => Host.pendingLevel = index;
    }

    public static class RenderSettings {
        public static Color ambientLight;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Editor aids; they draw nothing here.</summary>
    public static class Gizmos {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Immediate GUI: y runs down from the top of the screen; what is drawn is kept for the text screen.</summary>
    public static class GUI {
        public delegate void WindowFunction(int id);

        static Stack<Vector2> _origins = new Stack<Vector2>(new[] { Vector2.zero });
        internal static List<string> drawn = new List<string>();

        /// <summary>True in the frame the left button goes down inside it.</summary>
        public static bool Button(Rect r, string text) {
            drawn.Add("[" + text + "]");
            float x = Input.mousePosition.x - _origins.Peek().x - r.x;
            float y = Screen.height - Input.mousePosition.y - _origins.Peek().y - r.y;
            return Input.GetMouseButtonDown(0) && x >= 0 && y >= 0 && x <= r.width && y <= r.height;
        }

        public static Rect Window(int id, Rect r, WindowFunction func, string title) {
            drawn.Add("window " + title);
            Begin(r.x, r.y);
            func(id);
            _origins.Pop();
            return r;
        }

        /// <summary>
        /// The scroll position comes back unchanged and nothing is clipped, whereas Unity returns
        /// the position as the user scrolled it.
        /// </summary>
        public static Vector2 BeginScrollView(Rect r, Vector2 scroll, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
            Begin(r.x - scroll.x, r.y - scroll.y);
            return scroll;
        }

        public static void EndScrollView() => _origins.Pop();
        public static void Label(Rect r, string text) => drawn.Add(text);

        static void Begin(float x, float y) => _origins.Push(new Vector2(_origins.Peek().x + x, _origins.Peek().y + y));
    }

    /// <summary>The engine's part: levels, frames, input from outside, and the text screen.</summary>
    public static class Host {
        public const float Step = 0.02f;
        public static readonly List<Action> levels = new List<Action>();
        public static bool quit;
        internal static int pendingLevel = -1;
        internal static List<GameObject> objects = new List<GameObject>();

        class Coroutine {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator routine;
            public double until;
            public int frame;
        }

        static List<Coroutine> _coroutines = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static int _frame;

        /// <summary>Destroys every object, then builds level i.</summary>
        public static void LoadLevel(int index) {
            foreach (GameObject o in objects.ToArray())
                Destroy(o);
            levels[index]();
        }

        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);
        public static void MoveMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        public static void SetButton(int button, bool pressed) => Input.Set(button, pressed);

        public static void PressKey(KeyCode key) {
            Input.Set(key, true);
            Input.Set(key, false);
        }

        public static void Run(float seconds) {
            for (int i = (int)Math.Round(seconds / Step); i > 0 && !quit; i--)
                Frame();
        }

        /// <summary>
        /// Time advances; then Start for behaviours new to the frame, Update, the coroutines, the
        /// Animations, OnGUI; a level asked for is loaded after the frame.
        /// </summary>
        public static void Frame() {
            _frame++;
            Time.deltaTime = Step * Time.timeScale;
            Time.now += Time.deltaTime;
            Input.BeginFrame();
            GUI.drawn.Clear();
            foreach (MonoBehaviour b in Scripts().Where(b => !b.started)) {
                if (!On(b))
                    continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine)
                    RunCoroutine(b, "Start", routine);
            }
            CallStarted("Update");
            foreach (Coroutine c in _coroutines.ToArray()) {
                if (_coroutines.Contains(c) && c.owner.gameObject.live && c.frame < _frame && Time.now >= c.until - 1e-6)
                    Resume(c);
            }
            foreach (Animation a in objects.Where(o => o.live).SelectMany(o => o.components.OfType<Animation>()).ToArray()) {
                if (a.enabled)
                    a.Tick(Time.deltaTime);
            }
            CallStarted("OnGUI");
            if (pendingLevel >= 0) {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadLevel(level);
            }
        }

        /// <summary>The text screen: time and light, each active object, then what OnGUI drew.</summary>
        public static string Show() {
            StringBuilder s = new StringBuilder($"time {Time.time:0.00}  timeScale {Time.timeScale}  ambient light {RenderSettings.ambientLight}\n");
            foreach (GameObject o in objects.Where(o => o.live)) {
                s.Append($"{o.name} {o.transform.position}");
                Renderer r = o.GetComponent<Renderer>();
                if (r && r.enabled)
                    s.Append($"  texture {r.material.mainTexture?.name} alpha {r.material.color.a:0.00}");
                GUIText t = o.GetComponent<GUIText>();
                if (t)
                    s.Append("  text " + t.text);
                Animation a = o.GetComponent<Animation>();
                if (a)
                    s.Append((a.enabled ? "  clips:" : "  clips (stopped):") + string.Concat(a.states.Where(p => p.Value.playing).Select(p => $" {p.Key}@{p.Value.time:0.00}")));
                s.Append('\n');
            }
            foreach (string d in GUI.drawn)
                s.Append("GUI " + d + "\n");
            return s.ToString();
        }

        static MonoBehaviour[] Scripts() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
        static bool On(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.live;

        static void CallStarted(string method) {
            foreach (MonoBehaviour b in Scripts()) {
                if (b.started && On(b))
                    Call(b, method);
            }
        }

        /// <summary>Calls the component's method of that name, if it has one, with the value where it takes one.</summary>
        internal static object Call(Component c, string name, object value = null) {
            if (!_methods.TryGetValue((c.GetType(), name), out MethodInfo m)) {
                for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                _methods[(c.GetType(), name)] = m;
            }
            return m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        /// <summary>Runs the routine at once up to its first yield; the frames go on with it.</summary>
        internal static void RunCoroutine(MonoBehaviour owner, string name, IEnumerator routine) {
            Coroutine c = new Coroutine { owner = owner, name = name, routine = routine };
            _coroutines.Add(c);
            Resume(c);
        }

        static void Resume(Coroutine c) {
            if (!c.routine.MoveNext()) {
                _coroutines.Remove(c);
                return;
            }
            c.frame = _frame;
            c.until = Time.now + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string name) =>
            _coroutines.RemoveAll(c => c.owner == owner && c.name == name);

        internal static void Destroy(Object obj) {
            if (!obj)
                return;
            obj.destroyed = true;
            if (obj is GameObject g) {
                objects.Remove(g);
                foreach (Component c in g.components.ToArray())
                    Destroy(c);
            }
            else if (obj is Component c) {
                c.gameObject.components.Remove(c);
                _coroutines.RemoveAll(x => x.owner == c);
                Call(c, "OnDestroy");
            }
        }
    }
}

// A stand-in of the Unity engine API: the mouse and keyboard the host drives, read through the
// legacy Input class and through the Input System's PlayerInput action maps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The enum holds only a few keys. Its values run upward from None = 0 in the order listed, so
    /// they do not match Unity's key codes, where A is 97 and Space is 32. Code that casts a
    /// KeyCode to or from a number gets different keys here.
    /// </summary>
    public enum KeyCode
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Space,
        Escape,
        Return,
        Tab,
        LeftShift,
        RightShift,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    /// <summary>The legacy input class over the host's mouse and keyboard.</summary>
    public static class Input
    {
        private static Vector2 pointer;
        private static Vector2 framePointer;
        private static Vector2 delta;
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] lastButtons = new bool[3];
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        private static float scroll;
        private static float frameScroll;

        // What the host does with the devices.

        public static void SetPointer(Vector2 position)
        {
            pointer = position;
        }

        public static void SetButton(int button, bool down)
        {
            buttons[button] = down;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        /// <summary>Turns the wheel by whole notches; the frame after, it reads zero again.</summary>
        public static void Scroll(float notches)
        {
            scroll += notches;
        }

        internal static void BeginFrame()
        {
            delta = pointer - framePointer;
            frameScroll = scroll;
        }

        internal static void EndFrame()
        {
            framePointer = pointer;
            Array.Copy(buttons, lastButtons, 3);
            lastKeys.Clear();
            lastKeys.UnionWith(keys);
            scroll -= frameScroll;
            frameScroll = 0;
        }

        internal static void Reset()
        {
            pointer = framePointer = delta = Vector2.zero;
            Array.Clear(buttons, 0, 3);
            Array.Clear(lastButtons, 0, 3);
            keys.Clear();
            lastKeys.Clear();
            scroll = frameScroll = 0;
        }

        // What the scripts read.

        public static Vector3 mousePosition => pointer;
        public static Vector2 mouseScrollDelta => new Vector2(0, frameScroll);

        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttons[button] && !lastButtons[button];
        public static bool GetMouseButtonUp(int button) => !buttons[button] && lastButtons[button];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    // Unity smooths Horizontal and Vertical toward their target over several
                    // frames. This stub jumps straight to -1, 0 or 1 in the frame a key goes down
                    // or up, as Unity's GetAxisRaw would.
                    return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                case "Mouse X":
                    return delta.x * 0.1f;
                case "Mouse Y":
                    return delta.y * 0.1f;
                default:
                    throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        private static float Axis(KeyCode key, KeyCode other)
        {
            return keys.Contains(key) || keys.Contains(other) ? 1f : 0f;
        }

        /// <summary>The value of a control path such as &lt;Mouse&gt;/leftButton or &lt;Keyboard&gt;/w.</summary>
        internal static object Control(string path)
        {
            switch (path)
            {
                case "<Mouse>/leftButton":
                    return buttons[0] ? 1f : 0f;
                case "<Mouse>/rightButton":
                    return buttons[1] ? 1f : 0f;
                case "<Mouse>/middleButton":
                    return buttons[2] ? 1f : 0f;
                case "<Mouse>/position":
                    return pointer;
                case "<Mouse>/delta":
                    return delta;
                case "<Mouse>/scroll":
                    return new Vector2(0, frameScroll);
            }
            // Keyboard control names are matched case-insensitively against the KeyCode names
            // above. A path Unity accepts but this enum lacks, such as <Keyboard>/enter, throws
            // here. A digit after the slash is parsed as a raw KeyCode value, not as the digit key
            // Unity would read.
            if (path.StartsWith("<Keyboard>/") && Enum.TryParse(path.Substring(11), true, out KeyCode key))
            {
                return keys.Contains(key) ? 1f : 0f;
            }
            throw new ArgumentException("No control at " + path);
        }
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            internal InputAction source;
            internal object value;

            public InputActionPhase phase { get; internal set; }
            public InputAction action => source;
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            public T ReadValue<T>() where T : struct
            {
                // A value of another type gives default(T) in this stub, whereas Unity throws an
                // InvalidOperationException.
                return value is T t ? t : default;
            }
        }

        public class CompositeSyntax
        {
            internal readonly Dictionary<string, string> parts = new Dictionary<string, string>();

            public CompositeSyntax With(string name, string binding)
            {
                parts[name] = binding;
                return this;
            }
        }

        private readonly List<string> bindings = new List<string>();
        private readonly List<CompositeSyntax> composites = new List<CompositeSyntax>();
        private object last;

        public string name { get; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            if (binding != null)
            {
                bindings.Add(binding);
            }
        }

        public void AddBinding(string path)
        {
            bindings.Add(path);
        }

        /// <summary>A 2DVector composite with Up, Down, Left and Right parts.</summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            // The composite argument is ignored, so every composite is read through Up, Down, Left
            // and Right parts. Unity instead builds the composite type named by the string, such
            // as 1DAxis or ButtonWithOneModifier.
            CompositeSyntax syntax = new CompositeSyntax();
            composites.Add(syntax);
            return syntax;
        }

        private static float Magnitude(object value)
        {
            return value is Vector2 v ? v.magnitude : (float)value;
        }

        private object Read()
        {
            object best = null;
            foreach (string path in bindings)
            {
                object value = Input.Control(path);
                if (best == null || Magnitude(value) > Magnitude(best))
                {
                    best = value;
                }
            }
            foreach (CompositeSyntax composite in composites)
            {
                float Part(string part) => composite.parts.TryGetValue(part, out string path) ? (float)Input.Control(path) : 0f;
                Vector2 value = new Vector2(Part("Right") - Part("Left"), Part("Up") - Part("Down"));
                value = value.magnitude > 1f ? value.normalized : value;
                if (best == null || value.magnitude > Magnitude(best))
                {
                    best = value;
                }
            }
            return best ?? 0f;
        }

        private void Raise(Action<CallbackContext> handlers, InputActionPhase phase, object value)
        {
            if (handlers == null)
            {
                return;
            }
            CallbackContext context = new CallbackContext { source = this, value = value, phase = phase };
            foreach (Action<CallbackContext> handler in handlers.GetInvocationList())
            {
                Events.Dispatch.Safely(() => handler(context));
            }
        }

        // A map switched to starts from the devices as they are, so a held button does not start it.
        internal void Begin()
        {
            last = Read();
        }

        internal void Update()
        {
            object value = Read();
            bool was = last != null && Magnitude(last) > 0, now = Magnitude(value) > 0;
            if (!was && now)
            {
                Raise(started, InputActionPhase.Started, value);
                Raise(performed, InputActionPhase.Performed, value);
            }
            else if (was && now && !value.Equals(last))
            {
                Raise(performed, InputActionPhase.Performed, value);
            }
            else if (was && !now)
            {
                Raise(canceled, InputActionPhase.Canceled, value);
            }
            last = value;
        }
    }

    public class InputActionMap
    {
        public string name { get; }
        public List<InputAction> actions { get; } = new List<InputAction>();

        public InputActionMap(string name)
        {
            this.name = name;
        }

        public InputAction AddAction(string name, string binding = null)
        {
            InputAction action = new InputAction(name, binding);
            actions.Add(action);
            return action;
        }
    }

    /// <summary>Sends the current map's actions to their handlers each frame, before Update.</summary>
    public class PlayerInput : Behaviour
    {
        public List<InputActionMap> actionMaps = new List<InputActionMap>();
        public string defaultActionMap;

        public InputActionMap currentActionMap { get; private set; }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            InputActionMap map = actionMaps.Find(m => m.name == mapNameOrId);
            if (map == null)
            {
                throw new ArgumentException("Cannot find action map '" + mapNameOrId + "'");
            }
            if (map == currentActionMap)
            {
                return;
            }
            currentActionMap = map;
            map.actions.ForEach(a => a.Begin());
        }

        internal static void UpdateAll()
        {
            foreach (Object o in Host.SceneObjects(typeof(PlayerInput)))
            {
                PlayerInput input = (PlayerInput)o;
                if (!input.isActiveAndEnabled)
                {
                    continue;
                }
                if (input.currentActionMap == null)
                {
                    input.SwitchCurrentActionMap(input.defaultActionMap ?? input.actionMaps[0].name);
                    continue;
                }
                InputActionMap map = input.currentActionMap;
                foreach (InputAction action in map.actions.ToArray())
                {
                    if (input.currentActionMap != map)
                    {
                        break;
                    }
                    action.Update();
                }
            }
        }
    }
}

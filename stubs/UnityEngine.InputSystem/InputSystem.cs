// Stand-in for the input package (UnityEngine.InputSystem): keyboard, mouse and gamepad controls
// addressed by path, actions bound to them that raise started/performed/canceled, the onEvent hook,
// gamepad motors, and the UI input module's submit and move.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;

namespace UnityEngine.InputSystem.Layouts
{
    public struct InputDeviceDescription
    {
        public string deviceClass;
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public struct InputEventPtr
    {
        public string controlPath;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
        public InputDeviceDescription description;

        internal InputDevice(string deviceClass) { description = new InputDeviceDescription { deviceClass = deviceClass }; }
    }

    public class Keyboard : InputDevice
    {
        internal Keyboard() : base("Keyboard") { }
    }

    public class Mouse : InputDevice
    {
        internal Mouse() : base("Mouse") { }
    }

    public class Gamepad : InputDevice
    {
        internal Gamepad() : base("Gamepad") { }

        public static Gamepad current { get; internal set; }
        public float lowFrequencyMotor { get; private set; }
        public float highFrequencyMotor { get; private set; }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            lowFrequencyMotor = lowFrequency;
            highFrequencyMotor = highFrequency;
        }
    }

    public static class InputSystem
    {
        static readonly Dictionary<string, Vector2> controls = new Dictionary<string, Vector2>();
        internal static readonly List<InputAction> actions = new List<InputAction>();
        static readonly Keyboard keyboard = new Keyboard();
        static readonly Mouse mouse = new Mouse();

        public static event Action<InputEventPtr, InputDevice> onEvent;

        internal static void Reset()
        {
            controls.Clear();
            actions.Clear();
            onEvent = null;
            Gamepad.current = null;
        }

        /// <summary>The host sets a control, e.g. "&lt;Keyboard&gt;/e" to 1 or "&lt;Gamepad&gt;/leftStick" to (0, 1).</summary>
        public static void SetControl(string path, Vector2 value)
        {
            InputDevice device = DeviceOf(path);
            if (device == null) throw new ArgumentException("unknown device in " + path);
            if (value == Vector2.zero) controls.Remove(path);
            else controls[path] = value;
            onEvent?.Invoke(new InputEventPtr { controlPath = path }, device);
            foreach (InputAction action in actions.ToList())
                if (action.enabled && action.IsBoundTo(path)) action.Refresh();
        }

        static InputDevice DeviceOf(string path)
        {
            if (path.StartsWith("<Keyboard>/")) return keyboard;
            if (path.StartsWith("<Mouse>/")) return mouse;
            if (path.StartsWith("<Gamepad>/")) return Gamepad.current ?? (Gamepad.current = new Gamepad());
            return null;
        }

        internal static Vector2 Read(string path)
        {
            if (path.Count(c => c == '/') > 1 && (path.EndsWith("/x") || path.EndsWith("/y")))
            {
                Vector2 parent = Read(path.Substring(0, path.Length - 2));
                return new Vector2(path.EndsWith("/x") ? parent.x : parent.y, 0);
            }
            return controls.TryGetValue(path, out var v) ? v : Vector2.zero;
        }
    }

    public enum InputActionType { Value, Button, PassThrough }

    public class InputAction
    {
        class Binding
        {
            public string path;
            public Vector2 direction;
        }

        readonly List<Binding> bindings = new List<Binding>();
        Vector2 value;
        bool actuated;

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name, InputActionType type = InputActionType.Value, params string[] bindings)
        {
            this.name = name;
            this.type = type;
            foreach (string path in bindings) this.bindings.Add(new Binding { path = path });
            InputSystem.actions.Add(this);
        }

        /// <summary>A 2D composite: each key adds its direction while held; a null part is left out.</summary>
        public InputAction AddComposite(string up, string down, string left, string right)
        {
            var parts = new[] { (up, new Vector2(0, 1)), (down, new Vector2(0, -1)), (left, new Vector2(-1, 0)), (right, new Vector2(1, 0)) };
            foreach (var (path, direction) in parts)
                if (path != null) bindings.Add(new Binding { path = path, direction = direction });
            return this;
        }

        public void Enable()
        {
            enabled = true;
            Refresh();
        }

        public void Disable()
        {
            enabled = false;
            value = Vector2.zero;
            actuated = false;
        }

        internal bool IsBoundTo(string path) => bindings.Any(b => b.path == path || b.path.StartsWith(path + "/"));

        Vector2 Compute()
        {
            Vector2 best = Vector2.zero, composite = Vector2.zero;
            foreach (Binding b in bindings)
            {
                Vector2 v = InputSystem.Read(b.path);
                if (b.direction != Vector2.zero)
                {
                    if (v.magnitude >= 0.5f) composite += b.direction;
                }
                else if (v.magnitude > best.magnitude) best = v;
            }
            if (composite != Vector2.zero) composite = composite.normalized;
            return composite.magnitude > best.magnitude ? composite : best;
        }

        internal void Refresh()
        {
            Vector2 next = Compute();
            if (type == InputActionType.Button)
            {
                value = next;
                bool pressed = next.magnitude >= 0.5f;
                if (pressed && !actuated)
                {
                    actuated = true;
                    Raise(started);
                    Raise(performed);
                }
                else if (!pressed && actuated)
                {
                    actuated = false;
                    Raise(canceled);
                }
                return;
            }
            if (next == value && actuated == (next != Vector2.zero)) return;
            value = next;
            if (next != Vector2.zero)
            {
                if (!actuated) Raise(started);
                actuated = true;
                Raise(performed);
            }
            else if (actuated)
            {
                actuated = false;
                Raise(canceled);
            }
        }

        /// <summary>Each callback runs on its own; a throw is logged and the others still run, as the input system does.</summary>
        void Raise(Action<CallbackContext> callbacks)
        {
            if (callbacks == null) return;
            foreach (Action<CallbackContext> callback in callbacks.GetInvocationList())
            {
                try
                {
                    callback(new CallbackContext(this));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"Exception in {name} callback: {e}");
                }
            }
        }

        public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(enabled ? value : Vector2.zero);

        public override string ToString() => name;

        static TValue Convert<TValue>(Vector2 v)
        {
            if (typeof(TValue) == typeof(Vector2)) return (TValue)(object)v;
            if (typeof(TValue) == typeof(float)) return (TValue)(object)(v.y == 0 ? v.x : v.magnitude);
            return default;
        }

        public struct CallbackContext
        {
            readonly Vector2 value;

            public InputAction action { get; }

            internal CallbackContext(InputAction action)
            {
                this.action = action;
                value = action.value;
            }

            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(value);
            public bool ReadValueAsButton() => value.magnitude >= 0.5f;
        }
    }

    public class InputActionAsset : ScriptableObject { }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.action = action;
            reference.name = action.name;
            return reference;
        }
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>Each frame: a new press of submit clicks the selection; a new left/right/up/down move adjusts or navigates.</summary>
    public class InputSystemUIInputModule : MonoBehaviour
    {
        public InputActionReference submit;
        public InputActionReference move;
        bool submitHeld;
        Vector2 lastMove;

        private void Update()
        {
            GameObject selected = EventSystem.current?.currentSelectedGameObject;
            bool submitNow = submit != null && submit.action.ReadValue<float>() >= 0.5f;
            if (submitNow && !submitHeld && selected != null && selected.activeInHierarchy)
                selected.GetComponents<Selectable>().FirstOrDefault(s => s.interactable)?.Click();
            submitHeld = submitNow;

            Vector2 moveNow = move != null ? move.action.ReadValue<Vector2>() : Vector2.zero;
            if (moveNow != Vector2.zero && lastMove == Vector2.zero && selected != null)
            {
                Selectable current = selected.GetComponent<Selectable>();
                if (current != null && !(moveNow.x != 0 && current.Move(moveNow.x)))
                {
                    Navigation n = current.navigation;
                    Selectable next = Mathf.Abs(moveNow.x) > Mathf.Abs(moveNow.y)
                        ? (moveNow.x > 0 ? n.selectOnRight : n.selectOnLeft)
                        : (moveNow.y > 0 ? n.selectOnUp : n.selectOnDown);
                    if (next != null && next.gameObject.activeInHierarchy) next.Select();
                }
            }
            lastMove = moveNow;
        }
    }
}

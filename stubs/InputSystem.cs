// Stand-in for Unity: the Input System (devices named by path, actions, bindings, rebinding, the .inputactions reader).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }

    public class InputDevice
    {
        public int deviceId { get; internal set; }
        public string name { get; internal set; }
    }

    public class Mouse : InputDevice
    {
        /// <summary>
        /// Gives the first Mouse in the device list, where Unity's Mouse.current is the mouse last
        /// used or added.
        /// </summary>
        public static Mouse current => InputSystem.devices.OfType<Mouse>().FirstOrDefault();
        public Vector2Control position => (Vector2Control)InputSystem.GetControl("/Mouse/position", true);
    }

    public class InputControl
    {
        internal object value;
        public string path { get; internal set; }
        public InputDevice device { get; internal set; }
    }

    public class Vector2Control : InputControl
    {
        public Vector2 ReadValue() => value is Vector2 v ? v : default;
    }

    public abstract class InputProcessor<TValue> where TValue : struct
    {
        public abstract TValue Process(TValue value, InputControl control);
    }

    public static class InputSystem
    {
        internal static readonly List<InputDevice> devices = new List<InputDevice>();
        internal static readonly Dictionary<string, InputControl> controls = new Dictionary<string, InputControl>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> listening = new List<InputActionRebindingExtensions.RebindingOperation>();
        internal static readonly Dictionary<string, Type> processors = new Dictionary<string, Type>();

        /// <summary>
        /// Matches only an exact control path or the "&lt;Device&gt;/control" form, without the
        /// wildcards and usage tags that Unity's path syntax allows.
        /// </summary>
        public static InputControl FindControl(string path) => controls.Values.FirstOrDefault(c => Matches(path, c.path));

        public static void RegisterProcessor<T>() => processors[typeof(T).Name.Replace("Processor", "")] = typeof(T);

        /// <summary>The host sets a control (a float, or a Vector2 for a hat or the mouse position), as a device would.</summary>
        public static void SetControl(string path, object value)
        {
            InputControl control = GetControl(path, value is Vector2);
            control.value = value;
            if (!InputAction.IsZero(value))
            {
                var operation = listening.FirstOrDefault(o => !o.Excludes(path));
                if (operation != null)
                {
                    operation.Take(control);
                    return;
                }
            }
            foreach (InputAction action in enabledActions.ToArray())
                if (action.bindings.Any(b => Matches(b.effectivePath, path))) action.Receive(value);
        }

        internal static InputControl GetControl(string path, bool vector)
        {
            if (controls.TryGetValue(path, out InputControl control)) return control;
            string deviceName = path.Split('/')[1];
            InputDevice device = devices.FirstOrDefault(d => d.name == deviceName);
            if (device == null)
            {
                device = deviceName == "Mouse" ? new Mouse() : new InputDevice();
                device.name = deviceName;
                device.deviceId = devices.Count + 1;
                devices.Add(device);
            }
            control = vector ? new Vector2Control() : new InputControl();
            control.path = path;
            control.device = device;
            return controls[path] = control;
        }

        /// <summary>"&lt;Joystick&gt;/button3" matches the control "/Joystick/button3"; a control path matches only itself.</summary>
        internal static bool Matches(string bindingPath, string controlPath) =>
            bindingPath != null && (bindingPath.StartsWith("<") ? "/" + bindingPath.Substring(1).Replace(">", "") : bindingPath) == controlPath;

        internal static void Reset()
        {
            foreach (InputAction action in enabledActions.ToArray()) action.Disable();
            devices.Clear();
            controls.Clear();
            listening.Clear();
        }
    }

    public class InputBinding
    {
        public string path;
        public string overridePath;
        public string effectivePath => overridePath ?? path;
    }

    public static class InputControlPath
    {
        public static bool Matches(string expected, InputControl control) => InputSystem.Matches(expected, control.path);
    }

    public class InputAction : IDisposable
    {
        /// <summary>
        /// Carries nothing: callbacks get a default context with no control, phase or value, unlike
        /// Unity's, which exposes them through members such as ReadValue.
        /// </summary>
        public struct CallbackContext { }

        object value;
        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }
        public List<InputBinding> bindings { get; } = new List<InputBinding>();
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) bindings.Add(new InputBinding { path = binding });
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            InputSystem.enabledActions.Add(this);
        }

        public void Disable()
        {
            // Clears the value without raising canceled, whereas Unity cancels an action in
            // progress when it is disabled.
            enabled = false;
            value = null;
            InputSystem.enabledActions.Remove(this);
        }

        public void Dispose() => Disable();

        public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;

        internal static bool IsZero(object v) => v == null || (v is Vector2 vector ? vector == default : Convert.ToSingle(v) == 0f);

        internal void Receive(object next)
        {
            bool wasZero = IsZero(value), zero = IsZero(next), changed = !Equals(value, next);
            value = next;
            // A Button performs on any non-zero value, where Unity waits for the press point (0.5
            // by default); a Value action performs on every change.
            if (!zero && (type == InputActionType.Button ? wasZero : changed)) Fire(performed);
            else if (zero && !wasZero) Fire(canceled);
        }

        static void Fire(Action<CallbackContext> callbacks)
        {
            try
            {
                callbacks?.Invoke(default);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public class InputActionMap
    {
        public string name;
        public List<InputAction> actions { get; } = new List<InputAction>();

        public InputAction FindAction(string actionName, bool throwIfNotFound = false) =>
            actions.FirstOrDefault(a => string.Equals(a.name, actionName, StringComparison.OrdinalIgnoreCase))
            ?? (throwIfNotFound ? throw new ArgumentException($"No action '{actionName}' in map '{name}'") : (InputAction)null);

        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());
    }

    public class InputActionAsset
    {
        public string name;
        public List<InputActionMap> actionMaps { get; } = new List<InputActionMap>();

        /// <summary>Reads Unity's .inputactions JSON: maps with their actions (name, type) and bindings (path, action).</summary>
        public static InputActionAsset FromJson(string json)
        {
            JObject root = JObject.Parse(json);
            // Reads only names, types, binding paths and the action each binding names; ids,
            // interactions, processors, groups and control schemes, which Unity's reader keeps,
            // are dropped.
            var asset = new InputActionAsset { name = (string)root["name"] };
            foreach (JToken m in root["maps"] ?? new JArray())
            {
                var map = new InputActionMap { name = (string)m["name"] };
                foreach (JToken a in m["actions"] ?? new JArray())
                    map.actions.Add(new InputAction((string)a["name"], Enum.Parse<InputActionType>((string)a["type"] ?? "Value")));
                foreach (JToken b in m["bindings"] ?? new JArray())
                    map.FindAction((string)b["action"])?.bindings.Add(new InputBinding { path = (string)b["path"] });
                asset.actionMaps.Add(map);
            }
            return asset;
        }

        /// <summary>
        /// Searches actions by bare name across maps in order; Unity also accepts the "map/action"
        /// form, which finds nothing here.
        /// </summary>
        public InputAction FindAction(string actionName, bool throwIfNotFound = false) =>
            actionMaps.Select(m => m.FindAction(actionName)).FirstOrDefault(a => a != null)
            ?? (throwIfNotFound ? throw new ArgumentException($"No action '{actionName}'") : (InputAction)null);

        public InputActionMap FindActionMap(string mapName, bool throwIfNotFound = false) =>
            actionMaps.FirstOrDefault(m => string.Equals(m.name, mapName, StringComparison.OrdinalIgnoreCase))
            ?? (throwIfNotFound ? throw new ArgumentException($"No action map '{mapName}'") : (InputActionMap)null);
    }

    public class InputActionReference
    {
        public InputAction action { get; private set; }
        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action };
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
    }

    public static class InputActionRebindingExtensions
    {
        public static void ApplyBindingOverride(this InputAction action, string path) => action.bindings.ForEach(b => b.overridePath = path);
        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path) => action.bindings[bindingIndex].overridePath = path;
        public static void RemoveBindingOverride(this InputAction action, int bindingIndex) => action.bindings[bindingIndex].overridePath = null;
        public static void RemoveAllBindingOverrides(this InputActionAsset asset) =>
            asset.actionMaps.SelectMany(m => m.actions).SelectMany(a => a.bindings).ToList().ForEach(b => b.overridePath = null);
        /// <summary>
        /// The action is not used: the operation is tied to no action, and completing it applies no
        /// binding override, which Unity's operation does by default, so the caller must apply
        /// selectedControl itself.
        /// </summary>
        public static RebindingOperation PerformInteractiveRebinding(this InputAction action) => new RebindingOperation();

        /// <summary>While started, takes the next non-zero control that no exclusion matches; that input reaches no action.</summary>
        public sealed class RebindingOperation : IDisposable
        {
            readonly List<string> excluded = new List<string>();
            Action<RebindingOperation> onComplete, onCancel;
            public InputControl selectedControl { get; private set; }
            public bool completed { get; private set; }

            public RebindingOperation WithControlsExcluding(string path)
            {
                excluded.Add(path);
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                onComplete = callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                onCancel = callback;
                return this;
            }

            public RebindingOperation Start()
            {
                InputSystem.listening.Add(this);
                return this;
            }

            /// <summary>Stops listening; an operation that was listening runs its cancel callback.</summary>
            public void Cancel()
            {
                if (InputSystem.listening.Remove(this)) onCancel?.Invoke(this);
            }

            public void Dispose() => InputSystem.listening.Remove(this);
            internal bool Excludes(string controlPath) => excluded.Any(p => InputSystem.Matches(p, controlPath));

            internal void Take(InputControl control)
            {
                InputSystem.listening.Remove(this);
                selectedControl = control;
                completed = true;
                try
                {
                    onComplete?.Invoke(this);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}

// src/ names these namespaces in using lines; nothing in them is called.
namespace UnityEngine.InputSystem.Processors { internal static class NamespaceMarker { } }
namespace UnityEngine.InputSystem.LowLevel { internal static class NamespaceMarker { } }
namespace UnityEngine.InputSystem.UI { internal static class NamespaceMarker { } }

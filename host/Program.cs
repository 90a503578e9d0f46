// The start: plays Unity's part. It builds the scenes, runs frames and turns typed commands into input and UI events.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Main only reads lines, hands each to Commands.Run and prints the results that are not empty;
/// frames advance only inside Run, never on their own.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Sets the invariant culture as the default for threads, so numbers formatted into the
        // output do not follow the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // Builds the splash object before any command. Its Start and Update wait for the first
        // frame, and only the first command runs that frame.
        Scenes.Start();
        string line;
        // Stops at the end of input, when ReadLine gives null, or at a line that reads quit once
        // trimmed; that line runs no frame.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Commands.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        // Destroys every object, so awoken scripts get OnDisable and OnDestroy, and resets input
        // and prefs before the process exits.
        EngineLoop.Quit();
    }
}

/// <summary>The typed commands of HOST.md. Each command is followed by one frame of 1/60 s.</summary>
public static class Commands
{
    const float Frame = 1f / 60f;

    class NotUnderstood : Exception
    {
        public NotUnderstood(string message) : base(message) { }
    }

    /// <summary>
    /// Makes the command's text result, then runs one frame whatever happened, even for an empty or
    /// failing line. The output is made before that frame, so show reports the state the command
    /// left before Update reacts to it.
    /// </summary>
    public static string Run(string line)
    {
        string output;
        try
        {
            output = Execute(line.Trim());
        }
        catch (NotUnderstood e)
        {
            output = e.Message;
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            output = "not understood: " + line.Trim();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            output = "error: " + e.Message;
        }
        EngineLoop.RunFrame(Frame);
        return output;
    }

    static string Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "press": return SetControl(words[1], 1f);
            case "release": return SetControl(words[1], 0f);
            // With two numbers the control gets a Vector2, with one a float: move
            // /Gamepad/leftStick 0.5 -1 sets (0.5, -1).
            case "move": return SetControl(words[1], words.Length > 3 ? new Vector2(Number(words[2]), Number(words[3])) : (object)Number(words[2]));
            case "wait":
                // Rounds seconds to whole frames: wait 0.5 runs 30 frames here, plus the one Run
                // adds, 31 in all; zero or negative times add none.
                for (int frames = (int)Math.Round(Number(words[1]) * 60); frames > 0; frames--) EngineLoop.RunFrame(Frame);
                return "";
            case "show": return words.Length == 1 ? string.Join("\n", EngineLoop.AllObjects().Select(Describe)) : Describe(Find(words[1]));
            case "call": return Call(words[1], words.Skip(2).ToArray());
        }
        // Every remaining command needs a named object, so the word is checked first; otherwise an
        // unknown command would be reported as a missing object.
        if (!new[] { "click", "toggle", "slide", "type", "pick", "drag" }.Contains(words[0])) throw new NotUnderstood("unknown command: " + words[0]);
        GameObject target = Find(words[1]);
        switch (words[0])
        {
            case "click": return Click(target);
            case "toggle":
                // Only on and off are accepted; any other word is turned into a FormatException so
                // it reads as not understood.
                if (words[2] != "on" && words[2] != "off") throw new FormatException();
                Get<Toggle>(target).isOn = words[2] == "on";
                return "";
            case "slide":
                Get<Slider>(target).value = Number(words[2]);
                return "";
            case "type":
                TMP_InputField field = Get<TMP_InputField>(target);
                // Splits again into at most three parts so the typed text keeps its inner spaces:
                // type Name hello world sets hello world. With no text the field is emptied.
                string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                // Fires select, then sets the text, then fires end-edit, so end-edit listeners see
                // the new text.
                field.onSelect.Invoke(field.text);
                field.text = parts.Length > 2 ? parts[2] : "";
                field.onEndEdit.Invoke(field.text);
                return "";
            case "pick":
                Get<TMP_Dropdown>(target).value = int.Parse(words[2], CultureInfo.InvariantCulture);
                return "";
            default: return Drag(target, new Vector2(Number(words[2]), Number(words[3])));
        }
    }

    /// <summary>
    /// Uses the invariant culture: 0.5 parses, while 0,5 raises FormatException.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static string SetControl(string path, object value)
    {
        // A path needs a leading slash and exactly two names. /Mouse/leftButton splits into an
        // empty first part and two names, three parts in all; /Gamepad/leftStick/x gives four
        // parts and is refused.
        if (!path.StartsWith("/") || path.Split('/').Length != 3) throw new NotUnderstood("not a control path: " + path);
        InputSystem.SetControl(path, value);
        return "";
    }

    /// <summary>
    /// Matches names exactly, inactive objects included; with duplicate names the first in
    /// hierarchy order wins.
    /// </summary>
    static GameObject Find(string name) => EngineLoop.AllObjects().FirstOrDefault(g => g.name == name) ?? throw new NotUnderstood("no object named " + name);

    static T Get<T>(GameObject target) => target.GetComponent<T>() ?? throw new NotUnderstood($"{target.name} has no {typeof(T).Name}");

    /// <summary>An object's point on screen: the canvas spans 1920×1080, and a child sits at its parent's centre plus its anchored position.</summary>
    static Vector2 ScreenPoint(GameObject target)
    {
        // Asks where screen point zero lies in the target's local space, with no camera. Negating
        // that offset gives the screen point of the target's local origin: if zero maps to (-960,
        // -540), the target is at (960, 540).
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)target.transform, default, null, out Vector2 offset);
        return default(Vector2) - offset;
    }

    static string Click(GameObject target)
    {
        Button button = target.GetComponent<Button>();
        IPointerClickHandler[] handlers = target.GetComponents<IPointerClickHandler>();
        // A Button, pointer-click handlers or both qualify; an object with neither is refused
        // before any input changes.
        if (button == null && handlers.Length == 0) throw new NotUnderstood(target.name + " cannot be clicked");
        Vector2 at = ScreenPoint(target);
        InputSystem.SetControl("/Mouse/position", at);
        InputSystem.SetControl("/Mouse/leftButton", 1f);
        InputSystem.SetControl("/Mouse/leftButton", 0f);
        // A Button that is not interactable skips onClick, but the click handlers on the object
        // still run.
        if (button != null && button.interactable) button.onClick.Invoke();
        foreach (IPointerClickHandler handler in handlers) handler.OnPointerClick(new PointerEventData(EventSystem.current) { position = at });
        return "";
    }

    static string Drag(GameObject target, Vector2 to)
    {
        IBeginDragHandler[] begin = target.GetComponents<IBeginDragHandler>();
        if (begin.Length == 0) throw new NotUnderstood(target.name + " cannot be dragged");
        // One event data object goes through begin, drag and end, so values a handler stores in it
        // reach the later calls.
        var data = new PointerEventData(EventSystem.current) { position = ScreenPoint(target) };
        InputSystem.SetControl("/Mouse/position", data.position);
        foreach (IBeginDragHandler handler in begin) handler.OnBeginDrag(data);
        // The position is moved in place to the target point, so OnDrag and OnEndDrag both see it.
        data.position = to;
        InputSystem.SetControl("/Mouse/position", to);
        foreach (IDragHandler handler in target.GetComponents<IDragHandler>()) handler.OnDrag(data);
        // This extra frame between drag and end lets Update and coroutines run mid-drag; counting
        // Run's frame, a drag spans two frames.
        EngineLoop.RunFrame(Frame);
        foreach (IEndDragHandler handler in target.GetComponents<IEndDragHandler>()) handler.OnEndDrag(data);
        return "";
    }

    /// <summary>Runs a public method of the scene's component, as a UI event set in the editor does.</summary>
    static string Call(string target, string[] args)
    {
        string[] parts = target.Split('.');
        // The name is split on dots, so a type name with a namespace or an extra dot is refused.
        if (parts.Length != 2) throw new NotUnderstood("call takes TYPE.METHOD");
        // Takes the first component in hierarchy order whose short type name matches, inactive
        // objects included.
        Component component = EngineLoop.AllObjects().SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == parts[0])
            ?? throw new NotUnderstood("no component " + parts[0] + " in the scene");
        // Overloads are told apart only by argument count; the first match in reflection order is
        // used.
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length)
            ?? throw new NotUnderstood($"{parts[0]} has no public method {parts[1]} taking {args.Length} argument(s)");
        // Converts each word to its parameter type with the invariant culture: 3 for an int
        // parameter gives 3. A type that Convert cannot make from a string raises
        // InvalidCastException, which Run reports as an error.
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        object result;
        try
        {
            result = method.Invoke(component, values);
        }
        catch (TargetInvocationException e)
        {
            // Exceptions thrown inside the method arrive wrapped, so the inner one is logged and
            // its message returned.
            Debug.LogError(e.InnerException);
            return "error: " + e.InnerException.Message;
        }
        return method.ReturnType == typeof(void) ? "" : result?.ToString() ?? "null";
    }

    static string Describe(GameObject g)
    {
        var rect = (RectTransform)g.transform;
        // (parent inactive) marks an object that is active itself but hidden by an inactive
        // ancestor.
        var line = new StringBuilder($"{g.name}: active={g.activeSelf}{(g.activeSelf && !g.activeInHierarchy ? " (parent inactive)" : "")}");
        line.Append($" pos={rect.anchoredPosition} size={rect.sizeDelta} rot={rect.rotation}");
        foreach (Component c in g.GetComponents<Component>().Skip(1))
        {
            // The first matching case wins. Text newlines are escaped so each object keeps to one
            // line.
            line.Append(" | ").Append(c switch
            {
                Image i => $"Image color={i.color} sprite={(i.sprite == null ? "none" : i.sprite.name)}{(i.enabled ? "" : " disabled")}",
                TMP_Text t => $"Text \"{t.text.Replace("\n", "\\n")}\" size={t.fontSize} color={t.color}",
                TMP_InputField f => $"InputField \"{f.text}\"",
                TMP_Dropdown d => $"Dropdown value={d.value} options=[{string.Join(", ", d.options.Select(o => o.text))}]",
                Slider s => $"Slider value={s.value} ({s.minValue}..{s.maxValue})",
                Toggle t => $"Toggle isOn={t.isOn}",
                CanvasGroup cg => $"CanvasGroup alpha={cg.alpha}",
                _ => c.GetType().Name
            });
        }
        return line.ToString();
    }
}

// The two scenes, built in code as Unity would load them: objects, components and every inspector field.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds scenes in two steps. Objects and components are made under an inactive root, and Fill
/// sets every serialized field from shared, scripts and asset. Only then is the root activated, so
/// Awake and OnEnable see complete fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Holds objects that more than one field must reference, keyed by the field's path, as
    /// ButtonHandler.B1Indicator; a field found here takes this value instead of a new object.
    /// </summary>
    static Dictionary<string, object> shared;
    /// <summary>
    /// Holds the single instance of each script type in the scene; any field of exactly that type
    /// is wired to it.
    /// </summary>
    static Dictionary<Type, Component> scripts;
    /// <summary>
    /// Holds the input actions read from Controls.inputactions, which go to PlayerInput and to
    /// every asset and action-reference field.
    /// </summary>
    static InputActionAsset asset;

    public static void Start()
    {
        // As a player does at start, before the first scene: the scripts' RuntimeInitializeOnLoadMethod methods run.
        foreach (MethodInfo method in typeof(ProfileManager).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                     .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
            method.Invoke(null, null);
        SceneManager.Register("ConLay", BuildConLay);
        var splash = new GameObject("Splash");
        // The splash stays inactive while its fields are set, so its Awake and OnEnable run at
        // SetActive(true) with both fields in place.
        splash.SetActive(false);
        var controller = splash.AddComponent<SplashScreenController>();
        controller.fadeImage = splash.AddComponent<Image>();
        controller.splashImages = Sprites("splashImage", 3).ToArray();
        splash.SetActive(true);
    }

    /// <summary>Builds ConLay under an inactive canvas, sets every inspector field, then activates it.</summary>
    public static void BuildConLay()
    {
        // Reads the file from the program's folder each time the scene is built; a missing file
        // throws here.
        asset = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Controls.inputactions")));
        GameObject canvas = Child(null, "Canvas", 1920, 1080);
        // The canvas stays inactive so that no added script wakes before its fields are filled;
        // activating it at the end wakes all of them.
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        Transform root = canvas.transform;
        Type[] types = { typeof(PlayerInput), typeof(EventSystem), typeof(RebindManager), typeof(InputToggleManager), typeof(ButtonColorManager),
            typeof(ColorControlManager), typeof(ButtonHandler), typeof(ButtonLabelHandler), typeof(TextLabelManager), typeof(ChromaSlider),
            typeof(StyleManager), typeof(ProfileManager), typeof(MenuManager), typeof(HatIndicatorController), typeof(FadeOutUI),
            typeof(InstructionsPopup), typeof(PanelToggleController), typeof(DropdownSample), typeof(DebugRaycast) };
        // Gives each script type one child of the canvas, named after the type.
        scripts = types.ToDictionary(t => t, t => Child(root, t.Name).AddComponent(t));
        ((PlayerInput)scripts[typeof(PlayerInput)]).actions = asset;

        shared = new Dictionary<string, object>();
        // The 21 button images B1 to B21 form one set shared by ButtonHandler's per-button fields,
        // ButtonColorManager's list and StyleManager's array, so all three work on the same
        // images; B1 sits at index 0.
        Image[] buttons = Enumerable.Range(1, 21).Select(n => Draggable(root, "B" + n, 100, 100)).ToArray();
        for (int n = 1; n <= 21; n++) shared[$"ButtonHandler.B{n}Indicator"] = buttons[n - 1];
        shared["ButtonColorManager.targetImages"] = buttons.ToList();
        shared["StyleManager.buttonIndicatorImages"] = buttons;
        for (int h = 1; h <= 2; h++)
        {
            Image hat = Draggable(root, "Hat" + h, 200, 200);
            shared[$"ButtonHandler.Hat{h}Indicator"] = hat;
            shared[$"InputToggleManager.Hat{h}_Element"] = hat.gameObject;
            // Gives each hat eight segment children, which carry no component but their
            // transforms.
            shared[$"HatIndicatorController.hat{h}Segments"] = Enumerable.Range(0, 8).Select(i => Child(hat.transform, $"HatIndicatorController.hat{h}Segments[{i}]")).ToArray();
        }

        var panels = new List<Component>();
        var parts = new List<Image>[] { new List<Image>(), new List<Image>(), new List<Image>() };
        // Makes four dual-axis panels, each a background with a border inside it and an indicator
        // inside the border. The tuple gives the object's name, its indicator script and the
        // InputToggleManager field that holds it.
        foreach (var (name, script, element) in new[] { ("DualAaxis-Background", typeof(R_YR_XIndicator), "DualAxis_R"),
                     ("DualAxis1-Background", typeof(R_Y1R_X1Indicator), "DualAxis_R1"), ("DualAxis2-Background", typeof(StrafeIndicator), "DualAxis_L"),
                     ("DualAxis3-Background", typeof(L_X1L_Y1Indicator), "DualAxis_L1") })
        {
            Image background = Draggable(root, name, 300, 300);
            Image border = Child(background.transform, "Border", 300, 300).AddComponent<Image>();
            Image indicator = Child(border.transform, "Indicator", 40, 40).AddComponent<Image>();
            parts[0].Add(background);
            parts[1].Add(border);
            parts[2].Add(indicator);
            // The script's border and indicator fields take these transforms through shared,
            // instead of new objects.
            shared[$"{script.Name}.border"] = border.transform;
            shared[$"{script.Name}.indicator"] = indicator.transform;
            shared[$"InputToggleManager.{element}_Element"] = background.gameObject;
            // The indicator script sits on the background and is kept in panels so Fill also
            // reaches it.
            panels.Add(background.gameObject.AddComponent(script));
        }
        // Makes three single-axis bars, each with a Slider on its background. Thrust and roll
        // start at -1 and throttle at 0; the maximum stays the Slider's own.
        foreach (var (name, script, element, slider, min) in new[] { ("ThrustIndicator", typeof(SA_VerticalIndicator), "SingleAxisVertical", "SA_VerticalSlider", -1f),
                     ("RollIndicator", typeof(SA_HorizontalIndicator), "SingleAxisHorizontal", "SA_HorizontalSlider", -1f),
                     ("ThrottleIndicator", typeof(ThrottleIndicator), "SA_Throttle", "throttleSlider", 0f) })
        {
            Image background = Draggable(root, name, 300, 40);
            parts[0].Add(background);
            parts[1].Add(Child(background.transform, "Border", 300, 40).AddComponent<Image>());
            parts[2].Add(Child(background.transform, "Indicator", 40, 40).AddComponent<Image>());
            Slider bar = background.gameObject.AddComponent<Slider>();
            bar.minValue = min;
            shared[$"{script.Name}.{slider}"] = bar;
            shared[$"InputToggleManager.{element}_Element"] = background.gameObject;
            panels.Add(background.gameObject.AddComponent(script));
        }
        // The dual-axis loop ran first, so in each list of parts the first four entries are
        // dual-axis and the other three single-axis; parts[0] holds seven backgrounds, with
        // indices 0 to 3 dual.
        string[] kinds = { "Backgrounds", "Borders", "Indicators" };
        for (int k = 0; k < 3; k++)
        {
            shared["StyleManager.da" + kinds[k]] = parts[k].Take(4).ToArray();
            shared["StyleManager.sa" + kinds[k]] = parts[k].Skip(4).ToArray();
        }
        shared["StyleManager.dualAxisBackgroundBorderPairs"] = Pairs("dualAxis", 19);
        shared["StyleManager.dualAxisIndicators"] = Sprites("dualAxisIndicator", 2);
        shared["StyleManager.singleAxisBackgroundBorderPairs"] = Pairs("singleAxis", 22);
        shared["StyleManager.singleAxisIndicators"] = Sprites("singleAxisIndicator", 2);
        shared["StyleManager.buttonIndicators"] = Sprites("buttonIndicator", 2);
        // Makes six empty groups. Fill later recurses into each element and makes objects for the
        // group's own fields under paths such as ColorControlManager.sliderGroups[0].
        shared["ColorControlManager.sliderGroups"] = Enumerable.Range(0, 6).Select(_ => new ColorControlManager.SliderGroup()).ToArray();
        GameObject prefabs = Child(root, "Prefabs");
        // The prefab holder stays inactive, so the text prefab's component never wakes or starts.
        prefabs.SetActive(false);
        GameObject textPrefab = Child(prefabs.transform, "TextLabelManager.textPrefab");
        textPrefab.AddComponent<TextMeshProUGUI>();
        shared["TextLabelManager.textPrefab"] = textPrefab;
        shared["TextLabelManager.canvas"] = root;

        // Fill runs after every shared entry is set, so path lookups find them; the objects it
        // creates go under each script's own object.
        foreach (Component script in scripts.Values.Concat(panels)) Fill(script, script.GetType().Name, script.transform);
        // Sets by object name what Fill cannot, while the canvas is still inactive.
        // InputToggleManager toggles start on except those for inversion, and ChromaSlider
        // channels reach 255. Sample dropdowns get three options, with the placeholder one
        // unselected at -1. Two panels start hidden.
        foreach (GameObject g in EngineLoop.AllObjects())
        {
            if (g.name.StartsWith("InputToggleManager.") && !g.name.Contains("Inversion")) g.GetComponent<Toggle>().isOn = true;
            if (g.name.StartsWith("ChromaSlider.") && g.GetComponent<Slider>() is Slider channel) channel.maxValue = 255;
            if (g.name.StartsWith("DropdownSample.") && g.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
            {
                dropdown.AddOptions(new List<string> { "Option A", "Option B", "Option C" });
                if (g.name.EndsWith("WithPlaceholder")) dropdown.value = -1;
            }
            if (g.name == "ProfileManager.WelcomePanel" || g.name == "InstructionsPopup.instructionsPanel") g.SetActive(false);
        }
        // Wakes every script in hierarchy order; their Start comes with the next frame.
        canvas.SetActive(true);
    }

    /// <summary>Each object an inspector field holds gets its own object, named by the field's path, unless it is shared.</summary>
    static void Fill(object target, string path, Transform under)
    {
        // Walks the target's type and its bases while they belong to the program's assembly. For
        // public and [SerializeField] fields it takes the first that applies: a shared entry, the
        // scene's script of that exact type, the asset, an action reference, a new GameObject, a
        // new component, or a recursive fill of a non-null object of the program's own types.
        // Other fields keep their values.
        for (Type t = target.GetType(); t.Assembly == typeof(ProfileManager).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                string fieldPath = path + "." + f.Name;
                Type ft = f.FieldType;
                if (shared.TryGetValue(fieldPath, out object value)) { }
                else if (scripts.TryGetValue(ft, out Component script)) value = script;
                else if (ft == typeof(InputActionAsset)) value = asset;
                else if (ft == typeof(InputActionReference)) value = InputActionReference.Create(asset.FindAction(f.Name.Replace("Action", "")));
                else if (ft == typeof(GameObject)) value = Child(under, fieldPath);
                else if (typeof(Component).IsAssignableFrom(ft)) value = NewComponent(under, fieldPath, ft);
                else if (ft.Assembly == t.Assembly && f.GetValue(target) != null)
                {
                    // Fields of a nested object get objects under the same parent, named by the
                    // full path.
                    Fill(f.GetValue(target), fieldPath, under);
                    continue;
                }
                else continue;
                f.SetValue(target, value);
                // For arrays of the program's own element types, each element is filled too, with
                // its index in the path, as sliderGroups[2].
                if (value is Array array && ft.GetElementType().Assembly == t.Assembly)
                    for (int i = 0; i < array.Length; i++) Fill(array.GetValue(i), $"{fieldPath}[{i}]", under);
            }
        }
    }

    static object NewComponent(Transform under, string name, Type type)
    {
        // Makes a 100 by 30 child for each component field. A RectTransform field takes the
        // child's own transform, and an abstract type gets a TextMeshProUGUI.
        GameObject go = Child(under, name, 100, 30);
        if (type == typeof(RectTransform)) return go.transform;
        Component component = go.AddComponent(type.IsAbstract ? typeof(TextMeshProUGUI) : type);
        if (component is TMP_Dropdown dropdown) dropdown.captionText = Child(go.transform, name + ".captionText", 100, 30).AddComponent<TextMeshProUGUI>();
        return component;
    }

    static GameObject Child(Transform parent, string name, float width = 0, float height = 0)
    {
        var go = new GameObject(name);
        // With no parent the object stays a root; false keeps its local values as they are.
        if (parent != null) go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static Image Draggable(Transform parent, string name, float width, float height)
    {
        GameObject go = Child(parent, name, width, height);
        go.AddComponent<UIDragHandler>();
        return go.AddComponent<Image>();
    }

    /// <summary>
    /// Sprites carry only a name, the list name plus an index, such as splashImage0.
    /// </summary>
    static List<Sprite> Sprites(string list, int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = list + i }).ToList();

    /// <summary>
    /// Each pair's background and border share the index, as dualAxisBackground0 with
    /// dualAxisBorder0.
    /// </summary>
    static List<StyleManager.BackgroundBorderPair> Pairs(string list, int count) => Enumerable.Range(0, count)
        .Select(i => new StyleManager.BackgroundBorderPair { background = new Sprite { name = $"{list}Background{i}" }, border = new Sprite { name = $"{list}Border{i}" } }).ToList();
}

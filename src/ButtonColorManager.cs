/*
 * Drives button colors from two groups of hue, value and transparency sliders. Every slider move
 * rebuilds a color from its group, paints the normal color onto the target images, shows the
 * activated color on an optional preview image, and raises a UnityEvent carrying the new color.
 * The colors are never stored: NormalColor and ActivatedColor read the sliders again on each
 * access. ApplyNormalColorSetting and ApplyActivatedColorSetting restore a color by moving the
 * sliders, and the sliders then drive the same update path. One instance survives scene loads
 * through Instance, and the two small color classes copy a Color into serializable floats and
 * back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[Serializable]
public class SerializableColor
{
    public float r;
    public float g;
    public float b;
    public float a;

    public SerializableColor() { }

    public SerializableColor(Color color)
    {
        r = color.r;
        g = color.g;
        b = color.b;
        a = color.a;
    }

    public Color ToColor()
    {
        return new Color(r, g, b, a);
    }
}


[System.Serializable]
public class ColorDto
{
    public float r;
    public float g;
    public float b;
    public float a;

    public ColorDto(Color color)
    {
        r = color.r;
        g = color.g;
        b = color.b;
        a = color.a;
    }

    public Color ToColor()
    {
        return new Color(r, g, b, a);
    }
}

public class ButtonColorManager : MonoBehaviour
{
    [Serializable]
    public class SliderGroup
    {
        public Slider hueSlider;
        public Slider valueSlider;
        public Slider transparencySlider;
    }

    public SliderGroup normalColorSliders;
    public SliderGroup activatedColorSliders;
    public List<Image> targetImages;
    public Image activeColorPreview; // Preview Image for Activated Color

    public UnityEvent<Color> OnNormalColorChanged;
    public UnityEvent<Color> OnActivatedColorChanged;

    /// <summary>
    /// Computed on each read from the current slider values, so callers see the live setting rather
    /// than a cached copy.
    /// </summary>
    public Color NormalColor => GetColorFromSliders(normalColorSliders);
    public Color ActivatedColor => GetColorFromSliders(activatedColorSliders);

    public static ButtonColorManager Instance { get; private set; }
    
    void Awake()
    {
        // A second manager destroys its own GameObject, but the event setup below still runs on
        // it.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        // Creating the events when the serialized fields are empty lets the update methods call
        // Invoke without a null check.
        if (OnNormalColorChanged == null)
        {
            OnNormalColorChanged = new UnityEvent<Color>();
        }

        if (OnActivatedColorChanged == null)
        {
            OnActivatedColorChanged = new UnityEvent<Color>();
        }
    }

    void Start()
    {
        // Initialize color sliders and targetImages if they're not set in the Inspector
        if (targetImages.Count == 0)
        {
            targetImages = new List<Image>(GetComponentsInChildren<Image>());
        }

        InitializeSliders(normalColorSliders, true);   // Pass 'true' to indicate this is the normal color group
        InitializeSliders(activatedColorSliders, false); // Pass 'false' to indicate this is the activated color group

        if (activeColorPreview != null)
        {
            activeColorPreview.color = ActivatedColor;
        }

        // Pushes the starting slider values out once, because the listeners only fire when a
        // slider changes.
        UpdateColor();
    }

    void InitializeSliders(SliderGroup group, bool isNormalColor)
    {
        // Every slider refreshes both groups through UpdateColor and also gets its own group's
        // method as a second listener. A move on a normal slider therefore runs UpdateNormalColor
        // twice and the preview update once, in the order the listeners were added.
        group.hueSlider.onValueChanged.AddListener(_ => UpdateColor());
        group.valueSlider.onValueChanged.AddListener(_ => UpdateColor());
        group.transparencySlider.onValueChanged.AddListener(_ => UpdateColor());

        if (isNormalColor)
        {
            group.hueSlider.onValueChanged.AddListener(_ => UpdateNormalColor());
            group.valueSlider.onValueChanged.AddListener(_ => UpdateNormalColor());
            group.transparencySlider.onValueChanged.AddListener(_ => UpdateNormalColor());
        }
        else
        {
            group.hueSlider.onValueChanged.AddListener(_ => UpdateActiveColorPreview());
            group.valueSlider.onValueChanged.AddListener(_ => UpdateActiveColorPreview());
            group.transparencySlider.onValueChanged.AddListener(_ => UpdateActiveColorPreview());
        }
    }

    void UpdateColor()
    {
        UpdateNormalColor();
        UpdateActiveColorPreview();
    }

    void UpdateNormalColor()
    {
        foreach (Image image in targetImages)
        {
            image.color = NormalColor;
        }
        OnNormalColorChanged.Invoke(NormalColor);
    }

    void UpdateActiveColorPreview()
    {
        if (activeColorPreview != null)
        {
            activeColorPreview.color = ActivatedColor;
        }
        OnActivatedColorChanged.Invoke(ActivatedColor);
    }

    public void ApplyNormalColorSetting(Color color)
    {
        SetSlidersFromColor(normalColorSliders, color);
    }

    public void ApplyActivatedColorSetting(Color color)
    {
        SetSlidersFromColor(activatedColorSliders, color);
    }

    void SetSlidersFromColor(SliderGroup sliderGroup, Color color)
    {
        // Saturation is dropped because GetColorFromSliders derives it from value. For (0.5, 0, 0)
        // this gives hue 0 and value 0.5, and reading the sliders back returns (0.5, 0, 0).
        Color.RGBToHSV(color, out float h, out float s, out float v);
        sliderGroup.hueSlider.value = h;
        sliderGroup.valueSlider.value = v;
        sliderGroup.transparencySlider.value = color.a;
    }

    Color GetColorFromSliders(SliderGroup group)
    {
        float hue = group.hueSlider.value;
        float value = group.valueSlider.value;
        float alpha = group.transparencySlider.value;
        // Saturation is full below maximum value and zero at it, so the top of the value slider
        // yields white. Hue 0 with value 0.5 gives (0.5, 0, 0), while any hue with value 1 gives
        // (1, 1, 1).
        float saturation = value < 1 ? 1 : 0;

        Color color = Color.HSVToRGB(hue, saturation, value);
        color.a = alpha;

        return color;
    }
    
    /// <summary>
    /// Searches the whole scene for label handlers on each call. Each label whose handler reports
    /// its action as active gets activatedColor, and every other label gets normalColor; labels
    /// with no text component are skipped.
    /// </summary>
    public void UpdateLabelColors(Color normalColor, Color activatedColor)
    {
        ButtonLabelHandler[] allLabelHandlers = FindObjectsByType<ButtonLabelHandler>(FindObjectsSortMode.None);
        foreach (ButtonLabelHandler handler in allLabelHandlers)
        {
            foreach (ButtonLabelHandler.ButtonLabel label in handler.buttonLabels)
            {
                if (label.label != null)
                {
                    label.label.color = handler.IsButtonActive(label.actionName) ? activatedColor : normalColor;
                }
            }
        }
    }
}

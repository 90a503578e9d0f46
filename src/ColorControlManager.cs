/*
 * Lets several independent groups of hue, value and transparency sliders each tint up to six
 * images and one text object. A slider move recomputes its own group's color, paints it and raises
 * OnColorChanged with it. Settings are saved as one ColorSetting per group and restored by index
 * through the slider values, which feeds back through the same listeners. One instance is kept
 * across scene loads through Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class ColorControlManager : MonoBehaviour
{
    [System.Serializable]
    public class SliderGroup
    {
        public Slider hueSlider;
        public Slider valueSlider;
        public Slider transparencySlider;
        public Image image1, image2, image3, image4, image5, image6;
        public TextMeshProUGUI textObject;
    }

    public delegate void ColorChangedHandler(Color newColor);
    public event ColorChangedHandler OnColorChanged;

    public SliderGroup[] sliderGroups;

    public static ColorControlManager Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        // Each group's listeners capture that group, so a slider recolors only its own group's
        // targets; nothing is painted until a slider first changes.
        foreach (SliderGroup group in sliderGroups)
        {
            InitializeSliders(group);
        }
    }

    public List<ColorSetting> GetCurrentSettings()
    {
        List<ColorSetting> settingsList = new List<ColorSetting>();
        foreach (var group in sliderGroups)
        {
            // List order matches sliderGroups, which ApplySettings relies on when it restores by
            // index.
            ColorSetting settings = new ColorSetting
            {
                hue = group.hueSlider.value,
                value = group.valueSlider.value,
                alpha = group.transparencySlider.value
            };
            settingsList.Add(settings);
        }
        return settingsList;
    }


    public void ApplySettings(List<ColorSetting> settings)
    {
        if (settings == null)
        {
            return;
        }

        // A list shorter than the group count changes nothing, and entries beyond it are ignored.
        // With 3 groups, 2 settings leave everything as it is, while 4 settings apply the first
        // three.
        if (sliderGroups.Length > settings.Count)
        {
            return;
        }

        for (int i = 0; i < sliderGroups.Length; i++)
        {
            SliderGroup sliderGroup = sliderGroups[i];
            ColorSetting colorSetting = settings[i];
                        
            // The listener fires UpdateColor only if the value actually changes and Start has
            // already added the listeners.
            sliderGroup.hueSlider.value = colorSetting.hue;
            sliderGroup.valueSlider.value = colorSetting.value;
            sliderGroup.transparencySlider.value = colorSetting.alpha;
        }
    }


    void InitializeSliders(SliderGroup group)
    {
        group.hueSlider.onValueChanged.AddListener(_ => UpdateColor(group));
        group.valueSlider.onValueChanged.AddListener(_ => UpdateColor(group));
        group.transparencySlider.onValueChanged.AddListener(_ => UpdateColor(group));
    }

    public void UpdateColor(SliderGroup group)
    {
        Color newColor = GetCurrentColor(group.hueSlider.value, group.valueSlider.value, group.transparencySlider.value);
        if (group.image1 != null) group.image1.color = newColor;
        if (group.image2 != null) group.image2.color = newColor;
        if (group.image3 != null) group.image3.color = newColor;
        if (group.image4 != null) group.image4.color = newColor;
        if (group.image5 != null) group.image5.color = newColor;
        if (group.image6 != null) group.image6.color = newColor;
        if (group.textObject != null) group.textObject.color = newColor;
        // Listeners receive only the color, not which group produced it.
        OnColorChanged?.Invoke(newColor);
    }

    public Color GetCurrentColor(float hue, float value, float alpha)
    {
        // Full saturation below value 1 and none at 1, so the top of the value slider gives white.
        // HSVToRGB returns alpha 1, so the multiply keeps the RGB and sets alpha to the slider
        // value: hue 0, value 0.5 and alpha 0.4 give (0.5, 0, 0, 0.4).
        float saturation = value < 1 ? 1 : 0;
        Color color = Color.HSVToRGB(hue, saturation, value) * new Color(1f, 1f, 1f, alpha);
        return color;
    }
}

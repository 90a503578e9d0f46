/*
 * Edits a color as red, green and blue sliders on a 0 to 255 scale, plus a toggle that makes the
 * color fully transparent, and keeps a swatch and a hex text field in step both ways. Slider or
 * toggle changes rebuild the color and rewrite the hex text. Finishing an edit in the text field
 * parses it and moves the sliders, whose listeners then rewrite the text in the same form.
 * RGBColorSetting carries the same 0 to 255 values for saving and restoring.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RGBColorSetting
{
    public float red;
    public float green;
    public float blue;
    public float alpha;
}

public class ChromaSlider : MonoBehaviour
{
    public Slider redSlider;
    public Slider greenSlider;
    public Slider blueSlider;
    public Toggle alphaToggle;
    public Image colorDisplay;
    public TMP_InputField colorCodeInputField;

    void Start()
    {
        redSlider.onValueChanged.AddListener(a => ValueChangeCheck());
        greenSlider.onValueChanged.AddListener(a => ValueChangeCheck());
        blueSlider.onValueChanged.AddListener(a => ValueChangeCheck());
        alphaToggle.onValueChanged.AddListener(a => ValueChangeCheck());
        colorCodeInputField.onEndEdit.AddListener(a => HexColorInputChange());
    }

    public void UpdateColor()
    {
        ValueChangeCheck();
    }

    public void ValueChangeCheck()
    {
        // The toggle means transparent when on. The sliders are divided by 255, so 255, 128, 0
        // gives (1, 0.502, 0), and the text becomes "#FF8000" with no alpha digits.
        float alpha = alphaToggle.isOn ? 0f : 1f;
        Color rgbColor = new Color(redSlider.value / 255f, greenSlider.value / 255f, blueSlider.value / 255f, alpha);
        colorDisplay.color = rgbColor;
        string hexColor = ColorUtility.ToHtmlStringRGB(rgbColor);
        colorCodeInputField.text = "#" + hexColor;
    }

    public void HexColorInputChange()
    {
        // Text that fails to parse leaves everything unchanged. For "#FF8000" the sliders become
        // 255, about 128 and 0, and the toggle turns on only when the parsed alpha is exactly
        // zero.
        if (ColorUtility.TryParseHtmlString(colorCodeInputField.text, out Color color))
        {
            colorDisplay.color = color;
            redSlider.value = color.r * 255f;
            greenSlider.value = color.g * 255f;
            blueSlider.value = color.b * 255f;
            alphaToggle.isOn = color.a == 0f;
        }
    }
    
    public void ApplyColorSetting(RGBColorSetting settings)
    {
        redSlider.value = settings.red;
        greenSlider.value = settings.green;
        blueSlider.value = settings.blue;
        // Alpha works as a flag here: only zero turns transparency on, and any other value turns
        // it off.
        alphaToggle.isOn = settings.alpha == 0f;

        // An explicit refresh is needed because sliders and toggles raise no change event when set
        // to the value they already hold.
        UpdateColor();
    }
    
    public RGBColorSetting GetCurrentColorSetting()
    {
        // Alpha is stored as 0 or 255, matching the sliders' scale, so the zero test in
        // ApplyColorSetting restores the toggle.
        return new RGBColorSetting
        {
            red = redSlider.value,
            green = greenSlider.value,
            blue = blueSlider.value,
            alpha = alphaToggle.isOn ? 0f : 255f
        };
    }
}

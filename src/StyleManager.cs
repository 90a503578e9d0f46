/*
 * Lets five sliders pick sprites for groups of UI images. Start sizes each slider to its sprite
 * list, hooks it to the matching Change method, then applies entry 0 of every list. Each Change
 * method rounds the slider value to an index, skips indices outside its list, and copies the
 * chosen sprite, or background and border pair, onto every image in its target arrays. The
 * dual-axis and single-axis style lists each drive two image arrays, and each indicator list
 * drives one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StyleManager : MonoBehaviour
{
    /// <summary>
    /// Background and border are stored together so that one slider step always swaps a matched
    /// pair.
    /// </summary>
    [System.Serializable]
    public class BackgroundBorderPair
    {
        public Sprite background;
        public Sprite border;
    }

    // Public lists to hold serialized inputs configured through the editor
    public List<BackgroundBorderPair> dualAxisBackgroundBorderPairs;
    public List<Sprite> dualAxisIndicators;

    public List<BackgroundBorderPair> singleAxisBackgroundBorderPairs;
    public List<Sprite> singleAxisIndicators;
    public List<Sprite> buttonIndicators;

    public Image[] daBackgrounds;
    public Image[] daBorders;
    public Image[] daIndicators;

    public Image[] saBackgrounds;
    public Image[] saBorders;
    public Image[] saIndicators;
    public Image[] buttonIndicatorImages;

    public Slider dualAxisStyleSlider;
    public Slider dualAxisIndicatorSlider;
    public Slider singleAxisStyleSlider;
    public Slider singleAxisIndicatorSlider;
    public Slider buttonIndicatorSlider;

    void Start()
    {
        // Each slider's range comes from its own list's Count, so adding entries in the editor
        // extends the slider without code changes.
        SetupSlider(dualAxisStyleSlider, dualAxisBackgroundBorderPairs.Count, ChangeDualAxisStyle);
        SetupSlider(dualAxisIndicatorSlider, dualAxisIndicators.Count, ChangeDualAxisIndicator);
        SetupSlider(singleAxisStyleSlider, singleAxisBackgroundBorderPairs.Count, ChangeSingleAxisStyle);
        SetupSlider(singleAxisIndicatorSlider, singleAxisIndicators.Count, ChangeSingleAxisIndicator);
        SetupSlider(buttonIndicatorSlider, buttonIndicators.Count, ChangeButtonIndicator);

        // Setting up the sliders does not invoke their listeners, so the first entry of each list
        // is applied here directly.
        ChangeDualAxisStyle(0);
        ChangeDualAxisIndicator(0);
        ChangeSingleAxisStyle(0);
        ChangeSingleAxisIndicator(0);
        ChangeButtonIndicator(0);
    }

    void SetupSlider(Slider slider, int count, UnityEngine.Events.UnityAction<float> callback)
    {
        slider.minValue = 0;
        // The top slider value is the last valid index, so a list of 4 entries gives a range of 0
        // to 3.
        slider.maxValue = count - 1;
        // Snapping to whole numbers keeps the slider value usable as a list index.
        slider.wholeNumbers = true;
        slider.onValueChanged.AddListener(callback);
    }

    public void ChangeDualAxisStyle(float index)
    {
        // Rounding turns a float such as 2.0 into index 2 even if the value is slightly off an
        // integer.
        int i = Mathf.RoundToInt(index);
        // An index outside the list, from a caller other than the slider, leaves the current
        // sprites unchanged instead of throwing.
        if (i >= 0 && i < dualAxisBackgroundBorderPairs.Count)
        {
            var pair = dualAxisBackgroundBorderPairs[i];
            foreach (var img in daBackgrounds) img.sprite = pair.background;
            foreach (var img in daBorders) img.sprite = pair.border;
        }
    }

    public void ChangeDualAxisIndicator(float index)
    {
        int i = Mathf.RoundToInt(index);
        if (i >= 0 && i < dualAxisIndicators.Count)
        {
            var indicator = dualAxisIndicators[i];
            foreach (var img in daIndicators) img.sprite = indicator;
        }
    }

    public void ChangeSingleAxisStyle(float index)
    {
        int i = Mathf.RoundToInt(index);
        if (i >= 0 && i < singleAxisBackgroundBorderPairs.Count)
        {
            var pair = singleAxisBackgroundBorderPairs[i];
            foreach (var img in saBackgrounds) img.sprite = pair.background;
            foreach (var img in saBorders) img.sprite = pair.border;
        }
    }

    public void ChangeSingleAxisIndicator(float index)
    {
        int i = Mathf.RoundToInt(index);
        if (i >= 0 && i < singleAxisIndicators.Count)
        {
            var indicator = singleAxisIndicators[i];
            foreach (var img in saIndicators) img.sprite = indicator;
        }
    }

    public void ChangeButtonIndicator(float index)
    {
        int i = Mathf.RoundToInt(index);
        if (i >= 0 && i < buttonIndicators.Count)
        {
            var indicator = buttonIndicators[i];
            foreach (var img in buttonIndicatorImages) img.sprite = indicator;
        }
    }
}

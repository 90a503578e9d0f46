/*
 * Checks how the colour controls reach the overlay. The button colour groups recolour the 21
 * button images, the activated preview and each button label by whether its button is held. An
 * element group recolours its own images, text and every text label. The background sliders and
 * hex field mirror each other, and the style sliders swap sprites. Each test starts from H.Fresh,
 * so it gets a new data folder and no state from an earlier test.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ColourTests
{
    /// <summary>
    /// Reads the last entry of the label manager's active list, which the tests treat as the label
    /// they just added.
    /// </summary>
    static TMP_Text LastLabel() => H.Script<TextLabelManager>().activeLabels.Last().GetComponent<TMP_Text>();

    [Fact]
    public void ButtonColourGroupsColourButtonsPreviewAndButtonLabelsByHeldState()
    {
        H.Fresh();
        // Hue 0, value 0.5 and transparency 0.8 are expected to give (0.5, 0, 0, 0.8): the red
        // channel at half strength, with the transparency slider as alpha.
        H.Colours("ButtonColorManager.normalColorSliders", 0f, 0.5f, 0.8f);
        Color normal = new Color(0.5f, 0f, 0f, 0.8f);
        Assert.All(Enumerable.Range(1, 21), n => Assert.Equal(normal, H.Get<Image>("B" + n).color));
        // Raising the normal value slider to 1 is expected to bring every channel to 1 while alpha
        // stays at 0.8.
        H.Do("slide ButtonColorManager.normalColorSliders.valueSlider 1");
        Assert.Equal(new Color(1, 1, 1, 0.8f), H.Get<Image>("B1").color);

        H.Colours("ButtonColorManager.activatedColorSliders", 0.5f, 0.5f, 1f);
        Color activated = new Color(0f, 0.5f, 0.5f, 1f);
        Assert.Equal(activated, H.Get<Image>("ButtonColorManager.activeColorPreview").color);

        // The label is added for B1 and button 1 is then held, so the label should show the
        // activated colour rather than the normal one.
        H.Do("type ButtonLabelHandler.inputField Fire", "call ButtonLabelHandler.AddButtonLabelB1", "press /Joystick/button1");
        TMP_Text label = LastLabel();
        Assert.Equal(activated, label.color);
        // While the button is held, halving the activated value from 0.5 to 0.25 recolours the
        // label live to (0, 0.25, 0.25, 1).
        H.Do("slide ButtonColorManager.activatedColorSliders.valueSlider 0.25");
        Assert.Equal(new Color(0f, 0.25f, 0.25f, 1f), label.color);
        // Sliding the normal value back from 1 to 0.5 restores the opening (0.5, 0, 0, 0.8), which
        // the released label must now show.
        H.Do("release /Joystick/button1", "slide ButtonColorManager.normalColorSliders.valueSlider 0.5");
        Assert.Equal(normal, label.color);

        H.Do("press /Joystick/button1");
        // Called directly with white as the normal colour and green as the activated one, a held
        // label takes the second argument and a released label the first.
        ButtonColorManager.Instance.UpdateLabelColors(Color.white, Color.green);
        Assert.Equal(Color.green, label.color);
        H.Do("release /Joystick/button1");
        ButtonColorManager.Instance.UpdateLabelColors(Color.white, Color.green);
        Assert.Equal(Color.white, label.color);
    }

    [Fact]
    public void ElementColourGroupsColourTheirImagesTextAndEveryTextLabel()
    {
        H.Fresh();
        H.Do("type TextLabelManager.customTextInput Note", "call TextLabelManager.AddLabel");
        // Group 2 is set to hue 0, value 0.5 and transparency 0.5, so all its targets should read
        // (0.5, 0, 0, 0.5).
        H.Colours("ColorControlManager.sliderGroups[2]", 0f, 0.5f, 0.5f);
        Color expected = new Color(0.5f, 0f, 0f, 0.5f);
        Assert.All(Enumerable.Range(1, 6), i => Assert.Equal(expected, H.Get<Image>($"ColorControlManager.sliderGroups[2].image{i}").color));
        Assert.Equal(expected, H.Get<TMP_Text>("ColorControlManager.sliderGroups[2].textObject").color);
        Assert.Equal(expected, LastLabel().color);
        // Group 1's image keeps another colour, which shows that a group touches only its own
        // targets.
        Assert.NotEqual(expected, H.Get<Image>("ColorControlManager.sliderGroups[1].image1").color);
    }

    [Fact]
    public void BackgroundSlidersHexFieldAndTransparencyStayInStep()
    {
        H.Fresh();
        // The channel sliders run from 0 to 255, so blue 51 shows as 0.2 in the display and as 33
        // in the hex text.
        H.Do("slide ChromaSlider.redSlider 255", "slide ChromaSlider.greenSlider 0", "slide ChromaSlider.blueSlider 51");
        Assert.Equal(new Color(1f, 0f, 0.2f, 1f), H.Get<Image>("ChromaSlider.colorDisplay").color);
        Assert.Equal("#FF0033", H.Get<TMP_InputField>("ChromaSlider.colorCodeInputField").text);
        H.Do("toggle ChromaSlider.alphaToggle on");
        // The alpha toggle makes the display fully transparent without moving the channel sliders.
        Assert.Equal(0f, H.Get<Image>("ChromaSlider.colorDisplay").color.a);

        H.Do("type ChromaSlider.colorCodeInputField #00FF00");
        Assert.Equal(new[] { 0f, 255f, 0f }, new[] { "red", "green", "blue" }.Select(c => H.Get<Slider>($"ChromaSlider.{c}Slider").value));

        // Text that is not a colour leaves the sliders and the display as the previous green code
        // set them.
        H.Do("type ChromaSlider.colorCodeInputField not-a-colour");
        Assert.Equal(255f, H.Get<Slider>("ChromaSlider.greenSlider").value);
        Assert.Equal(new Color(0f, 1f, 0f, 1f), H.Get<Image>("ChromaSlider.colorDisplay").color);
    }

    [Fact]
    public void StyleSlidersSetSpritesAndAnIndexPastTheListChangesNothing()
    {
        H.Fresh();
        StyleManager styles = H.Script<StyleManager>();
        // Each slider value is the index of the sprite it applies, as the expected names ending in
        // that number show.
        H.Do("slide StyleManager.dualAxisStyleSlider 5", "slide StyleManager.dualAxisIndicatorSlider 1", "slide StyleManager.singleAxisStyleSlider 7",
            "slide StyleManager.singleAxisIndicatorSlider 1", "slide StyleManager.buttonIndicatorSlider 1");
        Assert.All(styles.daBackgrounds, i => Assert.Equal("dualAxisBackground5", i.sprite.name));
        Assert.All(styles.daBorders, i => Assert.Equal("dualAxisBorder5", i.sprite.name));
        Assert.All(styles.daIndicators, i => Assert.Equal("dualAxisIndicator1", i.sprite.name));
        Assert.All(styles.saBackgrounds, i => Assert.Equal("singleAxisBackground7", i.sprite.name));
        Assert.All(styles.saBorders, i => Assert.Equal("singleAxisBorder7", i.sprite.name));
        Assert.All(styles.saIndicators, i => Assert.Equal("singleAxisIndicator1", i.sprite.name));
        Assert.Equal("buttonIndicator1", H.Get<Image>("B21").sprite.name);

        // Indices 19 and 2 lie past the sprite lists, so the sprites from the earlier slides must
        // remain.
        styles.ChangeDualAxisStyle(19);
        styles.ChangeButtonIndicator(2);
        Assert.Equal("dualAxisBackground5", styles.daBackgrounds[0].sprite.name);
        Assert.Equal("buttonIndicator1", H.Get<Image>("B21").sprite.name);
    }
}

/*
 * Checks the two kinds of label. A free text label takes its text, size, rotation and element
 * colour when added, then is selected, resized, dragged and deleted along with its saved data. A
 * button label sits by its button and follows its held colour. It is replaced rather than
 * duplicated when added again, is refused for empty text and is no longer touched by presses once
 * cleared.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class LabelTests
{
    [Fact]
    public void TextLabelIsAddedSelectedResizedDraggedAndDeleted()
    {
        H.Fresh();
        // Group 0 colours text labels, so a new label should read (0.5, 0, 0, 1).
        H.Colours("ColorControlManager.sliderGroups[0]", 0f, 0.5f, 1f);
        H.Do("type TextLabelManager.customTextInput Hello", "toggle TextLabelManager.verticalToggle on", "call TextLabelManager.AddLabel");
        GameObject label = H.Script<TextLabelManager>().activeLabels.Single();
        var text = label.GetComponent<TMP_Text>();
        var rect = (RectTransform)label.transform;
        // 42 is the font size a new label starts with.
        Assert.Equal(("Hello", 42f, new Color(0.5f, 0f, 0f, 1f)), (text.text, text.fontSize, text.color));
        // Vector2.up minus itself is zero, so the label starts at the anchored origin, turned 90
        // degrees by the vertical toggle.
        Assert.Equal((Vector2.up - Vector2.up, 90f), (rect.anchoredPosition, rect.rotation.eulerZ));

        // The label is clicked first so that the font size slider acts on it.
        H.Do($"click {label.name}", "slide TextLabelManager.fontSizeSlider 80");
        Assert.Equal(80f, text.fontSize);
        H.Do($"drag {label.name} 1100 600");
        // Dragging to screen point (1100, 600) lands the label at anchored (140, 60).
        Assert.Equal(new Vector2(140, 60), rect.anchoredPosition);
        H.Do("click TextLabelManager.deleteButton");
        Assert.Null(H.Obj(label.name));
        Assert.Empty(H.Script<TextLabelManager>().GetLabelDataList());
    }

    [Fact]
    public void ButtonLabelIsAddedOnceFollowsItsButtonAndNeedsText()
    {
        H.Fresh();
        H.Colours("ButtonColorManager.normalColorSliders", 0f, 0.5f, 1f);
        H.Colours("ButtonColorManager.activatedColorSliders", 0.5f, 0.5f, 1f);
        H.Do("type ButtonLabelHandler.inputField Fire", "call ButtonLabelHandler.AddButtonLabelB1");
        // The label is placed at (-2, 610) beside B1 and starts in the normal button colour.
        TMP_Text label = H.Script<ButtonLabelHandler>().buttonLabels.Single().label;
        Assert.Equal(("Fire", 42f, ButtonColorManager.Instance.NormalColor), (label.text, label.fontSize, label.color));
        Assert.Equal(new Vector2(-2, 610), ((RectTransform)label.transform).anchoredPosition);
        H.Do("press /Joystick/button1");
        Assert.Equal(ButtonColorManager.Instance.ActivatedColor, label.color);
        H.Do("release /Joystick/button1", "type ButtonLabelHandler.inputField Shoot", "call ButtonLabelHandler.AddButtonLabelB1");
        Assert.Equal("Shoot", H.Script<ButtonLabelHandler>().buttonLabels.Single().label.text);
        // Counts the B1 "state to True" log lines before a press. Re-adding the label must still
        // leave exactly two new matches per press.
        int pressed = Regex.Matches(H.Log, "of B1 to .* state to True").Count;
        H.Do("press /Joystick/button1");
        Assert.Equal(pressed + 2, Regex.Matches(H.Log, "of B1 to .* state to True").Count);
        H.Do("release /Joystick/button1");

        // With an empty input, the B2 label is refused with a warning and B1's label stays the
        // only one.
        H.Do("type ButtonLabelHandler.inputField", "call ButtonLabelHandler.AddButtonLabelB2");
        Assert.Single(H.Script<ButtonLabelHandler>().buttonLabels);
        Assert.Contains("[Warning] Input field is empty.", H.Log);
        // After clearing, a B1 press must not reach for the removed label.
        H.Do("call ButtonLabelHandler.ClearButtonLabels", "press /Joystick/button1", "release /Joystick/button1");
        Assert.DoesNotContain("Label for action B1 is null", H.Log);
    }
}

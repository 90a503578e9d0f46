/*
 * Drives the overlay through simulated joystick, keyboard and mouse input and checks what each
 * control shows. This covers button images and their held state, the four dual-axis dots, the
 * three single-axis sliders and the two eight-segment hats. It also covers live rebinding with its
 * status text, the inversion and visibility toggles, and drag snapping. Each test starts from
 * H.Fresh, and the panels are found by the object names used in the scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class InputTests
{
    /// <summary>
    /// Each entry pairs a dual-axis panel object with the joystick axis numbers for its x and y.
    /// The order matches the R, L, R1, L1 toggle names used further down.
    /// </summary>
    static readonly (string panel, int x, int y)[] DualAxes = { ("DualAaxis-Background", 1, 2), ("DualAxis2-Background", 3, 4), ("DualAxis1-Background", 5, 6), ("DualAxis3-Background", 7, 8) };

    [Fact]
    public void ButtonPressPaintsOnlyItsIndicatorInTheActivatedColourAndReleaseRestoresIt()
    {
        H.Fresh();
        // Both colour groups are set first so the normal and activated colours differ and a swap
        // can be seen.
        H.Colours("ButtonColorManager.normalColorSliders", 0f, 0.5f, 1f);
        H.Colours("ButtonColorManager.activatedColorSliders", 0.5f, 0.5f, 1f);
        ButtonColorManager colours = ButtonColorManager.Instance;
        H.Do("press /Joystick/button3");
        Assert.Equal(colours.ActivatedColor, H.Get<Image>("B3").color);
        Assert.True(ButtonHandler.Instance.IsButtonActive("B3"));
        // B4 keeps the normal colour, so a press reaches only its own indicator.
        Assert.Equal(colours.NormalColor, H.Get<Image>("B4").color);
        H.Do("release /Joystick/button3");
        Assert.Equal(colours.NormalColor, H.Get<Image>("B3").color);
        Assert.False(ButtonHandler.Instance.IsButtonActive("B3"));
    }

    [Fact]
    public void EachDualAxisPanelFollowsItsTwoAxesAndStopsAtTheBorder()
    {
        H.Fresh();
        foreach (var (panel, x, y) in DualAxes)
        {
            // An axis at 0.5 is expected to put the dot at 65, while -3 is held at -130. So one
            // full deflection spans 130 units, and anything past the border stops there.
            H.Do($"move /Joystick/axis{x} 0.5", $"move /Joystick/axis{y} -3");
            Assert.Equal(new Vector2(65, -130), H.Dot(panel));
        }
    }

    [Fact]
    public void SingleAxisSlidersFollowTheirAxesAndTheThrottleIsHeldToZeroToOne()
    {
        H.Fresh();
        // Axes 9, 10 and 11 drive the thrust, roll and throttle sliders, which show the raw axis
        // value.
        H.Do("move /Joystick/axis9 -0.4", "move /Joystick/axis10 0.3", "move /Joystick/axis11 0.6");
        Assert.Equal(-0.4f, H.Get<Slider>("ThrustIndicator").value);
        Assert.Equal(0.3f, H.Get<Slider>("RollIndicator").value);
        Assert.Equal(0.6f, H.Get<Slider>("ThrottleIndicator").value);
        // The throttle cannot go below zero, so -0.7 shows as 0, while thrust accepts negative
        // values.
        H.Do("move /Joystick/axis11 -0.7");
        Assert.Equal(0f, H.Get<Slider>("ThrottleIndicator").value);
    }

    /// <summary>
    /// Reads which of a hat's eight segment objects are active, in index order.
    /// </summary>
    static bool[] Segments(int hat) => Enumerable.Range(0, 8).Select(i => H.Obj($"HatIndicatorController.hat{hat}Segments[{i}]").activeSelf).ToArray();

    [Fact]
    public void HatsLightTheSegmentOfTheScriptsMapping()
    {
        H.Fresh();
        // The segment indices follow the script's own table, not compass order, so this table must
        // change whenever that mapping does.
        var mapping = new (float x, float y, int segment)[] { (0, 1, 0), (1, 1, 2), (1, 0, 4), (1, -1, 7), (0, -1, 5), (-1, -1, 6), (-1, 0, 3), (-1, 1, 1) };
        foreach (int hat in new[] { 1, 2 })
        {
            foreach (var (x, y, segment) in mapping)
            {
                H.Do($"move /Joystick/hat{hat} {x} {y}");
                // Exactly one segment must be lit for each direction, and the same table holds for
                // both hats.
                Assert.Equal(Enumerable.Range(0, 8).Select(i => i == segment), Segments(hat));
            }
        }
    }

    [Fact]
    public void CentredHatLightsNothingAndLogsAWarning()
    {
        H.Fresh();
        // The hat first leaves centre so that returning to centre must also switch off the segment
        // lit before.
        H.Do("move /Joystick/hat1 0 1", "move /Joystick/hat1 0 0");
        Assert.All(Segments(1), Assert.False);
        // The warning prints the centred value with two decimals.
        Assert.Contains("[Warning] Unhandled DPad value: (0.00, 0.00)", H.Log);
    }

    [Fact]
    public void RebindTakesTheNextJoystickControlButNotTheMouseClick()
    {
        H.Fresh();
        // The rebind is started by a mouse click on the menu button, and the status text then
        // names the action being rebound.
        H.Do("click MenuManager.B3rebindButton");
        Assert.Equal("Rebinding B3", H.Get<TMPro.TMP_Text>("RebindManager.rebindingStatusText").text);
        H.Do("press /Joystick/button9", "release /Joystick/button9");
        Assert.Equal("Rebind Successful", H.Get<TMPro.TMP_Text>("RebindManager.rebindingStatusText").text);
        // A rebound path uses the device form /Joystick/button9, whereas an untouched binding
        // keeps the layout form <Joystick>/button7 seen in the next test.
        Assert.Equal("/Joystick/button9", RebindManager.Instance.B3Action.bindings[0].effectivePath);
        H.Do("press /Joystick/button3");
        // After rebinding, button 3 no longer drives B3, and button 9 drives only B3, not B9.
        Assert.False(ButtonHandler.Instance.IsButtonActive("B3"));
        H.Do("release /Joystick/button3", "press /Joystick/button9");
        Assert.True(ButtonHandler.Instance.IsButtonActive("B3"));
        Assert.False(ButtonHandler.Instance.IsButtonActive("B9"));
        // The status text clears itself after three seconds.
        H.Do("wait 3");
        Assert.Equal("", H.Get<TMPro.TMP_Text>("RebindManager.rebindingStatusText").text);
    }

    [Fact]
    public void RebindRulesUnknownNameConflictsAndCallerKeys()
    {
        H.Fresh();
        // An unknown action name logs an error, leaves the status empty and lets the next press
        // change no binding.
        H.Do("call RebindManager.StartRebind Nope", "press /Joystick/button7");
        Assert.Contains("[Error] Action 'Nope' not found.", H.Log);
        Assert.Equal("", H.Get<TMPro.TMP_Text>("RebindManager.rebindingStatusText").text);
        Assert.Equal("<Joystick>/button7", RebindManager.Instance.B7Action.bindings[0].effectivePath);

        H.Do("click MenuManager.B3rebindButton", "press /Joystick/button9", "release /Joystick/button9");
        // When B4 takes button 9 from B3, B3 goes back to its default path instead of both holding
        // button 9.
        H.Do("click MenuManager.B4rebindButton", "press /Joystick/button9", "release /Joystick/button9");
        Assert.Equal("<Joystick>/button3", RebindManager.Instance.B3Action.bindings[0].effectivePath);
        Assert.Equal("/Joystick/button9", RebindManager.Instance.B4Action.bindings[0].effectivePath);

        // Of the two pending rebinds, only B5 takes the next press. B6 keeps button 6 and still
        // drives B6.
        RebindManager.Instance.RebindAction(RebindManager.Instance.B6Action, "sixth");
        RebindManager.Instance.RebindAction(RebindManager.Instance.B5Action, "fifth");
        H.Do("press /Joystick/button12");
        Assert.Equal("/Joystick/button12", RebindManager.Instance.B5Action.bindings[0].effectivePath);
        // The status message begins with the action name and the quoted new path.
        Assert.StartsWith("B5 successfully rebound to '/Joystick/button12'", H.Get<TMPro.TMP_Text>("RebindManager.rebindingStatusText").text);
        Assert.Equal("/Joystick/button12", RebindManager.Instance.GetBindingPaths()["B5"]);
        H.Do("press /Joystick/button6");
        Assert.True(ButtonHandler.Instance.IsButtonActive("B6"));
    }

    [Fact]
    public void EveryInversionToggleFlipsItsAxis()
    {
        H.Fresh();
        // Builds one entry per invertible axis. First come the eight dual-axis axes, zipped in
        // order with their toggle names, whose dot reads 65 for input 0.5. Then come the thrust
        // and roll sliders, which read 0.5.
        var axes = DualAxes.SelectMany(d => new (string, int, System.Func<float>)[] { (d.panel, d.x, () => H.Dot(d.panel).x), (d.panel, d.y, () => H.Dot(d.panel).y) })
            .Zip(new[] { "R_X", "R_Y", "L_X", "L_Y", "R_X1", "R_Y1", "L_X1", "L_Y1" }, (a, name) => (name, a.Item2, a.Item3, 65f))
            .Concat(new (string, int, System.Func<float>, float)[] {
                ("SA_Vertical", 9, () => H.Get<Slider>("ThrustIndicator").value, 0.5f),
                ("SA_Horizontal", 10, () => H.Get<Slider>("RollIndicator").value, 0.5f) });
        foreach (var (name, axis, read, shown) in axes)
        {
            // Before inversion, input 0.5 shows the positive value; after inversion, input -0.5
            // must show that same value.
            H.Do($"move /Joystick/axis{axis} 0.5");
            Assert.Equal(shown, read());
            H.Do($"toggle InputToggleManager.{name}InversionToggle on", $"move /Joystick/axis{axis} -0.5");
            Assert.Equal(shown, read());
        }
        // The throttle inverts as one minus the input, so 0.25 shows as 0.75.
        H.Do("move /Joystick/axis11 0.25", "toggle InputToggleManager.SA_ThrottleInversionToggle on");
        Assert.Equal(0.75f, H.Get<Slider>("ThrottleIndicator").value);
    }

    [Fact]
    public void EveryVisibilityToggleHidesAndShowsItsElement()
    {
        H.Fresh();
        // Pairs each visibility toggle with the object it hides, then appends B1 to B21 with their
        // B{n}VisibilityToggle.
        var elements = new[] { ("DualAxis_R_Toggle", "DualAaxis-Background"), ("DualAxis_L_Toggle", "DualAxis2-Background"), ("DualAxis_R1_Toggle", "DualAxis1-Background"),
                ("DualAxis_L1_Toggle", "DualAxis3-Background"), ("SingleAxisVertical_Toggle", "ThrustIndicator"), ("SingleAxisHorizontal_Toggle", "RollIndicator"),
                ("SA_Throttle_Toggle", "ThrottleIndicator"), ("Hat1VisibilityToggle", "Hat1"), ("Hat2VisibilityToggle", "Hat2") }
            .Concat(Enumerable.Range(1, 21).Select(n => ($"B{n}VisibilityToggle", $"B{n}")));
        foreach (var (toggle, element) in elements)
        {
            H.Do($"toggle InputToggleManager.{toggle} off");
            // The element name is passed as the failure message, so a failing pair names itself.
            Assert.False(H.Obj(element).activeSelf, element);
            H.Do($"toggle InputToggleManager.{toggle} on");
            Assert.True(H.Obj(element).activeSelf, element);
        }
    }

    [Fact]
    public void DraggingSnapsToTheGridAndDimsOnlyWhileDragging()
    {
        H.Fresh();
        // Dropping B4 at screen point (1003, 296) must snap it to the anchored grid position (40,
        // -240) and leave it undimmed.
        H.Do("drag B4 1003 296");
        Assert.Equal(new Vector2(40, -240), ((RectTransform)H.Obj("B4").transform).anchoredPosition);
        Assert.Equal(1f, H.Get<CanvasGroup>("B4").alpha);
        var handler = H.Get<UIDragHandler>("B4");
        // Starting a drag by hand dims the group to 0.6. Ending it, even with null event data,
        // restores full alpha.
        handler.OnBeginDrag(new PointerEventData(EventSystem.current) { position = new Vector2(1000, 300) });
        Assert.Equal(0.6f, H.Get<CanvasGroup>("B4").alpha);
        handler.OnEndDrag(null);
        Assert.Equal(1f, H.Get<CanvasGroup>("B4").alpha);
    }
}

/*
 * Checks start-up and the small panels. It covers the splash fades before ConLay loads, the POV
 * processor registration, the start-up fade, the first-run welcome panel and the menu key. It also
 * covers the instructions popup, the panel toggle, the dropdown sample and a plain mouse click
 * that must log no error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashShowsAPlaceholderWaitsFadesAndLoadsConLay()
    {
        H.Fresh();
        // H.Fresh builds ConLay directly, so the engine is quit again and the splash start runs
        // instead.
        EngineLoop.Quit();
        Scenes.Start();
        H.Do("wait 0.1");
        Image image = H.Get<Image>("Splash");
        Assert.Matches("^splashImage[0-2]$", image.sprite.name);
        // The waits add up. About 4.9 s in, the splash is fully opaque, and at 6.4 s it is half
        // faded. At 8.1 s ConLay is loaded and the splash is near opaque again. At 9.6 s it is
        // half faded, and by 11.2 s it is gone.
        H.Do("wait 4.8");
        Assert.Equal(1f, image.color.a);
        H.Do("wait 1.5");
        Assert.InRange(image.color.a, 0.3f, 0.7f);
        H.Do("wait 1.7");
        Assert.True(H.Obj("Canvas").activeInHierarchy);
        Assert.NotNull(H.Script<ProfileManager>());
        Assert.InRange(image.color.a, 0.9f, 1f);
        H.Do("wait 1.5");
        Assert.InRange(image.color.a, 0.3f, 0.7f);
        H.Do("wait 1.6");
        Assert.Null(H.Obj("Splash"));

        // Reads the Input System's non-public processor table through reflection to check that
        // POVToDirection is registered under that name.
        var processors = (Dictionary<string, Type>)typeof(InputSystem).GetField("processors", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Equal(typeof(POVToDirectionProcessor), processors["POVToDirection"]);
    }

    [Fact]
    public void StartUpFadeFallsToZeroOverTwoSecondsThenHides()
    {
        H.Fresh();
        CanvasGroup group = H.Get<CanvasGroup>("FadeOutUI.canvasGroup");
        // Alpha is about 0.5 after one second and 0 after 2.1 seconds, when the object is switched
        // off.
        H.Do("wait 1");
        Assert.InRange(group.alpha, 0.4f, 0.6f);
        H.Do("wait 1.1");
        Assert.Equal(0f, group.alpha);
        Assert.False(H.Obj("FadeOutUI").activeSelf);
    }

    [Fact]
    public void FirstRunShowsTheWelcomePanelOneFrameAfterStartUntilClosed()
    {
        // H.Fresh is not used, since its 0.05 s wait would already pass the frame in which the
        // panel appears. The data folder is set by hand instead.
        EngineLoop.Quit();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "overlay-tests", Guid.NewGuid().ToString("N")));
        Scenes.BuildConLay();
        Assert.False(H.Obj("ProfileManager.WelcomePanel").activeSelf);
        // An empty command run lets that frame pass.
        H.Do("");
        Assert.True(H.Obj("ProfileManager.WelcomePanel").activeSelf);
        H.Do("call ProfileManager.CloseWelcomePanel");
        Assert.False(H.Obj("ProfileManager.WelcomePanel").activeSelf);
    }

    [Fact]
    public void MenuStartsHiddenAndEachPressOfMToggles()
    {
        H.Fresh();
        Assert.False(H.Obj("MenuManager.menu").activeSelf);
        H.Do("press /Keyboard/m");
        Assert.True(H.Obj("MenuManager.menu").activeSelf);
        // The key is released before the second press so that the press counts again.
        H.Do("release /Keyboard/m", "press /Keyboard/m");
        Assert.False(H.Obj("MenuManager.menu").activeSelf);
    }

    [Fact]
    public void InstructionsHoldTheResourceTextAndOpenAndClose()
    {
        H.Fresh();
        Assert.False(H.Obj("InstructionsPopup.instructionsPanel").activeSelf);
        // The panel text must match Resources/Instructions.txt next to the test binary.
        string expected = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Instructions.txt"));
        Assert.Equal(expected, H.Get<TMP_Text>("InstructionsPopup.instructionsText").text);
        H.Do("call InstructionsPopup.OpenInstructions");
        Assert.True(H.Obj("InstructionsPopup.instructionsPanel").activeSelf);
        H.Do("call InstructionsPopup.CloseInstructions");
        Assert.False(H.Obj("InstructionsPopup.instructionsPanel").activeSelf);
    }

    [Fact]
    public void PanelToggleStartsAsThePanelIsAndShowsOrHidesIt()
    {
        H.Fresh();
        // The toggle starts on because the panel starts shown.
        Assert.True(H.Get<Toggle>("PanelToggleController.panelToggle").isOn);
        H.Do("toggle PanelToggleController.panelToggle off");
        Assert.False(H.Obj("PanelToggleController.panelToControl").activeSelf);
        H.Do("toggle PanelToggleController.panelToggle on");
        Assert.True(H.Obj("PanelToggleController.panelToControl").activeSelf);
    }

    [Fact]
    public void DropdownSampleAsksForASelectionThenReportsBothIndices()
    {
        H.Fresh();
        H.Do("call DropdownSample.OnButtonClick");
        Assert.Equal("Error: Please make a selection", H.Get<TMP_Text>("DropdownSample.text").text);
        H.Do("pick DropdownSample.dropdownWithoutPlaceholder 1", "pick DropdownSample.dropdownWithPlaceholder 2", "call DropdownSample.OnButtonClick");
        // Both indices appear in the message, the one without a placeholder first.
        Assert.Equal("Selected values:\n1 - 2", H.Get<TMP_Text>("DropdownSample.text").text);
    }

    [Fact]
    public void LeftClickRaycastsTheUiWithoutFault()
    {
        H.Fresh();
        H.Do("move /Mouse/position 960 540", "press /Mouse/leftButton", "release /Mouse/leftButton", "click B1");
        H.NoErrors();
    }
}

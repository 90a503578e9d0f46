/*
 * Checks saving, picking, deleting and restoring profiles. A save writes Profile_<name>.json into
 * the data folder with bindings, toggles, colours, styles, labels and element positions. It also
 * adds the name to the dropdown and records it as the last used profile, which a restart applies.
 * Picking Default resets positions, labels and bindings, and picking a saved profile brings them
 * back.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileTests
{
    static Vector2 At(string name) => ((RectTransform)H.Obj(name).transform).anchoredPosition;
    static TMP_Dropdown Dropdown => H.Get<TMP_Dropdown>("ProfileManager.profileDropdown");
    static string[] Options => Dropdown.options.Select(o => o.text).ToArray();
    /// <summary>
    /// Skips entries that compare equal to null before reading each label's text.
    /// </summary>
    static string[] LabelTexts => H.Script<TextLabelManager>().activeLabels.Where(l => l != null).Select(l => l.GetComponent<TMP_Text>().text).ToArray();

    /// <summary>
    /// The name has to be typed into the field before the save button is clicked.
    /// </summary>
    static void Save(string name) => H.Do($"type ProfileManager.profileNameInputField {name}", "click ProfileManager.saveButton");

    [Fact]
    public void SavingWritesTheWholeSetupListsItAndRemembersIt()
    {
        H.Fresh();
        H.Do("click MenuManager.B3rebindButton", "press /Joystick/button9", "release /Joystick/button9");
        H.Do("toggle InputToggleManager.R_XInversionToggle on", "toggle InputToggleManager.B7VisibilityToggle off", "slide StyleManager.dualAxisStyleSlider 4");
        H.Colours("ColorControlManager.sliderGroups[1]", 0.25f, 0.5f, 1f);
        H.Do("type TextLabelManager.customTextInput Note", "call TextLabelManager.AddLabel", "drag B4 1003 296");
        H.Do("type ButtonLabelHandler.inputField Fire", "call ButtonLabelHandler.AddButtonLabelB1");
        Save("Race");

        JObject saved = JObject.Parse(File.ReadAllText(H.ProfileFile("Race")));
        Assert.Equal("/Joystick/button9", (string)saved["bindings"]["B3"]);
        // B9 lost button 9 to B3, so its binding is saved as an empty string.
        Assert.Equal("", (string)saved["bindings"]["B9"]);
        Assert.True((bool)saved["inversionToggles"]["R_X"]);
        Assert.False((bool)saved["visibilityToggles"]["B7"]);
        Assert.Equal(0.25f, (float)saved["colorSettings"][1]["hue"]);
        Assert.Equal(4, (int)saved["dualAxisStyleIndex"]);
        Assert.Equal("Note", (string)saved["textLabelDataList"].Single()["text"]);
        Assert.Equal("Fire", (string)saved["buttonLabelDataList"].Single()["text"]);
        // 40 is B4's snapped x after the drag to (1003, 296).
        Assert.Equal(40f, (float)saved["uiElementPositions"]["B4"]["x"]);
        Assert.Equal(new[] { "Default", "Race" }, Options);
        // The last used name is stored in PlayerPrefs under lastUsedProfile.
        Assert.Equal("Race", PlayerPrefs.GetString("lastUsedProfile", ""));
    }

    [Fact]
    public void EmptyNameSavesNothingAndDefaultCannotBeDeleted()
    {
        H.Fresh();
        // An empty name writes no profile file and logs a warning.
        Save("");
        Assert.Empty(Directory.GetFiles(H.Data, "Profile_*.json"));
        Assert.Contains("[Warning] Profile name cannot be empty.", H.Log);
        // Delete is refused with a warning while Default is the selected profile.
        H.Do("click ProfileManager.deleteButton");
        Assert.Contains("[Warning] Default profile cannot be deleted.", H.Log);
        Assert.Equal(new[] { "Default" }, Options);
    }

    [Fact]
    public void PickingAppliesAProfileAndASavedAgainProfileKeepsBindingsAndOneButtonLabel()
    {
        H.Fresh();
        H.Do("click MenuManager.B3rebindButton", "press /Joystick/button9", "release /Joystick/button9");
        H.Do("type ButtonLabelHandler.inputField Fire", "call ButtonLabelHandler.AddButtonLabelB1", "drag B4 1003 296");
        Save("P");
        // Index 0 is Default, which puts B4 back at (965, -438), removes the labels and restores
        // B3's default path. Index 1 is the saved P.
        H.Do("pick ProfileManager.profileDropdown 0");
        Assert.Equal(new Vector2(965, -438), At("B4"));
        Assert.Empty(LabelTexts);
        Assert.Equal("<Joystick>/button3", RebindManager.Instance.B3Action.bindings[0].effectivePath);
        H.Do("pick ProfileManager.profileDropdown 1");
        Assert.Equal(new Vector2(40, -240), At("B4"));
        Assert.Equal(new[] { "Fire" }, LabelTexts);

        // The restart loads P. Saving it again must keep B3 on button 9 and must not duplicate the
        // Fire label after the next restart.
        H.Restart();
        Save("P");
        H.Restart();
        Assert.Equal("/Joystick/button9", (string)JObject.Parse(File.ReadAllText(H.ProfileFile("P")))["bindings"]["B3"]);
        H.Do("press /Joystick/button9");
        Assert.True(ButtonHandler.Instance.IsButtonActive("B3"));
        Assert.Equal(new[] { "Fire" }, LabelTexts);
    }

    [Fact]
    public void DeletingRemovesTheFileAndAppliesAnotherProfile()
    {
        H.Fresh();
        H.Do("drag B4 1003 296");
        Save("P");
        H.Do("click ProfileManager.deleteButton");
        Assert.False(File.Exists(H.ProfileFile("P")));
        Assert.Equal(new[] { "Default" }, Options);
        // After the delete, Default is applied, so B4 is back at its default position.
        Assert.Equal(new Vector2(965, -438), At("B4"));
    }

    [Fact]
    public void RestartAppliesTheLastUsedProfileWithoutTheWelcomePanel()
    {
        H.Fresh();
        H.Do("drag B4 1003 296", "slide StyleManager.buttonIndicatorSlider 1");
        Save("P");
        H.Restart();
        // The restart applies P: B4 keeps its snapped place, B1 gets the chosen indicator sprite,
        // the welcome panel stays hidden and the dropdown caption shows P.
        Assert.Equal(new Vector2(40, -240), At("B4"));
        Assert.Equal("buttonIndicator1", H.Get<Image>("B1").sprite.name);
        Assert.False(H.Obj("ProfileManager.WelcomePanel").activeSelf);
        Assert.Equal("P", Dropdown.captionText.text);
    }
}

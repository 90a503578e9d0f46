/*
 * Saves, lists, loads and deletes named settings profiles, each a JSON file named
 * Profile_<name>.json in Application.persistentDataPath. Saving collects state from the rebind,
 * toggle, colour, label, style and drag components into a Profile and writes it. Loading parses a
 * file, pushes each part back into those components and selects the name in the dropdown. The
 * dropdown lists the files on disk plus a Default entry, which is read from an embedded JSON
 * string instead of a file. Awake wires the buttons and dropdown; a frame later the profile named
 * in PlayerPrefs is loaded, or a welcome panel is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class ProfileManager : MonoBehaviour
{
    private List<Profile> profiles = new List<Profile>();
    public TMP_InputField profileNameInputField;
    public TMP_Dropdown profileDropdown;
    public Button saveButton;
    public Button deleteButton;
    public RebindManager rebindManager;
    public InputToggleManager inputToggleManager;
    public ButtonColorManager buttonColorManager;
    public ColorControlManager colorControlManager;
    public ChromaSlider chromaSlider;
    public TextLabelManager textLabelManager;
    public ButtonLabelHandler buttonLabelHandler;
    public GameObject WelcomePanel;

    /// <summary>
    /// Built-in profile used whenever the Default entry is chosen, parsed fresh by
    /// GetDefaultProfile on every use. Its property names must match the Profile fields. Only
    /// entries the components look up take effect: for example, uiElementPositions entries are
    /// matched against GameObject names, and an element with no entry keeps its current position.
    /// </summary>
    private const string defaultProfileJson = @"{
    ""name"": ""Default"",
    ""bindings"": {},
    ""inversionToggles"": {
        ""R_Y"": false,
        ""R_X"": false,
        ""L_Y"": false,
        ""L_X"": false,
        ""R_Y1"": false,
        ""R_X1"": false,
        ""L_Y1"": false,
        ""L_X1"": false,
        ""SA_Vertical"": false,
        ""SA_Horizontal"": false,
        ""SA_Throttle"": false
    },
    ""colorSettings"": [
        {
            ""hue"": 1.0,
            ""value"": 0.477,
            ""alpha"": 0.705
        },
        {
            ""hue"": 1.0,
            ""value"": 0.477,
            ""alpha"": 0.705
        },
        {
            ""hue"": 1.0,
            ""value"": 0.477,
            ""alpha"": 0.705
        },
        {
            ""hue"": 1.0,
            ""value"": 0.477,
            ""alpha"": 0.705
        },
        {
            ""hue"": 1.0,
            ""value"": 0.477,
            ""alpha"": 0.705
        },
        {
            ""hue"": 1.0,
            ""value"": 0.477,
            ""alpha"": 0.705
        }
    ],
    ""normalColor"": {
        ""r"": 0.74,
        ""g"": 0.0,
        ""b"": 0.0,
        ""a"": 0.74
    },
    ""activatedColor"": {
        ""r"": 0.0,
        ""g"": 0.74,
        ""b"": 0.10952,
        ""a"": 0.74
    },
    ""rgbColorSetting"": {
        ""red"": 0.0,
        ""green"": 0.0,
        ""blue"": 0.0,
        ""alpha"": 255.0
    },
    ""dualAxisStyleIndex"": 18,
    ""dualAxisIndicatorIndex"": 0,
    ""singleAxisStyleIndex"": 21,
    ""singleAxisIndicatorIndex"": 1,
    ""buttonIndicatorIndex"": 0,
    ""textLabelDataList"": [],
    ""buttonLabelDataList"": [],
    ""buttonVisibility"": {
        ""B1"": true,
        ""B2"": true,
        ""B3"": true,
        ""B4"": true,
        ""B5"": true,
        ""B6"": true,
        ""B7"": true,
        ""B8"": true,
        ""B9"": true,
        ""B10"": true,
        ""B11"": true,
        ""B12"": true,
        ""B13"": true,
        ""B14"": true,
        ""B15"": true,
        ""B16"": true,
        ""B17"": true,
        ""B18"": true,
        ""B19"": true,
        ""B20"": true,
        ""B21"": true
    },
    ""uiElementPositions"": {
        ""B17"": {
            ""x"": 494.0,
            ""y"": -641.0
        },
        ""B14"": {
            ""x"": 15.0,
            ""y"": -643.0
        },
        ""DualAaxis-Background"": {
            ""x"": 565.0,
            ""y"": -116.0
        },
        ""B2"": {
            ""x"": 652.0,
            ""y"": -435.0
        },
        ""B13"": {
            ""x"": 1126.0,
            ""y"": -544.0
        },
        ""B4"": {
            ""x"": 965.0,
            ""y"": -438.0
        },
        ""B9"": {
            ""x"": 494.0,
            ""y"": -538.0
        },
        ""DualAxis3-Background"": {
            ""x"": 42.0,
            ""y"": 403.9999
        },
        ""B21"": {
            ""x"": 1129.99963,
            ""y"": -641.0
        },
        ""DualAxis1-Background"": {
            ""x"": 565.0,
            ""y"": 403.9999
        },
        ""DualAxis2-Background"": {
            ""x"": 39.0,
            ""y"": -116.0
        },
        ""Hat1"": {
            ""x"": -333.0,
            ""y"": 271.0
        },
        ""B18"": {
            ""x"": 650.999634,
            ""y"": -643.0
        },
        ""B6"": {
            ""x"": 14.0,
            ""y"": -540.0
        },
        ""B19"": {
            ""x"": 812.0,
            ""y"": -643.0
        },
        ""B15"": {
            ""x"": 176.0,
            ""y"": -643.0
        },
        ""B11"": {
            ""x"": 808.0,
            ""y"": -542.0
        },
        ""ThrustIndicator"": {
            ""x"": -7.0,
            ""y"": -121.0
        },
        ""RollIndicator"": {
            ""x"": 165.0,
            ""y"": -430.0
        },
        ""B3"": {
            ""x"": 811.0,
            ""y"": -438.0
        },
        ""B12"": {
            ""x"": 963.0,
            ""y"": -542.0
        },
        ""B16"": {
            ""x"": 336.0,
            ""y"": -643.0
        },
        ""B5"": {
            ""x"": 1124.0,
            ""y"": -434.0
        },
        ""B1"": {
            ""x"": 494.0,
            ""y"": -435.0
        },
        ""B20"": {
            ""x"": 971.999634,
            ""y"": -643.0
        },
        ""B8"": {
            ""x"": 334.0,
            ""y"": -540.0
        },
        ""ThrottleIndicator"": {
            ""x"": 107.999634,
            ""y"": -129.0
        },
        ""Hat2"": {
            ""x"": -334.0,
            ""y"": 537.0
        },
        ""B7"": {
            ""x"": 175.0,
            ""y"": -540.0
        },
        ""B10"": {
            ""x"": 653.0,
            ""y"": -545.0
        }
    },
    ""visibilityToggles"": {
        ""DualAxis_R"": true,
        ""DualAxis_L"": true,
        ""DualAxis_R1"": true,
        ""DualAxis_L1"": true,
        ""SingleAxisVertical"": true,
        ""SingleAxisHorizontal"": true,
        ""SA_Throttle"": true,
        ""B1"": true,
        ""B2"": true,
        ""B3"": true,
        ""B4"": true,
        ""B5"": true,
        ""B6"": true,
        ""B7"": true,
        ""B8"": true,
        ""B9"": true,
        ""B10"": true,
        ""B11"": true,
        ""B12"": true,
        ""B13"": true,
        ""B14"": true,
        ""B15"": true,
        ""B16"": true,
        ""B17"": true,
        ""B18"": true,
        ""B19"": true,
        ""B20"": true,
        ""B21"": true,
        ""Hat1"": true,
        ""Hat2"": true
    }
}";

    /// <summary>
    /// Every check only logs. Awake still goes on to add listeners, and InitializeAfterFrame checks
    /// the same references again through AreAllComponentsInitialized before loading anything.
    /// </summary>
    private void Awake()
    {
        if (saveButton == null)
        {
            Debug.LogError("SaveButton is not assigned.");
        }
        if (deleteButton == null)
        {
            Debug.LogError("DeleteButton is not assigned.");
        }
        if (profileDropdown == null)
        {
            Debug.LogError("ProfileDropdown is not assigned.");
        }
        if (profileNameInputField == null)
        {
            Debug.LogError("ProfileNameInputField is not assigned.");
        }
        if (rebindManager == null)
        {
            Debug.LogError("RebindManager is not assigned.");
        }
        if (inputToggleManager == null)
        {
            Debug.LogError("InputToggleManager is not assigned.");
        }
        if (buttonColorManager == null)
        {
            Debug.LogError("ButtonColorManager is not assigned.");
        }
        if (colorControlManager == null)
        {
            Debug.LogError("ColorControlManager is not assigned.");
        }
        if (chromaSlider == null)
        {
            Debug.LogError("ChromaSlider is not assigned.");
        }
        if (textLabelManager == null)
        {
            Debug.LogError("TextLabelManager is not assigned.");
        }
        if (buttonLabelHandler == null)
        {
            Debug.LogError("ButtonLabelHandler is not assigned.");
        }

        saveButton.onClick.AddListener(SaveCurrentProfile);
        deleteButton.onClick.AddListener(DeleteSelectedProfile);
        // The dropdown's int argument is ignored because LoadSelectedProfile reads the current
        // value itself. Any change of value, whether from the user or from code assigning value,
        // triggers a load through this listener.
        profileDropdown.onValueChanged.AddListener(delegate { LoadSelectedProfile(); });

        // Loading is deferred to a coroutine that resumes next frame, by which point components
        // active at scene load have run Start.
        StartCoroutine(InitializeAfterFrame());
    }

    private System.Collections.IEnumerator InitializeAfterFrame()
    {
        yield return null; // Wait one frame.
        // If any reference is missing, nothing is loaded and one error is logged, leaving the
        // scene as it is.
        if (AreAllComponentsInitialized())
        {
            // Cleared before the first load so the initial profile starts from an empty label set.
            buttonLabelHandler.ClearButtonLabels();
            textLabelManager.ClearTextLabels();
            LoadInitialProfile();
        }
        else
        {
            Debug.LogError("Not all components are initialized.");
        }
    }

    private bool AreAllComponentsInitialized()
    {
        return saveButton != null && deleteButton != null && profileDropdown != null && 
               profileNameInputField != null && rebindManager != null && 
               inputToggleManager != null && buttonColorManager != null && colorControlManager != null &&
               chromaSlider != null && textLabelManager != null && buttonLabelHandler != null;
    }

    /// <summary>
    /// Reads the last used name from PlayerPrefs, defaulting to Default. A name counts only when
    /// its file exists. On a first run nothing has been saved, so Default has no file and the
    /// welcome panel is shown instead of loading the embedded default profile.
    /// </summary>
    private void LoadInitialProfile()
    {
        string lastProfileName = PlayerPrefs.GetString("lastUsedProfile", "Default");
        Debug.Log("Loading initial profile: " + lastProfileName);

        // Populated before loading so LoadProfile can find the name's index among the options.
        RefreshProfileDropdown(); // Ensure dropdown is populated

        if (ProfileExists(lastProfileName))
        {
            LoadProfile(lastProfileName);
            int lastProfileIndex = profileDropdown.options.FindIndex(option => option.text == lastProfileName);
            if (lastProfileIndex >= 0)
            {
                profileDropdown.value = lastProfileIndex;
                profileDropdown.captionText.text = lastProfileName;
            }
            else
            {
                profileDropdown.value = 0;
                profileDropdown.captionText.text = profileDropdown.options[0].text;
            }
        }
        else
        {
            if (WelcomePanel != null)
            {
                WelcomePanel.SetActive(true);
            }
            else
            {
                Debug.LogWarning("WelcomePanel is not assigned in the inspector.");
            }
        }
    }

    /// <summary>
    /// Checks only that the file is present; it is not parsed, so a damaged file still counts as
    /// existing.
    /// </summary>
    private bool ProfileExists(string profileName)
    {
        string profilePath = GetProfileFilePath(profileName);
        return File.Exists(profilePath);
    }

    public void CloseWelcomePanel()
    {
        if (WelcomePanel != null)
        {
            WelcomePanel.SetActive(false);
        }
        else
        {
            Debug.LogWarning("WelcomePanel is not assigned in the inspector.");
        }
    }

    /// <summary>
    /// Builds a Profile from the current state of every component and writes it, replacing any file
    /// already saved under the same name. An empty name aborts with a warning. A name holding
    /// characters invalid in file names makes File.WriteAllText throw.
    /// </summary>
    public void SaveCurrentProfile()
    {
        string profileName = profileNameInputField.text;
        if (string.IsNullOrEmpty(profileName))
        {
            Debug.LogWarning("Profile name cannot be empty.");
            return;
        }

        Dictionary<string, Vector2DTO> uiElementPositions = new Dictionary<string, Vector2DTO>();
        // Positions are keyed by GameObject name, so draggable elements need distinct names.
        // Dictionary.Add throws on a repeated key, which ends the save before anything is written.
        var uiElements = UnityEngine.Object.FindObjectsByType<UIDragHandler>(FindObjectsSortMode.None);
        foreach (var element in uiElements)
        {
            uiElementPositions.Add(element.gameObject.name, new Vector2DTO(element.GetPosition()));
        }

        // Update label positions before saving the profile
        if (textLabelManager != null)
        {
            // Run before the Profile is built so that GetLabelDataList below returns the updated
            // data.
            foreach (var label in textLabelManager.activeLabels)
            {
                textLabelManager.UpdateLabelDataPosition(label);
            }
        }
        else
        {
            Debug.LogError("TextLabelManager is not set.");
            // Returning here means no file is written and PlayerPrefs stays unchanged.
            return;
        }

        // Each part falls back to an empty collection or a fixed colour when its source is
        // missing. Colours come from the static ButtonColorManager.Instance, not the
        // buttonColorManager field, and buttonVisibility is always written as an empty dictionary.
        // Label data with isButtonLabel set is dropped from textLabelDataList, because button
        // labels are saved separately through buttonLabelHandler.
        Profile profile = new Profile
        {
            name = profileName,
            bindings = rebindManager?.GetBindingPaths() ?? new Dictionary<string, string>(),
            inversionToggles = inputToggleManager?.GetInversionToggleStates() ?? new Dictionary<string, bool>(),
            visibilityToggles = inputToggleManager?.GetVisibilityToggleStates() ?? new Dictionary<string, bool>(),
            colorSettings = colorControlManager?.GetCurrentSettings() ?? new List<ColorSetting>(),
            buttonVisibility = new Dictionary<string, bool>(),
            normalColor = ButtonColorManager.Instance != null ? new ColorDto(ButtonColorManager.Instance.NormalColor) : new ColorDto(Color.white),
            activatedColor = ButtonColorManager.Instance != null ? new ColorDto(ButtonColorManager.Instance.ActivatedColor) : new ColorDto(Color.green),
            rgbColorSetting = chromaSlider?.GetCurrentColorSetting() ?? new RGBColorSetting(),
            textLabelDataList = textLabelManager?.GetLabelDataList().Where(label => !label.isButtonLabel).ToList() ?? new List<TextLabelData>(),
            buttonLabelDataList = buttonLabelHandler?.GetButtonLabelData() ?? new List<ButtonLabelData>(),
            uiElementPositions = uiElementPositions
        };

        StyleManager styleManager = UnityEngine.Object.FindFirstObjectByType<StyleManager>();
        if (styleManager != null)
        {
            // Slider values are floats, so they are rounded to whole indices. Mathf.RoundToInt
            // sends halves to the even integer, so 18.5 becomes 18 and 21.5 becomes 22.
            profile.dualAxisStyleIndex = Mathf.RoundToInt(styleManager.dualAxisStyleSlider.value);
            profile.dualAxisIndicatorIndex = Mathf.RoundToInt(styleManager.dualAxisIndicatorSlider.value);
            profile.singleAxisStyleIndex = Mathf.RoundToInt(styleManager.singleAxisStyleSlider.value);
            profile.singleAxisIndicatorIndex = Mathf.RoundToInt(styleManager.singleAxisIndicatorSlider.value);
            profile.buttonIndicatorIndex = Mathf.RoundToInt(styleManager.buttonIndicatorSlider.value);
        }
        else
        {
            // Without a StyleManager, the five style indices keep the int default of 0.
            Debug.LogWarning("StyleManager is not set.");
        }

        // Serialize the profile
        var settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = new List<JsonConverter> { new ColorJsonConverter() },
            Formatting = Formatting.Indented
        };

        // The settings above make Newtonsoft skip self-referencing properties rather than throw,
        // and write indented JSON.
        string json = JsonConvert.SerializeObject(profile, settings);
        Debug.Log("SaveCurrentProfile: JSON=" + json);
        
        string profilePath = GetProfileFilePath(profileName);
        // Example: the name Race is written to persistentDataPath/Profile_Race.json, and
        // RefreshProfileDropdown later strips the Profile_ prefix to show Race again.
        File.WriteAllText(profilePath, json);

        // Save the last used profile
        PlayerPrefs.SetString("lastUsedProfile", profileName);
        // Save flushes PlayerPrefs to storage now, so the next start finds this name even if the
        // app does not quit normally.
        PlayerPrefs.Save();

        // The rebuild resets the dropdown, so the name just saved is selected afterwards, without
        // loading it again.
        RefreshProfileDropdown();

        // Show the saved profile in the dropdown caption
        profileDropdown.SetValueWithoutNotify(profileDropdown.options.FindIndex(option => option.text == profile.name));
        profileDropdown.captionText.text = profile.name;

        Debug.Log("Profile data updated and ready for save.");
    }

    /// <summary>
    /// Default always comes from the embedded JSON, even when a Profile_Default.json file exists.
    /// Within this class, such a file is only read at startup, when LoadInitialProfile passes the
    /// name to LoadProfile.
    /// </summary>
    public void LoadSelectedProfile()
    {
        // Uses the option text as the profile name, which matches the file name without its
        // Profile_ prefix and .json extension.
        string profileName = profileDropdown.options[profileDropdown.value].text;
        if (profileName == "Default")
        {
            LoadDefaultProfile();
            return;
        }
        LoadProfile(profileName);
    }

    /// <summary>
    /// Removes the selected profile's file and reselects an entry. Default is refused because its
    /// data is embedded, not a file of its own.
    /// </summary>
    public void DeleteSelectedProfile()
    {
        string profileName = profileDropdown.options[profileDropdown.value].text;
        if (profileName == "Default")
        {
            Debug.LogWarning("Default profile cannot be deleted.");
            return;
        }
        DeleteProfile(profileName);

        RefreshProfileDropdown();

        if (profileDropdown.options.Count > 0)
        {
            // Keeps the index inside the rebuilt list: if value is 2 but only 2 options remain,
            // Clamp gives 1. The following load applies whichever profile ends up selected.
            profileDropdown.value = Mathf.Clamp(profileDropdown.value, 0, profileDropdown.options.Count - 1);
            LoadSelectedProfile();
        }
        else
        {
            LoadDefaultProfile();
        }
    }

    /// <summary>
    /// Reads and parses the file, then clears the labels so the profile's labels replace the
    /// current ones rather than add to them. It then applies bindings, toggles, colours, labels,
    /// style indices and element positions in turn, and points the dropdown at the name. A missing
    /// file falls back to ApplyDefaultBindings, which passes empty bindings and inversion toggles
    /// but leaves colours, labels and layout as they were.
    /// </summary>
    public void LoadProfile(string profileName)
    {
        string profilePath = GetProfileFilePath(profileName);
        if (File.Exists(profilePath))
        {
            string json = File.ReadAllText(profilePath);
            // Fields absent from the file come back as null or 0, except buttonVisibility and
            // uiElementPositions, which keep their empty dictionaries. Each value is handed on to
            // the components as is.
            Profile profile = JsonConvert.DeserializeObject<Profile>(json);

            // Checked before anything is applied, so a missing component stops the load and leaves
            // the current state untouched.
            if (!AreAllComponentsInitialized())
            {
                Debug.LogError("One or more managers are not initialized.");
                return;
            }

            Debug.Log("Loaded visibility toggles: " + JsonConvert.SerializeObject(profile.visibilityToggles));
            buttonLabelHandler.ClearButtonLabels();
            textLabelManager.ClearTextLabels(); // Clear existing labels before loading new ones

            RebindManager.Instance.ApplyBindings(profile.bindings);
            InputToggleManager.Instance.ApplyInversionToggles(profile.inversionToggles);
            InputToggleManager.Instance.ApplyVisibilityToggles(profile.visibilityToggles);
            ColorControlManager.Instance.ApplySettings(profile.colorSettings);
            ButtonColorManager.Instance.ApplyNormalColorSetting(profile.normalColor.ToColor());
            ButtonColorManager.Instance.ApplyActivatedColorSetting(profile.activatedColor.ToColor());
            chromaSlider.ApplyColorSetting(profile.rgbColorSetting);
            // The filter mirrors the save step, so a button label stored in the text list is never
            // created as a plain label.
            textLabelManager.LoadLabels(profile.textLabelDataList.Where(label => !label.isButtonLabel).ToList()); // Exclude button labels
            buttonLabelHandler.ApplyButtonLabelData(profile.buttonLabelDataList);

            // Apply the style indices
            StyleManager styleManager = UnityEngine.Object.FindFirstObjectByType<StyleManager>();
            if (styleManager != null)
            {
                // Setting each slider keeps the style controls in step with the loaded indices.
                styleManager.dualAxisStyleSlider.value = profile.dualAxisStyleIndex;
                styleManager.dualAxisIndicatorSlider.value = profile.dualAxisIndicatorIndex;
                styleManager.singleAxisStyleSlider.value = profile.singleAxisStyleIndex;
                styleManager.singleAxisIndicatorSlider.value = profile.singleAxisIndicatorIndex;
                styleManager.buttonIndicatorSlider.value = profile.buttonIndicatorIndex;

                // Trigger the change in style based on the loaded index values
                styleManager.ChangeDualAxisStyle(profile.dualAxisStyleIndex);
                styleManager.ChangeDualAxisIndicator(profile.dualAxisIndicatorIndex);
                styleManager.ChangeSingleAxisStyle(profile.singleAxisStyleIndex);
                styleManager.ChangeSingleAxisIndicator(profile.singleAxisIndicatorIndex);
                styleManager.ChangeButtonIndicator(profile.buttonIndicatorIndex);
            }

            UIDragHandler[] uiElements = UnityEngine.Object.FindObjectsByType<UIDragHandler>(FindObjectsSortMode.None);
            foreach (UIDragHandler uiElement in uiElements)
            {
                // Elements with no entry under their GameObject name keep their current position,
                // so a profile saved before an element existed leaves that element where it is.
                if (profile.uiElementPositions.TryGetValue(uiElement.gameObject.name, out Vector2DTO position))
                {
                    uiElement.SetPosition(position.ToVector2());
                }
            }

            // Assigning value fires onValueChanged only when the index changes. That listener
            // calls LoadSelectedProfile with the newly selected name; when the index is already
            // current, nothing more happens.
            int profileIndex = profileDropdown.options.FindIndex(option => option.text == profileName);
            if (profileIndex >= 0)
            {
                profileDropdown.value = profileIndex;
                profileDropdown.captionText.text = profileName;
            }
            else
            {
                profileDropdown.value = 0;
                profileDropdown.captionText.text = profileDropdown.options[0].text;
            }
        }
        else
        {
            Debug.Log("Profile file not found, using default settings.");
            ApplyDefaultBindings();
        }
    }
    /// <summary>
    /// Rebuilds the options from the Profile_*.json files in persistentDataPath, in the order
    /// Directory.GetFiles returns them, which is not guaranteed to be sorted. Default is put first
    /// only when no Profile_Default.json supplies it, so the list never holds it twice.
    /// </summary>
    private void RefreshProfileDropdown()
    {
        profileDropdown.ClearOptions();
        List<string> profileNames = new List<string>();
        string[] profileFiles = Directory.GetFiles(Application.persistentDataPath, "Profile_*.json");
        foreach (var file in profileFiles)
        {
            // Example: Profile_Race.json gives Profile_Race without its extension, and dropping
            // the first eight characters leaves Race.
            string profileName = Path.GetFileNameWithoutExtension(file).Substring("Profile_".Length);
            profileNames.Add(profileName);
        }
        if (!profileNames.Contains("Default"))
        {
            profileNames.Insert(0, "Default");
        }
        profileDropdown.AddOptions(profileNames);
    }

    /// <summary>
    /// Used when a named file is missing. It passes empty dictionaries to the rebind and toggle
    /// managers, and then only a log message follows.
    /// </summary>
    private void ApplyDefaultBindings()
    {
        var defaultBindings = new Dictionary<string, string>();
        RebindManager.Instance.ApplyBindings(defaultBindings);

        var defaultInversionToggles = new Dictionary<string, bool>();
        InputToggleManager.Instance.ApplyInversionToggles(defaultInversionToggles);

        UpdateUIForNoBindings();
    }

    private void UpdateUIForNoBindings()
    {
        Debug.Log("No bindings are set. Please configure your controls.");
    }

    /// <summary>
    /// Drops the entry from the in-memory list and the dropdown, deletes the file if present, then
    /// rebuilds the options from disk. The final list therefore reflects the files that remain.
    /// </summary>
    private void DeleteProfile(string profileName)
    {
        profiles.RemoveAll(profile => profile.name == profileName);
        // Relies on the dropdown value still pointing at the profile being deleted, as it does
        // when called from DeleteSelectedProfile.
        profileDropdown.options.RemoveAt(profileDropdown.value);
        string profilePath = GetProfileFilePath(profileName);
        if (File.Exists(profilePath))
        {
            File.Delete(profilePath);
        }
        RefreshProfileDropdown();
    }

    /// <summary>
    /// Builds persistentDataPath/Profile_&lt;name&gt;.json with the name placed in the file name
    /// unchanged. The same text always maps to the same file, so saving under an existing name
    /// overwrites it.
    /// </summary>
    private string GetProfileFilePath(string profileName)
    {
        return Path.Combine(Application.persistentDataPath, "Profile_" + profileName + ".json");
    }

 /// <summary>
 /// Parses the embedded JSON on each call, so callers get a fresh Profile they may change freely.
 /// If parsing throws JsonSerializationException, an empty Profile is returned in which only
 /// buttonVisibility and uiElementPositions are set and the rest are null or 0.
 /// </summary>
 Profile GetDefaultProfile()
{
    try
    {
        return JsonConvert.DeserializeObject<Profile>(defaultProfileJson);
    }
    catch (JsonSerializationException e)
    {
        Debug.LogError("Failed to deserialize default profile JSON: " + e.Message);
        return new Profile();
    }
}



    /// <summary>
    /// Applies the embedded profile in the same order LoadProfile applies a file, then selects the
    /// Default entry. Unlike LoadProfile, it does not check AreAllComponentsInitialized and does
    /// not filter textLabelDataList, whose embedded value is empty.
    /// </summary>
    public void LoadDefaultProfile()
{
    Profile defaultProfile = GetDefaultProfile();

    buttonLabelHandler.ClearButtonLabels();
    textLabelManager.ClearTextLabels();

    RebindManager.Instance.ApplyBindings(defaultProfile.bindings);
    InputToggleManager.Instance.ApplyInversionToggles(defaultProfile.inversionToggles);
    InputToggleManager.Instance.ApplyVisibilityToggles(defaultProfile.visibilityToggles);
    ColorControlManager.Instance.ApplySettings(defaultProfile.colorSettings);
    ButtonColorManager.Instance.ApplyNormalColorSetting(defaultProfile.normalColor.ToColor());
    ButtonColorManager.Instance.ApplyActivatedColorSetting(defaultProfile.activatedColor.ToColor());
    chromaSlider.ApplyColorSetting(defaultProfile.rgbColorSetting);
    textLabelManager.LoadLabels(defaultProfile.textLabelDataList);
    buttonLabelHandler.ApplyButtonLabelData(defaultProfile.buttonLabelDataList);

    StyleManager styleManager = UnityEngine.Object.FindFirstObjectByType<StyleManager>();
    if (styleManager != null)
    {
        styleManager.dualAxisStyleSlider.value = defaultProfile.dualAxisStyleIndex;
        styleManager.dualAxisIndicatorSlider.value = defaultProfile.dualAxisIndicatorIndex;
        styleManager.singleAxisStyleSlider.value = defaultProfile.singleAxisStyleIndex;
        styleManager.singleAxisIndicatorSlider.value = defaultProfile.singleAxisIndicatorIndex;
        styleManager.buttonIndicatorSlider.value = defaultProfile.buttonIndicatorIndex;

        styleManager.ChangeDualAxisStyle(defaultProfile.dualAxisStyleIndex);
        styleManager.ChangeDualAxisIndicator(defaultProfile.dualAxisIndicatorIndex);
        styleManager.ChangeSingleAxisStyle(defaultProfile.singleAxisStyleIndex);
        styleManager.ChangeSingleAxisIndicator(defaultProfile.singleAxisIndicatorIndex);
        styleManager.ChangeButtonIndicator(defaultProfile.buttonIndicatorIndex);
    }

    // Positions in the embedded JSON are matched against GameObject names, and elements whose
    // names are not listed stay where they are.
    UIDragHandler[] uiElements = UnityEngine.Object.FindObjectsByType<UIDragHandler>(FindObjectsSortMode.None);
    foreach (UIDragHandler uiElement in uiElements)
    {
        if (defaultProfile.uiElementPositions.TryGetValue(uiElement.gameObject.name, out Vector2DTO position))
        {
            uiElement.SetPosition(position.ToVector2());
        }
    }

    // Selecting Default by assignment fires the dropdown listener only if the index changes. That
    // listener sees Default and calls this method again, which then finds the index unchanged.
    int profileIndex = profileDropdown.options.FindIndex(option => option.text == "Default");
    if (profileIndex >= 0)
    {
        profileDropdown.value = profileIndex;
        profileDropdown.captionText.text = "Default";
    }
    else
    {
        profileDropdown.value = 0;
        profileDropdown.captionText.text = profileDropdown.options[0].text;
    }
}
}

/*
 * Plain data holders that ProfileManager fills, serialises to JSON with Newtonsoft and reads back.
 * Each public field becomes a JSON property of the same name, so renaming a field leaves that
 * value unread in profiles saved earlier.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Events;
using UnityEngine.InputSystem;

[System.Serializable]
public class Profile
{
    public string name;
    public Dictionary<string, string> bindings;
    /// <summary>
    /// Unlike most fields, buttonVisibility and uiElementPositions start as empty dictionaries. A
    /// Profile built with new Profile() therefore has these two set and the other reference fields
    /// null.
    /// </summary>
    public Dictionary<string, bool> buttonVisibility = new Dictionary<string, bool>();
    public Dictionary<string, bool> inversionToggles;
    public List<ColorSetting> colorSettings;
    public ColorDto normalColor; 
    public ColorDto activatedColor; 
    public RGBColorSetting rgbColorSetting;
    public int dualAxisStyleIndex;
    public int dualAxisIndicatorIndex;
    public int singleAxisStyleIndex;
    public int singleAxisIndicatorIndex;
    public int buttonIndicatorIndex;
    public List<TextLabelData> textLabelDataList;
    public List<ButtonLabelData> buttonLabelDataList;
    public Dictionary<string, Vector2DTO> uiElementPositions = new Dictionary<string, Vector2DTO>();
    public Dictionary<string, bool> visibilityToggles;
}

[System.Serializable]
public class ButtonLabelData
{
    public string actionName;
    public string text;
    public Vector2DTO position;
    public float fontSize;
    public ColorDto color; 
}

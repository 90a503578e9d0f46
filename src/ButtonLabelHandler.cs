/*
 * Keeps on-screen text labels tied to named input actions. Each subscribed label shows the
 * activated color while its action is pressed and the normal color otherwise. Labels are created
 * through TextLabelManager, and their data entries are flagged isButtonLabel so that
 * TextLabelManager.LoadLabels skips them. buttonActiveStates records the pressed state per action
 * name, and the ButtonColorManager color-change callbacks read it so that each callback recolors
 * only the matching group. GetButtonLabelData and ApplyButtonLabelData save and restore the labels
 * by action name, and ClearButtonLabels tears them all down.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class ButtonLabelHandler : MonoBehaviour
{
    public TextLabelManager textLabelManager;
    public ButtonColorManager buttonColorManager;
    public PlayerInput playerInput;
    public TMP_InputField inputField;
    /// <summary>
    /// Entries set in the Inspector are subscribed in Start, and AddButtonLabel and
    /// ApplyButtonLabelData append more. Lookups use the action name as the key, and Find returns
    /// only the first entry with that name.
    /// </summary>
    public List<ButtonLabel> buttonLabels = new List<ButtonLabel>();

    /// <summary>
    /// Pressed state keyed by action name. IsButtonActive treats a name with no key as not pressed.
    /// </summary>
    private Dictionary<string, bool> buttonActiveStates = new Dictionary<string, bool>();
    /// <summary>
    /// Each label's handlers on its action, kept so that they can be replaced and removed.
    /// </summary>
    private ActionSubscriptions subscriptions = new ActionSubscriptions();

    [Serializable]
    public class ButtonLabel
    {
        /// <summary>
        /// Must match an action in playerInput's actions. Otherwise SubscribeToAction logs an error
        /// and the label never changes color.
        /// </summary>
        public string actionName;
        public TextMeshProUGUI label;
    }

    void Start()
    {
        // ValidateComponents only logs, so Start goes on to register listeners and subscribe
        // labels even when a reference is missing.
        ValidateComponents();
        // These listeners recolor labels that already exist when the palette changes. New labels
        // read the current colors when they are created.
        buttonColorManager.OnNormalColorChanged.AddListener(UpdateAllLabelsNormalColor);
        buttonColorManager.OnActivatedColorChanged.AddListener(UpdateAllLabelsActivatedColor);
        InitializeButtonLabels();
    }

    public void InitializeButtonLabels()
    {
        // At Start this list holds only Inspector entries. An entry without a label is skipped
        // with a warning and stays unsubscribed until AddButtonLabel creates its label.
        foreach (var buttonLabel in buttonLabels)
        {
            if (buttonLabel.label != null)
            {
                SubscribeToAction(buttonLabel);
            }
            else
            {
                Debug.LogWarning($"Label for action {buttonLabel.actionName} is null at Start.");
            }
        }
    }

    private void ValidateComponents()
    {
        if (textLabelManager == null || buttonColorManager == null || playerInput == null || inputField == null)
        {
            Debug.LogError("ButtonLabelHandler: One or more required components are not assigned.");
        }
    }

    public void AddButtonLabel(string actionName)
    {
        // Reads the shared input field, so the text typed there becomes the label text. Null or
        // empty text logs a warning and changes nothing.
        string inputText = inputField.text;
        Debug.Log($"Attempting to add button label for {actionName} with text: {inputText}");

        if (string.IsNullOrEmpty(inputText))
        {
            Debug.LogWarning("Input field is empty.");
            return;
        }

        // An existing entry for the action is reused. Adding "B3" with "Jump" and then with "Run"
        // replaces the text instead of creating a second label.
        var existingLabel = buttonLabels.Find(bl => bl.actionName == actionName);
        if (existingLabel != null)
        {
            CreateOrUpdateButtonLabel(existingLabel, inputText);
        }
        else
        {
            var newButtonLabel = new ButtonLabel { actionName = actionName };
            CreateOrUpdateButtonLabel(newButtonLabel, inputText);
            buttonLabels.Add(newButtonLabel);
        }
    }

    private void CreateOrUpdateButtonLabel(ButtonLabel buttonLabel, string value)
    {
        if (buttonLabel.label == null)
        {
            Debug.Log($"Creating new label for {buttonLabel.actionName}");
            // New labels always start at (-2, 610) with size 42, the current normal color and
            // horizontal text. This five-argument call leaves the data entry's isButtonLabel
            // false, so it is flagged below.
            GameObject labelObject = textLabelManager.AddTextLabel(new Vector2(-2, 610), 42f, value, buttonColorManager.NormalColor, false);
            buttonLabel.label = labelObject.GetComponent<TextMeshProUGUI>();
            if (buttonLabel.label != null)
            {
                // The entry is found by its text and the fixed position in the live list that
                // GetLabelDataList returns, so setting the flag changes the manager's stored data.
                // If two entries share that text and spot, Find flags the first one.
                var labelData = textLabelManager.GetLabelDataList().Find(ld => ld.text == value && ld.position.ToVector2() == new Vector2(-2, 610));
                if (labelData != null)
                {
                    labelData.isButtonLabel = true;
                }
                Debug.Log($"Label for {buttonLabel.actionName} created successfully.");
            }
            else
            {
                Debug.LogError($"Failed to get TextMeshProUGUI component for label of {buttonLabel.actionName}");
            }
        }
        else
        {
            Debug.Log($"Updating existing label for {buttonLabel.actionName}");
            buttonLabel.label.text = value;
        }

        // A label whose button is held keeps the activated color.
        buttonLabel.label.color = IsButtonActive(buttonLabel.actionName) ? buttonColorManager.ActivatedColor : buttonColorManager.NormalColor;
        // Runs for updated labels as well as new ones. SubscribeToAction swaps out the label's
        // earlier handlers, so a repeat call does not stack them.
        SubscribeToAction(buttonLabel);
    }

    private void SubscribeToAction(ButtonLabel buttonLabel)
    {
        if (buttonLabel.label == null)
        {
            Debug.LogWarning($"Label for action {buttonLabel.actionName} is null before subscribing to action.");
            return;
        }

        // Passing false makes FindAction return null for an unknown name instead of throwing,
        // which leads to the error branch.
        var action = playerInput.actions.FindAction(buttonLabel.actionName, false);
        // Both lambdas capture this ButtonLabel. The first marks its action pressed and the second
        // marks it released, and each recolors the same label.
        if (action != null)
        {
            // Replaces the label's earlier handlers, so each label has one pair on the action.
            subscriptions.Subscribe(buttonLabel, action, ctx => ChangeLabelColor(buttonLabel, true), ctx => ChangeLabelColor(buttonLabel, false));
            // A resubscribe keeps the pressed state of an action that is held at that moment.
            buttonActiveStates.TryAdd(buttonLabel.actionName, false); // Initialize as inactive
            Debug.Log($"Subscribed to action {buttonLabel.actionName}");
        }
        else
        {
            Debug.LogError($"Action {buttonLabel.actionName} not found in PlayerInput actions.");
        }
    }

    void OnDestroy()
    {
        // Detaches each listed label's handlers, so no action callback reaches this component
        // after it is destroyed.
        foreach (var buttonLabel in buttonLabels)
        {
            subscriptions.Unsubscribe(buttonLabel);
        }
    }

    private void ChangeLabelColor(ButtonLabel buttonLabel, bool isActive)
    {
        // The state is stored before the null check, so IsButtonActive follows presses even for an
        // entry whose text object is missing.
        buttonActiveStates[buttonLabel.actionName] = isActive;
        if (buttonLabel.label != null)
        {
            buttonLabel.label.color = isActive ? buttonColorManager.ActivatedColor : buttonColorManager.NormalColor;
            Debug.Log($"Changed color of {buttonLabel.actionName} to {buttonLabel.label.color} and set active state to {isActive}");
        }
        else
        {
            Debug.LogWarning($"Label for action {buttonLabel.actionName} is null.");
        }
    }

    private void UpdateAllLabelsNormalColor(Color color)
    {
        foreach (var buttonLabel in buttonLabels)
        {
            // Pressed labels are skipped, so a held button keeps the activated color. On release,
            // ChangeLabelColor reads buttonColorManager.NormalColor at that moment.
            if (buttonLabel.label != null && !IsButtonActive(buttonLabel.actionName))
            {
                buttonLabel.label.color = color;
            }
        }
    }

    private void UpdateAllLabelsActivatedColor(Color color)
    {
        foreach (var buttonLabel in buttonLabels)
        {
            // Only pressed labels take the new activated color. Released ones pick it up on their
            // next press through ChangeLabelColor.
            if (buttonLabel.label != null && IsButtonActive(buttonLabel.actionName))
            {
                buttonLabel.label.color = color;
            }
        }
    }

    public bool IsButtonActive(string actionName)
    {
        // ContainsKey is checked first, so an unknown name returns false instead of throwing from
        // the indexer.
        return buttonActiveStates.ContainsKey(actionName) && buttonActiveStates[actionName];
    }

    public List<ButtonLabelData> GetButtonLabelData()
    {
        var buttonLabelDataList = new List<ButtonLabelData>();
        foreach (var buttonLabel in buttonLabels)
        {
            // Entries without a label are left out, so the saved list holds only labels that exist
            // on screen.
            if (buttonLabel.label != null)
            {
                // The position is read at save time, so a label dragged since it was created is
                // saved where it now sits.
                RectTransform rectTransform = buttonLabel.label.GetComponent<RectTransform>();
                buttonLabelDataList.Add(new ButtonLabelData
                {
                    actionName = buttonLabel.actionName,
                    text = buttonLabel.label.text,
                    position = new Vector2DTO(rectTransform.anchoredPosition),
                    fontSize = buttonLabel.label.fontSize,
                    color = new ColorDto(buttonLabel.label.color)
                });
            }
        }
        return buttonLabelDataList;
    }

    /// <summary>
    /// Entries are matched by action name; a label created here, for a new or an existing entry, is
    /// subscribed, while an existing label is only updated.
    /// </summary>
    public void ApplyButtonLabelData(List<ButtonLabelData> data)
    {
        foreach (var entry in data)
        {
            // Because entries match by name, a second data entry with the same action name finds
            // the label built by the first one and overwrites its text, position, size and color.
            var buttonLabel = buttonLabels.Find(bl => bl.actionName == entry.actionName);
            if (buttonLabel != null)
            {
                if (buttonLabel.label == null)
                {
                    // Created through the SerializableColor overload, so the data entry is marked
                    // isButtonLabel and is not saved again among the text labels.
                    GameObject labelObject = textLabelManager.AddTextLabel(entry.position.ToVector2(), entry.fontSize, entry.text, new SerializableColor(entry.color.ToColor()), false, true);
                    buttonLabel.label = labelObject.GetComponent<TextMeshProUGUI>();
                    SubscribeToAction(buttonLabel);
                }
                else
                {
                    // Restyling writes to the component only. The text manager's data entry for
                    // this object keeps its earlier position, size and color.
                    buttonLabel.label.text = entry.text;
                    buttonLabel.label.GetComponent<RectTransform>().anchoredPosition = entry.position.ToVector2();
                    buttonLabel.label.fontSize = entry.fontSize;
                    buttonLabel.label.color = entry.color.ToColor();
                }
            }
            else
            {
                // A name that has no entry in buttonLabels gets a fresh one, so loading data can
                // add labels for actions that had none before.
                var newButtonLabel = new ButtonLabel { actionName = entry.actionName, label = null };
                GameObject labelObject = textLabelManager.AddTextLabel(entry.position.ToVector2(), entry.fontSize, entry.text, new SerializableColor(entry.color.ToColor()), false, true);
                newButtonLabel.label = labelObject.GetComponent<TextMeshProUGUI>();
                buttonLabels.Add(newButtonLabel);
                SubscribeToAction(newButtonLabel);
            }
        }
    }

    /// <summary>
    /// Removes each label's handlers and clears the press states too, so no stale handler or pressed
    /// flag survives for a reused action name; the text manager's own lists still reference the
    /// destroyed objects.
    /// </summary>
    public void ClearButtonLabels()
    {
        Debug.Log("Clearing button labels...");
        foreach (var buttonLabel in buttonLabels)
        {
            subscriptions.Unsubscribe(buttonLabel);
            if (buttonLabel.label != null)
            {
                Destroy(buttonLabel.label.gameObject);
            }
        }
        // The list is emptied after the loop, because clearing it inside the foreach would
        // invalidate the enumerator.
        buttonLabels.Clear();
        buttonActiveStates.Clear();
    }

    /// <summary>
    /// One parameterless method per action name from B1 to B21, so each UI button's click event can
    /// call AddButtonLabel with a fixed name.
    /// </summary>
    public void AddButtonLabelB1() { AddButtonLabel("B1"); }
    public void AddButtonLabelB2() { AddButtonLabel("B2"); }
    public void AddButtonLabelB3() { AddButtonLabel("B3"); }
    public void AddButtonLabelB4() { AddButtonLabel("B4"); }
    public void AddButtonLabelB5() { AddButtonLabel("B5"); }
    public void AddButtonLabelB6() { AddButtonLabel("B6"); }
    public void AddButtonLabelB7() { AddButtonLabel("B7"); }
    public void AddButtonLabelB8() { AddButtonLabel("B8"); }
    public void AddButtonLabelB9() { AddButtonLabel("B9"); }
    public void AddButtonLabelB10() { AddButtonLabel("B10"); }
    public void AddButtonLabelB11() { AddButtonLabel("B11"); }
    public void AddButtonLabelB12() { AddButtonLabel("B12"); }
    public void AddButtonLabelB13() { AddButtonLabel("B13"); }
    public void AddButtonLabelB14() { AddButtonLabel("B14"); }
    public void AddButtonLabelB15() { AddButtonLabel("B15"); }
    public void AddButtonLabelB16() { AddButtonLabel("B16"); }
    public void AddButtonLabelB17() { AddButtonLabel("B17"); }
    public void AddButtonLabelB18() { AddButtonLabel("B18"); }
    public void AddButtonLabelB19() { AddButtonLabel("B19"); }
    public void AddButtonLabelB20() { AddButtonLabel("B20"); }
    /// <summary>
    /// A name outside B1 to B21 has no wrapper but can still be passed to AddButtonLabel directly.
    /// </summary>
    public void AddButtonLabelB21() { AddButtonLabel("B21"); }
}

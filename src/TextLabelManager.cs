/*
 * Creates, selects, edits, moves and deletes free text labels on a canvas, and keeps a
 * TextLabelData entry for each one in labelDataList. Each label object is named after its entry's
 * GUID, and the update and delete paths here use that name to find the entry. Clicking a label or
 * starting to drag it selects it, and then the input field, font slider and delete button act on
 * that selection. Update makes the selected label follow the mouse while a drag is under way.
 * LoadLabels rebuilds the labels from saved data, skipping entries flagged as button labels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Collections.Generic;

public class TextLabelManager : MonoBehaviour
{
    public RectTransform canvas;
    public GameObject textPrefab;
    public TMP_InputField customTextInput;
    public Slider fontSizeSlider;
    public Button deleteButton;
    public Toggle verticalToggle;
    public ColorControlManager colorControlManager;

    /// <summary>
    /// The label that text, font-size and delete actions apply to. A click or drag start sets it,
    /// and focusing the input field or deleting clears it.
    /// </summary>
    private GameObject selectedLabel;
    private bool isDragging = false;

    public Vector2 defaultLabelPosition = new Vector2(0, 0);
    private List<TextLabelData> labelDataList = new List<TextLabelData>();
    /// <summary>
    /// Holds each object AddTextLabel returns, including those made for ButtonLabelHandler, until
    /// it is deleted or cleared. Bulk recoloring and ClearTextLabels use it.
    /// </summary>
    public List<GameObject> activeLabels = new List<GameObject>();

    void Start()
    {
        // Listeners are attached only for the references that are assigned, so a scene can leave
        // out any of these controls.
        if (customTextInput != null)
        {
            customTextInput.onValueChanged.AddListener(OnInputFieldValueChanged);
            customTextInput.onSelect.AddListener(OnInputFieldSelected);
        }

        if (fontSizeSlider != null)
        {
            fontSizeSlider.onValueChanged.AddListener(OnFontSizeChanged);
            // The range 34 to 140 limits the sizes a user can pick. Setting 42 after the listener
            // is attached may fire OnFontSizeChanged, which does nothing while no label is
            // selected.
            fontSizeSlider.minValue = 34f;
            fontSizeSlider.maxValue = 140f;
            fontSizeSlider.value = 42f;
        }

        if (deleteButton != null)
        {
            deleteButton.onClick.AddListener(DeleteSelectedLabel);
        }

        if (colorControlManager != null)
        {
            colorControlManager.OnColorChanged += UpdateLabelColors;
        }
    }

    void OnDestroy()
    {
        if (colorControlManager != null)
        {
            // Unsubscribes the C# event so that colorControlManager stops calling into a destroyed
            // manager.
            colorControlManager.OnColorChanged -= UpdateLabelColors;
        }
    }

    void Update()
    {
        // While a drag is under way, each frame moves the selected label to the mouse's point on
        // the canvas and records the new position in its data entry. The null camera is the one
        // used for a screen-space overlay canvas.
        if (isDragging && selectedLabel != null)
        {
            Vector2 pointerPosition = Mouse.current.position.ReadValue();
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, pointerPosition, null, out localPoint);
            selectedLabel.GetComponent<RectTransform>().anchoredPosition = localPoint;
            UpdateLabelDataPosition(selectedLabel);
        }
    }

    private string GenerateUniqueID()
    {
        // A GUID string that serves as the data entry's id and as the label object's name.
        return System.Guid.NewGuid().ToString();
    }

    private void OnInputFieldSelected(string value)
    {
        // After this, typing in the field changes no label until one is clicked or dragged again.
        selectedLabel = null; // Deselect any selected label to avoid conflicts
    }

    private void OnInputFieldValueChanged(string value)
    {
        if (selectedLabel != null)
        {
            TextMeshProUGUI textComponent = selectedLabel.GetComponent<TextMeshProUGUI>();
            // The text goes to the component, its box size and its data entry together, so the
            // saved text matches the screen.
            textComponent.text = value;
            ResizeRectTransformToFitText(textComponent);
            UpdateLabelDataText(selectedLabel, value);
        }
    }

    private void OnFontSizeChanged(float value)
    {
        if (selectedLabel != null)
        {
            TextMeshProUGUI textComponent = selectedLabel.GetComponent<TextMeshProUGUI>();
            textComponent.fontSize = value;
            ResizeRectTransformToFitText(textComponent);
            UpdateLabelDataFontSize(selectedLabel, value);
        }
    }

    private void ResizeRectTransformToFitText(TextMeshProUGUI textComponent)
    {
        RectTransform rectTransform = textComponent.GetComponent<RectTransform>();
        Vector2 textSize = new Vector2(
            textComponent.preferredWidth, textComponent.preferredHeight
        );

        // Sizing to preferredWidth and preferredHeight makes the box fit the text. The top-centre
        // pivot then makes anchoredPosition mark the top middle of the text.
        rectTransform.sizeDelta = textSize;
        rectTransform.pivot = new Vector2(0.5f, 1f);

        // Forces the layout to update now instead of at the next canvas rebuild, so later reads in
        // the same frame see the new size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
    }

    public void DeleteSelectedLabel()
    {
        if (selectedLabel != null)
        {
            string labelID = selectedLabel.name; // Use the unique identifier
            // The data entry and the activeLabels reference are dropped before the object is
            // destroyed, so neither list keeps a dead label.
            labelDataList.RemoveAll(labelData => labelData.id == labelID);
            activeLabels.Remove(selectedLabel);
            Destroy(selectedLabel);
            selectedLabel = null;
        }
    }

    public GameObject AddTextLabel(Vector2 position, float fontSize, string text, SerializableColor color, bool isVertical, bool isButtonLabel = false)
    {
        // Logs and returns null when the prefab is missing, cannot be instantiated or lacks a
        // TextMeshProUGUI. Otherwise it returns the new object.
        if (textPrefab == null)
        {
            Debug.LogError("Text prefab is not assigned.");
            return null;
        }

        GameObject newText = Instantiate(textPrefab, canvas);
        if (newText == null)
        {
            Debug.LogError("Failed to instantiate text prefab.");
            return null;
        }

        RectTransform rectTransform = newText.GetComponent<RectTransform>();
        rectTransform.SetParent(canvas, false);
        rectTransform.anchoredPosition = position;

        TextMeshProUGUI textMeshProGUI = newText.GetComponent<TextMeshProUGUI>();
        if (textMeshProGUI == null)
        {
            Debug.LogError("Text prefab does not have a TextMeshProUGUI component.");
            return null;
        }

        // When a material exists at Materials/TextMeshProMaterial under a Resources folder, it
        // replaces the prefab's font material. Otherwise the prefab's own material stays.
        Material sharedMaterial = Resources.Load<Material>("Materials/TextMeshProMaterial");
        if (sharedMaterial != null)
        {
            textMeshProGUI.fontSharedMaterial = sharedMaterial;
        }

        textMeshProGUI.text = text;
        textMeshProGUI.fontSize = fontSize;
        textMeshProGUI.color = color.ToColor();

        if (isVertical)
        {
            // Vertical labels are turned 90 degrees about the z axis. The box is still sized from
            // the unrotated text.
            rectTransform.rotation = Quaternion.Euler(0, 0, 90);
        }

        ResizeRectTransformToFitText(textMeshProGUI);

        // The entry stores the arguments as given, and isButtonLabel is passed through from the
        // caller.
        TextLabelData labelData = new TextLabelData
        {
            text = text,
            position = new Vector2DTO(position),
            fontSize = fontSize,
            color = color,
            isVertical = isVertical,
            isButtonLabel = isButtonLabel
        };
        labelData.id = GenerateUniqueID(); // Generate unique ID

        labelDataList.Add(labelData);

        // Naming the object with the id lets UpdateLabelData, UpdateLabelDataPosition and
        // DeleteSelectedLabel find its entry from the object alone.
        newText.name = labelData.id; // Set the name using unique ID
        // Adds drag and click components when the prefab lacks them, and wires them to selection
        // and drag tracking.
        AddDragListener(newText);
        AddClickListener(newText);
        activeLabels.Add(newText);

        return newText;
    }

    /// <summary>
    /// Overload for callers that have a plain Color. It always creates an entry that is not flagged
    /// as a button label.
    /// </summary>
    public GameObject AddTextLabel(Vector2 position, float fontSize, string text, Color color, bool isVertical)
    {
        return AddTextLabel(position, fontSize, text, new SerializableColor(color), isVertical, false);
    }

    public void AddLabel()
    {
        // Labels made from the UI always use size 42 and defaultLabelPosition, whatever value the
        // slider shows.
        float fontSize = 42f;
        string text = customTextInput.text;
        SerializableColor color = new SerializableColor(GetCurrentColor());
        bool isVertical = verticalToggle.isOn;

        AddTextLabel(defaultLabelPosition, fontSize, text, color, isVertical);
    }

    public void ClearTextLabels()
    {
        Debug.Log("Clearing text labels...");
        // Destroys each tracked object, button labels included, and then empties both lists.
        foreach (var label in activeLabels)
        {
            Destroy(label);
        }
        activeLabels.Clear();
        labelDataList.Clear();
    }

    public void LoadLabels(List<TextLabelData> labelsData)
    {
        ClearTextLabels();

        foreach (var data in labelsData)
        {
            // Entries flagged isButtonLabel are skipped here, and
            // ButtonLabelHandler.ApplyButtonLabelData recreates those from its own data.
            if (!data.isButtonLabel)
            {
                // Each rebuilt label gets a fresh GUID, so ids in the saved data are not kept.
                GameObject labelObj = AddTextLabel(data.position.ToVector2(), data.fontSize, data.text, data.color, data.isVertical);
                var textMeshProUGUI = labelObj.GetComponent<TextMeshProUGUI>();
                textMeshProUGUI.text = data.text;
                textMeshProUGUI.fontSize = data.fontSize;
                textMeshProUGUI.color = data.color.ToColor();
            }
        }
    }

    private void AddDragListener(GameObject textLabel)
    {
        DraggableLabel dragHandler = textLabel.GetComponent<DraggableLabel>();
        if (dragHandler == null)
        {
            dragHandler = textLabel.AddComponent<DraggableLabel>();
        }

        // The lambda captures this label, so starting a drag selects it and turns on pointer
        // following in Update. Ending the drag turns following off.
        dragHandler.OnBeginDragEvent.AddListener(() => OnBeginDrag(textLabel));
        dragHandler.OnEndDragEvent.AddListener(OnEndDrag);
    }

    private void AddClickListener(GameObject textLabel)
    {
        PointerClickHandler clickHandler = textLabel.GetComponent<PointerClickHandler>();
        if (clickHandler == null)
        {
            clickHandler = textLabel.AddComponent<PointerClickHandler>();
        }

        // A click only selects the label. Editing then goes through the input field, slider or
        // delete button.
        clickHandler.OnPointerClickEvent.AddListener(() => OnLabelClick(textLabel));
    }

    private void OnLabelClick(GameObject textLabel)
    {
        this.selectedLabel = textLabel; // Directly assign the selected label
    }

    private void OnBeginDrag(GameObject textLabel)
    {
        this.selectedLabel = textLabel;
        this.isDragging = true;
    }

    private void OnEndDrag()
    {
        this.isDragging = false;
    }

    public void UpdateLabelDataPosition(GameObject textLabel)
    {
        if (textLabel == null)
        {
            Debug.LogWarning("Text label is null. Skipping update.");
            return;
        }

        TextMeshProUGUI textMeshProGUI = textLabel.GetComponent<TextMeshProUGUI>();
        if (textMeshProGUI == null)
        {
            Debug.LogWarning("Text label does not have a TextMeshProUGUI component. Skipping update.");
            return;
        }

        string labelID = textLabel.name; // Use the unique identifier

        // Finds the entry by object name and then copies position, font size and color from the
        // component, so one call refreshes all three.
        TextLabelData labelData = labelDataList.Find(ld => ld.id == labelID);
        if (labelData != null)
        {
            RectTransform labelRectTransform = textLabel.GetComponent<RectTransform>();
            labelData.position = new Vector2DTO(labelRectTransform.anchoredPosition);
            labelData.fontSize = textMeshProGUI.fontSize;
            labelData.color = new SerializableColor(textMeshProGUI.color);
        }
        else
        {
            Debug.LogWarning("Label not found in data list to update.");
        }
    }

    public void UpdateLabelDataText(GameObject textLabel, string newText)
    {
        UpdateLabelData(textLabel, data => data.text = newText);
    }

    public void UpdateLabelDataFontSize(GameObject textLabel, float newFontSize)
    {
        UpdateLabelData(textLabel, data => data.fontSize = newFontSize);
    }

    private void UpdateLabelData(GameObject textLabel, System.Action<TextLabelData> updateAction)
    {
        string labelID = textLabel.name; // Use the unique identifier

        // A label with no matching entry logs a warning and nothing changes.
        TextLabelData labelData = labelDataList.Find(ld => ld.id == labelID);
        if (labelData != null)
        {
            updateAction(labelData);
        }
        else
        {
            Debug.LogWarning($"Label data not found for label with ID {labelID}");
        }
    }

    public List<TextLabelData> GetLabelDataList()
    {
        // Returns the live list, not a copy, so callers such as ButtonLabelHandler change the
        // entries in place.
        return labelDataList;
    }

    private void UpdateLabelColors(Color newColor)
    {
        // Recolors each active label on screen, button labels included. The data entries keep
        // their old color until UpdateLabelDataPosition copies it back.
        foreach (var label in activeLabels)
        {
            var textMeshProGUI = label.GetComponent<TextMeshProUGUI>();
            if (textMeshProGUI != null)
            {
                textMeshProGUI.color = newColor;
            }
        }
    }

    private Color GetCurrentColor()
    {
        if (colorControlManager != null)
        {
            // Uses the first slider group's hue, value and transparency. Without a
            // ColorControlManager, new labels are white.
            var sliderGroup = colorControlManager.sliderGroups[0]; // Assuming we're using the first group of sliders
            return colorControlManager.GetCurrentColor(sliderGroup.hueSlider.value, sliderGroup.valueSlider.value, sliderGroup.transparencySlider.value);
        }
        return Color.white;
    }
}

using UnityEngine;
using System;

[Serializable]
public class TextLabelData
{
    public string id; // Unique identifier
    public string text;
    public Vector2DTO position;
    public float fontSize;
    public SerializableColor color;
    public bool isVertical;
    /// <summary>
    /// Button labels are skipped by TextLabelManager.LoadLabels, because ButtonLabelHandler
    /// restores them itself.
    /// </summary>
    public bool isButtonLabel; // Track if the label is used by ButtonLabelHandler
}

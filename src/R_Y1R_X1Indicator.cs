using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

/// <summary>
/// Moves an indicator inside a border to show two axes taken from RebindManager.
/// </summary>
public class R_Y1R_X1Indicator : MonoBehaviour
{
    public RectTransform border; // Parent border UI element
    public RectTransform indicator; // Indicator UI element
    private InputAction
        R_X1Action; // Input action for the R_X1 axis of the Dual Action device
    private InputAction
        R_Y1Action; // Input action for the R_Y1 axis of the Dual Action device

    private bool isR_Y1Inverted = false; // Inversion state for R_Y1
    private bool isR_X1Inverted = false; // Inversion state for R_X1

    private void OnEnable()
    {
        // Subscribe to inversion changes
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnR_Y1InversionChanged +=
                HandleR_Y1InversionChanged;
            InputToggleManager.Instance.OnR_X1InversionChanged +=
                HandleR_X1InversionChanged;
        }

        // Get input actions
        R_X1Action = RebindManager.Instance.R_X1Action;
        R_Y1Action = RebindManager.Instance.R_Y1Action;

        // If either action is missing, neither one is enabled and Update does nothing.
        if (R_X1Action != null && R_Y1Action != null)
        {
            R_X1Action.Enable();
            R_Y1Action.Enable();
        }
    }

    /// <summary>
    /// The actions are left enabled, because RebindManager owns them.
    /// </summary>
    private void OnDisable()
    {
        // Unsubscribe from inversion changes
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnR_Y1InversionChanged -=
                HandleR_Y1InversionChanged;
            InputToggleManager.Instance.OnR_X1InversionChanged -=
                HandleR_X1InversionChanged;
        }
    }

    private void HandleR_Y1InversionChanged(bool isInverted)
    {
        isR_Y1Inverted = isInverted;
    }

    private void HandleR_X1InversionChanged(bool isInverted)
    {
        isR_X1Inverted = isInverted;
    }

    private void Update()
    {
        if (R_X1Action == null || R_Y1Action == null) return;

        float x = NormalizeInput(R_X1Action.ReadValue<float>()) *
                  (isR_X1Inverted ? -1 : 1);
        float y = NormalizeInput(R_Y1Action.ReadValue<float>()) *
                  (isR_Y1Inverted ? -1 : 1);

        Vector2 position = CalculatePosition(x, y);
        indicator.anchoredPosition = ClampPosition(position);
    }

    private float NormalizeInput(float input)
    {
        // Ensure input is between -1 and 1
        return Mathf.Clamp(input, -1f, 1f);
    }

    private Vector2 CalculatePosition(float R_X1, float R_Y1)
    {
        // Calculate the range of movement for the indicator
        float xRange = (border.rect.width - indicator.rect.width) / 2;
        float yRange = (border.rect.height - indicator.rect.height) / 2;

        // Calculate the new position based on input
        float calculatedX = R_X1 * xRange;
        float calculatedY = R_Y1 * yRange;

        return new Vector2(calculatedX, calculatedY);
    }

    private Vector2 ClampPosition(Vector2 position)
    {
        // Half the size of the border
        float xMax = border.rect.width / 2;
        float yMax = border.rect.height / 2;

        // Half the size of the indicator, so it stays inside the border
        float xRange = indicator.rect.width / 2;
        float yRange = indicator.rect.height / 2;

        // Clamp the X and Y values within the calculated range
        float xPos = Mathf.Clamp(position.x, -xMax + xRange, xMax - xRange);
        float yPos = Mathf.Clamp(position.y, -yMax + yRange, yMax - yRange);

        return new Vector2(xPos, yPos);
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

/// <summary>
/// Moves an indicator inside a border to show two axes taken from RebindManager.
/// </summary>
public class L_X1L_Y1Indicator : MonoBehaviour
{
    public RectTransform border; // Parent border UI element
    public RectTransform indicator; // Indicator UI element
    private InputAction
        L_X1Action; // Input action for the L_X1 axis of the Dual Action device
    private InputAction
        L_Y1Action; // Input action for the L_Y1 axis of the Dual Action device

    private bool isL_Y1Inverted = false; // Inversion state for L_Y1
    private bool isL_X1Inverted = false; // Inversion state for L_X1

    private void OnEnable()
    {
        // Subscribe to inversion changes
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnL_Y1InversionChanged +=
                HandleL_Y1InversionChanged;
            InputToggleManager.Instance.OnL_X1InversionChanged +=
                HandleL_X1InversionChanged;
        }

        // Get input actions
        L_X1Action = RebindManager.Instance.L_X1Action;
        L_Y1Action = RebindManager.Instance.L_Y1Action;


        // If either action is missing, neither one is enabled and Update does nothing.
        if (L_X1Action != null && L_Y1Action != null)
        {
            L_X1Action.Enable();
            L_Y1Action.Enable();
        }
    }

    /// <summary>
    /// The actions are left enabled, because they belong to RebindManager and may be shared.
    /// </summary>
    private void OnDisable()
    {
        // Unsubscribe from inversion changes
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnL_Y1InversionChanged -=
                HandleL_Y1InversionChanged;
            InputToggleManager.Instance.OnL_X1InversionChanged -=
                HandleL_X1InversionChanged;
        }
    }

    private void HandleL_Y1InversionChanged(bool isInverted)
    {
        isL_Y1Inverted = isInverted;
    }

    private void HandleL_X1InversionChanged(bool isInverted)
    {
        isL_X1Inverted = isInverted;
    }

    private void Update()
    {
        if (L_X1Action == null || L_Y1Action == null) return;

        float x = NormalizeInput(L_X1Action.ReadValue<float>()) *
                  (isL_X1Inverted ? -1 : 1);
        float y = NormalizeInput(L_Y1Action.ReadValue<float>()) *
                  (isL_Y1Inverted ? -1 : 1);

        Vector2 position = CalculatePosition(x, y);
        indicator.anchoredPosition = ClampPosition(position);
    }

    private float NormalizeInput(float input)
    {
        // Ensure input is between -1 and 1
        return Mathf.Clamp(input, -1f, 1f);
    }

    private Vector2 CalculatePosition(float L_X1, float L_Y1)
    {
        // Calculate the range of movement for the indicator
        float xRange = (border.rect.width - indicator.rect.width) / 2;
        float yRange = (border.rect.height - indicator.rect.height) / 2;

        // Calculate the new position based on input
        float calculatedX = L_X1 * xRange;
        float calculatedY = L_Y1 * yRange;

        return new Vector2(calculatedX, calculatedY);
    }

    private Vector2 ClampPosition(Vector2 position)
    {
        // Half the size of the border
        float xMax = border.rect.width / 2;
        float yMax = border.rect.height / 2;

        // To make sure the indicator stays within the border, we need to take its own dimensions into account
        float xRange = indicator.rect.width / 2;
        float yRange = indicator.rect.height / 2;

        // Clamp the X and Y values within the calculated range
        float xPos = Mathf.Clamp(position.x, -xMax + xRange, xMax - xRange);
        float yPos = Mathf.Clamp(position.y, -yMax + yRange, yMax - yRange);

        return new Vector2(xPos, yPos);
    }
}

using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

/// <summary>
/// Moves an indicator inside a border to show the L_X and L_Y axes from RebindManager.
/// </summary>
public class StrafeIndicator : MonoBehaviour
{
    public RectTransform border; // Parent border UI element
    public RectTransform indicator; // Indicator UI element
    private InputAction
        L_XAction; // Input action for the L_X axis of the Dual Action device
    private InputAction
        L_YAction; // Input action for the L_Y axis of the Dual Action device

    private bool isL_YInverted = false; // Inversion state for L_Y
    private bool isL_XInverted = false; // Inversion state for L_X


    private void OnEnable()
    {
        // Subscribe to inversion changes
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnL_YInversionChanged +=
                HandleL_YInversionChanged;
            InputToggleManager.Instance.OnL_XInversionChanged +=
                HandleL_XInversionChanged;
        }

        // Get input actions
        L_XAction = RebindManager.Instance.L_XAction;
        L_YAction = RebindManager.Instance.L_YAction;

        // If either action is missing, neither one is enabled and Update does nothing.
        if (L_XAction != null && L_YAction != null)
        {
            L_XAction.Enable();
            L_YAction.Enable();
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
            InputToggleManager.Instance.OnL_YInversionChanged -=
                HandleL_YInversionChanged;
            InputToggleManager.Instance.OnL_XInversionChanged -=
                HandleL_XInversionChanged;
        }
    }

    private void HandleL_YInversionChanged(bool isInverted)
    {
        isL_YInverted = isInverted;
    }

    private void HandleL_XInversionChanged(bool isInverted)
    {
        isL_XInverted = isInverted;
    }

    private void Update()
    {
        if (L_XAction == null || L_YAction == null) return;

        float x = NormalizeInput(L_XAction.ReadValue<float>()) *
                  (isL_XInverted ? -1 : 1);
        float y = NormalizeInput(L_YAction.ReadValue<float>()) *
                  (isL_YInverted ? -1 : 1);

        Vector2 position = CalculatePosition(x, y);
        indicator.anchoredPosition = ClampPosition(position);
    }

    private float NormalizeInput(float input)
    {
        // Ensure input is between -1 and 1
        return Mathf.Clamp(input, -1f, 1f);
    }


    private Vector2 CalculatePosition(float L_X, float L_Y)
    {
        // Calculate the range of movement for the indicator
        float xRange = (border.rect.width - indicator.rect.width) / 2;
        float yRange = (border.rect.height - indicator.rect.height) / 2;

        // Calculate the new position based on input
        float calculatedX = L_X * xRange;
        float calculatedY = L_Y * yRange;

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

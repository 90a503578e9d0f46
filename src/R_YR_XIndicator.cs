using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

/// <summary>
/// Moves an indicator inside a border to show two axes taken from RebindManager.
/// </summary>
public class R_YR_XIndicator : MonoBehaviour
{
    public RectTransform border; // Parent border UI element
    public RectTransform indicator; // Indicator UI element
    private InputAction
        R_XAction; // Input action for the R_X axis of the Dual Action device
    private InputAction
        R_YAction; // Input action for the R_Y axis of the Dual Action device

    private bool isR_YInverted = false; // Inversion state for R_Y
    private bool isR_XInverted = false; // Inversion state for R_X

    private void OnEnable()
    {
        // Subscribe to inversion changes
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnR_YInversionChanged +=
                HandleR_YInversionChanged;
            InputToggleManager.Instance.OnR_XInversionChanged +=
                HandleR_XInversionChanged;
        }

        // Get input actions
        R_XAction = RebindManager.Instance.R_XAction;
        R_YAction = RebindManager.Instance.R_YAction;

        // If either action is missing, neither one is enabled and Update stays idle.
        if (R_XAction != null && R_YAction != null)
        {
            R_XAction.Enable();
            R_YAction.Enable();
        }
    }

    /// <summary>
    /// The actions are not disabled here; RebindManager owns them.
    /// </summary>
    private void OnDisable()
    {
        // Unsubscribe from inversion changes
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnR_YInversionChanged -=
                HandleR_YInversionChanged;
            InputToggleManager.Instance.OnR_XInversionChanged -=
                HandleR_XInversionChanged;
        }
    }

    private void HandleR_YInversionChanged(bool isInverted)
    {
        isR_YInverted = isInverted;
    }

    private void HandleR_XInversionChanged(bool isInverted)
    {
        isR_XInverted = isInverted;
    }

    private void Update()
    {
        if (R_XAction == null || R_YAction == null) return;

        float x = NormalizeInput(R_XAction.ReadValue<float>()) *
                  (isR_XInverted ? -1 : 1);
        float y = NormalizeInput(R_YAction.ReadValue<float>()) *
                  (isR_YInverted ? -1 : 1);

        Vector2 position = CalculatePosition(x, y);
        indicator.anchoredPosition = ClampPosition(position);
    }

    private float NormalizeInput(float input)
    {
        // Ensure input is between -1 and 1
        return Mathf.Clamp(input, -1f, 1f);
    }

    private Vector2 CalculatePosition(float R_X, float R_Y)
    {
        // Calculate the range of movement for the indicator
        float xRange = (border.rect.width - indicator.rect.width) / 2;
        float yRange = (border.rect.height - indicator.rect.height) / 2;

        // Calculate the new position based on input
        float calculatedX = R_X * xRange;
        float calculatedY = R_Y * yRange;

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

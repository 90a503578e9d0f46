/*
 * Shows the throttle action on a slider kept within 0..1. Inversion reverses the value within that
 * range instead of negating it. An InputToggleManager event sets the inversion flag; that event is
 * subscribed in OnEnable and removed in OnDisable, alongside enabling and disabling the action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class ThrottleIndicator : MonoBehaviour
{
    public Slider throttleSlider;  // Reference to the throttle slider
    public InputActionReference
        SA_ThrottleAction;     // InputAction for SA_Throttle
    public RebindManager rebindManager;

    /// <summary>
    /// Starts false, so the raw throttle shows until the inversion event fires.
    /// </summary>
    private bool isThrottleInverted = false; // Initial inversion state

    private void OnEnable()
    {
        // With no singleton at enable time, inversion stays off for this component.
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnSA_ThrottleInversionChanged += HandleThrottleInversionChanged;
        }

        if (SA_ThrottleAction != null)
        {
            SA_ThrottleAction.action.Enable();
        }
    }

    private void OnDisable()
    {
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnSA_ThrottleInversionChanged -= HandleThrottleInversionChanged;
        }

        if (SA_ThrottleAction != null)
        {
            SA_ThrottleAction.action.Disable();
        }
    }

    private void Update()
    {
        // An unset slider or action leaves the slider at its last value.
        if (throttleSlider == null || SA_ThrottleAction == null)
            return;

        // Read the value of SA_Throttle
        float throttle = SA_ThrottleAction.action.ReadValue<float>();

        // Inversion reverses the throttle within 0..1
        throttle = isThrottleInverted ? 1f - throttle : throttle;

        // Update the slider value
        throttleSlider.value = Mathf.Clamp01(throttle);
    }

    /// <summary>
    /// Inverted, a raw 0.25 shows as 0.75. Clamp01 then pins anything outside 0..1, e.g. a raw -0.2
    /// inverts to 1.2 and shows as 1.
    /// </summary>
    private void HandleThrottleInversionChanged(bool isInverted)
    {
        isThrottleInverted = isInverted;
    }
}

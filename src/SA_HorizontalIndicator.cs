/*
 * Mirrors one axis action onto a UI slider each frame, negated while inversion is on. OnEnable
 * subscribes to the inversion event of the InputToggleManager singleton and enables the action,
 * and OnDisable undoes both. As a result, inversion changes are only tracked while the component
 * is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class SA_HorizontalIndicator : MonoBehaviour
{
    public Slider SA_HorizontalSlider;  // Reference to the SA_Horizontal slider
    public InputActionReference
        SA_HorizontalAction;     // InputAction for SA_Horizontal

    /// <summary>
    /// Starts false, so the raw reading shows until an inversion event arrives.
    /// </summary>
    private bool isSA_HorizontalInverted = false; // Initial inversion state

    public RebindManager rebindManager;

    private void OnEnable()
    {
        // If the singleton is missing at enable time, later inversion changes are never received.
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnSA_HorizontalInversionChanged += HandleSA_HorizontalInversionChanged;
        }

        if (SA_HorizontalAction != null)
        {
            SA_HorizontalAction.action.Enable();
        }
    }

    private void OnDisable()
    {
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnSA_HorizontalInversionChanged -= HandleSA_HorizontalInversionChanged;
        }
        if (SA_HorizontalAction != null)
        {
            SA_HorizontalAction.action.Disable();
        }
    }

    private void Update()
    {
        // Inversion negates the reading, e.g. 0.4 becomes -0.4. A missing reference skips the
        // frame and leaves the slider at its last value.
        if (SA_HorizontalSlider == null || SA_HorizontalAction == null)
            return;

        // Read the value of SA_Horizontal
        float SA_Horizontal = SA_HorizontalAction.action.ReadValue<float>();

        // Apply inversion if needed
        SA_Horizontal *= isSA_HorizontalInverted ? -1 : 1;

        // Update the slider value
        SA_HorizontalSlider.value = SA_Horizontal;
    }

    private void HandleSA_HorizontalInversionChanged(bool isInverted)
    {
        isSA_HorizontalInverted = isInverted;
    }
}

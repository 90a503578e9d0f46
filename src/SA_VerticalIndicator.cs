/*
 * Shows the vertical axis action on a slider, reading it every frame and flipping its sign when
 * inversion is on. The inversion flag is fed by an InputToggleManager event that is subscribed in
 * OnEnable and removed in OnDisable. The action is enabled and disabled alongside that
 * subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class SA_VerticalIndicator : MonoBehaviour
{
    public Slider SA_VerticalSlider;  // Reference to the SA_Vertical slider
    public InputActionReference
        SA_VerticalAction;     // InputAction for SA_Vertical

    public RebindManager rebindManager;

    /// <summary>
    /// Changed only by the inversion event, e.g. a reading of -0.6 shows as 0.6 once it is true.
    /// </summary>
    private bool isSA_VerticalInverted = false; // Initial inversion state

    private void OnEnable()
    {
        // When the singleton is absent here, this component keeps showing the uninverted value.
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnSA_VerticalInversionChanged += HandleSA_VerticalInversionChanged;
        }

        if (SA_VerticalAction != null)
        {
            SA_VerticalAction.action.Enable();
        }
    }

    private void OnDisable()
    {
        if (InputToggleManager.Instance != null)
        {
            InputToggleManager.Instance.OnSA_VerticalInversionChanged -= HandleSA_VerticalInversionChanged;
        }

        if (SA_VerticalAction != null)
        {
            SA_VerticalAction.action.Disable();
        }
    }

    private void Update()
    {
        // Either reference unset leaves the slider untouched this frame.
        if (SA_VerticalSlider == null || SA_VerticalAction == null)
            return;

        // Read the value of SA_Vertical
        float SA_Vertical = SA_VerticalAction.action.ReadValue<float>();

        // Apply inversion if needed
        SA_Vertical *= isSA_VerticalInverted ? -1 : 1;

        // Update the slider value
        SA_VerticalSlider.value = SA_Vertical;
    }

    private void HandleSA_VerticalInversionChanged(bool isInverted)
    {
        isSA_VerticalInverted = isInverted;
    }
}

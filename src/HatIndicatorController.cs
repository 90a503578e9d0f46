using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Lights one of eight segments for each of two hats; segment arrays need at least 8 entries or a
/// match throws.
/// </summary>
public class HatIndicatorController : MonoBehaviour
{
    /// <summary>
    /// Segment indices are not in compass order; see the mapping in UpdateHatIndicator.
    /// </summary>
    public GameObject[] hat1Segments; // Assign the segments for Hat1DPad in the Inspector
    public GameObject[] hat2Segments; // Assign the segments for Hat2DPad in the Inspector
    public InputActionAsset inputActions;
    private InputActionMap hatActionMap;

    /// <summary>
    /// Each component must be within 0.3 of the target, so a centred (0,0) hat matches nothing and
    /// logs a warning.
    /// </summary>
    private const float TOLERANCE =
        0.3f; // Adjust this tolerance value as needed

    void Start()
    {
        hatActionMap = inputActions.FindActionMap("Controls");
        hatActionMap.Enable();
    }

    void Update()
    {
        // FindAction runs every frame; a missing action logs an error every frame.
        UpdateHatIndicator(
            hat1Segments,
            hatActionMap.FindAction("Hat1DPad")); // Update for Hat1DPad
        UpdateHatIndicator(
            hat2Segments,
            hatActionMap.FindAction("Hat2DPad")); // Update for Hat2DPad
    }

    void UpdateHatIndicator(GameObject[] segments, InputAction action)
    {
        if (action != null)
        {
            Vector2 value = action.ReadValue<Vector2>();

            // Print the raw value for debugging
            foreach (var segment in segments) segment.SetActive(false);
            Debug.Log($"DPad Value: {value}");

            // Check if value matches within tolerance
            if (Approximately(value, Vector2.up))
                segments[0]
                    .SetActive(true); // North (Up)
            else if (Approximately(value, new Vector2(1, 1)))
                segments[2].SetActive(true); // North East (Up-Right)
            else if (Approximately(value, Vector2.right))
                segments[4].SetActive(true); // East (Right)
            else if (Approximately(value, new Vector2(1, -1)))
                segments[7].SetActive(true); // South East (Down-Right)
            else if (Approximately(value, Vector2.down))
                segments[5].SetActive(true); // South (Down)
            else if (Approximately(value, new Vector2(-1, -1)))
                segments[6].SetActive(true); // South West (Down-Left)
            else if (Approximately(value, Vector2.left))
                segments[3].SetActive(true); // West (Left)
            else if (Approximately(value, new Vector2(-1, 1)))
                segments[1].SetActive(true); // North West (Up-Left)
            else
                Debug.LogWarning($"Unhandled DPad value: {value}");
        }
        else
        {
            Debug.LogError("DPad action not found");
        }
    }

    // Approximately check method
    bool Approximately(Vector2 a, Vector2 b)
    {
        // Check if the values are close enough (using TOLERANCE)
        return Mathf.Abs(a.x - b.x) < TOLERANCE &&
               Mathf.Abs(a.y - b.y) < TOLERANCE;
    }

    /// <summary>
    /// The map is disabled only on destroy, not when the object is deactivated.
    /// </summary>
    private void OnDestroy()
    {
        // Disable actionMap on destroy
        if (hatActionMap != null)
        {
            hatActionMap.Disable();
        }
    }
}

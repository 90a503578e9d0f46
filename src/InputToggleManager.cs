/*
 * Keeps one persistent instance that turns UI toggle changes into per-control events and, for
 * visibility toggles, into shown or hidden on-screen elements. Awake connects the onValueChanged
 * of each of the 41 toggles to its own Update method. Inversion Updates only raise their event.
 * Visibility Updates first activate or deactivate a GameObject, or an indicator read from
 * ButtonHandler.Instance, and then raise theirs. No state is kept besides the toggles themselves:
 * the Get methods copy each toggle's isOn into a string-keyed dictionary, and the Apply methods
 * write such a dictionary back into isOn, which sends any changed value through the same Update
 * path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Must sit on a scene GameObject with every Toggle and element field below assigned in the
/// inspector, because Awake and the axis visibility methods use them without null checks; only the
/// button and hat indicators are null-checked.
/// </summary>
public class InputToggleManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; other scripts reach the events and the Get/Apply
    /// methods through it. The setter is private, so only Awake assigns it. If the kept object is
    /// later destroyed, Unity's overloaded == makes Instance compare equal to null, so the next
    /// Awake takes over.
    /// </summary>
    public static InputToggleManager Instance { get; private set; }

    // UI Toggles
    public Toggle R_YInversionToggle;
    /// <summary>
    /// Inversion toggles: each one only drives an event, and its isOn is the stored inversion state
    /// that GetInversionToggleStates later reads.
    /// </summary>
    public Toggle R_XInversionToggle;
    public Toggle L_YInversionToggle;
    public Toggle L_XInversionToggle;
    public Toggle R_Y1InversionToggle;
    public Toggle R_X1InversionToggle;
    public Toggle L_Y1InversionToggle;
    public Toggle L_X1InversionToggle;
    public Toggle SA_VerticalInversionToggle;
    public Toggle SA_HorizontalInversionToggle;
    public Toggle SA_ThrottleInversionToggle;
    /// <summary>
    /// Axis visibility toggles: each is paired with one of the *_Element GameObjects below and with
    /// its own event.
    /// </summary>
    public Toggle DualAxis_R_Toggle;
    public Toggle DualAxis_L_Toggle;
    public Toggle DualAxis_R1_Toggle;
    public Toggle DualAxis_L1_Toggle;
    public Toggle SingleAxisVertical_Toggle;
    public Toggle SingleAxisHorizontal_Toggle;
    public Toggle SA_Throttle_Toggle;
    /// <summary>
    /// Button visibility toggles: their handlers use no field of this class for the shown object.
    /// They read the matching indicator from ButtonHandler.Instance at the moment of the change.
    /// </summary>
    public Toggle B1VisibilityToggle;
    public Toggle B2VisibilityToggle;
    public Toggle B3VisibilityToggle;
    public Toggle B4VisibilityToggle;
    public Toggle B5VisibilityToggle;
    public Toggle B6VisibilityToggle;
    public Toggle B7VisibilityToggle;
    public Toggle B8VisibilityToggle;
    public Toggle B9VisibilityToggle;
    public Toggle B10VisibilityToggle;
    public Toggle B11VisibilityToggle;
    public Toggle B12VisibilityToggle;
    public Toggle B13VisibilityToggle;
    public Toggle B14VisibilityToggle;
    public Toggle B15VisibilityToggle;
    public Toggle B16VisibilityToggle;
    public Toggle B17VisibilityToggle;
    public Toggle B18VisibilityToggle;
    public Toggle B19VisibilityToggle;
    public Toggle B20VisibilityToggle;
    public Toggle B21VisibilityToggle;
    /// <summary>
    /// Hat toggles follow the button pattern, reading Hat1Indicator and Hat2Indicator from
    /// ButtonHandler.Instance.
    /// </summary>
    public Toggle Hat1VisibilityToggle;
    public Toggle Hat2VisibilityToggle;

    // UI Elements
    public GameObject DualAxis_R_Element;
    /// <summary>
    /// Axis elements are switched by SetActive in the matching Update*_Visibility method. SetActive
    /// acts on the whole hierarchy, so an inactive element also hides its children and stops their
    /// components' Update calls.
    /// </summary>
    public GameObject DualAxis_L_Element;
    public GameObject DualAxis_R1_Element;
    public GameObject DualAxis_L1_Element;
    public GameObject SingleAxisVertical_Element;
    public GameObject SingleAxisHorizontal_Element;
    public GameObject SA_Throttle_Element;
    public GameObject Hat1_Element;
    public GameObject Hat2_Element;

    // UI Change Events
    public event System.Action<bool> OnR_YInversionChanged;
    /// <summary>
    /// Inversion events carry the toggle's new isOn value. They are raised synchronously inside the
    /// toggle's onValueChanged, so subscribers run before the toggle's own change handling returns.
    /// With no subscriber the ?. invoke does nothing.
    /// </summary>
    public event System.Action<bool> OnR_XInversionChanged;
    public event System.Action<bool> OnL_YInversionChanged;
    public event System.Action<bool> OnL_XInversionChanged;
    public event System.Action<bool> OnR_Y1InversionChanged;
    public event System.Action<bool> OnR_X1InversionChanged;
    public event System.Action<bool> OnL_Y1InversionChanged;
    public event System.Action<bool> OnL_X1InversionChanged;
    public event System.Action<bool> OnSA_VerticalInversionChanged;
    public event System.Action<bool> OnSA_HorizontalInversionChanged;
    public event System.Action<bool> OnSA_ThrottleInversionChanged;
    /// <summary>
    /// Axis visibility events fire after SetActive, so a subscriber that checks activeSelf already
    /// sees the new state.
    /// </summary>
    public event System.Action<bool> OnDualAxis_R_VisibilityChanged;
    public event System.Action<bool> OnDualAxis_L_VisibilityChanged;
    public event System.Action<bool> OnDualAxis_R1_VisibilityChanged;
    public event System.Action<bool> OnDualAxis_L1_VisibilityChanged;
    public event System.Action<bool> OnSingleAxisVertical_VisibilityChanged;
    public event System.Action<bool> OnSingleAxisHorizontal_VisibilityChanged;
    public event System.Action<bool> OnSA_Throttle_VisibilityChanged;
    /// <summary>
    /// Button and hat visibility events fire whether or not ButtonHandler had an indicator to
    /// change.
    /// </summary>
    public event System.Action<bool> OnB1VisibilityChanged;
    public event System.Action<bool> OnB2VisibilityChanged;
    public event System.Action<bool> OnB3VisibilityChanged;
    public event System.Action<bool> OnB4VisibilityChanged;
    public event System.Action<bool> OnB5VisibilityChanged;
    public event System.Action<bool> OnB6VisibilityChanged;
    public event System.Action<bool> OnB7VisibilityChanged;
    public event System.Action<bool> OnB8VisibilityChanged;
    public event System.Action<bool> OnB9VisibilityChanged;
    public event System.Action<bool> OnB10VisibilityChanged;
    public event System.Action<bool> OnB11VisibilityChanged;
    public event System.Action<bool> OnB12VisibilityChanged;
    public event System.Action<bool> OnB13VisibilityChanged;
    public event System.Action<bool> OnB14VisibilityChanged;
    public event System.Action<bool> OnB15VisibilityChanged;
    public event System.Action<bool> OnB16VisibilityChanged;
    public event System.Action<bool> OnB17VisibilityChanged;
    public event System.Action<bool> OnB18VisibilityChanged;
    public event System.Action<bool> OnB19VisibilityChanged;
    public event System.Action<bool> OnB20VisibilityChanged;
    public event System.Action<bool> OnB21VisibilityChanged;
    public event System.Action<bool> OnHat1VisibilityChanged;
    public event System.Action<bool> OnHat2VisibilityChanged;

    /// <summary>
    /// Runs once per instance when it is loaded. It registers toggle listeners but does not invoke
    /// them, so each element keeps the active state it had in the scene until its toggle changes.
    /// That state can differ from the toggle's isOn.
    /// </summary>
    public void Awake()
    {
        // First instance wins; a later copy finds Instance already set to another object.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject); // Make this instance persistent across scenes
        }
        else if (Instance != this)
        {
            // Destroy is deferred to the end of the frame and the method does not return here, so
            // the listener setup below also runs on this copy before it goes away.
            Destroy(gameObject); // Destroy any duplicate instances to maintain singleton behavior
        }

        // Inversion listeners are added before visibility ones. If any toggle field is unassigned,
        // accessing its onValueChanged throws, Awake ends there, and every registration after that
        // point is skipped.
        AddInversionToggleListeners();
        AddVisibilityToggleListeners();
    }

    /// <summary>
    /// Wires the 11 inversion toggles one-to-one. AddListener appends, so running this again on the
    /// same toggles would register each handler twice and raise each event twice per change.
    /// </summary>
    private void AddInversionToggleListeners()
    {
        R_YInversionToggle.onValueChanged.AddListener(UpdateR_YInversion);
        R_XInversionToggle.onValueChanged.AddListener(UpdateR_XInversion);
        L_YInversionToggle.onValueChanged.AddListener(UpdateL_YInversion);
        L_XInversionToggle.onValueChanged.AddListener(UpdateL_XInversion);
        R_Y1InversionToggle.onValueChanged.AddListener(UpdateR_Y1Inversion);
        R_X1InversionToggle.onValueChanged.AddListener(UpdateR_X1Inversion);
        L_Y1InversionToggle.onValueChanged.AddListener(UpdateL_Y1Inversion);
        L_X1InversionToggle.onValueChanged.AddListener(UpdateL_X1Inversion);
        SA_VerticalInversionToggle.onValueChanged.AddListener(UpdateSA_VerticalInversion);
        SA_HorizontalInversionToggle.onValueChanged.AddListener(UpdateSA_HorizontalInversion);
        SA_ThrottleInversionToggle.onValueChanged.AddListener(UpdateSA_ThrottleInversion);
    }

    /// <summary>
    /// Wires the 30 visibility toggles to their Update*Visibility methods in the same one-to-one
    /// way.
    /// </summary>
    private void AddVisibilityToggleListeners()
    {
        // The pairing is made only by these lines, so swapping two handlers here swaps which
        // element a toggle controls.
        DualAxis_R_Toggle.onValueChanged.AddListener(UpdateDualAxis_R_Visibility);
        DualAxis_L_Toggle.onValueChanged.AddListener(UpdateDualAxis_L_Visibility);
        DualAxis_R1_Toggle.onValueChanged.AddListener(UpdateDualAxis_R1_Visibility);
        DualAxis_L1_Toggle.onValueChanged.AddListener(UpdateDualAxis_L1_Visibility);
        SingleAxisVertical_Toggle.onValueChanged.AddListener(UpdateSingleAxisVertical_Visibility);
        SingleAxisHorizontal_Toggle.onValueChanged.AddListener(UpdateSingleAxisHorizontal_Visibility);
        SA_Throttle_Toggle.onValueChanged.AddListener(UpdateSA_Throttle_Visibility);
        // Button and hat toggles are wired after the axis ones; this order only decides where
        // Awake stops if a field is unassigned.
        B1VisibilityToggle.onValueChanged.AddListener(UpdateB1Visibility);
        B2VisibilityToggle.onValueChanged.AddListener(UpdateB2Visibility);
        B3VisibilityToggle.onValueChanged.AddListener(UpdateB3Visibility);
        B4VisibilityToggle.onValueChanged.AddListener(UpdateB4Visibility);
        B5VisibilityToggle.onValueChanged.AddListener(UpdateB5Visibility);
        B6VisibilityToggle.onValueChanged.AddListener(UpdateB6Visibility);
        B7VisibilityToggle.onValueChanged.AddListener(UpdateB7Visibility);
        B8VisibilityToggle.onValueChanged.AddListener(UpdateB8Visibility);
        B9VisibilityToggle.onValueChanged.AddListener(UpdateB9Visibility);
        B10VisibilityToggle.onValueChanged.AddListener(UpdateB10Visibility);
        B11VisibilityToggle.onValueChanged.AddListener(UpdateB11Visibility);
        B12VisibilityToggle.onValueChanged.AddListener(UpdateB12Visibility);
        B13VisibilityToggle.onValueChanged.AddListener(UpdateB13Visibility);
        B14VisibilityToggle.onValueChanged.AddListener(UpdateB14Visibility);
        B15VisibilityToggle.onValueChanged.AddListener(UpdateB15Visibility);
        B16VisibilityToggle.onValueChanged.AddListener(UpdateB16Visibility);
        B17VisibilityToggle.onValueChanged.AddListener(UpdateB17Visibility);
        B18VisibilityToggle.onValueChanged.AddListener(UpdateB18Visibility);
        B19VisibilityToggle.onValueChanged.AddListener(UpdateB19Visibility);
        B20VisibilityToggle.onValueChanged.AddListener(UpdateB20Visibility);
        B21VisibilityToggle.onValueChanged.AddListener(UpdateB21Visibility);
        Hat1VisibilityToggle.onValueChanged.AddListener(UpdateHat1Visibility);
        Hat2VisibilityToggle.onValueChanged.AddListener(UpdateHat2Visibility);
    }

    // Methods to update individual UI element inversions
    public void UpdateR_YInversion(bool isInverted) => OnR_YInversionChanged?.Invoke(isInverted);
    /// <summary>
    /// Each inversion method only relays the bool to its event and stores nothing, so the inversion
    /// in effect lives in the subscribers and in the toggle's isOn. Calling one directly raises the
    /// event without moving the toggle, and GetInversionToggleStates would then still report the
    /// toggle's old value.
    /// </summary>
    public void UpdateR_XInversion(bool isInverted) => OnR_XInversionChanged?.Invoke(isInverted);
    public void UpdateL_YInversion(bool isInverted) => OnL_YInversionChanged?.Invoke(isInverted);
    public void UpdateL_XInversion(bool isInverted) => OnL_XInversionChanged?.Invoke(isInverted);
    public void UpdateR_Y1Inversion(bool isInverted) => OnR_Y1InversionChanged?.Invoke(isInverted);
    public void UpdateR_X1Inversion(bool isInverted) => OnR_X1InversionChanged?.Invoke(isInverted);
    public void UpdateL_Y1Inversion(bool isInverted) => OnL_Y1InversionChanged?.Invoke(isInverted);
    public void UpdateL_X1Inversion(bool isInverted) => OnL_X1InversionChanged?.Invoke(isInverted);
    /// <summary>
    /// The three single-axis inversions have their own toggles and events, separate from the
    /// single-axis visibility toggles further down.
    /// </summary>
    public void UpdateSA_VerticalInversion(bool isInverted) => OnSA_VerticalInversionChanged?.Invoke(isInverted);
    public void UpdateSA_HorizontalInversion(bool isInverted) => OnSA_HorizontalInversionChanged?.Invoke(isInverted);
    public void UpdateSA_ThrottleInversion(bool isInverted) => OnSA_ThrottleInversionChanged?.Invoke(isInverted);

    // Methods for updating UI element visibility
    public void UpdateDualAxis_R_Visibility(bool isVisible)
    {
        // Logs every call, whether it comes from a click, from ApplyVisibilityToggles or from a
        // direct call.
        Debug.Log($"UpdateDualAxis_R_Visibility: {isVisible}");
        // SetActive(false) hides the element together with its children; calling again with the
        // state it already has changes nothing.
        DualAxis_R_Element.SetActive(isVisible);
        // Raised after SetActive, so listeners react to a state that is already applied.
        OnDualAxis_R_VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateDualAxis_L_Visibility(bool isVisible)
    {
        Debug.Log($"UpdateDualAxis_L_Visibility: {isVisible}");
        DualAxis_L_Element.SetActive(isVisible);
        OnDualAxis_L_VisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// The R1 and L1 dual-axis elements are handled independently of R and L; hiding R leaves R1 as
    /// it was.
    /// </summary>
    public void UpdateDualAxis_R1_Visibility(bool isVisible)
    {
        Debug.Log($"UpdateDualAxis_R1_Visibility: {isVisible}");
        DualAxis_R1_Element.SetActive(isVisible);
        OnDualAxis_R1_VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateDualAxis_L1_Visibility(bool isVisible)
    {
        Debug.Log($"UpdateDualAxis_L_Visibility: {isVisible}");
        DualAxis_L1_Element.SetActive(isVisible);
        OnDualAxis_L1_VisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// The vertical and horizontal single-axis elements are shown or hidden here only; their
    /// inversions are the separate SA_ toggles.
    /// </summary>
    public void UpdateSingleAxisVertical_Visibility(bool isVisible)
    {
        Debug.Log($"UpdateSingleAxisVertical_Visibility: {isVisible}");
        SingleAxisVertical_Element.SetActive(isVisible);
        OnSingleAxisVertical_VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateSingleAxisHorizontal_Visibility(bool isVisible)
    {
        Debug.Log($"UpdateSingleAxisHorizontal_Visibility: {isVisible}");
        SingleAxisHorizontal_Element.SetActive(isVisible);
        OnSingleAxisHorizontal_VisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// SA_Throttle visibility uses SA_Throttle_Element, while its inversion is a different toggle
    /// with a different event.
    /// </summary>
    public void UpdateSA_Throttle_Visibility(bool isVisible)
    {
        Debug.Log($"UpdateSA_Throttle_Visibility: {isVisible}");
        SA_Throttle_Element.SetActive(isVisible);
        OnSA_Throttle_VisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Shows or hides the first button indicator held by ButtonHandler. When the indicator exists,
    /// three things follow isVisible: its GameObject's active flag, the component's own enabled
    /// flag, and the interactable flag of a Button on the same object if there is one. Example:
    /// false deactivates the GameObject, disables the indicator, makes any Button non-interactable,
    /// then raises OnB1VisibilityChanged(false).
    /// </summary>
    public void UpdateB1Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB1Visibility: {isVisible}");
        // Looked up on each call rather than cached, so if ButtonHandler replaces the indicator,
        // the next change uses the new one.
        var ButtonElement = ButtonHandler.Instance.B1Indicator;
        // A missing indicator skips all three updates, but the event below still fires.
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            // Setting enabled as well as the active flag keeps the component matching isVisible
            // even if other code later reactivates its GameObject.
            ButtonElement.enabled = isVisible;
            // GetComponent searches only the indicator's own GameObject and returns null when no
            // Button is there, which the check below handles.
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                // A non-interactable Button ignores clicks until this is set back to true.
                buttonComponent.interactable = isVisible;
            }
        }

        // Raised after the indicator update, and also when the indicator was null.
        OnB1VisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Same steps as B1 with B2Indicator and OnB2VisibilityChanged. Each button and hat method is a
    /// separate copy, so a change to the pattern has to be repeated in all 23 of them.
    /// </summary>
    public void UpdateB2Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB2Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B2Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB2VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB3Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB3Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B3Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB3VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB4Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB4Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B4Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB4VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB5Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB5Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B5Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB5VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB6Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB6Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B6Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB6VisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Example: switching the B7 toggle on calls this with true. If B7Indicator exists, its
    /// GameObject becomes active, the component is enabled and any Button becomes interactable,
    /// then OnB7VisibilityChanged(true) fires.
    /// </summary>
    public void UpdateB7Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB7Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B7Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB7VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB8Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB8Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B8Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB8VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB9Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB9Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B9Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB9VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB10Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB10Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B10Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB10VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB11Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB11Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B11Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB11VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB12Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB12Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B12Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB12VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB13Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB13Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B13Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB13VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB14Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB14Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B14Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB14VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB15Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB15Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B15Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB15VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB16Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB16Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B16Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB16VisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Like every button handler, this reads ButtonHandler.Instance when a toggle changes,
    /// including changes made by ApplyVisibilityToggles, so that instance must be set by then.
    /// </summary>
    public void UpdateB17Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB17Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B17Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB17VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB18Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB18Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B18Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB18VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB19Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB19Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B19Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB19VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB20Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB20Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B20Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB20VisibilityChanged?.Invoke(isVisible);
    }

    public void UpdateB21Visibility(bool isVisible)
    {
        Debug.Log($"UpdateB21Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.B21Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnB21VisibilityChanged?.Invoke(isVisible);
    }

    /// <summary>
    /// Hat indicators go through the same steps as buttons, including the optional Button lookup
    /// and the null check.
    /// </summary>
    public void UpdateHat1Visibility(bool isVisible)
    {
        Debug.Log($"UpdateHat1Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.Hat1Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnHat1VisibilityChanged?.Invoke(isVisible);
    }
    /// <summary>
    /// Last of the 30 visibility handlers. The shown object comes from ButtonHandler's
    /// Hat2Indicator; when that is null, only the subscribers of OnHat2VisibilityChanged react.
    /// </summary>
    public void UpdateHat2Visibility(bool isVisible)
    {
        Debug.Log($"UpdateHat2Visibility: {isVisible}");
        var ButtonElement = ButtonHandler.Instance.Hat2Indicator;
        if (ButtonElement != null)
        {
            ButtonElement.gameObject.SetActive(isVisible);
            ButtonElement.enabled = isVisible;
            var buttonComponent = ButtonElement.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.interactable = isVisible;
            }
        }

        OnHat2VisibilityChanged?.Invoke(isVisible);
    }

    /* Configuration: Save & Load */

    // Methods to get states for saving
    public Dictionary<string, bool> GetInversionToggleStates()
    {
        // Builds a new dictionary on each call from the live isOn values, so the caller owns it
        // and later toggle changes do not alter it. The 11 keys are the ones ApplyInversionToggles
        // looks up; renaming a key on only one side means that value is saved but never restored.
        // Example: with only R_Y inverted, the result maps R_Y to true and the other ten keys to
        // false.
        return new Dictionary<string, bool>
        {
            { "R_Y", R_YInversionToggle.isOn },
            { "R_X", R_XInversionToggle.isOn },
            { "L_Y", L_YInversionToggle.isOn },
            { "L_X", L_XInversionToggle.isOn },
            { "R_Y1", R_Y1InversionToggle.isOn },
            { "R_X1", R_X1InversionToggle.isOn },
            { "L_Y1", L_Y1InversionToggle.isOn },
            { "L_X1", L_X1InversionToggle.isOn },
            { "SA_Vertical", SA_VerticalInversionToggle.isOn },
            { "SA_Horizontal", SA_HorizontalInversionToggle.isOn },
            { "SA_Throttle", SA_ThrottleInversionToggle.isOn }
        };
    }

    public Dictionary<string, bool> GetVisibilityToggleStates()
    {
        // Same scheme for the 30 visibility toggles. SA_Throttle is also a key in the inversion
        // dictionary, so the two results have to be kept apart; merged into one dictionary, those
        // two entries would collide.
        return new Dictionary<string, bool>
        {
            { "DualAxis_R", DualAxis_R_Toggle.isOn },
            { "DualAxis_L", DualAxis_L_Toggle.isOn },
            { "DualAxis_R1", DualAxis_R1_Toggle.isOn },
            { "DualAxis_L1", DualAxis_L1_Toggle.isOn },
            { "SingleAxisVertical", SingleAxisVertical_Toggle.isOn },
            { "SingleAxisHorizontal", SingleAxisHorizontal_Toggle.isOn },
            { "SA_Throttle", SA_Throttle_Toggle.isOn },
            { "B1", B1VisibilityToggle.isOn },
            { "B2", B2VisibilityToggle.isOn },
            { "B3", B3VisibilityToggle.isOn },
            { "B4", B4VisibilityToggle.isOn },
            { "B5", B5VisibilityToggle.isOn },
            { "B6", B6VisibilityToggle.isOn },
            { "B7", B7VisibilityToggle.isOn },
            { "B8", B8VisibilityToggle.isOn },
            { "B9", B9VisibilityToggle.isOn },
            { "B10", B10VisibilityToggle.isOn },
            { "B11", B11VisibilityToggle.isOn },
            { "B12", B12VisibilityToggle.isOn },
            { "B13", B13VisibilityToggle.isOn },
            { "B14", B14VisibilityToggle.isOn },
            { "B15", B15VisibilityToggle.isOn },
            { "B16", B16VisibilityToggle.isOn },
            { "B17", B17VisibilityToggle.isOn },
            { "B18", B18VisibilityToggle.isOn },
            { "B19", B19VisibilityToggle.isOn },
            { "B20", B20VisibilityToggle.isOn },
            { "B21", B21VisibilityToggle.isOn },
            { "Hat1", Hat1VisibilityToggle.isOn },
            { "Hat2", Hat2VisibilityToggle.isOn }
        };
    }

    // Methods to apply states after loading
    public void ApplyInversionToggles(Dictionary<string, bool> inversionToggles)
    {
        // Assigning isOn fires onValueChanged only when the value differs; that calls the Update
        // method and raises its event, while an equal value is written silently. Missing keys
        // leave their toggles as they are and unknown keys are ignored, so a partial dictionary
        // still applies the rest. A null dictionary throws at the first TryGetValue. Example: R_Y
        // off, dictionary R_Y true, so the toggle turns on, UpdateR_YInversion(true) runs and
        // OnR_YInversionChanged(true) fires.
        if (inversionToggles.TryGetValue("R_Y", out bool R_Y)) R_YInversionToggle.isOn = R_Y;
        if (inversionToggles.TryGetValue("R_X", out bool R_X)) R_XInversionToggle.isOn = R_X;
        if (inversionToggles.TryGetValue("L_Y", out bool L_Y)) L_YInversionToggle.isOn = L_Y;
        if (inversionToggles.TryGetValue("L_X", out bool L_X)) L_XInversionToggle.isOn = L_X;
        if (inversionToggles.TryGetValue("R_Y1", out bool R_Y1)) R_Y1InversionToggle.isOn = R_Y1;
        if (inversionToggles.TryGetValue("R_X1", out bool R_X1)) R_X1InversionToggle.isOn = R_X1;
        if (inversionToggles.TryGetValue("L_Y1", out bool L_Y1)) L_Y1InversionToggle.isOn = L_Y1;
        if (inversionToggles.TryGetValue("L_X1", out bool L_X1)) L_X1InversionToggle.isOn = L_X1;
        if (inversionToggles.TryGetValue("SA_Vertical", out bool SA_Vertical)) SA_VerticalInversionToggle.isOn = SA_Vertical;
        if (inversionToggles.TryGetValue("SA_Horizontal", out bool SA_Horizontal)) SA_HorizontalInversionToggle.isOn = SA_Horizontal;
        // Keys are applied in this fixed order and each change runs its handlers immediately, so a
        // subscriber to an early event sees the later toggles still holding their pre-load values.
        if (inversionToggles.TryGetValue("SA_Throttle", out bool SA_Throttle)) SA_ThrottleInversionToggle.isOn = SA_Throttle;
    }

    public void ApplyVisibilityToggles(Dictionary<string, bool> visibilityToggles)
    {
        // Works like ApplyInversionToggles, but a changed value also runs the visibility handler,
        // so one load both shows or hides the element and raises its event. If a loaded value
        // equals the current isOn, no handler runs, and an element whose scene state never matched
        // its toggle stays that way. Example: B3 on with its indicator shown, dictionary B3 false,
        // so UpdateB3Visibility(false) hides the indicator and raises
        // OnB3VisibilityChanged(false).
        if (visibilityToggles.TryGetValue("DualAxis_R", out bool DualAxis_R)) DualAxis_R_Toggle.isOn = DualAxis_R;
        if (visibilityToggles.TryGetValue("DualAxis_L", out bool DualAxis_L)) DualAxis_L_Toggle.isOn = DualAxis_L;
        if (visibilityToggles.TryGetValue("DualAxis_R1", out bool DualAxis_R1)) DualAxis_R1_Toggle.isOn = DualAxis_R1;
        if (visibilityToggles.TryGetValue("DualAxis_L1", out bool DualAxis_L1)) DualAxis_L1_Toggle.isOn = DualAxis_L1;
        if (visibilityToggles.TryGetValue("SingleAxisVertical", out bool SingleAxisVertical)) SingleAxisVertical_Toggle.isOn = SingleAxisVertical;
        if (visibilityToggles.TryGetValue("SingleAxisHorizontal", out bool SingleAxisHorizontal)) SingleAxisHorizontal_Toggle.isOn = SingleAxisHorizontal;
        if (visibilityToggles.TryGetValue("SA_Throttle", out bool SA_Throttle)) SA_Throttle_Toggle.isOn = SA_Throttle;
        // Button and hat entries reach ButtonHandler.Instance through their handlers, so applying
        // a changed value for them needs that instance at this point.
        if (visibilityToggles.TryGetValue("B1", out bool B1)) B1VisibilityToggle.isOn = B1;
        if (visibilityToggles.TryGetValue("B2", out bool B2)) B2VisibilityToggle.isOn = B2;
        if (visibilityToggles.TryGetValue("B3", out bool B3)) B3VisibilityToggle.isOn = B3;
        if (visibilityToggles.TryGetValue("B4", out bool B4)) B4VisibilityToggle.isOn = B4;
        if (visibilityToggles.TryGetValue("B5", out bool B5)) B5VisibilityToggle.isOn = B5;
        if (visibilityToggles.TryGetValue("B6", out bool B6)) B6VisibilityToggle.isOn = B6;
        if (visibilityToggles.TryGetValue("B7", out bool B7)) B7VisibilityToggle.isOn = B7;
        if (visibilityToggles.TryGetValue("B8", out bool B8)) B8VisibilityToggle.isOn = B8;
        if (visibilityToggles.TryGetValue("B9", out bool B9)) B9VisibilityToggle.isOn = B9;
        if (visibilityToggles.TryGetValue("B10", out bool B10)) B10VisibilityToggle.isOn = B10;
        if (visibilityToggles.TryGetValue("B11", out bool B11)) B11VisibilityToggle.isOn = B11;
        if (visibilityToggles.TryGetValue("B12", out bool B12)) B12VisibilityToggle.isOn = B12;
        if (visibilityToggles.TryGetValue("B13", out bool B13)) B13VisibilityToggle.isOn = B13;
        if (visibilityToggles.TryGetValue("B14", out bool B14)) B14VisibilityToggle.isOn = B14;
        if (visibilityToggles.TryGetValue("B15", out bool B15)) B15VisibilityToggle.isOn = B15;
        if (visibilityToggles.TryGetValue("B16", out bool B16)) B16VisibilityToggle.isOn = B16;
        if (visibilityToggles.TryGetValue("B17", out bool B17)) B17VisibilityToggle.isOn = B17;
        if (visibilityToggles.TryGetValue("B18", out bool B18)) B18VisibilityToggle.isOn = B18;
        if (visibilityToggles.TryGetValue("B19", out bool B19)) B19VisibilityToggle.isOn = B19;
        if (visibilityToggles.TryGetValue("B20", out bool B20)) B20VisibilityToggle.isOn = B20;
        if (visibilityToggles.TryGetValue("B21", out bool B21)) B21VisibilityToggle.isOn = B21;
        if (visibilityToggles.TryGetValue("Hat1", out bool Hat1)) Hat1VisibilityToggle.isOn = Hat1;
        if (visibilityToggles.TryGetValue("Hat2", out bool Hat2)) Hat2VisibilityToggle.isOn = Hat2;
    }
}

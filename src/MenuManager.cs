/*
 * Connects the settings menu to input. At startup it hides the menu, then gives each assigned
 * rebind button a click handler that starts a rebind for one fixed action name. Last, it
 * subscribes to an Input System action that shows and hides the menu. Start runs these steps in
 * that order, and OnDestroy detaches from the toggle action that SetupMenuToggle enabled. Rebinds
 * go through the static RebindManager.Instance rather than the rebindManager field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem; // Required for InputSystem
public class MenuManager : MonoBehaviour
{
    public RebindManager rebindManager; // Assign this via Inspector
    /// <summary>
    /// Each button below is optional. SetupRebindButtons skips any left unassigned, which leaves
    /// that action without a rebind button.
    /// </summary>
    public Button R_YrebindButton;
    public Button R_XrebindButton;
    public Button L_YrebindButton;
    public Button L_XrebindButton;
    public Button SA_VerticalrebindButton;
    public Button SA_HorizontalrebindButton;
    public Button SA_ThrottlerebindButton;
    public Button R_X1rebindButton;
    public Button R_Y1rebindButton;
    public Button L_X1rebindButton;
    public Button L_Y1rebindButton;
    public Button B1rebindButton;
    public Button B2rebindButton;
    public Button B3rebindButton;
    public Button B4rebindButton;
    public Button B5rebindButton;
    public Button B6rebindButton;
    public Button B7rebindButton;
    public Button B8rebindButton;
    public Button B9rebindButton;
    public Button B10rebindButton;
    public Button B11rebindButton;
    public Button B12rebindButton;
    public Button B13rebindButton;
    public Button B14rebindButton;
    public Button B15rebindButton;
    public Button B16rebindButton;
    public Button B17rebindButton;
    public Button B18rebindButton;
    public Button B19rebindButton;
    public Button B20rebindButton;
    public Button B21rebindButton;
    public Button Hat1RebindButton; 
    public Button Hat2RebindButton; 
    public GameObject menu;
    /// <summary>
    /// Must contain an action map MenuAccess with an action MenuToggle; without this asset this
    /// class cannot toggle the menu.
    /// </summary>
    public InputActionAsset inputActionAsset; // Assign this via Inspector
    /// <summary>
    /// Set only when the lookup succeeds and stays null otherwise, which OnDestroy relies on to
    /// skip cleanup.
    /// </summary>
    private InputAction menuToggleAction;

    void Start()
    {
        // Hide the menu by default
        if (menu != null)
        {
            // Hidden before anything is wired, so the menu starts closed whatever its state in the
            // scene.
            menu.SetActive(false);
        }

        // Setup rebind buttons
        SetupRebindButtons();

        // Set up the menu toggle action
        SetupMenuToggle();
    }
    /// <summary>
    /// Each lambda reads RebindManager.Instance when its button is clicked, not when the listener
    /// is added, so the singleton only has to exist by the first click. The string passed is the
    /// action name StartRebind acts on. The axis names match the inversionToggles keys in
    /// ProfileManager's default profile.
    /// </summary>
    void SetupRebindButtons()
{
    if (R_YrebindButton != null)
    {
        R_YrebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("R_Y"));
    }
    if (R_XrebindButton != null)
    {
        R_XrebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("R_X"));
    }
    if (L_YrebindButton != null)
    {
        L_YrebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("L_Y"));
    }
    if (L_XrebindButton != null)
    {
        L_XrebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("L_X"));
    }
    if (SA_VerticalrebindButton != null)
    {
        SA_VerticalrebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("SA_Vertical"));
    }
    if (SA_HorizontalrebindButton != null)
    {
        SA_HorizontalrebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("SA_Horizontal"));
    }
    if (SA_ThrottlerebindButton != null)
    {
        SA_ThrottlerebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("SA_Throttle"));
    }
    if (R_X1rebindButton != null)
    {
        R_X1rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("R_X1"));
    }
    if (R_Y1rebindButton != null)
    {
        R_Y1rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("R_Y1"));
    }
    if (L_X1rebindButton != null)
    {
        L_X1rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("L_X1"));
    }
    if (L_Y1rebindButton != null)
    {
        L_Y1rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("L_Y1"));
    }

    // Setup for each button
    if (B1rebindButton != null)
    {
        // Buttons B1 to B21 map one to one onto action names B1 to B21, the same keys used for
        // buttonVisibility and uiElementPositions in profiles.
        B1rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B1"));
    }
    if (B2rebindButton != null)
    {
        B2rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B2"));
    }
    if (B3rebindButton != null)
    {
        B3rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B3"));
    }
    if (B4rebindButton != null)
    {
        B4rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B4"));
    }
    if (B5rebindButton != null)
    {
        B5rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B5"));
    }
    if (B6rebindButton != null)
    {
        B6rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B6"));
    }
    if (B7rebindButton != null)
    {
        B7rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B7"));
    }
    if (B8rebindButton != null)
    {
        B8rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B8"));
    }
    if (B9rebindButton != null)
    {
        B9rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B9"));
    }
    if (B10rebindButton != null)
    {
        B10rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B10"));
    }
    if (B11rebindButton != null)
    {
        B11rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B11"));
    }
    if (B12rebindButton != null)
    {
        B12rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B12"));
    }
    if (B13rebindButton != null)
    {
        B13rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B13"));
    }
    if (B14rebindButton != null)
    {
        B14rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B14"));
    }
    if (B15rebindButton != null)
    {
        B15rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B15"));
    }
    if (B16rebindButton != null)
    {
        B16rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B16"));
    }
    if (B17rebindButton != null)
    {
        B17rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B17"));
    }
    if (B18rebindButton != null)
    {
        B18rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B18"));
    }
    if (B19rebindButton != null)
    {
        B19rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B19"));
    }
    if (B20rebindButton != null)
    {
        B20rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B20"));
    }
    if (B21rebindButton != null)
    {
        B21rebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("B21"));
    }

    // Setup for each hat
    if (Hat1RebindButton != null) 
    {
        Hat1RebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("Hat1DPad")); 
    }
    if (Hat2RebindButton != null)
    {
        Hat2RebindButton.onClick.AddListener(() => RebindManager.Instance.StartRebind("Hat2DPad"));
    }
}
    /// <summary>
    /// Looks up MenuAccess/MenuToggle in the assigned asset, subscribes ToggleMenuVisibility to its
    /// performed event and enables the action. Any failure is logged and leaves the menu without an
    /// input toggle.
    /// </summary>
    void SetupMenuToggle()
    {
        // Validate the InputActionAsset
        if (inputActionAsset == null)
        {
            Debug.LogError("InputActionAsset is not assigned.");
            return;
        }

        // Find the correct ActionMap and Action
        try
        {
            // With throwIfNotFound set to true, a missing map throws an ArgumentException instead
            // of returning null, and the catch below logs it.
            var actionMap = inputActionAsset.FindActionMap("MenuAccess", true);
            if (actionMap == null)
            {
                Debug.LogError("Action map 'MenuAccess' not found.");
                return;
            }

            // Here too, a missing action throws and is handled by the catch below.
            menuToggleAction = actionMap.FindAction("MenuToggle", true);
            if (menuToggleAction == null)
            {
                Debug.LogError("Action 'MenuToggle' not found in action map 'MenuAccess'.");
                return;
            }

            // Bind the action to the ToggleMenuVisibility method
            menuToggleAction.performed += ToggleMenuVisibility;
            // Input System actions start disabled, so without Enable the performed callback would
            // never fire.
            menuToggleAction.Enable();
        }
        catch (System.Exception ex)
        {
            // The exception is logged rather than thrown on, so a misconfigured asset produces one
            // error message and the component keeps running.
            Debug.LogError($"Failed to set up menu toggle action: {ex.Message}");
        }
    }

    /// <summary>
    /// Flips the menu's own active flag on each performed callback. It uses activeSelf rather than
    /// activeInHierarchy, so the toggle tracks the menu itself even when a parent is inactive.
    /// </summary>
    void ToggleMenuVisibility(InputAction.CallbackContext context)
    {
        if (menu != null)
        {
            menu.SetActive(!menu.activeSelf);
        }
        else
        {
            Debug.LogWarning("Menu GameObject is not assigned.");
        }
    }

    /// <summary>
    /// Disabling the action and removing the handler stop callbacks into this destroyed component.
    /// The action belongs to the shared asset, so Disable also turns it off for any other user of
    /// that asset.
    /// </summary>
    void OnDestroy()
    {
        // Disable the action and unsubscribe
        if (menuToggleAction != null)
        {
            menuToggleAction.Disable();
            menuToggleAction.performed -= ToggleMenuVisibility;
        }
    }
}

using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System;
using TMPro;
using System.Collections;



public class RebindManager : MonoBehaviour
{
    public static RebindManager Instance { get; private set; }
    public TextMeshProUGUI rebindingStatusText;
    /// <summary>
    /// Keyed by action name. Both rebind methods, ApplyBindings and the clearing of conflicts write
    /// here, so GetBindingPaths reports every binding made or loaded.
    /// </summary>
    private Dictionary<string, string> actionBindings = new Dictionary<string, string>();
    /// <summary>
    /// Keyed by action name from StartRebind, but by the caller's actionKey from RebindAction. The
    /// two keys can differ for the same action.
    /// </summary>
    private Dictionary<string, int> actionDeviceIDs = new Dictionary<string, int>();
    public static event Action OnActionsUpdated;

    public InputActionAsset actionAsset; // InputActionAsset variable
    /// <summary>
    /// Holds only the operation started by RebindAction. StartRebind's operations are not tracked
    /// here, so RebindAction cannot cancel them.
    /// </summary>
    private InputActionRebindingExtensions.RebindingOperation rebindOperation;
    /// <summary>
    /// The timer that clears the status text; each popup stops the one still running.
    /// </summary>
    private Coroutine clearStatusCoroutine;

    // Public InputActions for easy access
    public InputAction R_XAction { get; private set; }
    public InputAction R_YAction { get; private set; }
    public InputAction L_YAction { get; private set; }
    public InputAction L_XAction { get; private set; }
    public InputAction R_X1Action { get; private set; }
    public InputAction R_Y1Action { get; private set; }
    public InputAction L_Y1Action { get; private set; }
    public InputAction L_X1Action { get; private set; }
    public InputAction SA_VerticalAction { get; private set; }
    public InputAction SA_HorizontalAction { get; private set; }
    public InputAction SA_ThrottleAction { get; private set; }
    //Buttons
    public InputAction B1Action { get; private set; }
    public InputAction B2Action { get; private set; }
    public InputAction B3Action { get; private set; }
    public InputAction B4Action { get; private set; }
    public InputAction B5Action { get; private set; }
    public InputAction B6Action { get; private set; }
    public InputAction B7Action { get; private set; }
    public InputAction B8Action { get; private set; }
    public InputAction B9Action { get; private set; }
    public InputAction B10Action { get; private set; }
    public InputAction B11Action { get; private set; }
    public InputAction B12Action { get; private set; }
    public InputAction B13Action { get; private set; }
    public InputAction B14Action { get; private set; }
    public InputAction B15Action { get; private set; }
    public InputAction B16Action { get; private set; }
    public InputAction B17Action { get; private set; }
    public InputAction B18Action { get; private set; }
    public InputAction B19Action { get; private set; }
    public InputAction B20Action { get; private set; }
    public InputAction B21Action { get; private set; }

    public InputAction Hat1DPad { get; private set; }
    public InputAction Hat2DPad { get; private set; }

    /// <summary>
    /// Instance is overwritten by every instance that wakes. DontDestroyOnLoad keeps this object
    /// alive across scene loads.
    /// </summary>
    void Awake()
    {
        // Singleton setup
        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        // Ensure the asset is assigned
        if (actionAsset == null)
        {
            Debug.LogError("InputActionAsset is not assigned in RebindManager.");
            // Returning here leaves every action property null and skips EnableActions.
            return;
        }

        // Get actions from asset
        R_XAction = actionAsset.FindAction("R_X", throwIfNotFound: false);
        R_YAction = actionAsset.FindAction("R_Y", throwIfNotFound: false);
        L_YAction = actionAsset.FindAction("L_Y", throwIfNotFound: false);
        L_XAction = actionAsset.FindAction("L_X", throwIfNotFound: false);
        R_X1Action = actionAsset.FindAction("R_X1", throwIfNotFound: false);
        R_Y1Action = actionAsset.FindAction("R_Y1", throwIfNotFound: false);
        L_Y1Action = actionAsset.FindAction("L_Y1", throwIfNotFound: false);
        L_X1Action = actionAsset.FindAction("L_X1", throwIfNotFound: false);
        SA_VerticalAction = actionAsset.FindAction("SA_Vertical", throwIfNotFound: false);
        SA_HorizontalAction = actionAsset.FindAction("SA_Horizontal", throwIfNotFound: false);
        SA_ThrottleAction = actionAsset.FindAction("SA_Throttle", throwIfNotFound: false);
        B1Action = actionAsset.FindAction("B1", throwIfNotFound: false);
        B2Action = actionAsset.FindAction("B2", throwIfNotFound: false);
        B3Action = actionAsset.FindAction("B3", throwIfNotFound: false);
        B4Action = actionAsset.FindAction("B4", throwIfNotFound: false);
        B5Action = actionAsset.FindAction("B5", throwIfNotFound: false);
        B6Action = actionAsset.FindAction("B6", throwIfNotFound: false);
        B7Action = actionAsset.FindAction("B7", throwIfNotFound: false);
        B8Action = actionAsset.FindAction("B8", throwIfNotFound: false);
        B9Action = actionAsset.FindAction("B9", throwIfNotFound: false);
        B10Action = actionAsset.FindAction("B10", throwIfNotFound: false);
        B11Action = actionAsset.FindAction("B11", throwIfNotFound: false);
        B12Action = actionAsset.FindAction("B12", throwIfNotFound: false);
        B13Action = actionAsset.FindAction("B13", throwIfNotFound: false);
        B14Action = actionAsset.FindAction("B14", throwIfNotFound: false);
        B15Action = actionAsset.FindAction("B15", throwIfNotFound: false);
        B16Action = actionAsset.FindAction("B16", throwIfNotFound: false);
        B17Action = actionAsset.FindAction("B17", throwIfNotFound: false);
        B18Action = actionAsset.FindAction("B18", throwIfNotFound: false);
        B19Action = actionAsset.FindAction("B19", throwIfNotFound: false);
        B20Action = actionAsset.FindAction("B20", throwIfNotFound: false);
        B21Action = actionAsset.FindAction("B21", throwIfNotFound: false);
        Hat1DPad = actionAsset.FindAction("Hat1DPad", throwIfNotFound: false);
        Hat2DPad = actionAsset.FindAction("Hat2DPad", throwIfNotFound: false);

        // Every name looked up above must exist in the asset. A null result is not checked, and
        // EnableActions calls Enable on each property.
        EnableActions();
    }

    private void EnableActions()
    {
        R_XAction.Enable();
        R_YAction.Enable();
        L_YAction.Enable();
        L_XAction.Enable();
        R_X1Action.Enable();
        R_Y1Action.Enable();
        L_Y1Action.Enable();
        L_X1Action.Enable();
        SA_VerticalAction.Enable();
        SA_HorizontalAction.Enable();
        SA_ThrottleAction.Enable();
        B1Action.Enable();
        B2Action.Enable();
        B3Action.Enable();
        B4Action.Enable();
        B5Action.Enable();
        B6Action.Enable();
        B7Action.Enable();
        B8Action.Enable();
        B9Action.Enable();
        B10Action.Enable();
        B11Action.Enable();
        B12Action.Enable();
        B13Action.Enable();
        B14Action.Enable();
        B15Action.Enable();
        B16Action.Enable();
        B17Action.Enable();
        B18Action.Enable();
        B19Action.Enable();
        B20Action.Enable();
        B21Action.Enable();
        Hat1DPad.Enable();
        Hat2DPad.Enable();
    }

    // Helper method to get action by name
    public InputAction GetAction(string actionName)
    {
        return actionAsset.FindAction(actionName, throwIfNotFound: false);
    }

    // Start rebinding process for an action given by name
    public void StartRebind(string actionName)
    {
        // Unknown names are logged and ignored, so no status popup or rebind starts.
        InputAction actionToRebind = actionAsset.FindAction(actionName, throwIfNotFound: false);
        if (actionToRebind == null)
        {
            Debug.LogError($"Action '{actionName}' not found.");
            return;
        }

        // Disable the action before rebinding
        if (actionToRebind.enabled)
            actionToRebind.Disable();

        ShowRebindingStatusPopup("Rebinding " + actionName);

        // Perform interactive rebinding for the specified action
        actionToRebind.PerformInteractiveRebinding()
            .WithControlsExcluding("<Mouse>/leftButton")   // Exclude mouse left button
            .WithControlsExcluding("<Mouse>/rightButton")  // Exclude mouse right button
            .WithControlsExcluding("<Mouse>/middleButton") // Exclude mouse middle button
            .WithControlsExcluding("<Mouse>/delta")        // Exclude mouse movement
            .WithControlsExcluding("<Mouse>/position")     // Exclude mouse position
            .WithControlsExcluding("<Mouse>/scroll")       // Exclude mouse scroll
            .WithControlsExcluding("<Mouse>/forwardButton")// Exclude mouse forward button
            .WithControlsExcluding("<Mouse>/backButton")   // Exclude mouse back button
            .WithControlsExcluding("<Mouse>/press")        // Exclude mouse press events
            .OnComplete(operation =>
            {
                string newPath = operation.selectedControl.path;
                // Runs before the override is applied, so the action being rebound is matched only
                // if one of its bindings already resolves to the new path.
                ClearConflictingBindings(newPath);
                // FinishRebinding disposes the operation. Anything that reads operation must come
                // before this call.
                FinishRebinding(operation, actionToRebind);

                // Completion and cancellation both re-enable the action.
                actionToRebind.Enable();
                ShowRebindSuccessfulPopup();
            })
            .OnCancel(operation =>
            {
                operation.Dispose();
                actionToRebind.Enable();
            })
            .Start();
    }

    private void FinishRebinding(InputActionRebindingExtensions.RebindingOperation operation, InputAction action)
    {
        // Path and device ID are read before Dispose below. The operation must not be used after
        // that.
        string newPath = operation.selectedControl.path;
        int newDeviceID = operation.selectedControl.device.deviceId;

        // Apply the rebinding override
        action.ApplyBindingOverride(newPath);
        operation.Dispose();

        // Store the new path and device ID
        actionBindings[action.name] = newPath;
        actionDeviceIDs[action.name] = newDeviceID;

        // Fires after both dictionaries are updated, so listeners see the new path and device ID.
        OnActionsUpdated?.Invoke();

        // Log for debugging
        Debug.Log($"Action '{action.name}' rebound to '{newPath}' on device ID '{newDeviceID}'.");
    }

    /// <summary>
    /// Callers get a copy, so changing it does not alter the stored bindings.
    /// </summary>
    public Dictionary<string, string> GetBindingPaths()
    {
        // Return a copy of the actionBindings dictionary
        return new Dictionary<string, string>(actionBindings);
    }

    /// <summary>
    /// The loaded bindings replace all earlier ones, so an action they do not name returns to its
    /// asset binding. Unknown action names are logged and skipped. The event still fires once at the
    /// end, even for an empty dictionary.
    /// </summary>
    public void ApplyBindings(Dictionary<string, string> loadedBindings)
    {
        actionAsset.RemoveAllBindingOverrides();
        actionBindings.Clear();
        foreach (var kvp in loadedBindings)
        {
            string actionName = kvp.Key;
            string path = kvp.Value;

            var action = actionAsset.FindAction(actionName, throwIfNotFound: false);
            if (action != null)
            {
                // Apply binding overrides
                action.ApplyBindingOverride(path);
                actionBindings[actionName] = path;
                Debug.Log($"Applied binding {actionName} to {path}.");
            }
            else
            {
                Debug.LogError($"Action '{actionName}' not found when applying bindings.");
            }
        }
        OnActionsUpdated?.Invoke();
    }

    public void RebindAction(InputAction action, string actionKey)
    {
        // Cancel any previous rebind operation; its cancel handler re-enables its action
        if (rebindOperation != null && !rebindOperation.completed)
        {
            rebindOperation.Cancel();
        }

        // Disable the action to prevent interference during rebinding
        action.Disable();

        // Perform the rebinding
        rebindOperation = action.PerformInteractiveRebinding()
            .WithControlsExcluding("<Mouse>/leftButton")   // Exclude mouse left button
            .WithControlsExcluding("<Mouse>/rightButton")  // Exclude mouse right button
            .WithControlsExcluding("<Mouse>/middleButton") // Exclude mouse middle button
            .WithControlsExcluding("<Mouse>/delta")        // Exclude mouse movement
            .WithControlsExcluding("<Mouse>/position")     // Exclude mouse position
            .WithControlsExcluding("<Mouse>/scroll")       // Exclude mouse scroll
            .WithControlsExcluding("<Mouse>/forwardButton")// Exclude mouse forward button
            .WithControlsExcluding("<Mouse>/backButton")   // Exclude mouse back button
            .WithControlsExcluding("<Mouse>/press")        // Exclude mouse press events
            .OnComplete(operation =>
            {
                // Get the path of the control that was bound
                string controlPath = operation.selectedControl.path;

                // Get the device ID
                int deviceId = operation.selectedControl.device.deviceId;

                // Apply the rebind
                action.ApplyBindingOverride(controlPath);

                // Store the path and the device ID
                actionBindings[action.name] = controlPath;
                actionDeviceIDs[actionKey] = deviceId;

                // Dispose of the rebinding operation
                operation.Dispose();
                // Clearing the field keeps the next call from cancelling an operation that has
                // already been disposed.
                rebindOperation = null;

                // Re-enable the action after rebinding
                action.Enable();

                Debug.Log($"Action '{action.name}' was rebound successfully to '{controlPath}' on device '{deviceId}'.");

                // This message is not cleared by the delay coroutine, unlike the StartRebind
                // popups.
                rebindingStatusText.text = $"{action.name} successfully rebound to '{controlPath}' on device '{deviceId}'.";

                RebindManager.OnActionsUpdated?.Invoke();
            })
            .OnCancel(operation =>
            {
                operation.Dispose();
                action.Enable();
            })
            .Start();
    }

    private void ShowRebindingStatusPopup(string message)
    {
        rebindingStatusText.text = message;
        // Each call starts its own 3-second timer and stops an earlier one, so that it cannot blank
        // a message set later.
        if (clearStatusCoroutine != null) StopCoroutine(clearStatusCoroutine);
        clearStatusCoroutine = StartCoroutine(ClearStatusTextAfterDelay(3f));
    }

    private void ShowRebindSuccessfulPopup()
    {
        rebindingStatusText.text = "Rebind Successful";
        if (clearStatusCoroutine != null) StopCoroutine(clearStatusCoroutine);
        clearStatusCoroutine = StartCoroutine(ClearStatusTextAfterDelay(3f));
    }

    /// <summary>
    /// Matches effectivePath, which is the override path if one exists, otherwise the asset path,
    /// against the selected control, so a layout path such as "&lt;Joystick&gt;/button9" matches
    /// the control "/Joystick/button9" too.
    /// </summary>
    private void ClearConflictingBindings(string newControlPath)
    {
        InputControl newControl = InputSystem.FindControl(newControlPath);
        foreach (var actionMap in actionAsset.actionMaps)
        {
            foreach (var action in actionMap.actions)
            {
                for (int i = 0; i < action.bindings.Count; i++)
                {
                    // Check if any action is using the new control path
                    if (!string.IsNullOrEmpty(action.bindings[i].effectivePath) && InputControlPath.Matches(action.bindings[i].effectivePath, newControl))
                    {
                        // An override is removed; an asset binding is cleared by an empty override
                        if (action.bindings[i].overridePath == null) action.ApplyBindingOverride(i, "");
                        else action.RemoveBindingOverride(i);
                        actionBindings[action.name] = action.bindings[i].effectivePath;
                        Debug.Log($"Removed conflicting binding for {action.name} at {newControlPath}");
                    }
                }
            }
        }
    }

    IEnumerator ClearStatusTextAfterDelay(float delay)
    {
        // WaitForSeconds uses scaled time. With Time.timeScale at 0 the text is never cleared.
        yield return new WaitForSeconds(delay);
        rebindingStatusText.text = "";
    }

}

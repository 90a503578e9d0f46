/*
 * Lights on-screen indicator images for the input actions named B1 to B21. Each image is keyed by
 * its action name, the matching action is looked up on PlayerInput, and two handlers recolor the
 * image with ButtonColorManager's activated or normal color while recording the state that
 * IsButtonActive reports. Awake builds this in a fixed order: the optional label handler's
 * subscriptions, the indicator table, all states set to false, then the action subscriptions.
 * Labels are tinted the same way on their own actions. When RebindManager reports changed actions,
 * every action is looked up and subscribed again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class ButtonHandler : MonoBehaviour {
    public Image B1Indicator;
    public Image B2Indicator;
    public Image B3Indicator;
    public Image B4Indicator;
    public Image B5Indicator;
    public Image B6Indicator;
    public Image B7Indicator;
    public Image B8Indicator;
    public Image B9Indicator;
    public Image B10Indicator;
    public Image B11Indicator;
    public Image B12Indicator;
    public Image B13Indicator;
    public Image B14Indicator;
    public Image B15Indicator;
    public Image B16Indicator;
    public Image B17Indicator;
    public Image B18Indicator;
    public Image B19Indicator;
    public Image B20Indicator;
    public Image B21Indicator;
    public PlayerInput PlayerInput;
    public Image Hat1Indicator;
    public Image Hat2Indicator;

    private Dictionary<string, Image> indicators = new Dictionary<string, Image>();
    private Dictionary<string, bool> buttonActiveStates = new Dictionary<string, bool>();
    /// <summary>
    /// Static, so it stays set for later instances; it only chooses which log message Awake writes.
    /// </summary>
    private static bool isInitialized = false;
    /// <summary>
    /// The handlers of each indicator's action and each label, kept so that subscribing again
    /// replaces them.
    /// </summary>
    private ActionSubscriptions subscriptions = new ActionSubscriptions();
    public ButtonLabelHandler buttonLabelHandler;
    
    public static ButtonHandler Instance { get; private set; }

    void Awake() {
        // A duplicate removes its GameObject and returns before any setup, so it never subscribes
        // to input.
        if (Instance != null && Instance != this) {
            Debug.LogWarning($"Destroying duplicate instance of ButtonHandler attached to {gameObject.name}");
            Destroy(gameObject);
            return;
        }
        Instance = this;

        if (!isInitialized)
        {
            isInitialized = true;
            Debug.Log($"Setting {gameObject.name} as DontDestroyOnLoad");
        }
        else
        {
            Debug.LogWarning($"{gameObject.name} is already marked as DontDestroyOnLoad");
        }
        
        if (buttonLabelHandler != null)
        {
            InitializeButtonLabelHandler();
        }
        // Indicators must be registered first, because the state table and the subscriptions are
        // both built from their keys.
        InitializeIndicators();
        InitializeButtonActiveStates();
        SubscribeActions();
    }

    void Start()
    {
        // Runs again after Awake when a label handler is set, replacing each label's subscription.
        InitializeButtonLabelHandler();
    }

    void InitializeButtonLabelHandler()
    {
        if (buttonLabelHandler != null)
        {
            foreach (var buttonLabel in buttonLabelHandler.buttonLabels)
            {
                SubscribeButtonLabelAction(buttonLabel);
            }
        }
    }

    void SubscribeButtonLabelAction(ButtonLabelHandler.ButtonLabel buttonLabel)
    {
        // Looked up on the label handler's own PlayerInput, not on this component's. The false
        // argument returns null instead of throwing for an unknown name, so such labels are
        // skipped without a log.
        var action = buttonLabelHandler.playerInput.actions.FindAction(buttonLabel.actionName, false);
        if (action != null)
        {
            // Repeated calls replace the label's earlier handlers.
            subscriptions.Subscribe(buttonLabel, action, ctx => ChangeLabelColor(buttonLabel, true), ctx => ChangeLabelColor(buttonLabel, false));
            Debug.Log($"Subscribed to action {buttonLabel.actionName}");
        }
    }

    void ChangeLabelColor(ButtonLabelHandler.ButtonLabel buttonLabel, bool isActive)
    {
        if (buttonLabel.label != null)
        {
            // Colors are read from the color manager when the event fires, so a label takes
            // whatever the sliders show at that moment.
            buttonLabel.label.color = isActive ? buttonLabelHandler.buttonColorManager.ActivatedColor : buttonLabelHandler.buttonColorManager.NormalColor;
        }
    }

    void OnEnable()
    {
        // Awake has already made the surviving object Instance, so this check passes for it, and a
        // duplicate is stopped here before it joins the rebind notification.
        if (Instance != null && Instance != this) {
            Debug.LogWarning($"Destroying duplicate instance of ButtonHandler attached to {gameObject.name} in OnEnable");
            Destroy(gameObject);
            return;
        }
        Instance = this;

        // Paired with the removal in OnDisable, so a disabled or destroyed handler stops receiving
        // rebind notifications.
        RebindManager.OnActionsUpdated += UpdateActionBindings;
    }

    void OnDisable() {
        RebindManager.OnActionsUpdated -= UpdateActionBindings;
    }

    void InitializeIndicators() {
        // Dictionary.Add throws on a repeated key, so this must run only once per instance, as
        // Awake does.
        indicators.Add("B1", B1Indicator);
        indicators.Add("B2", B2Indicator);
        indicators.Add("B3", B3Indicator);
        indicators.Add("B4", B4Indicator);
        indicators.Add("B5", B5Indicator);
        indicators.Add("B6", B6Indicator);
        indicators.Add("B7", B7Indicator);
        indicators.Add("B8", B8Indicator);
        indicators.Add("B9", B9Indicator);
        indicators.Add("B10", B10Indicator);
        indicators.Add("B11", B11Indicator);
        indicators.Add("B12", B12Indicator);
        indicators.Add("B13", B13Indicator);
        indicators.Add("B14", B14Indicator);
        indicators.Add("B15", B15Indicator);
        indicators.Add("B16", B16Indicator);
        indicators.Add("B17", B17Indicator);
        indicators.Add("B18", B18Indicator);
        indicators.Add("B19", B19Indicator);
        indicators.Add("B20", B20Indicator);
        indicators.Add("B21", B21Indicator);
    }

    void InitializeButtonActiveStates() {
        foreach (var key in indicators.Keys) {
            // Every registered name starts released, so IsButtonActive answers false until a
            // handler fires.
            buttonActiveStates[key] = false;
        }
    }

    void SubscribeActions() {
        foreach (var key in indicators.Keys) {
            // The indicator keys double as action names; PlayerInput must be assigned, and a
            // missing action is only logged, leaving its indicator unsubscribed.
            var action = PlayerInput.actions.FindAction(key, false);
            if (action != null) {
                HandleReboundAction(action);
            } else {
                Debug.LogError($"No action found for name {key}");
            }
        }
    }

    void HandleReboundAction(InputAction action) {
        // The indicator is found by the action's own name, so an action must keep its B-name to be
        // recognized; the handlers capture this image and name.
        if (indicators.TryGetValue(action.name, out var indicator)) {
            // As with labels, every rebind replaces the action's earlier handlers.
            subscriptions.Subscribe(action.name, action, ctx => ChangeIndicatorColor(indicator, true, action.name), ctx => ChangeIndicatorColor(indicator, false, action.name));
            Debug.Log($"Subscribed to {action.name} for UI updates.");
        } else {
            Debug.LogError($"No indicator found for action {action.name}");
        }
    }

    void ChangeIndicatorColor(Image indicator, bool isActive, string actionName) {
        if (indicator != null) {
            // Requires ButtonColorManager.Instance to exist when a handler fires; the state is
            // recorded only when the image is set.
            Color newColor = isActive ? ButtonColorManager.Instance.ActivatedColor : ButtonColorManager.Instance.NormalColor;
            indicator.color = newColor;
            buttonActiveStates[actionName] = isActive;
            Debug.Log($"Changed color of {indicator.name} to {newColor} and set active state to {isActive}");
        } else {
            Debug.LogError("Attempted to change color of a null indicator.");
        }
    }

    public bool IsButtonActive(string actionName) {
        // An unknown name gives false rather than throwing.
        return buttonActiveStates.ContainsKey(actionName) && buttonActiveStates[actionName];
    }
    
    private void UpdateActionBindings()
    {
        // Repeats the lookup of SubscribeActions with the same fixed keys, so actions changed by
        // the rebind get fresh handlers.
        foreach (var key in indicators.Keys)
        {
            var action = PlayerInput.actions.FindAction(key, false);
            if (action != null)
            {
                HandleReboundAction(action);
            }
            else
            {
                Debug.LogError($"No action found for name {key}");
            }
        }
    }
}

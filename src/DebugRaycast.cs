/*
 * While enabled, listens for the left mouse button through its own InputAction. On each click it
 * raycasts from the mouse position through the current EventSystem and collects every raycaster
 * hit into a list. Each OnEnable builds and enables a fresh action, and OnDisable disables it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using System.Collections.Generic;

public class DebugRaycast : MonoBehaviour
{
    private InputAction clickAction;

    void OnEnable()
    {
        clickAction = new InputAction(binding: "<Mouse>/leftButton", type: InputActionType.Button);
        clickAction.Enable();
        clickAction.performed += OnClick;
    }

    void OnDisable()
    {
        clickAction.Disable();
        // The next OnEnable creates a new action, so this one is released.
        clickAction.Dispose();
    }

    private void OnClick(InputAction.CallbackContext context)
    {
        // Requires an active EventSystem and a mouse; the position is read when the callback runs,
        // not when the button went down.
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current)
        {
            position = Mouse.current.position.ReadValue()
        };

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, results);

        foreach (RaycastResult result in results)
        {
            
        }
    }
}

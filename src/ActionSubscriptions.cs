using System;
using System.Collections.Generic;
using UnityEngine.InputSystem;

/// <summary>
/// An input action's handlers kept under a key, so that subscribing the key again replaces them
/// instead of adding more, and they can be removed.
/// </summary>
public class ActionSubscriptions
{
    private Dictionary<object, (InputAction action, Action<InputAction.CallbackContext> performed, Action<InputAction.CallbackContext> canceled)> handlers =
        new Dictionary<object, (InputAction, Action<InputAction.CallbackContext>, Action<InputAction.CallbackContext>)>();

    public void Subscribe(object key, InputAction action, Action<InputAction.CallbackContext> performed, Action<InputAction.CallbackContext> canceled)
    {
        Unsubscribe(key);
        action.performed += performed;
        action.canceled += canceled;
        handlers[key] = (action, performed, canceled);
    }

    public void Unsubscribe(object key)
    {
        if (handlers.TryGetValue(key, out var old))
        {
            old.action.performed -= old.performed;
            old.action.canceled -= old.canceled;
            handlers.Remove(key);
        }
    }
}

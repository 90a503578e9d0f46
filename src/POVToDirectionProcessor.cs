using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Processors;

[System.Serializable]
public class POVToDirectionProcessor : InputProcessor<float>
{
    public override float Process(float value, InputControl control)
    {
        switch ((int)value)
        {
            case 0:
                return 0; // Up
            case 45:
                return 1; // Up-Right
            case 90:
                return 2; // Right
            case 135:
                return 3; // Down-Right
            case 180:
                return 4; // Down
            case 225:
                return 5; // Down-Left
            case 270:
                return 6; // Left
            case 315:
                return 7; // Up-Left
            default:
                return -1; // Neutral or unknown state
        }
    }
}

// Register the processor
#if UNITY_EDITOR
[UnityEditor.InitializeOnLoad]
#endif
internal static class RegisterPOVToDirectionProcessor
{
     static RegisterPOVToDirectionProcessor()
    {
        InputSystem.RegisterProcessor<POVToDirectionProcessor>();
    }

    // A player has no editor attribute: this call at start runs the static constructor above.
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Initialize() { }
}

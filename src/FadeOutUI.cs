using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a CanvasGroup from opaque to clear once at startup, then deactivates the object.
/// </summary>
public class FadeOutUI : MonoBehaviour
{
    public CanvasGroup
        canvasGroup;    // Assign your CanvasGroup component in the inspector
    public float fadeDuration = 2.0f; // Duration over which the fading occurs


    private void Start()
    {
        canvasGroup.alpha = 1;      // Ensure the CanvasGroup is fully opaque at the start
        StartCoroutine(FadeOut()); // Start the fading coroutine
    }

    private IEnumerator FadeOut()
    {
        float elapsedTime = 0f;
        // With fadeDuration at 0 or below the loop never runs and the panel hides on the first
        // frame.
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            float newAlpha = Mathf.Lerp(1, 0, elapsedTime / fadeDuration);
            canvasGroup.alpha = newAlpha;
            yield return null;
        }

        // The last step can overshoot the duration, so alpha is set to exactly 0 here.
        canvasGroup.alpha = 0; // Ensure the CanvasGroup is fully transparent at the end
        gameObject.SetActive(false); // Hide the panel once faded
    }
}

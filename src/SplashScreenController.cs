/*
 * Shows a randomly chosen splash sprite, waits splashScreenDuration seconds, fades the image to
 * opaque over fadeDuration, loads the ConLay scene, then fades the image back to transparent and
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreenController : MonoBehaviour
{
    public Image fadeImage;
    public float splashScreenDuration = 5f;
    public float fadeDuration = 3f;

    public Sprite[] splashImages;

    void Start()
    {
        // The integer overload of Random.Range excludes its upper bound, so the index runs from 0
        // to Length - 1.
        int index = Random.Range(0, splashImages.Length);
        fadeImage.sprite = splashImages[index];
        StartCoroutine(FadeOut());
    }

    System.Collections.IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(splashScreenDuration);

        float elapsedTime = 0f;
        Color currentColor = fadeImage.color;
        while (elapsedTime < fadeDuration)
        {
            // Alpha climbs linearly, so with fadeDuration 3 and elapsedTime 1.5 it is 0.5.
            float alpha = Mathf.Lerp(0f, 1f, elapsedTime / fadeDuration);
            fadeImage.color = new Color(currentColor.r, currentColor.g, currentColor.b, alpha);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Kept through the load, so that the fade-in below runs over the new scene; FadeIn destroys it.
        DontDestroyOnLoad(gameObject);
        SceneManager.LoadScene("ConLay");
        // The coroutine is started after LoadScene, and this object keeps running it in the new
        // scene because DontDestroyOnLoad was called.
        StartCoroutine(FadeIn());
    }

    System.Collections.IEnumerator FadeIn()
    {
        float elapsedTime = 0f;
        Color currentColor = fadeImage.color;
        while (elapsedTime < fadeDuration)
        {
            float alpha = Mathf.Lerp(1f, 0f, elapsedTime / fadeDuration);
            fadeImage.color = new Color(currentColor.r, currentColor.g, currentColor.b, alpha);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The loop exits once elapsedTime reaches fadeDuration, possibly before alpha hits 0, so
        // full transparency is set explicitly.
        fadeImage.color = new Color(currentColor.r, currentColor.g, currentColor.b, 0f);
        Destroy(gameObject);
    }
}

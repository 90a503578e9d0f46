/*
 * Loads the text asset named Instructions from a Resources folder into a text field once at
 * startup, then hides its panel until OpenInstructions shows it and CloseInstructions hides it
 * again.
 */
using UnityEngine;
using TMPro;

public class InstructionsPopup : MonoBehaviour
{
    public GameObject instructionsPanel;
    public TMP_Text instructionsText;

    private void Start()
    {
        TextAsset txt = Resources.Load<TextAsset>("Instructions");
        if (txt != null)
        {
            instructionsText.text = txt.text;
        }
        else
        {
            instructionsText.text = "Instructions file not found.";
        }
        instructionsPanel.SetActive(false);
    }

    public void OpenInstructions()
    {
        instructionsPanel.SetActive(true);
    }

    public void CloseInstructions()
    {
        instructionsPanel.SetActive(false);
    }
}

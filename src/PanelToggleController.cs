using UnityEngine;
using UnityEngine.UI;

public class PanelToggleController : MonoBehaviour
{
    [SerializeField]
    private GameObject panelToControl; // The panel GameObject to toggle
    [SerializeField]
    private Toggle panelToggle; // The Toggle button

    private void Start()
    {
        // Initialize the toggle state
        panelToggle.isOn = panelToControl.activeSelf;

        // Add listener to toggle the panel's active state
        panelToggle.onValueChanged.AddListener(TogglePanelVisibility);
    }

    /// <summary>
    /// The toggle value is the visibility; nothing else keeps the two in step after Start.
    /// </summary>
    private void TogglePanelVisibility(bool isVisible)
    {
        panelToControl.SetActive(isVisible);
    }
}

using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    // This function is called when the user has clicked on the button
    // to show the values of the currently selected Dropdown options.
    public void OnButtonClick()
    {
        // A value of -1 means the placeholder is showing with nothing chosen. Only this dropdown
        // is checked for it.
        text.text = dropdownWithPlaceholder.value > -1 ?
            "Selected values:\n" + dropdownWithoutPlaceholder.value.ToString() + " - " + dropdownWithPlaceholder.value.ToString()
            : "Error: Please make a selection";
    }


    [SerializeField]
    private TextMeshProUGUI text = null;


    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder = null,
        dropdownWithPlaceholder = null;
}

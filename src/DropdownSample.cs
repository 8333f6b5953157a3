/*
 * Shows both dropdown values in a text label when the button is clicked, or an error message if
 * the placeholder dropdown has no selection.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    // Serialized fields within the script
    [SerializeField] private TextMeshProUGUI text = null;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder = null;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder = null;

    // OnClick function for the button
    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked: a value of -1 or lower shows the error,
        // whatever the other dropdown holds.
        text.text = dropdownWithPlaceholder.value > -1 
            ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value
            : "Error: Please make a selection";
    }
}

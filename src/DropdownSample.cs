/*
 * Shows the two dropdowns' selected indices when the button is clicked, or an error text if the
 * placeholder dropdown has no selection.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder;

    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked; a value of -1 there gives the error text.
        this.text.text = this.dropdownWithPlaceholder.value > -1
            ? "Selected values:\n" + this.dropdownWithoutPlaceholder.value + " - " + this.dropdownWithPlaceholder.value
            : "Error: Please make a selection";
    }
}

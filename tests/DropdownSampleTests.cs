/*
 * Builds the DropdownSample prefab from Resources and checks the text its OnButtonClick writes for
 * two dropdowns.
 */
using TMPro;
using UnityEngine;
using Xunit;

[Collection("game")]
public class DropdownSampleTests
{
    public DropdownSampleTests(GameFixture game) => game.NewPlayer();

    [Fact]
    public void OnButtonClickShowsBothValuesOrTheError()
    {
        // No screen opens the sample: it is built from its script alone, as Resources does.
        var sample = Object.Instantiate(Resources.Load<GameObject>("DropdownSample")).GetComponent<DropdownSample>();
        var dropdowns = sample.GetComponentsInChildren<TMP_Dropdown>();
        var text = sample.GetComponentInChildren<TextMeshProUGUI>();
        foreach (var dropdown in dropdowns)
            dropdown.AddOptions(new System.Collections.Generic.List<string> { "A", "B", "C" });

        // A value of -1 on the second dropdown counts as no selection.
        dropdowns[1].value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);

        dropdowns[0].value = 2;
        dropdowns[1].value = 1;
        sample.OnButtonClick();
        // The text shows option indexes, 2 and 1, not their labels C and B.
        Assert.Equal("Selected values:\n2 - 1", text.text);
    }
}

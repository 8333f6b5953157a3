using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar: the fill shows value over maxValue, and the optional text "value/maxValue".
/// </summary>
public class UISlider : MonoBehaviour
{
    [SerializeField] private Image imgFill;
    [SerializeField] private TextMeshProUGUI txtValue;
    private float value;
    private float maxValue = 1f;

    public void SetValue(float value, float maxValue)
    {
        this.maxValue = maxValue;
        SetValue(value);
    }

    /// <summary>
    /// Keeps the last maximum.
    /// </summary>
    public void SetValue(float value)
    {
        this.value = value;
        imgFill.fillAmount = maxValue > 0 ? Mathf.Clamp01(value / maxValue) : 0f;
        if (txtValue != null)
        {
            txtValue.text = $"{value}/{maxValue}";
        }
    }

    public float GetValue()
    {
        return value;
    }
}

using UnityEngine;

/// <summary>
/// Busy overlay; one Hide clears it whatever number of Show calls came before.
/// </summary>
public class Spinner : MonoBehaviour
{
    public static Spinner instance;

    [SerializeField] private GameObject objSpinner;

    private void Awake()
    {
        instance = this;
        objSpinner.SetActive(false);
    }

    public void Show()
    {
        objSpinner.SetActive(true);
    }

    public void Hide()
    {
        objSpinner.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// The speech bubble of a dialogue, moved next to whoever speaks.
/// </summary>
public class UIGroupNoiDungHoiThoai : MonoBehaviour
{
    [SerializeField] public UINoiDungHoiThoai uinoidung;

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetPostion(Vector3 position)
    {
        transform.position = position;
    }
}

using UnityEngine;

/// <summary>
/// The mark over the current story step's target node: an exclamation mark, or a battle mark when
/// the node attacks.
/// </summary>
public class ObjectChamThanCotTruyen : MonoBehaviour
{
    [SerializeField] private GameObject objDauChamThan;
    [SerializeField] private GameObject objDanh;
    [SerializeField] private Vector3 offset = new Vector3(0, 80, 0);

    public void SetParent(Transform parent, bool isAttack)
    {
        transform.SetParent(parent, false);
        transform.localPosition = offset;
        transform.SetAsLastSibling();
        objDauChamThan.SetActive(!isAttack);
        objDanh.SetActive(isAttack);
        gameObject.SetActive(true);
    }
}

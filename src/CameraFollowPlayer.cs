using UnityEngine;

/// <summary>
/// Keeps the camera on the player, clamped between the map's min and max corners; z stays as it is.
/// </summary>
public class CameraFollowPlayer : MonoBehaviour
{
    public static CameraFollowPlayer instance;

    private Transform tfPlayer;
    private Transform tfMax, tfMin;

    private void Awake()
    {
        instance = this;
    }

    public void SetPositionMaxMin(Transform tfMax, Transform tfMin)
    {
        this.tfMax = tfMax;
        this.tfMin = tfMin;
    }

    public void SetPlayerTaget(Transform tfPlayer)
    {
        this.tfPlayer = tfPlayer;
    }

    private void LateUpdate()
    {
        if (tfPlayer == null)
        {
            return;
        }
        Vector3 target = tfPlayer.position;
        if (tfMax != null && tfMin != null)
        {
            target.x = Mathf.Clamp(target.x, tfMin.position.x, tfMax.position.x);
            target.y = Mathf.Clamp(target.y, tfMin.position.y, tfMax.position.y);
        }
        transform.position = new Vector3(target.x, target.y, transform.position.z);
    }
}

/*
 * Base for NPCs that react only to the local player's avatar entering or leaving their trigger,
 * calling OpenMenu and CloseMenu for subclasses to fill.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class NPCShopBasic : MonoBehaviour
{
    [SerializeField]
    private Transform tfPointIde;
    [SerializeField]
    private Transform tfPointClose;


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // Remote avatars come from the same prefab and also carry the Player tag, so only the
            // one with this client's socket id counts.
            if (collision.GetComponent<PlayerBodyWorlSpace>().IDSocket != SocketManager.socket.Id) return;
            
            // When set, the avatar snaps to this point and the same point is sent as its move
            // target, so it stays there.
            if (tfPointIde != null)
            {
                collision.transform.position = tfPointIde.position;
                MapWorldSpace.instance.SetPositionMove(tfPointIde.position);
            }
            OpenMenu();
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (collision.GetComponent<PlayerBodyWorlSpace>().IDSocket != SocketManager.socket.Id) return;
            CloseMenu();
        }
    }

    protected virtual void OpenMenu()
    {

    }
    protected virtual void CloseMenu()
    {

    }

    /// <summary>
    /// Clicking the NPC itself still walks the player to the clicked spot.
    /// </summary>
    protected virtual void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        MapWorldSpace.instance.SetPositionMove(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    }
}

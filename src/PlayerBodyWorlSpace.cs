/*
 * Drives one player avatar in world space: SetInfo records socket ownership, resets to idle and a
 * start position, then dresses it. Move sets a target, flips the body toward it and starts
 * walking. Update then steps toward posMove each frame and, within 0.02 units, snaps there,
 * stands, and for the local player hides the map's move marker.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class PlayerBodyWorlSpace : MonoBehaviour
{
    

    [SerializeField] Transform tfBody;

    [SerializeField] PlayerBodyTrangPhuc bodyTrangPhuc;
    [SerializeField] private Text txtName;
    public Transform tfCanvas;

    public bool IsLocal;
    Vector3 faceScale = Vector3.one;
    bool IsMove = false;

    Vector2 posMove;
    public string IDSocket = "";

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    void SetMove(bool IsMove)
    {
        bodyTrangPhuc.currentAnimation = IsMove ? "walk1" : "stand1";
    }

    public void UpdateSprite(int frameIndex)
    {
        bodyTrangPhuc.UpdateSprite(frameIndex);
    }

    public void SetInfo(List<ItemInfoModel> itemWeard, string idSocket)
    {
        IDSocket = idSocket;
        // True when this avatar's socket id matches the connected socket's id.
        IsLocal = idSocket == SocketManager.socket.Id;
        SetMove(false);
        // This overload places the avatar at the origin and clears posMove too.
        transform.position = Vector2.zero;
        posMove = Vector2.zero;
        bodyTrangPhuc.SetAvatar(itemWeard);
    }

    public void SetInfo(JSONNode itemWeard, string idSocket, Vector2 position)
    {
        IDSocket = idSocket;
        IsLocal = idSocket == SocketManager.socket.Id;
        SetMove(false);
        SetPosition(position);
        bodyTrangPhuc.SetAvatar(itemWeard);
    }

    public void SetPosition(Vector2 position)
    {
        posMove = position;
        transform.position = position;
    }

    public void SetName(string name, int lv)
    {
        txtName.text = $"Lv.{lv} {name}";
    }

    public void Move(Vector3 position)
    {
        IsMove = true;
        posMove = position;

        // Equal x counts as facing left (-1), mirroring the body.
        faceScale.x = posMove.x > transform.position.x ? 1 : -1;
        tfBody.localScale = faceScale;
        SetMove(true);
    }

    void Update()
    {
        if (IsMove is false) return;
        if (Vector3.Distance(posMove, transform.position) <= 0.02f)
        {
            IsMove = false;
            transform.position = posMove;
            SetMove(false);
            if (IsLocal)
            {
                MapWorldSpace.instance.HidePointMove();
            }
            return;
        }
        // At 2 units per second and 60 fps each step is about 0.033 units; MoveTowards never
        // overshoots posMove.
        transform.position = Vector3.MoveTowards(transform.position, posMove, Time.deltaTime * 2f);
    }


}

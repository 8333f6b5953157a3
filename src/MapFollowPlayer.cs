/*
 * Keeps the map panel placed so the player marker stays centred on the canvas, clamped so the map
 * never slides past the canvas edges. Start builds two static tables: nodes by ID and waypoint
 * lists keyed by (from, to) node pair. NodePlayer reads both tables when planning moves. Several
 * public methods forward advance, retreat and cancel requests to the marker or switch following on
 * and off.
 */
using System.Collections.Generic;
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

public class MapFollowPlayer : MonoBehaviour
{
    public static MapFollowPlayer instance;
    public NodePlayer playerTarget;
    [SerializeField] private RectTransform ractCanvas;
    [SerializeField] private RectTransform tfMap;
    private float ScaleMap = 1;
    [SerializeField] private ObjectChamThanCotTruyen objChamThan;
    /// <summary>
    /// Clamp limits for the map's anchored position: half the size difference between map and
    /// canvas on each axis.
    /// </summary>
    private Vector2 posMin;
    private Vector2 posMax;
    private Vector2 posNew;
    [SerializeField] private GameObject btnLocalPosition;

    public static Dictionary<string, NodeThanh> listNodeThanh;
    public static Dictionary<(string, string), List<Transform>> listBezierPath;

    public void Start()
    {
        transform.SetAsFirstSibling();
        ractCanvas = GameObject.FindGameObjectWithTag("CanvasMain").GetComponent<RectTransform>();
        Vector2 canvasSize = ractCanvas.sizeDelta;
        Vector2 mapSize = tfMap.sizeDelta;
        // For a 2000x1000 map on a 1000x500 canvas, the map may slide from (-500, -250) to (500,
        // 250) before an edge shows.
        posMin = new Vector2(-(mapSize.x - canvasSize.x) / 2, -(mapSize.y - canvasSize.y) / 2);
        posMax = new Vector2((mapSize.x - canvasSize.x) / 2, (mapSize.y - canvasSize.y) / 2);
        ScaleMap = tfMap.transform.localScale.x;
        SetActiveBtnLocalPosition(false);

        listNodeThanh = new Dictionary<string, NodeThanh>();
        // Only direct children of tfMap are registered, and each node starts hidden;
        // Dictionary.Add throws if two nodes share an ID.
        foreach (Transform child in tfMap)
        {
            NodeThanh node = child.GetComponent<NodeThanh>();
            if (node != null)
            {
                listNodeThanh.Add(node.ID, node);
                node.SetActive(false);
            }
        }
        listBezierPath = new Dictionary<(string, string), List<Transform>>();
        // Passing true finds paths on inactive objects too; a duplicate (from, to) pair makes Add
        // throw.
        BezierPath[] bezierPaths = tfMap.GetComponentsInChildren<BezierPath>(true);
        foreach (var item in bezierPaths)
        {
            listBezierPath.Add((item.IDNodeFrom, item.IDNodeTo), item.controlPoints);
        }
        // Set last, so instance stays null until both tables are built.
        instance = this;
    }

    /// <summary>
    /// LateUpdate runs after Update has moved the marker, so the map follows that frame's position.
    /// With centre (0, 0), scale 1 and the marker at (800, 0), the offset of -800 is clamped to
    /// -500 on the map above.
    /// </summary>
    private void LateUpdate()
    {
        posNew = (ractCanvas.rect.center - playerTarget.rect.anchoredPosition) * ScaleMap;
        posNew.x = Mathf.Clamp(posNew.x, posMin.x, posMax.x);
        posNew.y = Mathf.Clamp(posNew.y, posMin.y, posMax.y);
        tfMap.anchoredPosition = posNew;
    }

    internal void SetActive(bool v)
    {
        gameObject.SetActive(v);
    }

    public void SetNextChamThanCotTruyen(string idNode)
    {
        // Throws KeyNotFoundException for an ID that is not in listNodeThanh.
        objChamThan.SetParent(listNodeThanh[idNode].transform, listNodeThanh[idNode].IsAttack);
    }

    /// <summary>
    /// Disabling the component stops LateUpdate, so the map stays still until ClickLocalPositon
    /// enables it again.
    /// </summary>
    public void PauseFollowPlayer()
    {
        enabled = false;
    }
    public void SetActiveBtnLocalPosition(bool value)
    {
        btnLocalPosition.SetActive(value);
    }
    public void ClickLocalPositon()
    {
        SetActiveBtnLocalPosition(false);
        playerTarget.IsPause = false;
        enabled = true;
    }

    public void SetPrevMove()
    {
        playerTarget.SetPrevMove_ThuaTran();
    }

    public void HuyTran()
    {
        playerTarget.SetHuyTran();

    }

    public void SetNextMove()
    {
        playerTarget.SetNextMove();
    }

    /// <summary>
    /// Walks tfMap's children rather than listNodeThanh, and calls SetNode for every child whose ID
    /// matches.
    /// </summary>
    public void SetPositionNode(string nodeID)
    {
        foreach (Transform item in tfMap)
        {
            if (item.TryGetComponent<NodeThanh>(out NodeThanh node) && node.ID == nodeID)
            {
                playerTarget.SetNode(node);
            }
        }
    }
    internal void HiddenChamThan()
    {
        objChamThan.gameObject.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// A place on the story map: its ID (a node name of CotTruyen.Map), its neighbours in the four
/// directions the marker can walk, and what happens on arrival (a battle, a side mission's talk).
/// </summary>
public class NodeThanh : MonoBehaviour
{
    public string ID;
    public NodeThanh mainNodeTren, mainNodeDuoi, mainNodeTrai, mainNodePhai;
    /// <summary>
    /// Arriving starts a battle; cleared once it is won. Side-mission battles are set on the node,
    /// story battles by CotTruyenManager from the step's NodeAttack.
    /// </summary>
    public bool IsAttack;
    /// <summary>
    /// Arriving plays the side mission's opening dialogue (no battle).
    /// </summary>
    public bool IsNoiChuyen;
    /// <summary>
    /// Index in HoiThoai_NhiemVuPhu_Start/End; -1: no side mission here.
    /// </summary>
    public int IndexHoiThoaiPhu = -1;
    /// <summary>
    /// Index in HoiThoai_Thua_CotTruyen, played when a battle here is lost; -1: none.
    /// </summary>
    public int IndexHoiThoaiPrev = -1;
    [SerializeField] private bool hienThongBaoTruocKhiDanh;

    public RectTransform rect
    {
        get { return transform as RectTransform; }
    }

    /// <summary>
    /// True when the current story step plays its dialogue here before this node's battle.
    /// </summary>
    public bool IsHienThongBaoTruocKhiDanh
    {
        get { return hienThongBaoTruocKhiDanh && CotTruyenManager.IsTargetCoHoiThoai(ID); }
        set { hienThongBaoTruocKhiDanh = value; }
    }

    public bool IsHasNhiemVuPhu()
    {
        return IndexHoiThoaiPhu >= 0;
    }

    public void RemoveNhiemVuPhu()
    {
        IndexHoiThoaiPhu = -1;
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
}

namespace Common.dto
{
    /// <summary>
    /// Item types, named exactly as the server's type strings in ITEM_TYPE, so
    /// type.ToString() == item.Item.Type.
    /// </summary>
    public enum ITEM_TYPE_ENUM
    {
        TRANG_PHUC,
        THOI_TRANG_MU,
        TRANG_BI_VU_KHI_KIEM,
        TRANG_BI_VU_KHI_CUNG,
        TRANG_BI_VU_KHI_TRUONG,
        THOI_TRANG_PET,
        THOI_TRANG_AO_CHOANG,
        THOI_TRANG_NHAN,
        THOI_TRANG_TOC,
        THOI_TRANG_MAT,
        SUPPORT,
        SUPPORT_INVENTORY,
        PIECE,
        TRUNK,
        EVENT,
    }
}

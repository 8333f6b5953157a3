namespace CotTruyen
{
    /// <summary>
    /// A story battle: from its step on, the node NameNode attacks whoever arrives, until the battle
    /// is won. IsHienThongBaoTruocKhiDanh plays the step's dialogue before the battle instead of
    /// after it.
    /// </summary>
    public class NodeAttack
    {
        public string NameNode;
        public bool IsHienThongBaoTruocKhiDanh;

        public NodeAttack(string nameNode, bool isHienThongBaoTruocKhiDanh)
        {
            NameNode = nameNode;
            IsHienThongBaoTruocKhiDanh = isHienThongBaoTruocKhiDanh;
        }
    }
}

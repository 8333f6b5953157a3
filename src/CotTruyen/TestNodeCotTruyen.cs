using System.Linq;

namespace CotTruyen
{
    /// <summary>
    /// One story step: the node to reach (empty: the step plays where the marker stands), the nodes
    /// shown on the map from this step on, and the step's battle, if any. Its dialogue is the
    /// HoiThoai_CotTruyens block of the same index.
    /// </summary>
    public class TestNodeCotTruyen
    {
        public string NameNode;
        public string[] ListNodeMo;
        public NodeAttack NodeAttack;

        public TestNodeCotTruyen(string nameNode, string[] listNodeMo, NodeAttack nodeAttack = null)
        {
            NameNode = nameNode;
            ListNodeMo = listNodeMo ?? new string[0];
            NodeAttack = nodeAttack;
        }

        /// <summary>
        /// The step's dialogue with "{p}" replaced by the player's name; null when the step has none.
        /// </summary>
        public string[][] CotTruyen
        {
            get
            {
                int index = Map.testNodeCotTruyens.IndexOf(this);
                if (index < 0 || index >= Map.HoiThoai_CotTruyens.Length || Map.HoiThoai_CotTruyens[index] == null)
                {
                    return null;
                }
                return Map.HoiThoai_CotTruyens[index]
                    .Select(line => new string[] { line[0], line[1].Replace("{p}", CharacterManager.character_name) })
                    .ToArray();
            }
        }
    }
}

/*
 * Unity serialization fills the private snake_case fields, and each property only renames one,
 * with current_quantity becoming CurrentQuantity. LevelItemInfo holds a list of these as
 * Require_material.
 */
using UnityEngine;

namespace Common.dto
{
    /// <summary>
    /// A material the forge needs: Quantity required against CurrentQuantity owned.
    /// </summary>
    [System.Serializable]
    public class ItemRequireMaterialModel
    {
        [SerializeField] private ItemModel item;
        public ItemModel Item
        {
            get { return item; }
            set { item = value; }
        }
        [SerializeField] private string avatar;
        public string Avatar
        {
            get { return avatar; }
            set { avatar = value; }
        }
        [SerializeField] private string rate;
        public string Rate
        {
            get { return rate; }
            set { rate = value; }
        }
        /// <summary>
        /// This is the amount required, set against CurrentQuantity owned: with 5 needed and 3
        /// owned, the material is 2 short.
        /// </summary>
        [SerializeField] private int quantity;
        public int Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }
        [SerializeField] private int current_quantity;
        public int CurrentQuantity
        {
            get { return current_quantity; }
            set { current_quantity = value; }
        }
    }
}

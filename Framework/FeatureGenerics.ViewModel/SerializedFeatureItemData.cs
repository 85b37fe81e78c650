using System.Collections.Generic;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// One item of a feature in serialized form: a name with either a value and unit, or the
    /// items it holds.
    /// </summary>
    public class SerializedFeatureItemData
    {
        public SerializedFeatureItemData(string itemName, string itemValue, string itemUnit)
        {
            this.ItemName = itemName;
            this.ItemValue = itemValue;
            this.ItemUnit = itemUnit;
        }

        public string ItemName { get; set; }

        public string ItemValue { get; set; }

        public string ItemUnit { get; set; }

        /// <summary>
        /// The items held by this one; empty, never null, for an item with a value.
        /// </summary>
        public List<SerializedFeatureItemData> ItemValues { get; set; } = new List<SerializedFeatureItemData>();
    }
}

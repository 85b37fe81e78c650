using System.Collections.Generic;
using FeatureGenerics.ViewModel;

namespace FeaturesHandler
{
    /// <summary>
    /// The values of one feature. Serialized as one item named by the feature id, holding an item
    /// per parameter, which holds the value with its unit.
    /// </summary>
    public abstract class FeatureViewModelData
    {
        private const string VALUE_ITEM_NAME = "Value";

        protected FeatureViewModelData(string featureId)
        {
            FeatureId = featureId;
        }

        public string FeatureId { get; }

        /// <summary>
        /// The parameters by name, in the order they are serialized.
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<string, FeatureParameter>> Parameters { get; }

        public List<SerializedFeatureItemData> Serialize()
        {
            var feature = new SerializedFeatureItemData(FeatureId, string.Empty, string.Empty);

            foreach (var parameter in Parameters)
            {
                var parameterItem = new SerializedFeatureItemData(parameter.Key, string.Empty, string.Empty);
                parameterItem.ItemValues.Add(new SerializedFeatureItemData(VALUE_ITEM_NAME, parameter.Value.Value, parameter.Value.Unit));
                feature.ItemValues.Add(parameterItem);
            }

            return new List<SerializedFeatureItemData> { feature };
        }
    }
}

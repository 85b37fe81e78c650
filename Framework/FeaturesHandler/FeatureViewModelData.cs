using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// The parameter of that name, or null.
        /// </summary>
        public FeatureParameter GetParameter(string name)
        {
            return Parameters.FirstOrDefault(p => p.Key == name).Value;
        }

        /// <summary>
        /// The parameters with their values and units, for logs.
        /// </summary>
        public override string ToString()
        {
            return string.Join(", ", Parameters.Select(p => (p.Key + " " + p.Value.Value + " " + p.Value.Unit).TrimEnd()));
        }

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

/*
 * Holds the AOC feature's single parameter, AocValue, registered under FeatureSet.Aoc's feature id
 * and exposed by name through Parameters.
 */
using System.Collections.Generic;
using FeaturesHandler;
using Utility;

namespace FeatureAoc
{
    /// <summary>
    /// The values of the AOC feature: the output current.
    /// </summary>
    public class AocViewModelData : FeatureViewModelData
    {
        public AocViewModelData()
            : base(FeatureSet.Aoc.FeatureId)
        {
        }

        public FeatureParameter AocValue { get; } = new FeatureParameter();

        /// <summary>
        /// The key is the property name "AocValue", paired with that same instance.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, FeatureParameter>> Parameters
        {
            get { yield return new KeyValuePair<string, FeatureParameter>(nameof(AocValue), AocValue); }
        }
    }
}

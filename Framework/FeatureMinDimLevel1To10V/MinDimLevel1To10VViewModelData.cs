using System.Collections.Generic;
using FeaturesHandler;
using Utility;

namespace FeatureMinDimLevel1To10V
{
    /// <summary>
    /// The values of the 1-10 V minimum dim level feature: the light level.
    /// </summary>
    public class MinDimLevel1To10VViewModelData : FeatureViewModelData
    {
        public MinDimLevel1To10VViewModelData()
            : base(FeatureSet.MinDimLevelOneToTenVolt.FeatureId)
        {
        }

        public FeatureParameter LightLevel { get; } = new FeatureParameter();

        protected override IEnumerable<KeyValuePair<string, FeatureParameter>> Parameters
        {
            get { yield return new KeyValuePair<string, FeatureParameter>(nameof(LightLevel), LightLevel); }
        }
    }
}

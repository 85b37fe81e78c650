/*
 * Holds the EcoFactoryLink feature's two parameters, each created once per instance, under
 * FeatureSet.EcoFactoryLink's feature id, and lists them by property name through Parameters.
 */
using System.Collections.Generic;
using FeaturesHandler;
using Utility;

namespace FeatureEcoFactoryLink
{
    /// <summary>
    /// The values of the EcoFactoryLink feature: the luminaire and its version.
    /// </summary>
    public class FactoryLinkViewModelData : FeatureViewModelData
    {
        public FactoryLinkViewModelData()
            : base(FeatureSet.EcoFactoryLink.FeatureId)
        {
        }

        public FeatureParameter Luminaire { get; } = new FeatureParameter();

        public FeatureParameter LuminaireVersion { get; } = new FeatureParameter();

        protected override IEnumerable<KeyValuePair<string, FeatureParameter>> Parameters
        {
            // Yields Luminaire and then LuminaireVersion, each keyed by its property name; every
            // pass over the sequence yields the same two instances.
            get
            {
                yield return new KeyValuePair<string, FeatureParameter>(nameof(Luminaire), Luminaire);
                yield return new KeyValuePair<string, FeatureParameter>(nameof(LuminaireVersion), LuminaireVersion);
            }
        }
    }
}

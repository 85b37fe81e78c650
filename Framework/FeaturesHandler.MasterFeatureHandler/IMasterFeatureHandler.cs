using System.Collections.Generic;

namespace FeaturesHandler.MasterFeatureHandler
{
    /// <summary>
    /// Handles a group of features of a device.
    /// </summary>
    public interface IMasterFeatureHandler
    {
        IEnumerable<IFeatureInfo> FeatureInfos { get; }
    }
}

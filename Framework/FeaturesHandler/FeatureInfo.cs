using System.Collections.Generic;
using System.Linq;
using DevLayer;
using FeatureGenerics.DataHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler
{
    /// <summary>
    /// A feature of a device type as the device database describes it, with the view model that
    /// holds its values and the field each value is kept in.
    /// </summary>
    public class FeatureInfo : IFeatureInfo
    {
        public FeatureInfo(FeatureDescription feature, DeviceDescription device, FeatureViewModelData viewModel)
        {
            Feature = new Feature(feature.Id);
            FeatureSettings = new FeatureSettings(feature.Id, feature.Version, feature.IdExtension);
            ViewModel = viewModel;
            Parameters = feature.Parameters
                .Select(p => new FeatureParameterLocation(p, device.FindDataContainer(p.DataContainer).FindField(p.Field).Size))
                .ToList();
            foreach (var parameter in feature.Parameters)
            {
                viewModel.GetParameter(parameter.Name).Unit = parameter.Unit ?? string.Empty;
            }

            DataHandlerFacade = new DataHandlerFacade(this);
        }

        public IFeature Feature { get; }

        public IFeatureSettings FeatureSettings { get; }

        public FeatureViewModelData ViewModel { get; }

        public IDataHandlerFacade DataHandlerFacade { get; }

        public bool WriteFlag { get; set; }

        /// <summary>
        /// The parameters of the feature and where the device keeps them.
        /// </summary>
        public IList<FeatureParameterLocation> Parameters { get; }
    }

    /// <summary>
    /// A parameter of a feature with the size of the field that keeps it.
    /// </summary>
    public class FeatureParameterLocation
    {
        public FeatureParameterLocation(ParameterDescription description, int size)
        {
            Description = description;
            Size = size;
        }

        public ParameterDescription Description { get; }

        public int Size { get; }
    }
}

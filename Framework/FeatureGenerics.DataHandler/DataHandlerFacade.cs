using System.Linq;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// Moves the data of a feature file into the view model of one feature of a device.
    /// </summary>
    public class DataHandlerFacade : IDataHandlerFacade
    {
        private readonly FeatureInfo _featureInfo;

        public DataHandlerFacade(FeatureInfo featureInfo)
        {
            _featureInfo = featureInfo;
        }

        /// <summary>
        /// The data fits when it is for this feature (same settings) and gives a value that fits
        /// its field for every parameter, and for no other. The view model gets the values, as
        /// plain numbers, when updateViewModel is set.
        /// </summary>
        public bool SetFeatureData(SaveDataFeature featureData, bool updateViewModel)
        {
            if (!_featureInfo.FeatureSettings.Equals(new FeatureSettings(featureData.FeatureId, featureData.FeatureVersion, featureData.FeatureIdExtension))
                || featureData.Parameters.Count != _featureInfo.Parameters.Count)
            {
                return false;
            }

            var values = _featureInfo.Parameters.Select(location => new
            {
                location.Description.Name,
                Data = ParameterData.ToBytes(featureData.Parameters.FirstOrDefault(p => p.Name == location.Description.Name)?.Value, location.Size)
            }).ToList();
            if (values.Any(value => value.Data == null))
            {
                return false;
            }

            if (updateViewModel)
            {
                foreach (var value in values)
                {
                    _featureInfo.ViewModel.GetParameter(value.Name).Value = ParameterData.ToValue(value.Data);
                }
            }

            return true;
        }
    }
}

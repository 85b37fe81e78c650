/*
 * Moves values between each feature's view model and the device's data container fields through
 * IMemBankLoader, using the parameter locations of each FeatureInfo. Writing turns each parameter
 * value into bytes of the location's size; reading and verifying share Read, which turns the
 * callback of DataContainerRead into bytes. Every method walks the parameters in order and returns
 * the first result other than Result.OK.
 */
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using NetworkLayout;

namespace FeaturesHandler.MasterFeatureHandler
{
    /// <summary>
    /// The features of one device, whose values sit in the data container fields the device
    /// database names; they are read and written through the device layer.
    /// </summary>
    public class DeviceFeatureHandler : IMasterFeatureHandler
    {
        private readonly IMemBankLoader _memBankLoader;
        private readonly NetworkNode _node;
        private readonly List<FeatureInfo> _featureInfos;

        public DeviceFeatureHandler(IDeviceLayer deviceLayer, IDevice device, IEnumerable<FeatureInfo> featureInfos)
        {
            _memBankLoader = deviceLayer.MemBankLoader;
            // The device's node must be a NetworkNode, or this cast throws.
            _node = (NetworkNode)device.Node;
            // Copied into a list, so the features stay fixed after construction.
            _featureInfos = featureInfos.ToList();
        }

        public IEnumerable<IFeatureInfo> FeatureInfos => _featureInfos;

        public Result WriteFeature(IFeatureInfo featureInfo)
        {
            // The cast means only FeatureInfo objects, such as those from FeatureInfos, can be
            // passed in.
            foreach (var location in ((FeatureInfo)featureInfo).Parameters)
            {
                var data = ParameterData.ToBytes(featureInfo.ViewModel.GetParameter(location.Description.Name).Value, location.Size);
                // A null from ToBytes is reported as FAIL_INVALID_ARG without touching the device;
                // parameters before it are already written.
                var result = data == null
                    ? Result.FAIL_INVALID_ARG
                    : _memBankLoader.DataContainerWriteArray(_node, location.Description.DataContainer, location.Description.Field, data);
                if (result != Result.OK)
                {
                    return result;
                }
            }

            return Result.OK;
        }

        public Result VerifyFeature(IFeatureInfo featureInfo)
        {
            foreach (var location in ((FeatureInfo)featureInfo).Parameters)
            {
                byte[] data;
                var result = Read(location, out data);
                if (result != Result.OK)
                {
                    return result;
                }

                // The value read is compared with the view model's current value; any difference
                // gives Result.ERROR.
                if (ParameterData.ToValue(data) != featureInfo.ViewModel.GetParameter(location.Description.Name).Value)
                {
                    return Result.ERROR;
                }
            }

            return Result.OK;
        }

        public Result ReadFeature(IFeatureInfo featureInfo)
        {
            var values = new Dictionary<string, string>();
            foreach (var location in ((FeatureInfo)featureInfo).Parameters)
            {
                byte[] data;
                var result = Read(location, out data);
                if (result != Result.OK)
                {
                    return result;
                }

                values[location.Description.Name] = ParameterData.ToValue(data);
            }

            // The view model changes only when every value was read.
            foreach (var value in values)
            {
                featureInfo.ViewModel.GetParameter(value.Key).Value = value.Value;
            }

            return Result.OK;
        }

        /// <summary>
        /// Reads the field of a parameter; data holds its bytes most significant first.
        /// </summary>
        private Result Read(FeatureParameterLocation location, out byte[] data)
        {
            CommunicationMessage message = null;
            // The message is taken from the callback; only a callback made before
            // DataContainerRead returns is seen, and none at all leaves message null and gives
            // Result.ERROR.
            _memBankLoader.DataContainerRead(_node, location.Description.DataContainer, location.Description.Field,
                (sender, args) => message = args.CommunicationMessage, null);

            // The bytes are reversed: received as 0x34, 0x12 they become 0x12, 0x34.
            data = message?.Data.Reverse().ToArray();
            if (message == null || message.Result != Result.OK)
            {
                return message?.Result ?? Result.ERROR;
            }

            // A reply of the wrong length fails: with Size 2, three bytes give Result.ERROR.
            return data.Length == location.Size ? Result.OK : Result.ERROR;
        }
    }
}

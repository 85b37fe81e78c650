using System;
using CommLayer;
using DeviceLayerInterface;

namespace DevLayer
{
    /// <summary>
    /// The device layer of the program, over the communication manager and the device database.
    /// </summary>
    public class DeviceLayer : IDeviceLayer
    {
        private static readonly Lazy<IDeviceLayer> _instance =
            new Lazy<IDeviceLayer>(() => new DeviceLayer(CommunicationManager.Instance));

        public DeviceLayer(ICommunicationManager communicationManager)
        {
            MemBankLoader = new MemBankLoader(communicationManager, DeviceDatabase.Load(), this);
        }

        public static IDeviceLayer GetInstance => _instance.Value;

        public IDevice SelectedDevice { get; internal set; }

        public IMemBankLoader MemBankLoader { get; }
    }
}

using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// A protocol as the communication manager drives it, over its interface hardware.
    /// </summary>
    internal abstract class CommunicationLayer : ICommunicationLayer
    {
        private CommunicationSetting _settings;

        protected CommunicationLayer(ICommHandler handler)
        {
            Handler = handler;
        }

        protected ICommHandler Handler { get; }

        /// <summary>
        /// The oldest interface firmware the protocol works with.
        /// </summary>
        protected abstract Version MinimumFirmwareVersion { get; }

        public abstract Commands GetCommands();

        public abstract IEnumerable<string> DeviceAddresses();

        /// <summary>
        /// The devices the protocol reaches.
        /// </summary>
        internal abstract NetworkTree Layout { get; }

        /// <summary>
        /// Sends the commands to the node; returns the result and the bytes answered.
        /// </summary>
        internal abstract Result Transmit(NetworkNode node, int[] cmdIds, byte[] data, out byte[] answers);

        /// <summary>
        /// Sends one frame and adds its answer to answered; a query that gets no answer turns
        /// result into a time-out. Returns false, with the interface's result, when the frame
        /// could not be sent.
        /// </summary>
        protected bool SendFrame(byte[] frame, string commandType, List<byte> answered, ref Result result)
        {
            byte[] answer;
            var sent = Handler.Send(frame, out answer);
            if (sent != Result.OK)
            {
                result = sent;
                return false;
            }

            if (answer != null)
            {
                answered.AddRange(answer);
            }
            else if (commandType == Commands.QUERY)
            {
                result = Result.CommunicationTimeOut;
            }
            return true;
        }

        public ConnectionResult Connect()
        {
            return Version.Parse(GetVersion()) < MinimumFirmwareVersion ? ConnectionResult.IncorrectFirmware : ConnectionResult.OK;
        }

        public string GetVersion()
        {
            return Handler.FirmwareVersion;
        }

        public CommunicationSetting GetCommunicationSettings()
        {
            return _settings ?? Handler.Settings;
        }

        public void SetCommunicationSettings(CommunicationSetting settings)
        {
            _settings = settings;
        }

        public void SendControlCommand(int command, byte[] data)
        {
            Handler.SendControlCommand(command, data);
        }
    }
}

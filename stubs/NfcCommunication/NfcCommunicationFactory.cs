// Stand-in for the factory of the NFC reader driver (hardware): it hands out a simulated reader
// with the driver that the SIMULATED_DEVICES file keeps on it.

using CommLayerInterface;

namespace NfcCommunication
{
    public static class NfcCommunicationFactory
    {
        /// <summary>
        /// debugMode: the reader traces every frame and answer.
        /// </summary>
        public static ICommHandler CreateNfcCommunicationModule(bool debugMode)
        {
            return SimulatedNfcReader.Load(debugMode);
        }
    }
}

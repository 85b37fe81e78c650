// Stand-in for the factory of the DALI USB interface driver (hardware): it hands out a simulated
// interface on the simulated bus of the SIMULATED_DEVICES file.

using CommLayerInterface;

namespace DaliCommunicationModule
{
    public static class DaliCommunicationFactory
    {
        public static ICommHandler CreateDaliCommHandler()
        {
            return new SimulatedDaliInterface(SimulatedDaliBus.Load());
        }
    }
}

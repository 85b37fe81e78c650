// Stand-in for the printer module's print result codes (hardware).

namespace PrinterModule
{
    public enum PrintExitCode
    {
        Success,
        PrinterNotConnected,
        PrintFailed
    }
}

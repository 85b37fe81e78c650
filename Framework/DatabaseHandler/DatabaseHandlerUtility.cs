using System;
using System.IO;
using DevLayer;

namespace DatabaseHandler
{
    /// <summary>
    /// Checks on the databases the program reads.
    /// </summary>
    public static class DatabaseHandlerUtility
    {
        /// <summary>
        /// True when the device database is there and loads.
        /// </summary>
        public static bool ValidateDatabaseConnections()
        {
            try
            {
                DeviceDatabase.Load();
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException)
            {
                // Missing, unreadable, or not a device database.
                return false;
            }
        }
    }
}

using System;
using System.Reflection;

namespace Utility
{
    /// <summary>
    /// Where the program is installed and which version it is, taken from the program's entry
    /// assembly (or this assembly when there is none, as under a test runner).
    /// </summary>
    public static class AssemblyInfo
    {
        /// <summary>
        /// The full path of the program's assembly file.
        /// </summary>
        public static string GetAssemblyLocation()
        {
            return ProgramAssembly.Location;
        }

        /// <summary>
        /// The program's version in its four parts.
        /// </summary>
        public static SimpleVersion GetApplicationVersionSimple()
        {
            Version version = ProgramAssembly.GetName().Version;

            return new SimpleVersion
            {
                Major = version.Major,
                Minor = version.Minor,
                Micro = Math.Max(version.Build, 0),
                Update = Math.Max(version.Revision, 0)
            };
        }

        private static Assembly ProgramAssembly => Assembly.GetEntryAssembly() ?? typeof(AssemblyInfo).Assembly;
    }

    /// <summary>
    /// A version as major, minor, micro and update number.
    /// </summary>
    public class SimpleVersion
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public int Micro { get; set; }

        public int Update { get; set; }
    }
}

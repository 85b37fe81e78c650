/*
 * Parse reads the arguments left to right: --identify stands alone, and every other option takes
 * the next argument as its value. Options not given keep their defaults, null for the texts, and a
 * repeated option keeps its last value.
 */
using System;
using CommLayerInterface;

namespace Workflow
{
    /// <summary>
    /// The command-line options, one per storage field that a command-line flow reads.
    /// </summary>
    public class Options
    {
        /// <summary>
        /// Used when --protocol is not given.
        /// </summary>
        public CommType Protocol { get; private set; } = CommType.Dali;
        public string FeatureFile { get; private set; }
        public string WorkflowFile { get; private set; }
        public string Schedule { get; private set; }
        public bool Identify { get; private set; }
        public string DataLogFolder { get; private set; }
        public string LabelDataFolder { get; private set; }
        public string CityTouchFile { get; private set; }

        /// <summary>
        /// Returns null for an unknown option or a value that is missing or bad.
        /// </summary>
        public static Options Parse(string[] args)
        {
            var options = new Options();
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--identify")
                {
                    options.Identify = true;
                    continue;
                }
                // A missing value, or one starting with "--", fails the whole parse:
                // "--feature-file --identify" returns null, so no value can begin with "--".
                if (i + 1 >= args.Length || args[i + 1].StartsWith("--", StringComparison.Ordinal))
                {
                    return null;
                }
                // The increment skips the value, so args[i - 1] is the option name.
                var value = args[++i];
                switch (args[i - 1])
                {
                    case "--protocol":
                        // Matching is exact and case-sensitive, so "DALI" is rejected.
                        if (value == "dali") options.Protocol = CommType.Dali;
                        else if (value == "nfc") options.Protocol = CommType.Nfc;
                        else return null;
                        break;
                    case "--feature-file": options.FeatureFile = value; break;
                    case "--workflow-file": options.WorkflowFile = value; break;
                    case "--schedule": options.Schedule = value; break;
                    case "--datalog": options.DataLogFolder = value; break;
                    case "--label-data": options.LabelDataFolder = value; break;
                    case "--citytouch": options.CityTouchFile = value; break;
                    // This also catches a stray value: for "a b", "a" is taken as an option with
                    // value "b" and fails here.
                    default: return null;
                }
            }
            return options;
        }
    }
}

/*
 * Each feature is a nested static class holding one const FeatureId, referenced as
 * FeatureSet.Aoc.FeatureId. Being const, the text is copied into the code that uses it when that
 * code is compiled.
 */
namespace Utility
{
    /// <summary>
    /// The features the program knows, each with the id it has in feature files and the device
    /// database.
    /// </summary>
    public static class FeatureSet
    {
        /// <summary>
        /// Every id here equals its class name, so nameof(FeatureSet.Aoc) gives the same text as
        /// FeatureSet.Aoc.FeatureId.
        /// </summary>
        public static class Aoc
        {
            public const string FeatureId = "Aoc";
        }

        public static class MtpIndoor
        {
            public const string FeatureId = "MtpIndoor";
        }

        public static class MtpLite
        {
            public const string FeatureId = "MtpLite";
        }

        public static class MtpOutdoor
        {
            public const string FeatureId = "MtpOutdoor";
        }

        public static class InterfaceSelection
        {
            public const string FeatureId = "InterfaceSelection";
        }

        /// <summary>
        /// A separate id from InterfaceSelection, though one ends with the other.
        /// </summary>
        public static class ControlsInterfaceSelection
        {
            public const string FeatureId = "ControlsInterfaceSelection";
        }

        public static class Dynadim
        {
            public const string FeatureId = "Dynadim";
        }

        public static class DynadimLed
        {
            public const string FeatureId = "DynadimLed";
        }

        public static class MinDimLevelOneToTenVolt
        {
            public const string FeatureId = "MinDimLevelOneToTenVolt";
        }

        public static class EcoFactoryLink
        {
            public const string FeatureId = "EcoFactoryLink";
        }
    }
}

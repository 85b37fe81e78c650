/*
 * Holds the three strings that name a feature and compares them field by field with ordinal string
 * equality. GetHashCode combines the same three fields, so equal settings hash alike in sets and
 * dictionary keys.
 */
using System;

namespace FeaturesHandler.MasterFeatureHandler
{
    /// <summary>
    /// Feature settings compared by value: two are equal when id, version and id extension match.
    /// </summary>
    public class FeatureSettings : IFeatureSettings, IEquatable<FeatureSettings>
    {
        public FeatureSettings(string featureId, string featureVersion, string featureIdExtension)
        {
            FeatureId = featureId;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        public string FeatureId { get; }

        public string FeatureVersion { get; }

        public string FeatureIdExtension { get; }

        public bool Equals(FeatureSettings other)
        {
            // A null argument, or any other type passed through Equals(object), is never equal. A
            // null field matches only another null field.
            return other != null
                && FeatureId == other.FeatureId
                && FeatureVersion == other.FeatureVersion
                && FeatureIdExtension == other.FeatureIdExtension;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FeatureSettings);
        }

        public override int GetHashCode()
        {
            // Null fields hash like empty strings, which only adds collisions, because Equals
            // still tells null from empty. XOR cancels fields with the same text: id "A" with
            // version "A" hashes like the extension alone.
            return (FeatureId ?? string.Empty).GetHashCode() ^ (FeatureVersion ?? string.Empty).GetHashCode() ^ (FeatureIdExtension ?? string.Empty).GetHashCode();
        }
    }
}

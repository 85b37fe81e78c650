using System.Collections.Generic;

namespace FeatureGenerics.FileHandler
{
    /// <summary>
    /// The content of a feature file: the device it was made for and the data of its features. A
    /// feature file is this class in XmlSerializer form.
    /// </summary>
    public class SaveData
    {
        public ProjectDatabase ProjectDatabase { get; set; } = new ProjectDatabase();

        public List<SaveDataFeature> Features { get; set; } = new List<SaveDataFeature>();
    }

    /// <summary>
    /// The database part of a feature file.
    /// </summary>
    public class ProjectDatabase
    {
        public DeviceInfoFromDataFile DeviceInfoFromDataFile { get; set; } = new DeviceInfoFromDataFile();
    }

    /// <summary>
    /// The device a feature file was made for.
    /// </summary>
    public class DeviceInfoFromDataFile
    {
        public string DeviceName { get; set; }

        /// <summary>
        /// The version of the device type, "major.minor".
        /// </summary>
        public string Version { get; set; }
    }

    /// <summary>
    /// The data of one feature in a feature file, named by its feature settings.
    /// </summary>
    public class SaveDataFeature
    {
        public string FeatureId { get; set; }

        public string FeatureVersion { get; set; }

        public string FeatureIdExtension { get; set; }

        public List<SaveDataParameter> Parameters { get; set; } = new List<SaveDataParameter>();
    }

    /// <summary>
    /// The value of one parameter of a feature, as text.
    /// </summary>
    public class SaveDataParameter
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}

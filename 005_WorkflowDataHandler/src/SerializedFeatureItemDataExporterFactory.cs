/*
 * Maps a file format to a new exporter instance on each call; any format other than Xml or Csv
 * yields null, so callers must check the result before use.
 */
namespace WorkflowDataHandler
{
    /// <summary>
    /// This class creates exporter depending on the passed file format
    /// </summary>
    public static class SerializedFeatureItemDataExporterFactory
    {
        public static ISerializedFeatureItemDataExporter CreateExporter(FileFormat fileFormat)
        {
            ISerializedFeatureItemDataExporter exporter = null;
            switch (fileFormat)
            {
                case FileFormat.Xml:
                    exporter = new SerializedFeatureItemDataXmlExporter();
                    break;
                case FileFormat.Csv:
                    exporter = new SerializedFeatureItemDataCsvExporter();
                    break;
                default:
                    break;
            }

            return exporter;
        }
    }
}

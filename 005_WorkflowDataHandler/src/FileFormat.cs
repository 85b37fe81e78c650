namespace WorkflowDataHandler
{
    /// <summary>
    /// The file formats that serialized feature item data can be exported to.
    /// </summary>
    public enum FileFormat
    {
        Xml,
        Csv
    }
}

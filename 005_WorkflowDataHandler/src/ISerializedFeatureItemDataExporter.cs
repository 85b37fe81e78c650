namespace WorkflowDataHandler
{
    using System.Collections.Generic;
    using System.Xml;
    using FeatureGenerics.ViewModel;

    /// <summary>
    /// Exports serialized feature item data to a file, or to XML nodes.
    /// </summary>
    public interface ISerializedFeatureItemDataExporter
    {
        void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath);

        XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas);
    }
}

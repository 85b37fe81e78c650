/*
 * Tests the feature-item exporters. The factory maps each FileFormat to its exporter. The XML
 * exporter writes a file or returns a node list, and the CSV exporter writes a file. Every test
 * exports the same tree from Features() and checks how names, units and values come out. Paths are
 * passed without an extension, and the exporter adds ".xml" or ".csv".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FeatureGenerics.ViewModel;
using WorkflowDataHandler;
using Xunit;

namespace Tests.WorkflowDataHandler
{
    public class SerializedFeatureItemDataExporterTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own unique folder, but only some tests create it, so Dispose
        /// first checks whether it exists.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// A feature "aoc" holding a value "light level" and a group "output" with a current and a
        /// length.
        /// </summary>
        private static List<SerializedFeatureItemData> Features()
        {
            var output = new SerializedFeatureItemData("output", string.Empty, string.Empty);
            output.ItemValues.Add(new SerializedFeatureItemData("current", "350", "mA"));
            var feature = new SerializedFeatureItemData("aoc", string.Empty, string.Empty);
            // The trailing NUL character is dropped in the XML output, so the node reads "80", but
            // it is kept as-is in the CSV value row.
            feature.ItemValues.Add(new SerializedFeatureItemData("light level", "80\0", "%"));
            feature.ItemValues.Add(output);
            feature.ItemValues.Add(new SerializedFeatureItemData("Length", "2", string.Empty));
            // The digit at the start of this name becomes "_1To10Volt" in XML, because XML element
            // names cannot start with a digit. In CSV the comma in "1,5" makes the value quoted.
            feature.ItemValues.Add(new SerializedFeatureItemData("1 to 10 volt", "1,5", "V"));
            return new List<SerializedFeatureItemData> { feature };
        }

        [Theory]
        [InlineData(FileFormat.Xml, typeof(SerializedFeatureItemDataXmlExporter))]
        [InlineData(FileFormat.Csv, typeof(SerializedFeatureItemDataCsvExporter))]
        public void FactoryCreatesTheExporterOfTheFormat(FileFormat format, Type exporterType)
        {
            Assert.IsType(exporterType, SerializedFeatureItemDataExporterFactory.CreateExporter(format));
        }

        [Fact]
        public void FactoryGivesNullForAnUnknownFormat()
        {
            // Casting 99 gives a FileFormat with no named member, so the factory returns null
            // rather than throwing.
            Assert.Null(SerializedFeatureItemDataExporterFactory.CreateExporter((FileFormat)99));
        }

        [Fact]
        public void XmlExportWritesTheItemsIntoANewFolder()
        {
            // Neither _folder nor "sub" exists yet, so the XML file export has to create the
            // missing directories itself.
            string path = Path.Combine(_folder, "sub", "features");

            new SerializedFeatureItemDataXmlExporter().Export(Features(), path);

            var document = new XmlDocument();
            document.Load(path + ".xml");
            var feature = document.SelectSingleNode("/StorageData/Aoc");
            Assert.Equal("80", feature.SelectSingleNode("LightLevel").InnerText);
            Assert.Equal("350", feature.SelectSingleNode("Output/Current").InnerText);
            Assert.Equal("2", feature.SelectSingleNode("Length").InnerText);
            Assert.Equal("1,5", feature.SelectSingleNode("_1To10Volt").InnerText);
        }

        [Fact]
        public void XmlExportRejectsAnInvalidPath()
        {
            var exception = Assert.Throws<ArgumentException>(() => new SerializedFeatureItemDataXmlExporter().Export(Features(), " "));

            Assert.Equal("No valid filepath.", exception.Message);
        }

        [Fact]
        public void XmlNodeListExportLeavesOutTheLength()
        {
            // Unlike the file export above, the node-list export drops the "Length" item, while
            // the "output" group still becomes a nested element.
            XmlNodeList nodes = new SerializedFeatureItemDataXmlExporter().Export(Features());

            Assert.Equal(1, nodes.Count);
            Assert.Equal("Aoc", nodes[0].Name);
            Assert.Equal("<LightLevel>80</LightLevel><Output><Current>350</Current></Output><_1To10Volt>1,5</_1To10Volt>", nodes[0].InnerXml);
        }

        [Fact]
        public void CsvExportWritesNamesUnitsAndValues()
        {
            Directory.CreateDirectory(_folder);
            string path = Path.Combine(_folder, "features");

            new SerializedFeatureItemDataCsvExporter().Export(Features(), path);

            // The group is flattened: each header is the feature name, "-" and the item name. Rows
            // hold names, then units, then values, and each row ends with a comma.
            Assert.Equal(
                new[] { "aoc-light level,aoc-current,aoc-Length,aoc-1 to 10 volt,", "%,mA,,V,", "80\0,350,2,\"1,5\"," },
                File.ReadAllLines(path + ".csv"));
        }
    }
}

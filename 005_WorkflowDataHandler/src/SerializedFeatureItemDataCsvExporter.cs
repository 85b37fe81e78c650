/*
 * Writes a tree of feature items to a CSV file of three rows: item names, units and values, with
 * one column per leaf item. Export resets three StringBuilder fields, GenerateCsvText fills them
 * by walking the tree, and Export then writes them in order, so the fields hold the state of only
 * one export at a time.
 */
namespace WorkflowDataHandler
{
    using System.Collections.Generic;
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using FeatureGenerics.ViewModel;

    public class SerializedFeatureItemDataCsvExporter : ISerializedFeatureItemDataExporter
    {
        private const string FILE_EXTENSION = ".csv";
        private const char SEPARATOR = ',';

        private StringBuilder _nameHeader;
        private StringBuilder _unitHeader;
        private StringBuilder _data;

        public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath)
        {
            this._nameHeader = new StringBuilder(string.Empty);
            this._unitHeader = new StringBuilder(string.Empty);
            this._data = new StringBuilder(string.Empty);
            this.GenerateCsvText(string.Empty, serializedFeatureItemDatas);
            // The extension is always appended, so a path passed as out becomes out.csv; an
            // existing file is overwritten and written as UTF-8.
            var csvFileName = string.Format("{0}{1}", exportFilePath, ".csv");
            using (StreamWriter writer = new StreamWriter(csvFileName, false, Encoding.UTF8))
            {
                writer.WriteLine(this._nameHeader.ToString());
                writer.WriteLine(this._unitHeader.ToString());
                writer.WriteLine(this._data.ToString());
                writer.Close();
            }
        }

        public XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Items with children recurse, and only leaves add a column. The prefix is the name of the
        /// top-level ancestor, so deeper levels are not joined: for a top-level item Dim holding
        /// Level with value 5 and unit %, the rows get Dim-Level, % and 5, while a top-level leaf
        /// gets its bare name. Every cell ends with a comma, so each row has a trailing separator.
        /// </summary>
        private void GenerateCsvText(string prefix, List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            foreach (var item in serializedFeatureItemDatas)
            {
                if (item.ItemValues.Count > 0)
                {
                    if (!string.IsNullOrEmpty(prefix))
                    {
                        this.GenerateCsvText(prefix, item.ItemValues);
                        continue;
                    }
                    else
                    {
                        this.GenerateCsvText(item.ItemName, item.ItemValues);
                        continue;
                    }
                }
                else
                {
                    // A missing unit becomes an empty cell, keeping the unit row aligned with the
                    // names.
                    string itemParamValue = string.Empty;
                    if (!string.IsNullOrEmpty(item.ItemUnit))
                    {
                        itemParamValue = item.ItemUnit;
                    }

                    if (!string.IsNullOrEmpty(prefix))
                    {
                        this._nameHeader.Append(prefix + '-' + item.ItemName + ',');
                    }
                    else
                    {
                        this._nameHeader.Append(item.ItemName + ',');
                    }

                    this._unitHeader.Append(itemParamValue + ',');
                    // A value holding a comma, a quote or a line break is quoted, so it stays in its
                    // column.
                    this._data.Append(FileHandler.Csv.CsvHandler.Quote(item.ItemValue ?? string.Empty) + ',');
                }
            }
        }
    }
}

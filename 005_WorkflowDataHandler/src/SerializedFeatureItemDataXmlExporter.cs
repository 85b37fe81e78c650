using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;

namespace WorkflowDataHandler
{
    /// <summary>
    /// With this class, you can export SerializedItemDatas to a xml file.
    /// </summary>
    public class SerializedFeatureItemDataXmlExporter : ISerializedFeatureItemDataExporter
    {
        private XmlDocument _savefile;

        /// <summary>
        /// Exports the specified serialized feature item datas to XML.
        /// </summary>
        /// <param name="serializedFeatureItemDatas">The serialized feature item datas.</param>
        /// <param name="exportFilePath">The export file path.</param>
        public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath)
        {
            if (!Utility.StringHelper.IsValidFilePath(exportFilePath))
            {
                throw new ArgumentException(Strings.NoValidFilePathError);
            }

            InitializeXmlFile();

            CreateRootNode(serializedFeatureItemDatas);

            SaveFile(exportFilePath);
        }

        /// <summary>
        /// Exports the specified serialized feature item datas to XML.
        /// </summary>
        /// <param name="serializedFeatureItemDatas">The serialized feature item datas.</param>
        public XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            XmlNode rootNode;
            InitializeXmlFile();
            rootNode = _savefile.CreateElement("StorageData");
            _savefile.AppendChild(rootNode);

            foreach (SerializedFeatureItemData serializedFeatureItemData in serializedFeatureItemDatas)
            {
                XmlNode rootChildNode = _savefile.CreateElement(ReplaceInvalidCharacters(serializedFeatureItemData.ItemName));
                rootNode.AppendChild(rootChildNode);

                foreach (SerializedFeatureItemData rootChildNodeValue in serializedFeatureItemData.ItemValues)
                {
                    if (rootChildNodeValue.ItemName != "Length")
                    {
                        XmlNode childNode = _savefile.CreateElement(ReplaceInvalidCharacters(rootChildNodeValue.ItemName));
                        rootChildNode.AppendChild(ConvertSerializedItemDataToXmlNode(_savefile, childNode, rootChildNodeValue));
                    }
                }
            }
            return rootNode.ChildNodes;
        }

        private void InitializeXmlFile()
        {
            _savefile = new XmlDocument();
        }

        private void CreateRootNode(List<SerializedFeatureItemData> data)
        {
            XmlNode RootNode = _savefile.CreateElement("StorageData");
            _savefile.AppendChild(RootNode);

            foreach (SerializedFeatureItemData serializedFeatureItemData in data)
            {
                XmlNode rootChildNode = _savefile.CreateElement(ReplaceInvalidCharacters(serializedFeatureItemData.ItemName));
                RootNode.AppendChild(rootChildNode);

                foreach (SerializedFeatureItemData rootChildNodeValue in serializedFeatureItemData.ItemValues)
                {
                    XmlNode childNode = _savefile.CreateElement(ReplaceInvalidCharacters(rootChildNodeValue.ItemName));
                    rootChildNode.AppendChild(ConvertSerializedItemDataToXmlNode(_savefile, childNode, rootChildNodeValue));
                }
            }
        }

        private XmlNode ConvertSerializedItemDataToXmlNode(XmlDocument document, XmlNode nodeToExtend, SerializedFeatureItemData data)
        {
            XmlNode node;
            if (data.ItemValues.Count > 0)
            {
                node = document.CreateElement(ReplaceInvalidCharacters(data.ItemName));
                foreach (SerializedFeatureItemData subdata in data.ItemValues)
                {
                    XmlNode subnode = document.CreateElement(ReplaceInvalidCharacters(subdata.ItemName));
                    node.AppendChild(ConvertSerializedItemDataToXmlNode(document, subnode, subdata));
                }
            }
            else
            {
                node = document.CreateElement(ReplaceInvalidCharacters(data.ItemName));
                node.InnerText = data.ItemValue.TrimEnd('\0');
            }

            nodeToExtend.AppendChild(node);
            return node;
        }

        private void SaveFile(string exportFilePath)
        {
            string path = exportFilePath;
            if (String.IsNullOrEmpty(Path.GetExtension(path)))
            {
                path = path + Constants.FileExtensionConstants.Xml;
            }
            string directory = Path.GetDirectoryName(path);
            if (!String.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            _savefile.Save(path);
        }

        private string ReplaceInvalidCharacters(string name)
        {
            string[] stringParts;
            int i = 0;

            StringBuilder convertedName = new StringBuilder(String.Empty);

            if (name.Contains(Constants.XmlDataConstants.TemporaryXmlDataSeperator))
            {
                name = name.Replace(Constants.XmlDataConstants.TemporaryXmlDataSeperator.ToString(), Constants.XmlDataConstants.XmlPlaceholderForInvalidFirstCharacter);
            }

            // An element name may not start with a digit, so the placeholder goes before it.
            if (name.Length > 0 && Char.IsDigit(name[0]))
            {
                name = Constants.XmlDataConstants.XmlPlaceholderForInvalidFirstCharacter + name;
            }
            stringParts = name.Split(Constants.XmlDataConstants.XmlDataSeperator);

            while (i < stringParts.Length)
            {
                string currentStringPart = stringParts[i];

                if (String.IsNullOrEmpty(name))
                {
                    convertedName.Append(currentStringPart);
                }
                else
                {
                    // The placeholder above keeps the name from starting with a digit, so every part
                    // is capitalised.
                    convertedName.Append(Utility.StringHelper.ToUpperFirstLetter(currentStringPart));
                }
                i += 1;
            }

            return convertedName.ToString();
        }
    }

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WorkflowDataHandler.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to No valid filepath..
        /// </summary>
        internal static string NoValidFilePathError
        {
            get
            {
                return ResourceManager.GetString("NoValidFilePathError", resourceCulture);
            }
        }
    }
}

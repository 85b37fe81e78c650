using System;

namespace FileHandler
{
    /// <summary>
    /// Reads and writes objects as XML files, plain or encrypted.
    /// </summary>
    public interface INonStaticFileAccessor
    {
        /// <summary>
        /// Reads a plain XML file as an object of the given type. A root element that does not
        /// belong to the type throws InvalidOperationException.
        /// </summary>
        object Load(string filePath, Type type);

        /// <summary>
        /// Reads a file written by SerializeObjectAndEncrypt as an object of the given type.
        /// </summary>
        object DecryptAndDeserializeObject(string filePath, Type type);

        /// <summary>
        /// Writes the object as plain XML.
        /// </summary>
        void SaveObjectToXml(string filePath, object obj, Type type);

        /// <summary>
        /// Writes the object as XML encrypted with the program's file key.
        /// </summary>
        void SerializeObjectAndEncrypt(object obj, string filePath);
    }
}

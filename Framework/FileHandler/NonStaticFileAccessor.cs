/*
 * Reads and writes objects as XML with XmlSerializer, either straight to the file or through an
 * AES CryptoStream. An encrypted file holds a one-block IV followed by the cipher text of the XML,
 * all under one fixed key. SerializeObjectAndEncrypt writes that layout and
 * DecryptAndDeserializeObject reads it back in the same order.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace FileHandler
{
    /// <summary>
    /// File access through XmlSerializer. Encrypted files hold the same XML, AES-encrypted with
    /// the program's own file key; the random IV is written in front of the cipher text.
    /// </summary>
    public class NonStaticFileAccessor : INonStaticFileAccessor
    {
        // The key of the encrypted file format; every installation reads what another wrote.
        private static readonly byte[] FileKey =
        {
            0x1D, 0x5C, 0x78, 0x5C, 0x68, 0x2B, 0x0B, 0x4F, 0x52, 0x38, 0x75, 0x2E, 0xF1, 0x5B, 0xAF, 0x0C,
            0x3B, 0x20, 0x9F, 0x1B, 0x7B, 0x84, 0x76, 0xEA, 0x4A, 0xED, 0x05, 0xEC, 0x3D, 0x9B, 0xAE, 0x60
        };

        public object Load(string filePath, Type type)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
        }

        public object DecryptAndDeserializeObject(string filePath, Type type)
        {
            using (var stream = File.OpenRead(filePath))
            using (var aes = Aes.Create())
            {
                // BlockSize is in bits, and AES blocks are 128 bits, so the first 16 bytes are
                // taken as the IV. After that read, the stream position is at the cipher text the
                // CryptoStream decrypts.
                var iv = new byte[aes.BlockSize / 8];
                stream.Read(iv, 0, iv.Length);

                using (var decryptor = aes.CreateDecryptor(FileKey, iv))
                using (var cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                {
                    return new XmlSerializer(type).Deserialize(cryptoStream);
                }
            }
        }

        public void SaveObjectToXml(string filePath, object obj, Type type)
        {
            using (var stream = File.Create(filePath))
            {
                new XmlSerializer(type).Serialize(stream, obj);
            }
        }

        public void SerializeObjectAndEncrypt(object obj, string filePath)
        {
            using (var stream = File.Create(filePath))
            using (var aes = Aes.Create())
            {
                // A new IV for each file makes the same object encrypt differently every time. It
                // is written first so the reader can take it back before decrypting.
                aes.GenerateIV();
                stream.Write(aes.IV, 0, aes.IV.Length);

                using (var encryptor = aes.CreateEncryptor(FileKey, aes.IV))
                using (var cryptoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                {
                    // Uses the runtime type of obj, unlike SaveObjectToXml, which is given its
                    // type. Disposing the CryptoStream writes the final padded block.
                    new XmlSerializer(obj.GetType()).Serialize(cryptoStream, obj);
                }
            }
        }
    }
}

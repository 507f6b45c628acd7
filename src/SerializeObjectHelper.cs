/*
 * Stores objects as XML through XmlSerializer, either as a plain UTF-8 file or as a
 * Deflate-compressed byte array or file. The compressed path serializes into memory, hands the
 * stream to Compress, and reverses through Decompress before deserializing. Every reader prohibits
 * DTDs, drops the resolver and accepts the characters the writers let through with CheckCharacters
 * off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace WELVOLIA.ReportUtils
{
    public static class SerializeObjectHelper
    {
        /// <summary>
        /// Rewinds the input so it is compressed from the start wherever the caller left it; the
        /// Deflate stream is closed before ToArray so its final block is flushed into output.
        /// </summary>
        private static byte[] Compress(Stream input)
        {
            using (var output = new MemoryStream())
            {
                using (var zipStream = new DeflateStream(output, CompressionMode.Compress))
                {
                    input.Position = 0;
                    input.CopyTo(zipStream);
                    zipStream.Close();
                    return output.ToArray();
                }
            }
        }

        /// <summary>
        /// The returned stream is rewound to 0 and owned by the caller, who must dispose it.
        /// </summary>
        private static MemoryStream Decompress(byte[] input)
        {
            MemoryStream output = new MemoryStream();
            using (var compressStream = new MemoryStream(input))
            {
                using (var zipStream = new DeflateStream(compressStream, CompressionMode.Decompress))
                {
                    zipStream.CopyTo(output);
                }
            }
            output.Position = 0;
            return output;
        }

        /// <summary>
        /// The XML writer is closed before compressing so all buffered output is in memoryStream.
        /// </summary>
        public static byte[] SerializeObjCompressToByteArray<T>(T objectToSerialize) where T : new()
        {
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Encoding = Encoding.UTF8;
            writerSettings.Indent = true;
            // Characters invalid in XML are written without error; the readers set Normalization
            // to false, which turns off character range checks, so they can read such output back.
            writerSettings.CheckCharacters = false;

            XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
            xmlns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmlns.Add("xsd", "http://www.w3.org/2001/XMLSchema");

            byte[] compressedData = null;
            using (var memoryStream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(memoryStream, writerSettings))
                {
                    XmlSerializer serializableObject = new XmlSerializer(typeof(T));
                    serializableObject.Serialize(writer, objectToSerialize, xmlns);
                    writer.Close();
                }
                compressedData = Compress(memoryStream);
            }
            return compressedData;
        }

        public static void SerializeObjCompressToFile<T>(T objectToSerialize, string filePath) where T : new()
        {
            var compressedData = SerializeObjCompressToByteArray(objectToSerialize);
            System.IO.File.WriteAllBytes(filePath, compressedData);
        }

        /// <summary>
        /// Expects data produced by SerializeObjCompressToByteArray; the decompressed stream is
        /// disposed when the method returns.
        /// </summary>
        public static T DeSerializeCompressedByteArrayToObj<T>(byte[] compressedData) where T : new()
        {
            using (var memoryStream = Decompress(compressedData))
            {
                using (XmlTextReader reader = new XmlTextReader(memoryStream))
                {
                    reader.Normalization = false;
                    // Prohibiting DTDs and clearing the resolver stop the reader from processing
                    // document type declarations or fetching external entities.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.XmlResolver = null;
                    XmlSerializer serializableObject = new XmlSerializer(typeof(T));
                    return  (T)serializableObject.Deserialize(reader);
                }
            }
        }

        public static T DeSerializeCompressedFileToObj<T>(string filePath) where T : new()
        {
            var compressedData = System.IO.File.ReadAllBytes(filePath);           
            return DeSerializeCompressedByteArrayToObj<T>(compressedData);
        }

        /// <summary>
        /// Writes uncompressed XML and overwrites any existing file; with a TextWriter target the
        /// stream writer's UTF-8 encoding decides the output encoding.
        /// </summary>
        public static void SerializeObjectToXML<T>(T objectToSerialize, string filePath) where T : new()
        {
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Encoding = Encoding.UTF8;
            writerSettings.Indent = true;
            writerSettings.CheckCharacters = false;

            XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
            xmlns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmlns.Add("xsd", "http://www.w3.org/2001/XMLSchema");

            using (StreamWriter stream = new System.IO.StreamWriter(filePath, false, Encoding.UTF8))
            {
                using (XmlWriter writer = XmlWriter.Create(stream, writerSettings))
                {
                    XmlSerializer serializableObject = new XmlSerializer(typeof(T));
                    serializableObject.Serialize(writer, objectToSerialize, xmlns);
                }
            }
        }

        /// <summary>
        /// Reads files written by SerializeObjectToXML with the same reader settings as the
        /// compressed path.
        /// </summary>
        public static T DeSerializeXMLObject<T>(string filePath) where T : new()
        {
            using (var fileReader = new StreamReader(filePath, Encoding.UTF8))
            {
                using (XmlTextReader reader = new XmlTextReader(fileReader))
                {
                    reader.Normalization = false;
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.XmlResolver = null;
                    XmlSerializer serializableObject = new XmlSerializer(typeof(T));
                    return (T)serializableObject.Deserialize(reader);
                }
            }
        }
    }
}

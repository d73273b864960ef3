using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TAP.Utility
{
    /// <summary>
    /// Writes objects to XML files and reads them back with XmlSerializer.
    /// </summary>
    public static class SerializerExtensions
    {
        /// <summary>Writes obj to the file, replacing it; the folder is made if missing.</summary>
        public static void Serizlizer2Xml<T>(string fileName, T obj, bool omitXmlDeclaration)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            Directory.CreateDirectory(folder);
            var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = omitXmlDeclaration };
            using (var writer = XmlWriter.Create(fileName, settings))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
        }

        /// <summary>Reads a T from the XML file.</summary>
        public static T Deserialize4Xml<T>(string fileName)
        {
            using (var reader = File.OpenRead(fileName))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}

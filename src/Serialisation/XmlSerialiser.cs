using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace SampleImageGenerator.Serialisation
{
    /// <summary>
    /// Writes and reads whole object graphs as XML, naming each object's type, so that the object
    /// read back is of the type written. Every class of the graph must be marked [Serializable].
    /// </summary>
    internal class XmlSerialiser
    {
        public void Serialise(TextWriter writer, object graph)
        {
            // One element a line keeps the definition readable and editable in a text box.
            using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true }))
                new NetDataContractSerializer().WriteObject(xmlWriter, graph);
        }

        public object Deserialise(TextReader reader)
        {
            using (var xmlReader = XmlReader.Create(reader))
                return new NetDataContractSerializer().ReadObject(xmlReader);
        }
    }
}

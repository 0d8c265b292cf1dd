/*
 * Converts between streams and a table of entities keyed by id. The writer serializes the table's
 * values as a List<DLCEntity> in XML, using UTF-8, tab indentation, CRLF line breaks and no XML
 * declaration; it can also dump the whole dictionary with BinaryFormatter. The reader deserializes
 * the same list shape from XML and indexes it by each entity's id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DynamicContent
{
    #region DLCEntityWriter

    public sealed class DLCEntityWriter
    {
        public DLCEntityWriter()
        {
            _xmlSerializer 			= new XmlSerializer(typeof(List<DLCEntity>));
            _xmlWriterSettings      = new XmlWriterSettings();

            _xmlWriterSettings.Encoding              = System.Text.Encoding.UTF8;
            _xmlWriterSettings.Indent                = true;
            _xmlWriterSettings.IndentChars           = "\t";
            _xmlWriterSettings.NewLineChars          = "\r\n";
            _xmlWriterSettings.NewLineHandling       = NewLineHandling.Replace;
            _xmlWriterSettings.OmitXmlDeclaration    = true;
        }

        public void Write(Stream stream, IDictionary<string, DLCEntity> table)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("Stream");
            }

            using(XmlWriter xmlWriter = XmlWriter.Create(stream, this._xmlWriterSettings))
            {
                // Only the values are written and the keys are not stored, so reading the file
                // back rebuilds the keys from each entity's id.
                this._xmlSerializer.Serialize(xmlWriter, new List<DLCEntity>(table.Values));
            }
        }

        public void WriteBin(Stream stream, IDictionary<string, DLCEntity> table)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("Stream");
            }

            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Unlike Write, this serializes the dictionary object itself, keys included, in .NET
            // binary format.
            formatter.Serialize(stream, table);
        }

        private XmlSerializer       _xmlSerializer;
        private XmlWriterSettings   _xmlWriterSettings;
    }

    #endregion // DLCEntityWriter


    #region DLCEntityReader

    public sealed class DLCEntityReader
    {
        public DLCEntityReader()
        {
            _xmlSerializer 		= new XmlSerializer(typeof(List<DLCEntity>));
            _xmlReaderSettings 	= new XmlReaderSettings();

            // ProhibitDtd makes reading throw on any DTD, and a null XmlResolver stops external
            // resources from being fetched.
            _xmlReaderSettings.ProhibitDtd = true;
            _xmlReaderSettings.XmlResolver = null;
        }

        public IDictionary<string ,DLCEntity> Read(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("Stream");
            }

            var DLCTable = new Dictionary<string, DLCEntity>();

            using(XmlReader xmlReader = XmlReader.Create(stream, this._xmlReaderSettings))
            {
                var list = (List<DLCEntity>)this._xmlSerializer.Deserialize(xmlReader);
                
                foreach (DLCEntity DLC in list)
                {
                    // Dictionary.Add throws on a repeated id, so a document with two entities that
                    // share an id fails to load.
                    DLCTable.Add(DLC.id,DLC);
                }
            }

            return DLCTable;
        }

        /// <summary>
        /// The bytes are wrapped in a MemoryStream; null bytes throw from the MemoryStream
        /// constructor.
        /// </summary>
        public IDictionary<string ,DLCEntity> Read(Byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return Read(stream);
            }
        }

        private XmlSerializer       _xmlSerializer;
        private XmlReaderSettings   _xmlReaderSettings;
    }

    #endregion // DLCEntityReader
}

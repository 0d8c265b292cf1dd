/*
 * Merges pack and dependency names into one entry of an entity table file. AddToDLCEntity reads
 * the whole table with the shared static reader and creates the entry if it is missing. It then
 * appends only names not already present and overwrites the file with the shared writer's Write.
 * The static Add routes every call to a default handler bound to a fixed path under Assets; the
 * static constructor creates the reader, writer and that default handler once.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DynamicContent
{
    #region DLCEntityHandler

    public sealed class DLCEntityHandler
    {
        #region Constructors

        public DLCEntityHandler(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException("Filename");
            }

            _filename = filename;
        }
        
        static DLCEntityHandler()
        {
            _reader = new DLCEntityBinReader();
            _writer = new DLCEntityWriter();
            _default = new DLCEntityHandler("Assets/Configs/XML/DLCEntities.xml");
        }

        #endregion // Constructors


        #region Methods

        public void AddToDLCEntity(string id, string [] packs, string [] dependencies)
        {
            IDictionary<string ,DLCEntity> dlcTable = null;

            // FileMode.Open requires the file to exist, so a missing file throws before anything
            // is changed.
            using (FileStream file = new FileStream(this._filename, FileMode.Open))
            {
                dlcTable = _reader.Read(file);
            }

            // Names already present are skipped. Repeating a call with the same arguments
            // therefore leaves the entry unchanged, although the file is still rewritten.
            if (false == dlcTable.ContainsKey(id))
            {
                dlcTable.Add(id, new DLCEntity());
            }
            
            // if there are elements => add it
            if (packs != null)
            {
                foreach (string p in packs)
                {
                    if(false == dlcTable[id].packs.Contains(p))
                    {
                        dlcTable[id].packs.Add(p);
                    }
                }
            }
            
            // if there are elements => add it
            if (dependencies != null)
            {
                foreach (string d in dependencies)
                {
                    if (false == dlcTable[id].dependencies.Contains(d))
                    {
                        dlcTable[id].dependencies.Add(d);
                    }
                }
            }
            
            // FileMode.Create truncates the file and writes the whole table back; the read stream
            // is already closed by this point.
            using (FileStream file = new FileStream(this._filename, FileMode.Create))
            {
                _writer.Write(file, dlcTable);
            }
        }

        public static void Add(string id, string[] packs, string[] dependencies)
        {
            _default.AddToDLCEntity(id, packs, dependencies);
        }
        #endregion // Methods


        #region Private
        private string _filename;

        private static DLCEntityBinReader _reader;
        private static DLCEntityWriter _writer;
        private static DLCEntityHandler _default;
        #endregion // Private
    }

    #endregion // DLCEntityHandler
}

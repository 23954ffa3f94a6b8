/*
 * Saves and loads a work file that records only the names of its schema files, with the schemas
 * themselves kept in a Schemas folder beside it. Save rebuilds the name list from schemaList,
 * writes each schema, then writes the work file as indented XML. Load reads the names back and
 * loads each schema into schemaList. fileName and schemaList are not data members, so they are
 * never written; Load restores them from its argument and from the schema files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace TNM_Staging
{
    [DataContract]
    class TNM_Work
    {
        /// <summary>
        /// Path of the work file. Save writes to it and puts the schemas in a Schemas folder in the
        /// same directory, and Load sets it from its argument.
        /// </summary>
        public string fileName;
        [DataMember]
        public List<string> schemaFileNames;

        public List<TNMSchema> schemaList;

        public TNM_Work()
        {
            fileName = "";
            schemaFileNames = new List<string>();
            schemaList = new List<TNMSchema>();
        }

        public void Save()
        {
            // The name list is rebuilt on every save so that the stored names match the schemas in
            // memory, in the same order Load adds them back.
            schemaFileNames.Clear();
            foreach (TNMSchema schema in schemaList)
            {
                schemaFileNames.Add(schema.FileName());
            }
            string dirName = Path.GetDirectoryName(fileName);
            dirName = Path.Combine(dirName, "Schemas");
            // Schemas are written before the work file, and an exception from any of them
            // skips the rest, including the work file, and goes to the caller.
            foreach (TNMSchema schema in schemaList)
            {
                string fName = Path.Combine(dirName, schema.FileName());
                schema.Save(fName);
            }

            DataContractSerializer serializer = new DataContractSerializer(typeof(TNM_Work));

            string dir = Path.GetDirectoryName(fileName);
            // An empty directory part means a bare file name, which is written to the current
            // directory, so there is nothing to create.
            if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            // Disposing the writer at the end of the using block flushes the XML to the file.
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                serializer.WriteObject(writer, this);
            }
        }

        /// <summary>
        /// Returns null if the file is missing or if any step throws, including a schema that fails
        /// to load. The caller cannot tell which of these happened, and any partly loaded work is
        /// discarded.
        /// </summary>
        static public TNM_Work Load(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            DataContractSerializer serializer = new DataContractSerializer(typeof(TNM_Work));

            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas());
                    // Passing true makes ReadObject check the root element name, so a file holding
                    // some other root throws and ends in the catch, returning null.
                    TNM_Work work = (TNM_Work)serializer.ReadObject(reader, true);
                    // DataContractSerializer does not run the constructor, so schemaList, which is
                    // never stored, comes back null, as does schemaFileNames if the XML lacks it.
                    // Both are replaced with empty lists here.
                    if (work.schemaFileNames == null)
                    {
                        work.schemaFileNames = new List<string>();
                    }
                    if (work.schemaList == null)
                    {
                        work.schemaList = new List<TNMSchema>();
                    }
                    // The path actually read is stored, so a later Save writes back to the same
                    // place.
                    work.fileName = fileName;

                    string dirName = Path.GetDirectoryName(fileName);
                    dirName = Path.Combine(dirName, "Schemas");
                    foreach (string schemaFileName in work.schemaFileNames)
                    {
                        string fName = Path.Combine(dirName, schemaFileName);
                        TNMSchema schema = TNMSchema.Load(fName);
                        work.schemaList.Add(schema);
                    }
                    return work;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

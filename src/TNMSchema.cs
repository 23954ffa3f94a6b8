using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.IO;

namespace TNM_Staging {
    /// <summary>
    /// Only [DataMember] fields are written and read. DataContractSerializer runs neither
    /// constructors nor field initialisers on load, so OnDeserialized has to restore anything left
    /// null.
    /// </summary>
    [DataContract]
    public class TNMSchema {
        // saved/loaded data members provide basic definition and methodology of the schema
        [DataMember]
        public string ID;
        [DataMember]
        public string Title;
        [DataMember]
        public string TNMChapter;

        [DataMember]
        public List<SiteHistGrouping> Definition;
        [DataMember]
        public List<string> Notes;
        [DataMember]
        public List<TNMTable> Tables;
        [DataMember]
        public List<DataElement> requiredDataElementsForSchemaSelection;

        // map of "intermediate vars" used by the schema; vars are not saved, they are rebuilt from the tables on load
        public Dictionary<DataElement,TNMTableRole> IntermediateVarMap = new Dictionary<DataElement,TNMTableRole>();

        // constructor, sets calculated values to defaults
        public TNMSchema() {
            ID="";
            Title="";
            TNMChapter="";
            Definition = new List<SiteHistGrouping>();
            Notes = new List<string>();
            Tables = new List<TNMTable>();
            IntermediateVarMap = new Dictionary<DataElement,TNMTableRole>();
            requiredDataElementsForSchemaSelection = new List<DataElement>();
        }

        // copy constructor
        public TNMSchema(TNMSchema copySchema) {
            // copy all the primary data members
            ID = copySchema.ID;
            Title = copySchema.Title;
            TNMChapter = copySchema.TNMChapter;

            Definition = new List<SiteHistGrouping>();
            // Groupings and tables are deep-copied through their copy constructors, so editing the
            // copy never changes the source schema. Notes are strings and can be shared.
            foreach (SiteHistGrouping g in copySchema.Definition) { Definition.Add(new SiteHistGrouping(g)); }
            Notes = new List<string>();
            foreach (string s in copySchema.Notes) { Notes.Add(s); }
            Tables = new List<TNMTable>();
            foreach (TNMTable t in copySchema.Tables) { Tables.Add(new TNMTable(t)); }
            IntermediateVarMap = new Dictionary<DataElement, TNMTableRole>();
            // The keys and values are enums, so the copy shares nothing with the source.
            foreach (DataElement e in copySchema.IntermediateVarMap.Keys) {
                IntermediateVarMap.Add(e,copySchema.IntermediateVarMap[e]);
            }
            requiredDataElementsForSchemaSelection = new List<DataElement>();
            foreach (DataElement e in copySchema.requiredDataElementsForSchemaSelection) { requiredDataElementsForSchemaSelection.Add(e); }
        }

        ///////////////////////////////////  Property Accessors and Data Element Lookup/Enumeration Methods

        // schemas are displayed by their title
        public override string ToString() {
            return Title;
        }

        // standardize the fileName for savings
        public string FileName() {
            // Only space, comma, colon, semicolon and slash are replaced; every other character
            // passes through. For example, "Lip, Oral Cavity" becomes "Lip__Oral_Cavity.txt".
            string temp = Title;
            temp = temp.Replace(' ', '_');
            temp = temp.Replace(',', '_');
            temp = temp.Replace(':', '_');
            temp = temp.Replace(';', '_');
            temp = temp.Replace('/', '_');
            temp += ".txt";
            return temp;
        }

        // create a list of data elements needed to process SSFs in this schema
        private List<DataElement> RequiredSSFDataElements() {
            List<DataElement> result = new List<DataElement>();
            for (int i = 0; i < Tables.Count; i++) {
                TNMTableRole role = Tables[i].Role;
                // Roles from SSF1 to SSF25 inclusive are the ones treated here as SSF tables. This
                // depends on the declared order of TNMTableRole.
                if (role >= TNMTableRole.SSF1 && role <= TNMTableRole.SSF25) {
                    DataElement element = GlobalData.TableRoleToDataElement(role);
                    // SSF25 is never listed. Neither is any element already required for schema
                    // selection, because that element is gathered elsewhere.
                    if (element != DataElement.SSF25 && !requiredDataElementsForSchemaSelection.Contains(element)) { result.Add(element); }
                }
            }
            return result;
        }

        // create a list of data elements needed by the schema
        private List<DataElement> RequiredNonSSFDataElements() {
            List<DataElement> result = new List<DataElement>();
            for (int i = 0; i < Tables.Count; i++) {
                TNMTable table = Tables[i];
                TNMTableRole role = table.Role;
                if (role == TNMTableRole.DERIVED_CLINICAL_STAGE || role == TNMTableRole.DERIVED_PATHOLOGIC_STAGE || role == TNMTableRole.EXTRA) {
                    for (int j = 0; j < table.NumColumns(); j++) {
                        TNMTableColumn tableColumn = table.Columns[j];
                        // Only column index variables from PRIMARY_SITE to SEX qualify, minus
                        // primary site and ICD-O-3 histology. The result.Contains check keeps each
                        // element only once even when several tables use it.
                        if (tableColumn.IndexVar >= DataElement.PRIMARY_SITE && tableColumn.IndexVar <= DataElement.SEX && tableColumn.IndexVar != DataElement.PRIMARY_SITE && 
                                        tableColumn.IndexVar != DataElement.HIST_ICD_O_3 && !requiredDataElementsForSchemaSelection.Contains(tableColumn.IndexVar) &&
                                        !result.Contains(tableColumn.IndexVar)) {
                            result.Add(tableColumn.IndexVar);
                        }
                    }
                }
            }
            return result;
        }

        // list of naaccr data items (number, name, etc) and where they appear in the table set
        public List<TableInfo> RequiredDataItems() {
            // The output order is fixed: the eight clinical and pathologic T/N/M/stage-group
            // items, then the two TNM descriptors, then SSF items, then the other schema items.
            List<TableInfo> result = new List<TableInfo>();
            List<DataElement> primaryDataElements = new List<DataElement>();
            primaryDataElements.Add(DataElement.CLINICAL_T); primaryDataElements.Add(DataElement.CLINICAL_N); primaryDataElements.Add(DataElement.CLINICAL_M); primaryDataElements.Add(DataElement.CLINICAL_STAGE_GRP);
            primaryDataElements.Add(DataElement.PATHOLOGIC_T); primaryDataElements.Add(DataElement.PATHOLOGIC_N); primaryDataElements.Add(DataElement.PATHOLOGIC_M); primaryDataElements.Add(DataElement.PATHOLOGIC_STAGE_GRP);

            foreach (DataElement element in primaryDataElements) {
                // If the element has no NAACCR mapping, TryGetValue leaves naaccrItemNumber at 0.
                // If no table has the matching role, tableNumber stays -1.
                TableInfo info = new TableInfo(); info.dataElement = element; GlobalData.elementNAACCRMap.TryGetValue(element, out info.naaccrItemNumber);
                TNMTableRole role = GlobalData.DataElementToTableRole(element);
                // The first table with the role wins; later tables with the same role are ignored.
                for (int i = 0; i < Tables.Count; i++) { if (Tables[i].Role == role) { info.tableNumber = i; break; } }
                result.Add(info);
            }
            // The descriptors have fixed item numbers and are not tied to any table, so
            // tableNumber is -1.
            result.Add(new TableInfo(-1, DataElement.TNM_CLIN_DESCRIPTOR, 980));
            result.Add(new TableInfo(-1, DataElement.TNM_PATH_DESCRIPTOR, 920));

            foreach (DataElement element in RequiredSSFDataElements()) {
                TableInfo info = new TableInfo(); info.dataElement = element; GlobalData.elementNAACCRMap.TryGetValue(element, out info.naaccrItemNumber);
                TNMTableRole role = GlobalData.DataElementToTableRole(element);
                for (int i = 0; i < Tables.Count; i++) { if (Tables[i].Role == role) { info.tableNumber = i; break; } }
                result.Add(info);
            }

            foreach (DataElement element in RequiredNonSSFDataElements()) {
                // No table lookup is made here, so these entries always keep tableNumber -1.
                TableInfo info = new TableInfo(); info.dataElement = element; GlobalData.elementNAACCRMap.TryGetValue(element,out info.naaccrItemNumber);
                result.Add(info);
            }
            return result;
        }

        // convenience method that returns a schema Table that has particular role, or null if the schema doesn't have a table with that role
        public TNMTable GetTableByRole(TNMTableRole role) {
            foreach (TNMTable t in Tables) { if (t.Role == role) { return t; } }
            return null;
        }

        ///////////////////////////////////  Serialization Methods

        // Schema save; a failure to create the directory or to write throws to the caller
        public void Save(string fileName) {
            DataContractSerializer s = new DataContractSerializer(typeof(TNMSchema));
            // first, create the directory if it doesn't exist...
            // A bare file name has no directory part and is saved in the current directory.
            string dir = Path.GetDirectoryName(fileName);
            if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir)) { Directory.CreateDirectory(dir); }

            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Indent = true;
            // Newlines inside string values are written as character entities, so multi-line notes
            // survive the round trip unchanged.
            xmlSettings.NewLineHandling = System.Xml.NewLineHandling.Entitize;

            using (XmlWriter w = XmlWriter.Create(fileName, xmlSettings))  { s.WriteObject(w, this);  }
        }

        // Schema load
        public static TNMSchema Load(string fileName) {
            // A null or empty name, or a file that does not exist, yields null. The same happens
            // for any read or parse failure below.
            if (String.IsNullOrEmpty(fileName) || !File.Exists(fileName)) { return null; }
            DataContractSerializer s = new DataContractSerializer(typeof(TNMSchema));
            try {
                using (FileStream f = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                    // Default reader quotas apply, so very large documents may fail to load. That
                    // failure then returns null.
                    XmlDictionaryReader dicR = XmlDictionaryReader.CreateTextReader(f, new XmlDictionaryReaderQuotas());
                    TNMSchema loadedSchema = (TNMSchema)s.ReadObject(dicR, true);

                    // fix missing intermediate vars
                    foreach (TNMTable table in loadedSchema.Tables) {
                        // The intermediate-variable map is rebuilt from the SSF-range tables and
                        // EXTRA tables. It relies on OnDeserialized having already replaced the
                        // null map.
                        if ((table.Role >= TNMTableRole.SSF1 && table.Role <= TNMTableRole.SSF25) || table.Role == TNMTableRole.EXTRA) {
                            foreach (TNMTableColumn column in table.Columns) {
                                // Only index variables from B_VALUE on count as intermediate
                                // vars. The first table that uses a variable sets its role, and
                                // later tables do not overwrite it.
                                if (column.IndexVar >= DataElement.B_VALUE && !loadedSchema.IntermediateVarMap.ContainsKey(column.IndexVar)) {
                                    loadedSchema.IntermediateVarMap.Add(column.IndexVar,table.Role);
                                }
                            }
                        }
                    }
                    return loadedSchema;
                }
            } catch (Exception ) {
              return null;
            }
        }

        // serialization checks to ensure default values are reset if need-be
        [OnDeserialized]
        void OnDeserialized(StreamingContext ctx) {
            // Schemas saved before these members existed load them as null. Resetting them keeps
            // callers from dereferencing null.
            if (ID == null) ID = "";
            if (IntermediateVarMap == null) IntermediateVarMap = new Dictionary<DataElement, TNMTableRole>();
            if (requiredDataElementsForSchemaSelection == null) requiredDataElementsForSchemaSelection = new List<DataElement>();
        }
    }

    [DataContract]
    public class SiteHistGrouping {
        [DataMember]
        public List<string> siteCodes;
        [DataMember]
        public List<string> histologyCodes;
        [DataMember]
        public List<string> discriminators; 
        [DataMember]
        public bool notApplicable; // set to true if this set of siteCode/histCodes defines when a schema/field is NOT applicable

        public SiteHistGrouping() {
            siteCodes = new List<string>();
            histologyCodes = new List<string>();
            discriminators = new List<string>();
            notApplicable = false;
        }

        public SiteHistGrouping(SiteHistGrouping copyGroup) {
            siteCodes = new List<string>();
            foreach (string s in copyGroup.siteCodes) { siteCodes.Add(s); }
            histologyCodes = new List<string>();
            foreach (string s in copyGroup.histologyCodes) { histologyCodes.Add(s); }
            discriminators = new List<string>();
            foreach (string s in copyGroup.discriminators) { discriminators.Add(s); }
            notApplicable = copyGroup.notApplicable;
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext ctx) {
            // Groupings saved without discriminators would otherwise keep a null list after
            // loading.
            if (discriminators == null) discriminators = new List<string>();
        }
    }

    // to be used in this class to accumulate info from data items in various schemas
    public class TableInfo {
        /// <summary>
        /// A value of -1 means the item was not found in, or is not tied to, any table of the
        /// schema.
        /// </summary>
        public int tableNumber;
        public DataElement dataElement;
        public int naaccrItemNumber;

        public TableInfo() {
            tableNumber = -1; dataElement = DataElement.NONE; naaccrItemNumber = 0;
        }

        public TableInfo(int num, DataElement element, int itemNum) {
            tableNumber = num; dataElement = element; naaccrItemNumber = itemNum;
        }
    }
}

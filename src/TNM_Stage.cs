using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Reflection;
using System.Text;

namespace TNM_Staging
{
    /// <summary>
    /// Loads every staging schema and the site/histology map from embedded resources once, then
    /// derives clinical and pathologic stage groups for case records.
    /// </summary>
    public class TNM_Stage
    {
        private TNM_Work workObject;
        /// <summary>
        /// Position in this list is the schema number used by every public method, so it follows
        /// resource enumeration order.
        /// </summary>
        private List<TNMSchema> masterSchemaList;    // this is the actual schema data for the program, loaded from .xml files in the Resources folder
        private List<HistSiteSchemaMap> masterMap = new List<HistSiteSchemaMap>();    // master map of histologies and sites to schemas
        /// <summary>
        /// Display code to storage code maps for T, N, M and stage group. They are filled once in
        /// the constructor and only read afterwards.
        /// </summary>
        private Dictionary<string, string> t_clinical_Map = new Dictionary<string, string>();
        private Dictionary<string, string> t_pathologic_Map = new Dictionary<string, string>();
        private Dictionary<string, string> n_clinical_Map = new Dictionary<string, string>();
        private Dictionary<string, string> n_pathologic_Map = new Dictionary<string, string>();
        private Dictionary<string, string> m_clinical_Map = new Dictionary<string, string>();
        private Dictionary<string, string> m_pathologic_Map = new Dictionary<string, string>();
        private Dictionary<string, string> stageMap = new Dictionary<string, string>();
        private string logPath = "";
        
        /// <summary>
        /// Constructor
        /// </summary>
        public TNM_Stage()
        {
            try
            {
                // The log file sits next to the library assembly. Every catch block below appends
                // one line to it.
                logPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                logPath = Path.Combine(logPath, "system_exception.txt");

                masterSchemaList = new List<TNMSchema>();

                string mastermapResourceName = "";
                string[] resourceNames = this.GetType().Assembly.GetManifestResourceNames();
                Assembly a = Assembly.GetExecutingAssembly();
                for (int i = 0; i < resourceNames.Length; ++i)
                {
                    // The map resource is only noted here and loaded after the loop. Every other
                    // embedded resource is read as a TNMSchema, so a resource of any other shape
                    // throws and ends loading.
                    if (resourceNames[i].EndsWith("mastermap.xml"))
                    {
                        mastermapResourceName = resourceNames[i];
                        continue;
                    }                   

                    Stream stream = a.GetManifestResourceStream(resourceNames[i]);
                    DataContractSerializer ser = new DataContractSerializer(typeof(TNMSchema));
                    XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
                    TNMSchema schema = (TNMSchema)ser.ReadObject(reader, true);
                    foreach (TNMTable table in schema.Tables)
                    {
                        // Only tables whose role lies in the SSF1..SSF25 range, or is EXTRA, can
                        // supply intermediate variables. This depends on the declared order of
                        // TNMTableRole.
                        if (table.Role >= TNMTableRole.SSF1 && table.Role <= TNMTableRole.SSF25 || table.Role == TNMTableRole.EXTRA)
                        {
                            foreach (TNMTableColumn column in table.Columns)
                            {
                                // An intermediate variable is tied to the first qualifying table
                                // that indexes it. The ContainsKey check keeps a second table from
                                // making Add throw on a duplicate key.
                                if (column.IndexVar >= DataElement.S_VALUE && !schema.IntermediateVarMap.ContainsKey(column.IndexVar))
                                {
                                    schema.IntermediateVarMap.Add(column.IndexVar, table.Role);
                                }
                            }
                        }
                    }

                    masterSchemaList.Add(schema);
                }

                // The result is ignored. If the map fails to load, masterMap stays empty, and
                // GetSchemaNumber then returns SCHEMA_NOT_APPLICABLE for every case.
                LoadMasterMap(mastermapResourceName);

                // initialize code conversion maps       
                for (int i = 0; i < AllowableCodes.display_clin_t.Length; ++i)
                {
                    t_clinical_Map.Add(AllowableCodes.display_clin_t[i], AllowableCodes.storage_clin_t[i]);
                }
                for (int i = 0; i < AllowableCodes.display_path_t.Length; ++i)
                {
                    t_pathologic_Map.Add(AllowableCodes.display_path_t[i], AllowableCodes.storage_path_t[i]);
                }
                for (int i = 0; i < AllowableCodes.display_clin_n.Length; ++i)
                {
                    n_clinical_Map.Add(AllowableCodes.display_clin_n[i], AllowableCodes.storage_clin_n[i]);
                }
                for (int i = 0; i < AllowableCodes.display_path_n.Length; ++i)
                {
                    n_pathologic_Map.Add(AllowableCodes.display_path_n[i], AllowableCodes.storage_path_n[i]);
                }
                for (int i = 0; i < AllowableCodes.display_clin_m.Length; ++i)
                {
                    m_clinical_Map.Add(AllowableCodes.display_clin_m[i], AllowableCodes.storage_clin_m[i]);
                }
                for (int i = 0; i < AllowableCodes.display_path_m.Length; ++i)
                {
                    m_pathologic_Map.Add(AllowableCodes.display_path_m[i], AllowableCodes.storage_path_m[i]);
                }
                for (int i = 0; i < AllowableCodes.display_stage.Length; ++i)
                {
                    stageMap.Add(AllowableCodes.display_stage[i], AllowableCodes.storage_stage[i]);
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter logger = new StreamWriter(logPath, true))
                {
                    DateTime now = DateTime.Now;
                    String msg = String.Format("{0} - {1}: {2}", now.ToString(), "Exception occurred while initializing TNM staging library", ex.Message);
                    logger.WriteLine(msg);
                }
            }
        }

        /// <summary>
        /// Reads the site/histology-to-schema map. It returns false when the resource is missing or
        /// unreadable and leaves masterMap unchanged.
        /// </summary>
        private bool LoadMasterMap(string fileName)
        {
            DataContractSerializer deserializer = new DataContractSerializer(typeof(List<HistSiteSchemaMap>));
            try
            {
                Assembly a = Assembly.GetExecutingAssembly();
                using (Stream stream = a.GetManifestResourceStream(fileName))
                {
                    XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
                    masterMap = (List<HistSiteSchemaMap>)deserializer.ReadObject(reader, true);
                    return true;
                }
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Populates a Datacard object with data from an entire datacard
        /// </summary>
        /// <param name="dc">Output Datacard object</param>
        /// <param name="record">Fixed-length record of 22,824 characters representing a case</param>
        /// <returns></returns>
        public ErrorCode PopulateDatacardFromBuffer(ref Datacard dc, string record)
        {
            try
            {
                string datacard = record;
                // Short records are padded with spaces so every fixed offset below can be read.
                // For example, a 1,000-character record becomes 22,824 characters and the SSF
                // fields past it read as blanks. Longer records are read as they are.
                if (datacard.Length < 22824)
                {
                    datacard = datacard.PadRight(22824);
                }
                // Offsets are zero-based, so sex at index 191 is record column 192. The widths
                // here must stay in step with PopulateBufferFromDatacard.
                dc.age = datacard.Substring(192, 3);
                dc.behavior = datacard.Substring(553, 1);
                dc.clinical_T = datacard.Substring(957, 4);
                dc.clinical_N = datacard.Substring(961, 4);
                dc.clinical_M = datacard.Substring(965, 4);
                dc.clinical_stage = datacard.Substring(969, 4);
                dc.diagnosis_year = datacard.Substring(529, 4);
                dc.grade = datacard.Substring(554, 1);
                dc.histology = datacard.Substring(549, 4);
                dc.path_T = datacard.Substring(939, 4);
                dc.path_N = datacard.Substring(943, 4);
                dc.path_M = datacard.Substring(947, 4);
                dc.path_stage = datacard.Substring(951, 4);
                dc.sex = datacard.Substring(191, 1);
                dc.site = datacard.Substring(539, 4);
                dc.ssf1 = datacard.Substring(1002, 3);
                dc.ssf2 = datacard.Substring(1005, 3);
                dc.ssf3 = datacard.Substring(1008, 3);
                dc.ssf4 = datacard.Substring(1011, 3);
                dc.ssf5 = datacard.Substring(1014, 3);
                dc.ssf6 = datacard.Substring(1017, 3);
                dc.ssf7 = datacard.Substring(1020, 3);
                dc.ssf8 = datacard.Substring(1023, 3);
                dc.ssf9 = datacard.Substring(1026, 3);
                dc.ssf10 = datacard.Substring(1029, 3);
                dc.ssf11 = datacard.Substring(1032, 3);
                dc.ssf12 = datacard.Substring(1035, 3);
                dc.ssf13 = datacard.Substring(1038, 3);
                dc.ssf14 = datacard.Substring(1041, 3);
                dc.ssf15 = datacard.Substring(1044, 3);
                dc.ssf16 = datacard.Substring(1047, 3);
                dc.ssf17 = datacard.Substring(1050, 3);
                dc.ssf18 = datacard.Substring(1053, 3);
                dc.ssf19 = datacard.Substring(1056, 3);
                dc.ssf20 = datacard.Substring(1059, 3);
                dc.ssf21 = datacard.Substring(1062, 3);
                dc.ssf22 = datacard.Substring(1065, 3);
                dc.ssf23 = datacard.Substring(1068, 3);
                dc.ssf24 = datacard.Substring(1071, 3);
                dc.ssf25 = datacard.Substring(1074, 3);
                // The derived stage fields at 895 and 899 are written back by
                // PopulateBufferFromDatacard but are not read here.
                dc.tnm_edition_num = datacard.Substring(937, 2);
                dc.tnm_clin_descriptor = datacard.Substring(973, 1);
                dc.tnm_path_descriptor = datacard.Substring(955, 1);
                return ErrorCode.OK;
            }
            catch (Exception ex)
            {
                using (StreamWriter logger = new StreamWriter(logPath, true))
                {
                    DateTime now = DateTime.Now;
                    String msg = String.Format("{0} - {1}: {2}", now.ToString(), "Exception occurred in PopulateDatacardFromBuffer()", ex.Message);
                    logger.WriteLine(msg);
                }
                return ErrorCode.SYSTEM_EXCEPTION;
            }
        }

        /// <summary>
        /// Popuates a datacard buffer with data from a Datacard object
        /// </summary>
        /// <param name="dc">A Datacard object</param>
        /// <param name="buffer">A fixed-length record of 22,824 characters representing a case</param>
        /// <returns></returns>
        public ErrorCode PopulateBufferFromDatacard(Datacard dc, ref string buffer)
        {
            try
            {
                // Each field is removed and reinserted at the same offset. The record keeps its
                // length only while every value fits its width, because PadRight pads but never
                // truncates. A 5-character clinical_T, for example, would shift every later
                // character by one.
                StringBuilder datacard = new StringBuilder(buffer.PadRight(22824));
                // Any null field on dc throws and yields SYSTEM_EXCEPTION, and buffer is left
                // unchanged.
                datacard.Remove(192, 3);
                datacard.Insert(192, dc.age.PadRight(3));
                datacard.Remove(553, 1);
                datacard.Insert(553, dc.behavior.PadRight(1));
                datacard.Remove(957, 4);
                datacard.Insert(957, dc.clinical_T.PadRight(4));
                datacard.Remove(961, 4);
                datacard.Insert(961, dc.clinical_N.PadRight(4));
                datacard.Remove(965, 4);
                datacard.Insert(965, dc.clinical_M.PadRight(4));
                datacard.Remove(969, 4);
                datacard.Insert(969, dc.clinical_stage.PadRight(4));
                datacard.Remove(529, 4);
                datacard.Insert(529, dc.diagnosis_year.PadRight(4));
                datacard.Remove(554, 1);
                datacard.Insert(554, dc.grade.PadRight(1));
                datacard.Remove(549, 4);
                datacard.Insert(549, dc.histology.PadRight(4));
                datacard.Remove(939, 4);
                datacard.Insert(939, dc.path_T.PadRight(4));
                datacard.Remove(943, 4);
                datacard.Insert(943, dc.path_N.PadRight(4));
                datacard.Remove(947, 4);
                datacard.Insert(947, dc.path_M.PadRight(4));
                datacard.Remove(951, 4);
                datacard.Insert(951, dc.path_stage.PadRight(4));
                datacard.Remove(191, 1);
                datacard.Insert(191, dc.sex.PadRight(1));
                datacard.Remove(539, 4);
                datacard.Insert(539, dc.site.PadRight(4));
                datacard.Remove(1002, 3);
                datacard.Insert(1002, dc.ssf1.PadRight(3));
                datacard.Remove(1005, 3);
                datacard.Insert(1005, dc.ssf2.PadRight(3));
                datacard.Remove(1008, 3);
                datacard.Insert(1008, dc.ssf3.PadRight(3));
                datacard.Remove(1011, 3);
                datacard.Insert(1011, dc.ssf4.PadRight(3));
                datacard.Remove(1014, 3);
                datacard.Insert(1014, dc.ssf5.PadRight(3));
                datacard.Remove(1017, 3);
                datacard.Insert(1017, dc.ssf6.PadRight(3));
                datacard.Remove(1020, 3);
                datacard.Insert(1020, dc.ssf7.PadRight(3));
                datacard.Remove(1023, 3);
                datacard.Insert(1023, dc.ssf8.PadRight(3));
                datacard.Remove(1026, 3);
                datacard.Insert(1026, dc.ssf9.PadRight(3));
                datacard.Remove(1029, 3);
                datacard.Insert(1029, dc.ssf10.PadRight(3));
                datacard.Remove(1032, 3);
                datacard.Insert(1032, dc.ssf11.PadRight(3));
                datacard.Remove(1035, 3);
                datacard.Insert(1035, dc.ssf12.PadRight(3));
                datacard.Remove(1038, 3);
                datacard.Insert(1038, dc.ssf13.PadRight(3));
                datacard.Remove(1041, 3);
                datacard.Insert(1041, dc.ssf14.PadRight(3));
                datacard.Remove(1044, 3);
                datacard.Insert(1044, dc.ssf15.PadRight(3));
                datacard.Remove(1047, 3);
                datacard.Insert(1047, dc.ssf16.PadRight(3));
                datacard.Remove(1050, 3);
                datacard.Insert(1050, dc.ssf17.PadRight(3));
                datacard.Remove(1053, 3);
                datacard.Insert(1053, dc.ssf18.PadRight(3));
                datacard.Remove(1056, 3);
                datacard.Insert(1056, dc.ssf19.PadRight(3));
                datacard.Remove(1059, 3);
                datacard.Insert(1059, dc.ssf20.PadRight(3));
                datacard.Remove(1062, 3);
                datacard.Insert(1062, dc.ssf21.PadRight(3));
                datacard.Remove(1065, 3);
                datacard.Insert(1065, dc.ssf22.PadRight(3));
                datacard.Remove(1068, 3);
                datacard.Insert(1068, dc.ssf23.PadRight(3));
                datacard.Remove(1071, 3);
                datacard.Insert(1071, dc.ssf24.PadRight(3));
                datacard.Remove(1074, 3);
                datacard.Insert(1074, dc.ssf25.PadRight(3));
                datacard.Remove(937, 2);
                datacard.Insert(937, dc.tnm_edition_num.PadRight(2));
                datacard.Remove(973, 1);
                datacard.Insert(973, dc.tnm_clin_descriptor.PadRight(1));
                datacard.Remove(955, 1);
                datacard.Insert(955, dc.tnm_path_descriptor.PadRight(1));
                // Only here are the two derived stage groups, set by CalculateStage, stored in the
                // record.
                datacard.Remove(895, 4);
                datacard.Insert(895, dc.derived_clinical_stage.PadRight(4));
                datacard.Remove(899, 4);
                datacard.Insert(899, dc.derived_path_stage.PadRight(4));
                // The caller's buffer is replaced only after every field has been written.
                buffer = datacard.ToString();
                return ErrorCode.OK;
            }
            catch (Exception ex)
            {
                using (StreamWriter logger = new StreamWriter(logPath, true))
                {
                    DateTime now = DateTime.Now;
                    String msg = String.Format("{0} - {1}: {2}", now.ToString(), "Exception occurred in PopulateBufferFromDatacard()", ex.Message);
                    logger.WriteLine(msg);
                }
                return ErrorCode.SYSTEM_EXCEPTION;
            }
        }

        /// <summary>
        /// Formats an ErrorCode as a string for display
        /// </summary>
        /// <param name="error">An ErrorCode</param>
        /// <returns>A string</returns>
        public string FormatErrorCode(ErrorCode error)
        {
            // Codes without a case here, such as TABLE_NOT_FOUND, format as an empty string.
            string retval = "";
            switch (error)
            {
                case ErrorCode.SYSTEM_EXCEPTION: retval = "System exception occurred."; break;
                case ErrorCode.OK: retval = "No error"; break;
                case ErrorCode.SCHEMA_NOT_APPLICABLE: retval = "Schema not applicable."; break;
                case ErrorCode.SCHEMA_DISCRIMINATOR_REQUIRED: retval = "A valid schema discriminator is required."; break;
                case ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS: retval = "Schema index out of bounds."; break;
                case ErrorCode.TABLE_INDEX_OUT_OF_BOUNDS: retval = "Table index out of bounds."; break;
                case ErrorCode.INVALID_CLINICAL_T: retval = "Invalid Clinical T value."; break;
                case ErrorCode.INVALID_CLINICAL_N: retval = "Invalid Clinical N value."; break;
                case ErrorCode.INVALID_CLINICAL_M: retval = "Invalid Clinical M value."; break;
                case ErrorCode.INVALID_CLINICAL_STAGE_GROUP: retval = "Invalid Clinical Stage Group value."; break;
                case ErrorCode.INVALID_PATHOLOGIC_T: retval = "Invalid Pathologic T value."; break;
                case ErrorCode.INVALID_PATHOLOGIC_N: retval = "Invalid Pathologic N value."; break;
                case ErrorCode.INVALID_PATHOLOGIC_M: retval = "Invalid Pathologic M value."; break;
                case ErrorCode.INVALID_PATHOLOGIC_STAGE_GROUP: retval = "Invalid Patholgic Stage Group value."; break;
                case ErrorCode.CLINICAL_T_TABLE_NOT_FOUND: retval = "Clinical T table not found."; break;
                case ErrorCode.CLINICAL_N_TABLE_NOT_FOUND: retval = "Clinical N table not found."; break;
                case ErrorCode.CLINICAL_M_TABLE_NOT_FOUND: retval = "Clinical M table not found."; break;
                case ErrorCode.CLINICAL_STAGE_GROUP_TABLE_NOT_FOUND: retval = "Clinical Stage Group table not found."; break;
                case ErrorCode.PATHOLOGIC_T_TABLE_NOT_FOUND: retval = "Pathologic T table not found."; break;
                case ErrorCode.PATHOLOGIC_N_TABLE_NOT_FOUND: retval = "Pathologic N table not found."; break;
                case ErrorCode.PATHOLOGIC_M_TABLE_NOT_FOUND: retval = "Pathologic M table not found."; break;
                case ErrorCode.PATHOLOGIC_STAGE_GROUP_TABLE_NOT_FOUND: retval = "Pathologic Stage Group table not found."; break;
                case ErrorCode.DERIVED_STAGE_TABLE_NOT_FOUND: retval = "Appropriate derived stage table not found."; break;
                case ErrorCode.STAGE_GROUP_NOT_DEFINED: retval = "Stage groups are not defined for this schema."; break;
                case ErrorCode.STAGE_GROUP_YP_NOT_REPORTABLE: retval = "yP stage is not collected by NPCR."; break;
                case ErrorCode.STAGE_GROUP_CANNOT_BE_CALCULATED: retval = "Stage group value cannot be calculated."; break;
                case ErrorCode.STAGE_GROUP_IS_ERROR: retval = "Combination of TNM values is logically or medically not possible."; break;
                case ErrorCode.STAGE_GROUP_NOT_FOUND: retval = "Stage group value not found in table."; break;
                case ErrorCode.STAGING_ELEMENT_MISSING: retval = "Data item needed to derive stage group is missing."; break;
                case ErrorCode.STORAGE_CODE_TYPE_NOT_VALID: retval = "Storage code type not valid."; break;
                case ErrorCode.STORAGE_CODE_NOT_FOUND: retval = "Storage code not found."; break;
                case ErrorCode.DISPLAY_CODE_TYPE_NOT_VALID: retval = "Display code type not valid."; break;
                case ErrorCode.DISPLAY_CODE_NOT_FOUND: retval = "Display code not found."; break;
                case ErrorCode.TABLE_ROW_OR_CODE_NOT_VALID: retval = "Table row or code not valid."; break;
                case ErrorCode.NOTE_INDEX_NOT_VALID: retval = "Note index not valid."; break;
                case ErrorCode.COLUMN_INDEX_NOT_VALID: retval = "Column index not valid."; break;
                case ErrorCode.SITE_NOT_VALID: retval = "Site code not valid."; break;
                case ErrorCode.HISTOLOGY_NOT_VALID: retval = "Histology code not valid"; break;
            }
            return retval;
        }

        /// <summary>
        /// Determines the staging system to use for a given patient’s records. Calculates the appropriate stage groups.
        /// </summary>
        /// <param name="dc">The Datacard object containing the input for staging (all of the data for the case)</param>
        /// <param name="clinicalError">An ErrorCode reference holding any errors that occurred while calculating the clinical stage</param> 
        /// <param name="pathologicError">An ErrorCode reference holding any errors that occurred while calculating the pathologic stage</param>
        /// <returns>An ErrorCode reference holding any errors that occurred while determining which schema to use</returns>
        public ErrorCode CalculateStage(ref Datacard dc, ref ErrorCode clinicalError, ref ErrorCode pathologicError)
        {
            // Both derived fields start as four blanks, so a failed or skipped derivation leaves
            // blanks in the record.
            dc.derived_clinical_stage = "    ";
            dc.derived_path_stage = "    ";
            clinicalError = ErrorCode.OK;
            pathologicError = ErrorCode.OK;
            int schemaNumber = 0;
            DataElement requiredElement = DataElement.NONE;
            ErrorCode error = GetSchemaNumber(ref dc, ref schemaNumber, ref requiredElement);
            // When a discriminator is missing, both derived fields stay blank rather than being
            // set to "88".
            if (error == ErrorCode.SCHEMA_DISCRIMINATOR_REQUIRED)
            {
                return error;
            }
            if (error == ErrorCode.SCHEMA_NOT_APPLICABLE)
            {
                // "88" padded to four characters is written when no schema applies to this site
                // and histology.
                dc.derived_clinical_stage = "88  ";
                dc.derived_path_stage = "88  ";
                return error;
            }
            // SITE_NOT_VALID, HISTOLOGY_NOT_VALID and SYSTEM_EXCEPTION also leave both derived
            // fields blank.
            if (error != ErrorCode.OK)
            {
                return error;
            }
 
            TNMSchema schema = masterSchemaList[schemaNumber];

            // The Lymphoma schema skips the stage-table check because CalculateSingleStage copies
            // the recorded stage groups for it instead of looking them up.
            if (schema.ID != "Lymphoma")
            {
                bool hasStageTable = false;
                foreach (TNMTable table in schema.Tables)
                {
                    if (table.Role == TNMTableRole.DERIVED_CLINICAL_STAGE || table.Role == TNMTableRole.DERIVED_PATHOLOGIC_STAGE)
                    {
                        hasStageTable = true;
                        break;
                    }
                }
                // A schema with neither derived stage table gets "88" for both stages.
                if (!hasStageTable)
                {
                    dc.derived_clinical_stage = "88  ";
                    dc.derived_path_stage = "88  ";
                    return ErrorCode.STAGE_GROUP_NOT_DEFINED;
                }
            }

            // CalculateSingleStage always resets this flag to false, so the pathologic pass runs
            // after every clinical pass.
            bool bothStagesCalced = false;
            clinicalError = CalculateSingleStage(ref dc, schemaNumber, (int)DiagnosisMode.Clinical, ref bothStagesCalced);
            if (!bothStagesCalced)
            {
                pathologicError = CalculateSingleStage(ref dc, schemaNumber, (int)DiagnosisMode.Pathologic, ref bothStagesCalced);
            }
            // This reports only schema selection, which is OK by now. Stage outcomes come back
            // through clinicalError and pathologicError.
            return error;
        }

        /// <summary>
        /// Calculates a single stage group (either clinical or pathologic, depending on what is passed in
        /// </summary>
        /// <param name="dc">The Datacard object containing the input for staging (all of the data for the case)</param>
        /// <param name="schemaNumber">An integer giving the index of the schema to use</param>
        /// <param name="stageMode">A value of DiagnosisMode.Clinical or DiagnosisMode.Pathologic that determines which stage will be calculated</param>
        /// <param name="bothStagesCalced">A boolean reference which is set to true if both clinical and pathologic stage groups were successfully calculated</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        private ErrorCode CalculateSingleStage(ref Datacard dc, int schemaNumber, int stageMode, ref bool bothStagesCalced)
        {
            try
            {
                ErrorCode retval = ErrorCode.OK;
                TNMSchema schema = masterSchemaList[schemaNumber];

                // The record fields are trimmed, so a blank 4-character field becomes "", which
                // the rules below treat as not recorded.
                string clin_t_storage = dc.clinical_T.Trim();
                string clin_n_storage = dc.clinical_N.Trim();
                string clin_m_storage = dc.clinical_M.Trim();
                string path_t_storage = dc.path_T.Trim();
                string path_n_storage = dc.path_N.Trim();
                string path_m_storage = dc.path_M.Trim();
                bothStagesCalced = false;

                int t_tableIndex = 0;
                int n_tableIndex = 0;
                int m_tableIndex = 0;
            
                // This relies on each schema storing its first six tables in the order clinical T,
                // pathologic T, clinical N, pathologic N, clinical M, pathologic M.
                if (stageMode == (int)DiagnosisMode.Clinical)
                {
                    t_tableIndex = 0;
                    n_tableIndex = 2;
                    m_tableIndex = 4;
                }
                else if (stageMode == (int)DiagnosisMode.Pathologic)
                {
                    t_tableIndex = 1;
                    n_tableIndex = 3;
                    m_tableIndex = 5;
                }

                // For Lymphoma both recorded stage groups are copied on each of the two calls,
                // whatever the mode.
                if (schema.ID == "Lymphoma")
                {
                    dc.derived_clinical_stage = dc.clinical_stage.PadRight(4);
                    dc.derived_path_stage = dc.path_stage.PadRight(4);
                    return ErrorCode.OK;
                }

                // When T, N and M are all "88", the stage is "88" as well, with no table lookup.
                if (stageMode == (int)DiagnosisMode.Clinical && clin_t_storage == "88" && clin_n_storage == "88" && clin_m_storage == "88")
                {
                    dc.derived_clinical_stage = "88  ";
                    return ErrorCode.OK;
                }
                if (stageMode == (int)DiagnosisMode.Pathologic && path_t_storage == "88" && path_n_storage == "88" && path_m_storage == "88")
                {
                    dc.derived_path_stage = "88  ";
                    return ErrorCode.OK;
                }

                if (stageMode == (int)DiagnosisMode.Pathologic)
                {
                    // Descriptors 4 and 6 stop pathologic derivation and return
                    // STAGE_GROUP_YP_NOT_REPORTABLE. The derived pathologic field stays blank.
                    if (dc.tnm_path_descriptor == "4" || dc.tnm_path_descriptor == "6")
                    {
                        return ErrorCode.STAGE_GROUP_YP_NOT_REPORTABLE;
                    }
                }

                // With clinical M starting "p1" and clinical T and N present, missing pathologic T
                // or N is borrowed from clinical with a leading "c" turned into "p". For example,
                // clinical T "c2" becomes pathologic T "p2". Missing pathologic M takes clinical
                // M. This applies only when pathologic M is missing or itself starts "p1".
                if (stageMode == (int)DiagnosisMode.Pathologic && clin_m_storage.StartsWith("p1") && clin_t_storage != "" && clin_n_storage != "")
                {
                    if (path_t_storage == "" || path_n_storage == "")
                    {
                        if (path_m_storage == "" || path_m_storage.StartsWith("p1"))
                        {
                            if (path_t_storage == "")
                            {
                                path_t_storage = clin_t_storage;
                                if (path_t_storage.StartsWith("c"))
                                {
                                    path_t_storage = "p" + path_t_storage.Substring(1);
                                }
                            }
                            if (path_n_storage == "")
                            {
                                path_n_storage = clin_n_storage;
                                if (path_n_storage.StartsWith("c"))
                                {
                                    path_n_storage = "p" + path_n_storage.Substring(1);
                                }
                            }
                            if (path_m_storage == "")
                            {
                                path_m_storage = clin_m_storage;
                            }
                        }
                    }
                }

                // This runs after the borrowing above. Pathologic T or N that is still missing
                // under M "p1…" becomes "pX" so the table lookups can succeed.
                if (stageMode == (int)DiagnosisMode.Pathologic && path_m_storage.StartsWith("p1"))
                {
                    if (path_t_storage == "" || path_n_storage == "")
                    {
                        if (path_t_storage == "")
                        {
                            path_t_storage = "pX";
                        }
                        if (path_n_storage == "")
                        {
                            path_n_storage = "pX";
                        }
                    }
                }
                else if (stageMode == (int)DiagnosisMode.Clinical)
                {
                    // Clinical T or N missing under clinical M "c1…" or "p1…" becomes "cX".
                    if (clin_m_storage.StartsWith("c1") || clin_m_storage.StartsWith("p1"))
                    {
                        if (clin_t_storage == "" || clin_n_storage == "")
                        {
                            if (clin_t_storage == "")
                            {
                                clin_t_storage = "cX";
                            }
                            if (clin_n_storage == "")
                            {
                                clin_n_storage = "cX";
                            }
                        }
                    }
                }

                string t = "", n = "", m = "";
                if (stageMode == (int)DiagnosisMode.Clinical)
                {
                    t = clin_t_storage;
                    n = clin_n_storage;
                    m = clin_m_storage;
                }
                else if (stageMode == (int)DiagnosisMode.Pathologic)
                {
                    t = path_t_storage;
                    n = path_n_storage;
                    m = path_m_storage;
                }

                string t_value = "";
                string n_value = "";
                string m_value = "";
                int t_index = 0;
                int n_index = 0;
                int m_index = 0;
                // All three codes are looked up before any result is checked. Table-not-found
                // takes priority in T, N, M order, while invalid codes are judged later against
                // the stage table's columns.
                ErrorCode tError = get_t_code(t, schemaNumber, t_tableIndex, stageMode, out t_index, out t_value);
                ErrorCode nError = get_n_code(n, schemaNumber, n_tableIndex, stageMode, out n_index, out n_value);
                ErrorCode mError = get_m_code(m, schemaNumber, m_tableIndex, stageMode, out m_index, out m_value);
                if (tError == ErrorCode.CLINICAL_T_TABLE_NOT_FOUND || tError == ErrorCode.PATHOLOGIC_T_TABLE_NOT_FOUND)
                {
                    return tError;
                }
                if (nError == ErrorCode.CLINICAL_N_TABLE_NOT_FOUND || nError == ErrorCode.PATHOLOGIC_N_TABLE_NOT_FOUND)
                {
                    return nError;
                }
                if (mError == ErrorCode.CLINICAL_M_TABLE_NOT_FOUND || mError == ErrorCode.PATHOLOGIC_M_TABLE_NOT_FOUND)
                {
                    return mError;
                }

                TNMTable stageTable = null;
                ErrorCode stagingTableError = ErrorCode.OK;
                // For the three thyroid schemas, age is read as an integer. A value that does not
                // parse becomes 0, and 999 gives "99" for the current mode with OK.
                if (schema.ID == "ThyroidPapFollic" || schema.ID == "ThyroidMedullary" || schema.ID == "ThyroidAnaplastic")
                {
                    int age = 0;
                    int.TryParse(dc.age, out age);
                    if (age == 999)
                    {   // unknown age
                        if (stageMode == (int)DiagnosisMode.Clinical)
                        {
                            dc.derived_clinical_stage = "99  ";
                        }
                        else
                        {
                            dc.derived_path_stage = "99  ";
                        }
                        return ErrorCode.OK;
                    }

                    bool stageUnknown = false;
                    // Only papillary/follicular chooses its stage table by age. Medullary and
                    // anaplastic use the normal role lookup.
                    if (schema.ID == "ThyroidPapFollic")
                    {
                        stagingTableError = get_thyroid_stage_table(ref dc, schemaNumber, stageMode, out stageTable, ref stageUnknown);
                    }
                    else
                    {
                        stagingTableError = get_stage_table(ref dc, schemaNumber, stageMode, out stageTable);
                    }
                }
                else
                {
                    stagingTableError = get_stage_table(ref dc, schemaNumber, stageMode, out stageTable);
                }
                // A null table is treated as not found, which also covers SYSTEM_EXCEPTION from
                // get_stage_table.
                if (stagingTableError == ErrorCode.DERIVED_STAGE_TABLE_NOT_FOUND || stageTable == null)
                {
                    return ErrorCode.DERIVED_STAGE_TABLE_NOT_FOUND;
                }

                List<DataElement> columns = new List<DataElement>();
                // The last column is left out of this list, so a T, N or M that appears only in
                // the last column never makes its invalid code fatal.
                for (int i = 0; i < stageTable.Columns.Count - 1; ++i)
                {
                    columns.Add(stageTable.Columns[i].IndexVar);
                }

                // An invalid T is returned only if the stage table uses T and a T was supplied. An
                // empty T goes on to the lookup and comes back as STAGING_ELEMENT_MISSING.
                if (tError == ErrorCode.INVALID_CLINICAL_T || tError == ErrorCode.INVALID_PATHOLOGIC_T)
                {
                    if (columns.Contains(DataElement.CLINICAL_T) || columns.Contains(DataElement.PATHOLOGIC_T))
                    {
                        if (t != "")
                        {
                            return tError;
                        }
                    }
                }
                if (nError == ErrorCode.INVALID_CLINICAL_N || nError == ErrorCode.INVALID_PATHOLOGIC_N)
                {
                    if (columns.Contains(DataElement.CLINICAL_N) || columns.Contains(DataElement.PATHOLOGIC_N))
                    {
                        if (n != "")
                        {
                            return nError;
                        }
                    }
                }
                if (mError == ErrorCode.INVALID_CLINICAL_M || mError == ErrorCode.INVALID_PATHOLOGIC_M)
                {
                    if (columns.Contains(DataElement.CLINICAL_M) || columns.Contains(DataElement.PATHOLOGIC_M))
                    {
                        if (m != "")
                        {
                            return mError;
                        }
                    }
                }

                // Stage tables are keyed without the c/p prefix. For example, display "p2a"
                // becomes "2a".
                if (t_value.StartsWith("c") || t_value.StartsWith("p"))
                {
                    t_value = t_value.Substring(1);
                }
                if (n_value.StartsWith("c") || n_value.StartsWith("p"))
                {
                    n_value = n_value.Substring(1);
                }
                if (m_value.StartsWith("c") || m_value.StartsWith("p"))
                {
                    m_value = m_value.Substring(1);
                }
                string stage_value = "";
                retval = get_stage_group_value(ref dc, schemaNumber, ref stageTable, stageMode, t_value, n_value, m_value, out stage_value);
                // get_stage_group_value writes the field only on success, so this pads either a
                // found group such as "3" to "3   " or the four-blank starting value.
                if (stageMode == (int)DiagnosisMode.Clinical)
                {
                    dc.derived_clinical_stage = dc.derived_clinical_stage.PadRight(4);
                }
                else if (stageMode == (int)DiagnosisMode.Pathologic)
                {
                    dc.derived_path_stage = dc.derived_path_stage.PadRight(4);
                }
                return retval;                    
            }
            catch (Exception ex)
            {
                using (StreamWriter logger = new StreamWriter(logPath, true))
                {
                    DateTime now = DateTime.Now;
                    String msg = String.Format("{0} - {1}: {2}", now.ToString(), "Exception occurred in CalculateSingleStage()", ex.Message);
                    logger.WriteLine(msg);
                }
                return ErrorCode.SYSTEM_EXCEPTION;
            }
        }

        /// <summary>
        /// Converts a storage code for T to a display code for the appropriate table
        /// </summary>
        /// <param name="t_storage_value">The input storage code</param>
        /// <param name="schemaIndex">An index referring to the schema to use</param>
        /// <param name="tableIndex">An index referring to the table to use (clinical or pathologic)</param>
        /// <param name="stageMode">A value of DiagnosisMode.Clinical or DiagnosisMode.Pathologic that determines which T conversion will be performed</param>
        /// <param name="t_index">Returns the row index of the T value in the table</param>
        /// <param name="t_value">Returns the corresponding display code</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        private ErrorCode get_t_code(string t_storage_value, int schemaIndex, int tableIndex, int stageMode, out int t_index, out string t_value)
        {
            t_index = 0;
            t_value = "";
            TNMSchema schema = masterSchemaList[schemaIndex];
            if (tableIndex >= schema.Tables.Count)
            {
                // Index 0 is the clinical T slot, so any other index that is out of range is
                // reported as pathologic.
                if (tableIndex == 0) 
                { 
                    return ErrorCode.CLINICAL_T_TABLE_NOT_FOUND; 
                }
                else 
                { 
                    return ErrorCode.PATHOLOGIC_T_TABLE_NOT_FOUND; 
                }
            }
            TNMTable table = schema.Tables[tableIndex];
            t_index = table.Lookup(t_storage_value, ref t_value);
            if (t_index < 0)
            {
                if (stageMode == (int)DiagnosisMode.Clinical) 
                { 
                    return ErrorCode.INVALID_CLINICAL_T; 
                }
                else 
                { 
                    return ErrorCode.INVALID_PATHOLOGIC_T; 
                }
            }
            return ErrorCode.OK;
        }

        /// <summary>
        /// Converts a storage code for N to a display code for the appropriate table
        /// </summary>
        /// <param name="n_storage_value">The input storage code</param>
        /// <param name="schemaIndex">An index referring to the schema to use</param>
        /// <param name="tableIndex">An index referring to the table to use (clinical or pathologic)</param>
        /// <param name="stageMode">A value of DiagnosisMode.Clinical or DiagnosisMode.Pathologic that determines which N conversion will be performed</param>
        /// <param name="n_index">Returns the row index of the N value in the table</param>
        /// <param name="n_value">Returns the corresponding display code</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        private ErrorCode get_n_code(string n_storage_value, int schemaIndex, int tableIndex, int stageMode, out int n_index, out string n_value)
        {
            n_index = 0;
            n_value = "";
            TNMSchema schema = masterSchemaList[schemaIndex];
            if (tableIndex >= schema.Tables.Count)
            {
                // Index 2 is the clinical N slot.
                if (tableIndex == 2) 
                { 
                    return ErrorCode.CLINICAL_N_TABLE_NOT_FOUND; 
                }
                else 
                { 
                    return ErrorCode.PATHOLOGIC_N_TABLE_NOT_FOUND; 
                }
            }
            TNMTable table = schema.Tables[tableIndex];
            n_index = table.Lookup(n_storage_value, ref n_value);
            if (n_index < 0)
            {
                if (stageMode == (int)DiagnosisMode.Clinical) 
                { 
                    return ErrorCode.INVALID_CLINICAL_N; 
                }
                else 
                { 
                    return ErrorCode.INVALID_PATHOLOGIC_N; 
                }
            }
            return ErrorCode.OK;
        }

        /// <summary>
        /// Converts a storage code for M to a display code for the appropriate table
        /// </summary>
        /// <param name="m_storage_value">The input storage code</param>
        /// <param name="schemaIndex">An index referring to the schema to use</param>
        /// <param name="tableIndex">An index referring to the table to use (clinical or pathologic)</param>
        /// <param name="stageMode">A value of DiagnosisMode.Clinical or DiagnosisMode.Pathologic that determines which M conversion will be performed</param>
        /// <param name="m_index">Returns the row index of the M value in the table</param>
        /// <param name="m_value">Returns the corresponding display code</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        private ErrorCode get_m_code(string m_storage_value, int schemaIndex, int tableIndex, int stageMode, out int m_index, out string m_value)
        {
            m_index = 0;
            m_value = "";
            TNMSchema schema = masterSchemaList[schemaIndex];
            if (tableIndex >= schema.Tables.Count)
            {
                // Index 4 is the clinical M slot.
                if (tableIndex == 4) 
                { 
                    return ErrorCode.CLINICAL_M_TABLE_NOT_FOUND; 
                }
                else 
                { 
                    return ErrorCode.PATHOLOGIC_M_TABLE_NOT_FOUND; 
                }
            }
            TNMTable table = schema.Tables[tableIndex];
            m_index = table.Lookup(m_storage_value, ref m_value);
            if (m_index < 0)
            {
                if (stageMode == (int)DiagnosisMode.Clinical) 
                { 
                    return ErrorCode.INVALID_CLINICAL_M; 
                }
                else 
                { 
                    return ErrorCode.INVALID_PATHOLOGIC_M; 
                }
            }
            return ErrorCode.OK;
        }

        /// <summary>
        /// Finds the stage group determination table for the current schema and staging mode
        /// </summary>
        /// <param name="dc">The Datacard object containing the input for staging (all of the data for the case)</param>
        /// <param name="schemaIndex">An integer giving the index of the schema to use</param>
        /// <param name="stagingMode">A value of DiagnosisMode.Clinical or DiagnosisMode.Pathologic that determines which stage will be calculated</param>
        /// <param name="stageTable">An output parameter returning the stage group table that is found</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        private ErrorCode get_stage_table(ref Datacard dc, int schemaIndex, int stagingMode, out TNMTable stageTable)
        {
            try
            {
                TNMSchema schema = masterSchemaList[schemaIndex];
                TNMTableRole stageTableRole = TNMTableRole.DERIVED_CLINICAL_STAGE;
                if (stagingMode == (int)DiagnosisMode.Pathologic)
                {
                    stageTableRole = TNMTableRole.DERIVED_PATHOLOGIC_STAGE;
                }

                stageTable = null;
                if (schema.ID == "Bone")
                {
                    string subrole = "";
                    // Bone histologies 9260 and 9364 use the "Ewing" tables and every other
                    // histology uses "Not Ewing". The comparison is on the untrimmed 4-character
                    // histology.
                    if (dc.histology == "9260" || dc.histology == "9364")
                    {    // behavior must already be validated as benign or malignant at this point
                        subrole = "Ewing";
                    }
                    else
                    {
                        subrole = "Not Ewing";
                    }
                    for (int i = 0; i < schema.Tables.Count; ++i)
                    {
                        TNMTable t = schema.Tables[i];
                        if (t.Role == stageTableRole && t.Subtitle == subrole)
                        {
                            stageTable = t;
                            return ErrorCode.OK;
                        }
                    }
                    return ErrorCode.DERIVED_STAGE_TABLE_NOT_FOUND;
                }

                for (int i = 0; i < schema.Tables.Count; ++i)
                {
                    if (schema.Tables[i].Role == stageTableRole)
                    {
                        stageTable = schema.Tables[i];
                        return ErrorCode.OK;
                    }
                }
                return ErrorCode.DERIVED_STAGE_TABLE_NOT_FOUND;
            }
            catch (Exception ex)
            {
                stageTable = null;
                using (StreamWriter logger = new StreamWriter(logPath, true))
                {
                    DateTime now = DateTime.Now;
                    String msg = String.Format("{0} - {1}: {2}", now.ToString(), "Exception occurred in get_stage_table()", ex.Message);
                    logger.WriteLine(msg);
                }
                return ErrorCode.SYSTEM_EXCEPTION;
            }
        }

        /// <summary>
        /// Finds the correct stage group determination table for the Thyroid Papillary/Follicular schema
        /// </summary>
        /// <param name="dc">The Datacard object containing the input for staging (all of the data for the case)</param>
        /// <param name="schemaIndex">An integer giving the index of the schema to use</param>
        /// <param name="stagingMode">A value of DiagnosisMode.Clinical or DiagnosisMode.Pathologic that determines which stage will be calculated</param>
        /// <param name="stageTable">An output parameter returning the stage group table that is found</param>
        /// <param name="stageUnknown">A boolean reference that is set to true if the age is unknown</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        private ErrorCode get_thyroid_stage_table(ref Datacard dc, int schemaIndex, int stagingMode, out TNMTable stageTable, ref bool stageUnknown)
        {
            TNMSchema schema = masterSchemaList[schemaIndex];
            TNMTableRole stageType = TNMTableRole.DERIVED_CLINICAL_STAGE;
            if (stagingMode == (int)DiagnosisMode.Pathologic)
            {
                stageType = TNMTableRole.DERIVED_PATHOLOGIC_STAGE;
            }

            string derivedSubRole = "";
            stageTable = null;
            if (schema.ID == "ThyroidPapFollic")
            {
                int age = 0;
                if (int.TryParse(dc.age, out age))
                {
                    // Ages 0 to 44 use the LT45 tables. For example, age "044" maps to LT45 and
                    // "045" maps to GE45. 999 is unknown, while a negative age also falls under
                    // LT45.
                    if (age < 45)
                    {
                        derivedSubRole = "PapFollic_LT45";
                    }
                    else if (age >= 45 && age != 999)
                    {
                        derivedSubRole = "PapFollic_GE45";
                    }
                    else
                    {   // age is unknown
                        stageUnknown = true;
                        // stageUnknown is set only on this path. An age that does not parse
                        // returns the same code without setting it.
                        return ErrorCode.DERIVED_STAGE_TABLE_NOT_FOUND;
                    }
                }
                else
                {   // invalid age value
                    return ErrorCode.DERIVED_STAGE_TABLE_NOT_FOUND;
                }
            }
            string tableKey = "";
            if (derivedSubRole == "PapFollic_LT45")
            {
                if (stageType == TNMTableRole.DERIVED_CLINICAL_STAGE)
                {
                    tableKey = "Derived_Clin_PapFollic_LT45";
                }
                else
                {
                    tableKey = "Derived_Path_PapFollic_LT45";
                }
            }
            else if (derivedSubRole == "PapFollic_GE45")
            {
                if (stageType == TNMTableRole.DERIVED_CLINICAL_STAGE)
                {
                    tableKey = "Derived_Clin_PapFollic_GE45";
                }
                else
                {
                    tableKey = "Derived_Path_PapFollic_GE45";
                }
            }
            // Tables are matched by SubRole alone, so the key must differ between the clinical and
            // pathologic tables.
            foreach (TNMTable table in schema.Tables)
            {
                if (table.SubRole == tableKey)
                {
                    stageTable = table;
                    return ErrorCode.OK;
                }
            }
            return ErrorCode.DERIVED_STAGE_TABLE_NOT_FOUND;
        }

        /// <summary>
        /// For the current schema, stage mode, and current datacard's inputs, sets the value of the stage group
        /// </summary>
        /// <param name="dc">The Datacard object containing the input for staging (all of the data for the case)</param>
        /// <param name="schemaIndex">An integer giving the index of the schema to use</param>
        /// <param name="stageTable">The stage group determination table to use</param>
        /// <param name="stageMode">A value of DiagnosisMode.Clinical or DiagnosisMode.Pathologic that determines which stage will be calculated</param>
        /// <param name="t_value">The "user-friendly" T value used as input for determining the stage group</param>
        /// <param name="n_value">The "user-firendly" N value used as input for determining the stage group</param>
        /// <param name="m_value">The "user-firendly" M value used as input for determining the stage group</param>
        /// <param name="stage_value">An output parameter for the derived stage group</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        private ErrorCode get_stage_group_value(ref Datacard dc, int schemaIndex, ref TNMTable stageTable, int stageMode, string t_value, 
            string n_value, string m_value, out string stage_value)
        {
            TNMSchema schema = masterSchemaList[schemaIndex];
            List<string> inputs = new List<string>();
            ErrorCode error = ErrorCode.OK;
            stage_value = "";
            foreach (TNMTableColumn col in stageTable.Columns)
            {
                DataElement indexVar = col.IndexVar;
                if (indexVar == DataElement.CLINICAL_T || indexVar == DataElement.PATHOLOGIC_T)
                {
                    inputs.Add(t_value);
                    continue;
                }
                if (indexVar == DataElement.CLINICAL_N || indexVar == DataElement.PATHOLOGIC_N)
                {
                    inputs.Add(n_value);
                    continue;
                }
                if (indexVar == DataElement.CLINICAL_M || indexVar == DataElement.PATHOLOGIC_M)
                {
                    inputs.Add(m_value);
                    continue;
                }
                // A site-specific factor is passed as its raw record value when its own table
                // accepts it, and as "" otherwise. If the schema has no table for it, nothing is
                // added and the input list ends up shorter than the column list.
                if (indexVar >= DataElement.SSF1 && indexVar <= DataElement.SSF25)
                {
                    TNMTableRole role = GlobalData.DataElementToTableRole(indexVar);
                    TNMTable table = schema.GetTableByRole(role);
                    if (table != null)
                    {
                        string value = "";
                        string ssf_value = dc.GetDatacardValue(indexVar);
                        int idx = table.Lookup(ssf_value, ref value);
                        if (idx >= 0)
                        {
                            inputs.Add(ssf_value);
                        }
                        else
                        {
                            inputs.Add("");
                        }
                    }
                    continue;
                }
                // This range relies on PRIMARY_SITE..AGE in DataElement containing exactly the
                // seven cases below. Values are passed untrimmed.
                if (indexVar >= DataElement.PRIMARY_SITE && indexVar <= DataElement.AGE)
                {
                    string v = "";
                    switch (indexVar)
                    {
                        case DataElement.PRIMARY_SITE: v = dc.site; break;
                        case DataElement.HIST_ICD_O_3: v = dc.histology; break;
                        case DataElement.YEAR_OF_DIAGNOSIS: v = dc.diagnosis_year; break;
                        case DataElement.BEHAV: v = dc.behavior; break;
                        case DataElement.GRADE: v = dc.grade; break;
                        case DataElement.AGE: v = dc.age; break;
                        case DataElement.SEX: v = dc.sex; break;
                    }
                    inputs.Add(v);
                    continue;
                }
                // Intermediate variables are found through the role map built in the constructor.
                if (indexVar >= DataElement.S_VALUE)
                {   // Intermediate stage derivation variables
                    // Clinical staging for the Testis schema always uses "SX" for the S value
                    if (schema.ID == "Testis" && stageMode == (int)DiagnosisMode.Clinical && indexVar == DataElement.S_VALUE)
                    {
                        inputs.Add("SX");
                        continue;
                    }
                    string value = "";
                    List<string> values = new List<string>();
                    // If the variable is not in the map, "" is passed, which later reads as a
                    // missing element.
                    TNMTableRole intermediateVarRole = TNMTableRole.NONE;
                    if (schema.IntermediateVarMap.TryGetValue(indexVar, out intermediateVarRole))
                    {
                        TNMTable table = schema.GetTableByRole(intermediateVarRole);
                        // Only Code and StageD tables gather inputs from the record: every
                        // non-description column except the last. For other lookup types an empty
                        // list is passed to Lookup.
                        if (table.LookupType == TableLookupType.Code || table.LookupType == TableLookupType.StageD)
                        {
                            for (int i = 0; i < table.NumColumns() - 1; ++i)
                            {
                                if (!table.Columns[i].IsDescription)
                                {
                                    string v = dc.GetDatacardValue(table.Columns[i].IndexVar);
                                    values.Add(v);
                                }
                            }
                        }
                        // The row index is ignored. A failed lookup leaves value as "", and that
                        // is what gets passed on.
                        table.Lookup(values, ref value);
                    }
                    inputs.Add(value);
                }
            }
            string code_value = "";
            int rowindex = stageTable.Lookup(inputs, ref code_value);
            // A matched row whose result is "ERROR" marks an impossible TNM combination. This
            // check runs before the row index.
            if (code_value == "ERROR")
            {
                error = ErrorCode.STAGE_GROUP_IS_ERROR;
            }
            else if (rowindex < 0)
            {
                error = ErrorCode.STAGE_GROUP_NOT_FOUND;
                // Any empty input turns "not found" into "missing element", because a blank was
                // more likely the cause.
                foreach (string item in inputs)
                {
                    if (item == "")
                    {
                        error = ErrorCode.STAGING_ELEMENT_MISSING;
                        break;
                    }
                }
            }

            if (error == ErrorCode.OK)
            {
                if (stageMode == (int)DiagnosisMode.Clinical)
                {
                    dc.derived_clinical_stage = code_value;
                }
                else
                {
                    dc.derived_path_stage = code_value;
                }
            }

            return error;
        }

        /// <summary>
        /// One-time operation on the master schema site/histology map that takes inventory of how the schemas are used.
        /// This checks the incoming masterMap for new sites and histologies and adds them if it finds any.
        /// </summary>
        private void InitializeSchemaMap()
        {
            foreach (string hist in GlobalData.histList)
            {
                // Keys are inserted in siteList order so the positional comparison below lines up,
                // provided each loaded map kept that same order.
                Dictionary<string, List<string>> siteSchemaMap = new Dictionary<string, List<string>>();
                foreach (string s in GlobalData.siteList)
                {
                    siteSchemaMap.Add(s, new List<string>());
                }
                foreach (TNMSchema schema in masterSchemaList)
                {
                    foreach (SiteHistGrouping item in schema.Definition)
                    {
                        if (item.histologyCodes.Contains(hist))
                        {
                            foreach (string s in item.siteCodes)
                            {
                                if (!siteSchemaMap[s].Contains(schema.ID))
                                {
                                    siteSchemaMap[s].Add(schema.ID);
                                }
                            }
                        }
                    }
                }

                // A histology joins the first existing entry whose schema lists match site by
                // site, including list order.
                bool added = true;
                foreach (HistSiteSchemaMap grouping in masterMap)
                {
                    added = true;
                    for (int i = 0; i < siteSchemaMap.Count; ++i)
                    {
                        List<string> s1 = siteSchemaMap.Values.ElementAt(i);
                        List<string> s2 = grouping.siteSchemaMap.Values.ElementAt(i);
                        if (s1.Count != s2.Count)
                        {
                            added = false;
                            break;
                        }
                        for (int j = 0; j < s1.Count; ++j)
                        {
                            if (s1[j] != s2[j])
                            {
                                added = false; break;
                            }
                        }
                    }
                    if (added)
                    {
                        grouping.histologyCodes.Add(hist);
                        break;
                    }
                }

                // With an empty masterMap the loop body never runs and added stays true, so the
                // count test is what creates the first entry.
                if (!added || masterMap.Count == 0)
                {
                    HistSiteSchemaMap map = new HistSiteSchemaMap();
                    map.histologyCodes = new List<string>();
                    map.histologyCodes.Add(hist);
                    map.siteSchemaMap = siteSchemaMap;
                    masterMap.Add(map);
                }
            }
            // Each entry's histology list is passed through FormatHistCodes inside a throwaway
            // grouping. Any effect depends on that method changing the shared list.
            foreach (HistSiteSchemaMap item in masterMap)
            {
                SiteHistGrouping g = new SiteHistGrouping();
                g.histologyCodes = item.histologyCodes;
                GlobalData.FormatHistCodes(g);
            }
        }

        /// <summary>
        /// Gets the index of a schema in the master schema list
        /// </summary>
        /// <param name="schemaID">An id value for a schema, e.g. "Gallbladder"</param>
        /// <returns>The schema's index in the schema list</returns>
        private int GetSchemaNumber(string schemaID)
        {
            for (int i = 0; i < masterSchemaList.Count; ++i)
            {
                if (masterSchemaList[i].ID == schemaID)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Determines the schema to use for the current datacard input
        /// </summary>
        /// <param name="dc">The Datacard object containing the input for staging (all of the data for the case)</param>
        /// <param name="schemaNumber">An reference parameter that returns the schema index</param>
        /// <param name="requiredElement">An output parameter that determines whether a data item is required by the derived stage algorithm</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetSchemaNumber(ref Datacard dc, ref int schemaNumber, ref DataElement requiredElement)
        {
            try
            {
                string site = dc.site.Trim();
                string hist = dc.histology.Trim();
                
                // Filter input - needs to be a primary site, which starts with "C", and histologies with 4 numerals
                site = site.ToLower();
                // Site is lower-cased and stripped of its leading "c" before the list check. For
                // example, "C341" becomes "341". TrimStart removes every leading "c", not just
                // one.
                if (!site.StartsWith("c"))
                {
                    return ErrorCode.SITE_NOT_VALID;
                }
                site = site.TrimStart('c');

                if (!GlobalData.siteList.Contains(site))
                {
                    return ErrorCode.SITE_NOT_VALID;
                }
                if (!GlobalData.histList.Contains(hist))
                {
                    return ErrorCode.HISTOLOGY_NOT_VALID;
                }

                string discriminator = "";    // The SSF25, Sex, SSF10 or Grade value, depending on which schema is to be used
                List<string> list = new List<string>();
                DataElement required_element = DataElement.NONE;
                ErrorCode retval = ErrorCode.SCHEMA_NOT_APPLICABLE;
                requiredElement = DataElement.NONE;

                // Only the first map entry that contains the histology is examined. Every path
                // inside the loop returns.
                foreach (HistSiteSchemaMap map in masterMap)
                {
                    if (!map.histologyCodes.Contains(hist))
                    {   // Histology not found
                        continue;
                    }
                    if (!map.siteSchemaMap.TryGetValue(site, out list))
                    {   // Primary site not applicable to any staging schema for this histology
                        return ErrorCode.SCHEMA_NOT_APPLICABLE;
                    }
                    if (list.Count == 0)
                    {   // Site is not applicable for any schemas
                        return ErrorCode.SCHEMA_NOT_APPLICABLE;
                    }

                    // More than one schema in the list means we need to figure out which of those schemas to use based on other items in the datacard, SSF25 or Sex or Grade
                    // We get the required data element from the schema's list of data elements required for schema selection
                    foreach (string schemaName in list)
                    {
                        if (schemaName == "")
                        {   // Schema name not found in master map - something is wrong
                            continue;
                        }

                        // A name that is not loaded gives -1, and the index then throws, which
                        // produces SYSTEM_EXCEPTION.
                        int schemaIndex = GetSchemaNumber(schemaName);
                        TNMSchema s = masterSchemaList[schemaIndex];

                        if (s.requiredDataElementsForSchemaSelection.Count == 0)
                        {
                            required_element = DataElement.NONE;
                            discriminator = "";
                        }
                        else
                        {
                            // Only the first required element is used. A schema whose first
                            // element is none of these four keeps the previous schema's value.
                            DataElement incomingSchemaDE = s.requiredDataElementsForSchemaSelection[0];
                            if (incomingSchemaDE == DataElement.SSF25)
                            {
                                required_element = DataElement.SSF25;
                                discriminator = dc.ssf25;
                            }
                            else if (incomingSchemaDE == DataElement.SEX)
                            {
                                required_element = DataElement.SEX;
                                discriminator = dc.sex;
                            }
                            else if (incomingSchemaDE == DataElement.SSF10)
                            {
                                required_element = DataElement.SSF10;
                                discriminator = dc.ssf10;
                            }
                            else if (incomingSchemaDE == DataElement.GRADE)
                            {
                                required_element = DataElement.GRADE;
                                discriminator = dc.grade;
                            }
                        }
                        discriminator = discriminator.Trim();
                        for (int i = 0; i < s.Definition.Count; ++i)
                        {
                            // schemaNumber is set even when no definition matches, so on a non-OK
                            // return it may hold the last schema tried.
                            schemaNumber = schemaIndex;
                            if (s.Definition[i].siteCodes.Contains(site) && s.Definition[i].histologyCodes.Contains(hist))  // We found the schema
                            {
                                // requiredElement is reported whenever a matching definition has
                                // discriminators, even if the case then matches one.
                                if (s.Definition[i].discriminators.Count > 0)
                                {
                                    requiredElement = required_element;
                                }

                                // Discriminators are compared with the trimmed record value, so a
                                // blank field matches only an empty discriminator.
                                if (s.Definition[i].discriminators.Count == 0 || s.Definition[i].discriminators.Contains(discriminator))
                                {   // The schema has no SSF25/Sex/Grade discriminators, or it has them and one of them matches our data
                                    if (s.Definition[i].notApplicable)
                                    {   // This combination of histology/site/discriminator is marked "Not Applicable"   
                                        // For the two thyroid schemas, a not-applicable row hit
                                        // with value 5, 6, 7 or 8 stops the search as
                                        // discriminator-required.
                                        if (s.ID == "ThyroidPapFollic" || s.ID == "ThyroidMedullary")   // only for thyroid schemas
                                        {
                                            if (discriminator == "5" || discriminator == "6" || discriminator == "7" || discriminator == "8")
                                            {
                                                return ErrorCode.SCHEMA_DISCRIMINATOR_REQUIRED;
                                            }
                                        }
                                        retval = ErrorCode.SCHEMA_NOT_APPLICABLE;
                                        // The search goes on because another definition or schema
                                        // may still apply to the same pair.
                                        continue;
                                    }
                                    schemaNumber = schemaIndex;
                                    return ErrorCode.OK;
                                }
                                else    // a schema discriminator is required but missing
                                {
                                    retval = ErrorCode.SCHEMA_DISCRIMINATOR_REQUIRED;
                                }
                            }
                        }
                    }
                    // A discriminator that is missing for one schema is reported only after every
                    // schema for the site has been tried without a match.
                    if (retval == ErrorCode.SCHEMA_DISCRIMINATOR_REQUIRED)  // held back until all tuples in the schemas have been checked
                    {
                        return ErrorCode.SCHEMA_DISCRIMINATOR_REQUIRED;
                    }
                    else
                    {
                        return retval;
                    }
                }
                return retval;
            }
            catch (Exception ex)
            {
                using (StreamWriter logger = new StreamWriter(logPath, true))
                {
                    DateTime now = DateTime.Now;
                    String msg = String.Format("{0} - {1}: {2}", now.ToString(), "Exception occurred in GetSchemaNumber()", ex.Message);
                    logger.WriteLine(msg);
                }
                return ErrorCode.SYSTEM_EXCEPTION;
            }
        }

        /// <summary>
        /// Returns the name of the schema with a given index
        /// </summary>
        /// <param name="schemaNumber">An integer giving the index of the schema</param>
        /// <param name="schemaName">Return parameter that is set to the title of the schema</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetSchemaName(int schemaNumber, ref string schemaName)
        {
            if (schemaNumber < 0 || schemaNumber >= masterSchemaList.Count)
            {
                return ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS;
            }
            schemaName = masterSchemaList[schemaNumber].Title;
            return ErrorCode.OK;
        }

        /// <summary>
        /// Returns the incex of the schema in the loaded list that has the input ID
        /// </summary>
        /// <param name="id">A SchemaIdentifier enumeration, e.g. GALLBLADDER</param>
        /// <returns>An integer representing the index of the schema with the given ID</returns>
        public int GetSchemaNumberBySchemaIdentifier(SchemaIdentifier id)
        {
            return GetSchemaNumber(id.ToString());
        }

        /// <summary>
        /// Returns the number of schemas loaded
        /// </summary>
        /// <returns>An integer with the number of schemas in the list</returns>
        public int GetNumberOfSchemas()
        {
            return masterSchemaList.Count;
        }

        /// <summary>
        /// Returns a copy of the Schema object with the given inde value
        /// </summary>
        /// <param name="schemaNumber">An index giving the schema</param>
        /// <param name="schema">A TNMSchema object to be returned</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetSchema(int schemaNumber, ref TNMSchema schema)
        {
            if (schemaNumber < 0 || schemaNumber >= masterSchemaList.Count)
            {
                return ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS;
            }
            // Callers receive a new TNMSchema built from the loaded one, not the list element
            // itself.
            schema = new TNMSchema(masterSchemaList[schemaNumber]);
            return ErrorCode.OK;
        }

        /// <summary>
        /// Gets a TNMSchema object given the schema identifier
        /// </summary>
        /// <param name="id">A SchemaIdentifier enumeration, e.g. GALLBLADDER</param>
        /// <param name="schema">A reference to a TNMSchema object that will be set to the schema whose identifier matches the input parameter</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetSchemaBySchemaIdentifier(SchemaIdentifier id, ref TNMSchema schema)
        {
            string strId = id.ToString();
            foreach (TNMSchema s in masterSchemaList)
            {
                if (s.ID == strId)
                {
                    schema = new TNMSchema(s);
                    return ErrorCode.OK;
                }
            }
            // An ID that is not loaded reports SCHEMA_INDEX_OUT_OF_BOUNDS, since no separate
            // not-found code is used here.
            return ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS;
        }

        /// <summary>
        /// Returns a list of all of the data items used by a given schema
        /// </summary>
        /// <param name="schemaNumber">An integer giving the index of the schema</param>
        /// <returns>A list of TableInfo types, which can be converted to DataItems (which are what will be written to the datacard record)</returns>
        public List<TableInfo> GetRequiredDataItems(int schemaNumber)
        {
            List<TableInfo> tables = new List<TableInfo>();
            // An out-of-range index gives an empty list rather than an error code.
            if (schemaNumber < 0 || schemaNumber >= masterSchemaList.Count)
            {
                return tables;
            }
            TNMSchema schema = masterSchemaList[schemaNumber];
            tables = schema.RequiredDataItems();
            return tables;
        }

        /// <summary>
        /// Returns the number of tables in the schema with the given index
        /// </summary>
        /// <param name="schemaNumber">An integer representing the index of the schema</param>
        /// <param name="numTables">A reference parameter that will be set to the number of tables</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetNumberOfTables(int schemaNumber, ref int numTables)
        {
            if (schemaNumber < 0 || schemaNumber >= masterSchemaList.Count)
            {
                return ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS;
            }
            numTables = masterSchemaList[schemaNumber].Tables.Count;
            return ErrorCode.OK;
        }

        /// <summary>
        /// Gets a copy of the specified table
        /// </summary>
        /// <param name="schemaNumber">An integer index referring to the schema</param>
        /// <param name="tableNumber">An integer index referring to the table with the loaded schema</param>
        /// <param name="table">Reference table parameter to hold the copy of the table to be returned</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetTable(int schemaNumber, int tableNumber, ref TNMTable table)
        {
            if (schemaNumber < 0 || schemaNumber >= masterSchemaList.Count)
            {
                return ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS;
            }
            TNMSchema s = masterSchemaList[schemaNumber];
            if (tableNumber < 0 || tableNumber >= s.Tables.Count)
            {
                return ErrorCode.TABLE_INDEX_OUT_OF_BOUNDS;
            }
            // Callers receive a new TNMTable built from the stored one.
            table = new TNMTable(s.Tables[tableNumber]);
            return ErrorCode.OK;
        }

        /// <summary>
        /// Gets a table given a data element stored in the table
        /// </summary>
        /// <param name="schemaNumber">The index of the schema to examine for tables</param>
        /// <param name="dataElement">The data element to locate</param>
        /// <param name="table">TNMTable reference to store the table if it is found</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetTableByDataElement(int schemaNumber, DataElement dataElement, ref TNMTable table)
        {
            if (schemaNumber < 0 || schemaNumber >= masterSchemaList.Count)
            {
                return ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS;
            }
            TNMSchema s = masterSchemaList[schemaNumber];
            // Only the first table with the mapped role is returned.
            TNMTableRole role = DataElementToTableRole(dataElement);

            foreach (TNMTable t in s.Tables)
            {
                if (t.Role == role)
                {
                    table = new TNMTable(t);
                    return ErrorCode.OK;
                }
            }
            table = null;
            return ErrorCode.TABLE_NOT_FOUND;
        }

        /// <summary>
        /// Gets a table given a table role
        /// </summary>
        /// <param name="schemaNumber">The index of the schema to examine for tables</param>
        /// <param name="tableRole">The TNMTableRole to locate</param>
        /// <param name="table">TNMTable reference to store the table if it is found</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetTableByRole(int schemaNumber, TNMTableRole tableRole, ref TNMTable table)
        {
            if (schemaNumber < 0 || schemaNumber >= masterSchemaList.Count)
            {
                return ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS;
            }
            TNMSchema schema = masterSchemaList[schemaNumber];
            TNMTable t = schema.GetTableByRole(tableRole);
            if (t == null)
            {
                return ErrorCode.TABLE_NOT_FOUND;
            }
            table = new TNMTable(t);
            return ErrorCode.OK;
        }

        /// <summary>
        /// Gets a table for a given schema title
        /// </summary>
        /// <param name="schemaName">The title of the schema, e.g. "Gallbladder"</param>
        /// <param name="tableName">The title of the table, e.g. "Extent of Tumor (C, P)"</param>
        /// <param name="table">A TNMTable reference parameter that will be set to the table found</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        private ErrorCode GetTable(string schemaName, string tableName, ref TNMTable table)
        {
            TNMSchema schema = null;
            foreach (TNMSchema s in masterSchemaList)
            {
                if (s.Title == schemaName)
                {
                    schema = s;
                    break;
                }
            }
            if (schema == null)
            {
                return ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS;
            }
            foreach (TNMTable t in schema.Tables)
            {
                if (t.Title == tableName)
                {
                    table = t;
                    break;
                }
            }
            if (table == null)
            {
                return ErrorCode.TABLE_INDEX_OUT_OF_BOUNDS;
            }
            return ErrorCode.OK;
        }

        /// <summary>
        /// Converts a display code to a storage code
        /// </summary>
        /// <param name="displayCode">The display code</param>
        /// <param name="codeType">An integer referring to which CodeType the display code is referencing - emulates an enum</param>
        /// <param name="storageCode">A reference parameter that returns the storage code</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetStorageCode(string displayCode, int codeType, ref string storageCode)
        {
            CodeType type = (CodeType)codeType;
            Dictionary<string, string> conversionMap = null;
            string storage = "";

            // Only trailing blanks are trimmed, so a display code with a leading space is not
            // found.
            displayCode = displayCode.TrimEnd();

            if (type == CodeType.CLINICAL_T)
            {
                conversionMap = t_clinical_Map;
            }
            else if (type == CodeType.PATHOLOGIC_T)
            {
                conversionMap = t_pathologic_Map;
            }
            else if (type == CodeType.CLINICAL_N)
            {
                conversionMap = n_clinical_Map;
            }
            else if (type == CodeType.PATHOLOGIC_N)
            {
                conversionMap = n_pathologic_Map;
            }
            else if (type == CodeType.CLINICAL_M)
            {
                conversionMap = m_clinical_Map;
            }
            else if (type == CodeType.PATHOLOGIC_M)
            {
                conversionMap = m_pathologic_Map;
            }
            else if (type == CodeType.DERIVED_CLINICAL_STAGE || type == CodeType.DERIVED_PATHOLOGIC_STAGE)
            {
                conversionMap = stageMap;
            }
            else
            {
                return ErrorCode.STORAGE_CODE_TYPE_NOT_VALID;
            }
            if (!conversionMap.TryGetValue(displayCode, out storage))
            {
                return ErrorCode.STORAGE_CODE_NOT_FOUND;
            }
            storageCode = storage;
            return ErrorCode.OK;
        }

        /// <summary>
        /// Converts a storage code to a display code
        /// </summary>
        /// <param name="storageCode">The storage code</param>
        /// <param name="codeType">An integer referring to which CodeType the display code is referencing - emulates an enum</param>
        /// <param name="displayCode">A reference parameter that returns the display code</param>
        /// <returns>An ErrorCode giving the result of the operation</returns>
        public ErrorCode GetDisplayCode(string storageCode, int codeType, ref string displayCode)
        {
            CodeType type = (CodeType)codeType;
            Dictionary<string, string> conversionMap = null;

            // Storage codes read from the fixed-width record carry trailing blanks, which are
            // removed before the comparison.
            storageCode = storageCode.TrimEnd();

            if (type == CodeType.CLINICAL_T)
            {
                conversionMap = t_clinical_Map;
            }
            else if (type == CodeType.PATHOLOGIC_T)
            {
                conversionMap = t_pathologic_Map;
            }
            else if (type == CodeType.CLINICAL_N)
            {
                conversionMap = n_clinical_Map;
            }
            else if (type == CodeType.PATHOLOGIC_N)
            {
                conversionMap = n_pathologic_Map;
            }
            else if (type == CodeType.CLINICAL_M)
            {
                conversionMap = m_clinical_Map;
            }
            else if (type == CodeType.PATHOLOGIC_M)
            {
                conversionMap = m_pathologic_Map;
            }
            else if (type == CodeType.DERIVED_CLINICAL_STAGE || type == CodeType.DERIVED_PATHOLOGIC_STAGE)
            {
                conversionMap = stageMap;
            }
            else
            {
                return ErrorCode.DISPLAY_CODE_TYPE_NOT_VALID;
            }
            // This is a linear reverse lookup. If several display codes map to the same storage
            // code, the first one in enumeration order wins.
            foreach (string key in conversionMap.Keys) 
            {
                string val = "";
                if (conversionMap.TryGetValue(key, out val))
                {
                    if (val == storageCode)
                    {
                        displayCode = key;
                        return ErrorCode.OK;
                    }
                }
            }
            // displayCode is cleared on failure, while GetStorageCode leaves storageCode
            // untouched.
            displayCode = "";
            return ErrorCode.DISPLAY_CODE_NOT_FOUND;
        }

        /// <summary>
        /// Maps a DataElement used as an input to a TNMTableRole
        /// </summary>
        /// <param name="dataElement">The DataElement value</param>
        /// <returns>The correspoding TNMTableRole</returns>
        public static TNMTableRole DataElementToTableRole(DataElement dataElement)
        {
            return GlobalData.DataElementToTableRole(dataElement);
        }

        /// <summary>
        /// Returns the current version of this library
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            // Reports the file version of the loaded assembly file.
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }
    }
}

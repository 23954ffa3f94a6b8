/*
 * Holds one case's staging inputs and its two derived stage groups as strings, one public field
 * each, and maps a DataElement to its field through a switch so table code can read an input by
 * element rather than by field name. Being a struct, a Datacard is copied on assignment and when
 * passed by value, so a method changes the caller's card only when it receives it by ref, as the
 * example's calls do.
 */
namespace TNM_Staging
{
    /// <summary>
    /// The staging fields of one fixed-width case record, as PopulateDatacardFromBuffer reads them.
    /// </summary>
    public struct Datacard
    {
        /// <summary>
        /// new Datacard() leaves every field null, not "".
        /// </summary>
        public string age;
        public string behavior;
        public string clinical_T;
        public string clinical_N;
        public string clinical_M;
        public string clinical_stage;
        public string diagnosis_year;
        public string grade;
        public string histology;
        public string path_T;
        public string path_N;
        public string path_M;
        public string path_stage;
        public string sex;
        public string site;
        /// <summary>
        /// ssf1 to ssf25 match DataElement.SSF1 to SSF25 one for one in GetDatacardValue.
        /// </summary>
        public string ssf1;
        public string ssf2;
        public string ssf3;
        public string ssf4;
        public string ssf5;
        public string ssf6;
        public string ssf7;
        public string ssf8;
        public string ssf9;
        public string ssf10;
        public string ssf11;
        public string ssf12;
        public string ssf13;
        public string ssf14;
        public string ssf15;
        public string ssf16;
        public string ssf17;
        public string ssf18;
        public string ssf19;
        public string ssf20;
        public string ssf21;
        public string ssf22;
        public string ssf23;
        public string ssf24;
        public string ssf25;
        public string tnm_edition_num;
        public string tnm_clin_descriptor;
        public string tnm_path_descriptor;
        /// <summary>
        /// The two derived fields are the ones the example prints after CalculateStage and writes
        /// back into the record.
        /// </summary>
        public string derived_clinical_stage;
        public string derived_path_stage;

        /// <summary>
        /// Returns the field that holds the data element, or "" for an element with no field.
        /// </summary>
        public string GetDatacardValue(DataElement element)
        {
            // Each element with a case returns its field exactly as stored, so an unset field
            // gives null while an element without a case gives ""; on new Datacard(), SEX gives
            // null but S_VALUE gives "".
            switch (element)
            {
                // Clinical and pathologic T, N, M and stage group each read a separate field, so
                // the clinical and pathologic values of one item never share storage.
                case DataElement.CLINICAL_T: return clinical_T;
                case DataElement.PATHOLOGIC_T: return path_T;
                case DataElement.CLINICAL_N: return clinical_N;
                case DataElement.PATHOLOGIC_N: return path_N;
                case DataElement.CLINICAL_M: return clinical_M;
                case DataElement.PATHOLOGIC_M: return path_M;
                case DataElement.CLINICAL_STAGE_GRP: return clinical_stage;
                case DataElement.PATHOLOGIC_STAGE_GRP: return path_stage;
                case DataElement.SSF1: return ssf1;
                case DataElement.SSF2: return ssf2;
                case DataElement.SSF3: return ssf3;
                case DataElement.SSF4: return ssf4;
                case DataElement.SSF5: return ssf5;
                case DataElement.SSF6: return ssf6;
                case DataElement.SSF7: return ssf7;
                case DataElement.SSF8: return ssf8;
                case DataElement.SSF9: return ssf9;
                case DataElement.SSF10: return ssf10;
                case DataElement.SSF11: return ssf11;
                case DataElement.SSF12: return ssf12;
                case DataElement.SSF13: return ssf13;
                case DataElement.SSF14: return ssf14;
                case DataElement.SSF15: return ssf15;
                case DataElement.SSF16: return ssf16;
                case DataElement.SSF17: return ssf17;
                case DataElement.SSF18: return ssf18;
                case DataElement.SSF19: return ssf19;
                case DataElement.SSF20: return ssf20;
                case DataElement.SSF21: return ssf21;
                case DataElement.SSF22: return ssf22;
                case DataElement.SSF23: return ssf23;
                case DataElement.SSF24: return ssf24;
                case DataElement.SSF25: return ssf25;
                case DataElement.PRIMARY_SITE: return site;
                case DataElement.HIST_ICD_O_3: return histology;
                case DataElement.YEAR_OF_DIAGNOSIS: return diagnosis_year;
                case DataElement.BEHAV: return behavior;
                case DataElement.GRADE: return grade;
                case DataElement.AGE: return age;
                case DataElement.SEX: return sex;
                case DataElement.TNM_EDITION: return tnm_edition_num;
                case DataElement.TNM_CLIN_DESCRIPTOR: return tnm_clin_descriptor;
                case DataElement.TNM_PATH_DESCRIPTOR: return tnm_path_descriptor;
                case DataElement.DERIVED_CLINICAL_STAGE_GRP: return derived_clinical_stage;
                case DataElement.DERIVED_PATHOLOGIC_STAGE_GRP: return derived_path_stage;
            }
            // Reached by NONE and by every element the switch does not list, such as TUMORSIZE or
            // S_VALUE, even though TUMORSIZE has an item number in GlobalData.elementNAACCRMap.
            return "";
        }
    }
}

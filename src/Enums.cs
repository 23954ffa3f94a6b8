/*
 * Fixed integer codes for the staging program: kinds of T, N, M and stage codes, data elements,
 * diagnosis modes, result codes, schemas, table roles and lookup kinds. Every member has an
 * explicit value, so the numbers stay the same if members are reordered, and any cast to or from
 * int keeps its meaning. Several enums share names but not numbering, so a member of one enum
 * cannot be cast straight to another by value.
 */
namespace TNM_Staging
{
    /// <summary>
    /// Clinical values 0 to 3 and pathologic values 4 to 7 follow the same T, N, M, derived stage
    /// order, so each pathologic member is its clinical member plus 4, e.g. CLINICAL_M 2 and
    /// PATHOLOGIC_M 6. The order differs from DataElement: CLINICAL_N is 1 here but 2 there, so
    /// casting one enum to the other by value gives the wrong member.
    /// </summary>
    public enum CodeType
    {
        CLINICAL_T = 0,
        CLINICAL_N = 1,
        CLINICAL_M = 2,
        DERIVED_CLINICAL_STAGE = 3,
        PATHOLOGIC_T = 4,
        PATHOLOGIC_N = 5,
        PATHOLOGIC_M = 6,
        DERIVED_PATHOLOGIC_STAGE = 7,
    }

    /// <summary>
    /// NONE is -1, not 0, so a field or array element of this type that is never assigned reads as
    /// CLINICAL_T rather than NONE.
    /// </summary>
    public enum DataElement
    {
        NONE = -1,
        /// <summary>
        /// From 0 to 7, clinical and pathologic members alternate, and each pathologic member is
        /// its clinical one plus 1, e.g. CLINICAL_N 2 and PATHOLOGIC_N 3.
        /// </summary>
        CLINICAL_T = 0,
        PATHOLOGIC_T = 1,
        CLINICAL_N = 2,
        PATHOLOGIC_N = 3,
        CLINICAL_M = 4,
        PATHOLOGIC_M = 5,
        CLINICAL_STAGE_GRP = 6,
        PATHOLOGIC_STAGE_GRP = 7,
        /// <summary>
        /// SSFn has the value n + 7, from SSF1 at 8 to SSF25 at 32. Values 0 to 32 line up with
        /// TNMTableRole member for member, although the stage names differ. From 33 on the two
        /// enums diverge: 33 is PRIMARY_SITE here but DERIVED_CLINICAL_STAGE there.
        /// </summary>
        SSF1 = 8,
        SSF2 = 9,
        SSF3 = 10,
        SSF4 = 11,
        SSF5 = 12,
        SSF6 = 13,
        SSF7 = 14,
        SSF8 = 15,
        SSF9 = 16,
        SSF10 = 17,
        SSF11 = 18,
        SSF12 = 19,
        SSF13 = 20,
        SSF14 = 21,
        SSF15 = 22,
        SSF16 = 23,
        SSF17 = 24,
        SSF18 = 25,
        SSF19 = 26,
        SSF20 = 27,
        SSF21 = 28,
        SSF22 = 29,
        SSF23 = 30,
        SSF24 = 31,
        SSF25 = 32,
        PRIMARY_SITE = 33,
        HIST_ICD_O_3 = 34,
        YEAR_OF_DIAGNOSIS = 35,
        TUMORSIZE = 36,
        BEHAV = 37,
        GRADE = 38,
        AGE = 39,
        SEX = 40,
        TNM_EDITION = 41,
        TNM_CLIN_DESCRIPTOR = 42,
        TNM_PATH_DESCRIPTOR = 43,
        DERIVED_CLINICAL_STAGE_GRP = 44,
        DERIVED_PATHOLOGIC_STAGE_GRP = 45,
        B_VALUE = 46,
        S_VALUE = 47,
        GRADE_CATEGORY = 48,
        MITOTIC_RATE = 49,
    }

    /// <summary>
    /// The default value 0 is Clinical, so an unassigned field of this type means clinical only.
    /// </summary>
    public enum DiagnosisMode
    {
        Clinical = 0,
        Pathologic = 1,
        Both = 2,
        Neither = 3,
    }

    /// <summary>
    /// OK is 0, so a default ErrorCode reads as success. For both the invalid-code and
    /// table-not-found groups, the clinical codes come first in T, N, M, stage group order, and
    /// each pathologic code is 4 above its clinical one, e.g. INVALID_CLINICAL_T 6 and
    /// INVALID_PATHOLOGIC_T 10.
    /// </summary>
    public enum ErrorCode
    {
        OK = 0,
        SYSTEM_EXCEPTION = 1,
        SCHEMA_NOT_APPLICABLE = 2,
        SCHEMA_DISCRIMINATOR_REQUIRED = 3,
        SCHEMA_INDEX_OUT_OF_BOUNDS = 4,
        TABLE_INDEX_OUT_OF_BOUNDS = 5,
        INVALID_CLINICAL_T = 6,
        INVALID_CLINICAL_N = 7,
        INVALID_CLINICAL_M = 8,
        INVALID_CLINICAL_STAGE_GROUP = 9,
        INVALID_PATHOLOGIC_T = 10,
        INVALID_PATHOLOGIC_N = 11,
        INVALID_PATHOLOGIC_M = 12,
        INVALID_PATHOLOGIC_STAGE_GROUP = 13,
        CLINICAL_T_TABLE_NOT_FOUND = 14,
        CLINICAL_N_TABLE_NOT_FOUND = 15,
        CLINICAL_M_TABLE_NOT_FOUND = 16,
        CLINICAL_STAGE_GROUP_TABLE_NOT_FOUND = 17,
        PATHOLOGIC_T_TABLE_NOT_FOUND = 18,
        PATHOLOGIC_N_TABLE_NOT_FOUND = 19,
        PATHOLOGIC_M_TABLE_NOT_FOUND = 20,
        PATHOLOGIC_STAGE_GROUP_TABLE_NOT_FOUND = 21,
        DERIVED_STAGE_TABLE_NOT_FOUND = 22,
        TABLE_NOT_FOUND = 23,
        STAGE_GROUP_NOT_DEFINED = 24,
        STAGE_GROUP_YP_NOT_REPORTABLE = 25,
        STAGE_GROUP_CANNOT_BE_CALCULATED = 26,
        STAGE_GROUP_IS_ERROR = 27,
        STAGE_GROUP_NOT_FOUND = 28,
        STAGING_ELEMENT_MISSING = 29,
        STORAGE_CODE_TYPE_NOT_VALID = 30,
        STORAGE_CODE_NOT_FOUND = 31,
        DISPLAY_CODE_TYPE_NOT_VALID = 32,
        DISPLAY_CODE_NOT_FOUND = 33,
        TABLE_ROW_OR_CODE_NOT_VALID = 34,
        NOTE_INDEX_NOT_VALID = 35,
        COLUMN_INDEX_NOT_VALID = 36,
        SITE_NOT_VALID = 37,
        HISTOLOGY_NOT_VALID = 38,
    }

    /// <summary>
    /// There are 78 members with values 0 to 77 and no gaps, so any int in that range casts to a
    /// named member and any int outside it does not.
    /// </summary>
    public enum SchemaIdentifier
    {
        Adrenal = 0,
        AmpullaOfVater = 1,
        Anus = 2,
        AppendixCarcinoid = 3,
        AppendixCarcinoma = 4,
        BileDuctsCysticDuct = 5,
        BileDuctsDistal = 6,
        IntrahepaticBileDucts = 7,
        BileDuctsPerihilar = 8,
        Bone = 9,
        Breast = 10,
        CervixUteri = 11,
        ColonRectum = 12,
        ConjunctivaCarcinoma = 13,
        CorpusUteriAdenosarcoma = 14,
        CorpusUteriCarcinomas = 15,
        CorpusUteriSarcomas = 16,
        EsophagusGEJunctionAdeno = 17,
        EsophagusGEJunctionSquamous = 18,
        EsophagusAdenocarcinoma = 19,
        EsophagusSquamous = 20,
        Eyelid = 21,
        FallopianTube = 22,
        Gallbladder = 23,
        GISTColonRectumAppendix = 24,
        GISTStomach = 25,
        GISTOmentum = 26,
        GISTPeritoneum = 27,
        GISTSmallIntestineEsophagus = 28,
        GestationalTrophoblasticDisease = 29,
        Kidney = 30,
        LacrimalGland = 31,
        LarynxGlottic = 32,
        LarynxSubglottic = 33,
        LarynxSupraglottic = 34,
        LipOralCavity = 35,
        Liver = 36,
        Lung = 37,
        Lymphoma = 38,
        LymphomaCutaneousMF = 39,
        LymphomaOcularAdnexa = 40,
        SalivaryGlandsMajor = 41,
        MelanomaCiliaryBody = 42,
        MelanomaConjunctiva = 43,
        MelanomaIris = 44,
        MelanomaSkin = 45,
        MerkelCellCarcinoma = 46,
        MelanomaHeadAndNeck = 47,
        MaxillarySinus = 48,
        NasalCavityEthmoidSinus = 49,
        NeuroendocrineTumorsColonRectum = 50,
        NeuroendocrineTumorsSmIntestineAmpulla = 51,
        NeuroendocrineTumorsStomach = 52,
        Orbit = 53,
        Ovary = 54,
        Pancreas = 55,
        Penis = 56,
        Hypopharynx = 57,
        Nasopharynx = 58,
        Oropharynx = 59,
        PharyngealTonsil = 60,
        PleuralMesothelioma = 61,
        PeritoneumFemaleGen = 62,
        Prostate = 63,
        RenalPelvisUreter = 64,
        Retinoblastoma = 65,
        SkinScrotumSquamousAndOther = 66,
        SmallIntestine = 67,
        SoftTissueSarcoma = 68,
        Stomach = 69,
        Testis = 70,
        ThyroidAnaplastic = 71,
        ThyroidMedullary = 72,
        ThyroidPapFollic = 73,
        Urethra = 74,
        Bladder = 75,
        Vagina = 76,
        Vulva = 77,
    }

    /// <summary>
    /// As in DataElement, NONE is -1, so an unassigned value of this type reads as CLINICAL_T.
    /// EXTRA, at 35, is the highest value.
    /// </summary>
    public enum TNMTableRole
    {
        NONE = -1,
        CLINICAL_T = 0,
        PATHOLOGIC_T = 1,
        CLINICAL_N = 2,
        PATHOLOGIC_N = 3,
        CLINICAL_M = 4,
        PATHOLOGIC_M = 5,
        CLINICAL_STAGE = 6,
        PATHOLOGIC_STAGE = 7,
        SSF1 = 8,
        SSF2 = 9,
        SSF3 = 10,
        SSF4 = 11,
        SSF5 = 12,
        SSF6 = 13,
        SSF7 = 14,
        SSF8 = 15,
        SSF9 = 16,
        SSF10 = 17,
        SSF11 = 18,
        SSF12 = 19,
        SSF13 = 20,
        SSF14 = 21,
        SSF15 = 22,
        SSF16 = 23,
        SSF17 = 24,
        SSF18 = 25,
        SSF19 = 26,
        SSF20 = 27,
        SSF21 = 28,
        SSF22 = 29,
        SSF23 = 30,
        SSF24 = 31,
        SSF25 = 32,
        DERIVED_CLINICAL_STAGE = 33,
        DERIVED_PATHOLOGIC_STAGE = 34,
        EXTRA = 35,
    }

    /// <summary>
    /// There are four members, 0 to 3, and the default value is OneD.
    /// </summary>
    public enum TableLookupType
    {
        OneD = 0,
        TwoD = 1,
        StageD = 2,
        Code = 3,
    }
}

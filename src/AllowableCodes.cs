/*
 * Holds a pair of parallel string arrays for each code set: the storage array and the display
 * array have the same length, and entry i of one is the other form of entry i of the other.
 * Converting a code means finding its index in one array and reading the other array at that
 * index. T, N and M have separate pairs for clinical and pathologic coding, and the stage groups
 * have one pair.
 */
namespace TNM_Staging
{
    /// <summary>
    /// The NAACCR TNM codes (items 880-970) and their display codes, index for index. A display
    /// code is the storage code with the letters after its c/p prefix in lower case, X kept, and a
    /// stage group in Roman numerals.
    /// </summary>
    public static class AllowableCodes
    {
        /// <summary>
        /// 35 entries, the same count as storage_clin_t; a code added to one array must go in at
        /// the same index in the other, or every later pair shifts, e.g. "cISU" at index 3 shows as
        /// "cisu".
        /// </summary>
        public static string[] display_clin_t = new string[]
        {
            "c0", "ca", "cis", "cisu", "cisd", "c1mi", "c1", "c1a", "c1a1", "c1a2", "c1b", "c1b1",
            "c1b2", "c1c", "c1d", "c2", "c2a", "c2a1", "c2a2", "c2b", "c2c", "c2d", "c3", "c3a",
            "c3b", "c3c", "c3d", "c4", "c4a", "c4b", "c4c", "c4d", "c4e", "cX", "88"
        };

        public static string[] storage_clin_t = new string[]
        {
            "c0", "cA", "cIS", "cISU", "cISD", "c1MI", "c1", "c1A", "c1A1", "c1A2", "c1B", "c1B1",
            "c1B2", "c1C", "c1D", "c2", "c2A", "c2A1", "c2A2", "c2B", "c2C", "c2D", "c3", "c3A",
            "c3B", "c3C", "c3D", "c4", "c4A", "c4B", "c4C", "c4D", "c4E", "cX", "88"
        };

        public static string[] display_path_t = new string[]
        {
            "p0", "pa", "pis", "pisu", "pisd", "p1mi", "p1", "p1a", "p1a1", "p1a2", "p1b", "p1b1",
            "p1b2", "p1c", "p1d", "p2", "p2a", "p2a1", "p2a2", "p2b", "p2c", "p2d", "p3", "p3a",
            "p3b", "p3c", "p3d", "p4", "p4a", "p4b", "p4c", "p4d", "p4e", "pX", "88"
        };

        public static string[] storage_path_t = new string[]
        {
            "p0", "pA", "pIS", "pISU", "pISD", "p1MI", "p1", "p1A", "p1A1", "p1A2", "p1B", "p1B1",
            "p1B2", "p1C", "p1D", "p2", "p2A", "p2A1", "p2A2", "p2B", "p2C", "p2D", "p3", "p3A",
            "p3B", "p3C", "p3D", "p4", "p4A", "p4B", "p4C", "p4D", "p4E", "pX", "88"
        };

        /// <summary>
        /// 18 entries in both clinical N arrays.
        /// </summary>
        public static string[] display_clin_n = new string[]
        {
            "c0", "c0a", "c0b", "c1", "c1a", "c1b", "c1c", "c2", "c2a", "c2b", "c2c", "c3", "c3a",
            "c3b", "c3c", "c4", "cX", "88"
        };

        public static string[] storage_clin_n = new string[]
        {
            "c0", "c0A", "c0B", "c1", "c1A", "c1B", "c1C", "c2", "c2A", "c2B", "c2C", "c3", "c3A",
            "c3B", "c3C", "c4", "cX", "88"
        };

        /// <summary>
        /// 23 entries in both pathologic N arrays; "p0I+" at index 2 shows as "p0i+" and "p1MI" at
        /// index 7 as "p1mi".
        /// </summary>
        public static string[] display_path_n = new string[]
        {
            "p0", "p0i-", "p0i+", "p0m-", "p0m+", "p0a", "p0b", "p1mi", "p1", "p1a", "p1b", "p1c",
            "p2", "p2a", "p2b", "p2c", "p3", "p3a", "p3b", "p3c", "p4", "pX", "88"
        };

        public static string[] storage_path_n = new string[]
        {
            "p0", "p0I-", "p0I+", "p0M-", "p0M+", "p0A", "p0B", "p1MI", "p1", "p1A", "p1B", "p1C",
            "p2", "p2A", "p2B", "p2C", "p3", "p3A", "p3B", "p3C", "p4", "pX", "88"
        };

        /// <summary>
        /// These M arrays hold both c and p prefixed codes, and the clinical and pathologic M pairs
        /// have the same 11 entries in the same order.
        /// </summary>
        public static string[] display_clin_m = new string[]
        {
            "c0", "c0i+", "c1", "c1a", "c1b", "c1c", "p1", "p1a", "p1b", "p1c", "88"
        };

        public static string[] storage_clin_m = new string[]
        {
            "c0", "c0I+", "c1", "c1A", "c1B", "c1C", "p1", "p1A", "p1B", "p1C", "88"
        };

        public static string[] display_path_m = new string[]
        {
            "c0", "c0i+", "c1", "c1a", "c1b", "c1c", "p1", "p1a", "p1b", "p1c", "88"
        };

        public static string[] storage_path_m = new string[]
        {
            "c0", "c0I+", "c1", "c1A", "c1B", "c1C", "p1", "p1A", "p1B", "p1C", "88"
        };

        /// <summary>
        /// 31 entries, matching storage_stage index for index: "3C1" at index 22 shows as "IIIC1",
        /// "OC" at index 28 as "Occult", and "88" and "99" stay as they are.
        /// </summary>
        public static string[] display_stage = new string[]
        {
            "0", "0a", "0is", "I", "IA", "IA1", "IA2", "IB", "IB1", "IB2", "IC", "IS", "II", "IIA",
            "IIA1", "IIA2", "IIB", "IIC", "III", "IIIA", "IIIB", "IIIC", "IIIC1", "IIIC2", "IV",
            "IVA", "IVB", "IVC", "Occult", "88", "99"
        };

        public static string[] storage_stage = new string[]
        {
            "0", "0A", "0IS", "1", "1A", "1A1", "1A2", "1B", "1B1", "1B2", "1C", "1S", "2", "2A",
            "2A1", "2A2", "2B", "2C", "3", "3A", "3B", "3C", "3C1", "3C2", "4", "4A", "4B", "4C",
            "OC", "88", "99"
        };
    }
}

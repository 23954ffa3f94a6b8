/*
 * These xUnit tests drive a shared TNM_Stage through record parsing and writing, error-code text,
 * code conversion, site and histology checks, schema index bounds and table lookups. The Case
 * helper parses an empty line into a Datacard and then overwrites the staging inputs. The Stage
 * helper runs CalculateStage, writes the card back to a record, and reads the derived clinical and
 * pathologic groups from fixed offsets. The fields table pairs each element with its record
 * offset, so one test can write every value and check it both ways.
 */
using System.Collections.Generic;
using System.Reflection;
using TNM_Staging;
using Xunit;

namespace TNM_Staging.Tests
{
    public class StageTests
    {
        /// <summary>
        /// Shared by both helpers and by most tests; the version test builds its own instance and
        /// the table test uses none.
        /// </summary>
        internal static readonly TNM_Stage stage = new TNM_Stage();

        // Offsets of the fields that PopulateDatacardFromBuffer reads, with a distinct value each.
        static readonly (DataElement element, int offset, string value)[] fields =
        {
            (DataElement.SEX, 191, "2"), (DataElement.AGE, 192, "061"), (DataElement.YEAR_OF_DIAGNOSIS, 529, "2014"),
            (DataElement.PRIMARY_SITE, 539, "C504"), (DataElement.HIST_ICD_O_3, 549, "8500"), (DataElement.BEHAV, 553, "3"),
            (DataElement.GRADE, 554, "2"), (DataElement.TNM_EDITION, 937, "07"), (DataElement.PATHOLOGIC_T, 939, "p1C"),
            (DataElement.PATHOLOGIC_N, 943, "p0I+"), (DataElement.PATHOLOGIC_M, 947, "c0"), (DataElement.PATHOLOGIC_STAGE_GRP, 951, "1A"),
            (DataElement.TNM_PATH_DESCRIPTOR, 955, "0"), (DataElement.CLINICAL_T, 957, "c1C"), (DataElement.CLINICAL_N, 961, "c0"),
            (DataElement.CLINICAL_M, 965, "c0"), (DataElement.CLINICAL_STAGE_GRP, 969, "1A"), (DataElement.TNM_CLIN_DESCRIPTOR, 973, "0"),
            (DataElement.SSF1, 1002, "010"), (DataElement.SSF13, 1038, "130"), (DataElement.SSF25, 1074, "988"),
        };

        /// <summary>
        /// Arguments run clinical T, N, M, then pathologic T, N, M.
        /// </summary>
        internal static Datacard Case(string site, string hist, string grade, string age, string t, string n, string m, string pt, string pn, string pm)
        {
            Datacard dc = new Datacard();
            // Parsing an empty line fills every other field before the overrides. Stage later
            // asserts that writing the card succeeds, and the round-trip test shows that a null
            // field such as ssf7 would make that write fail.
            stage.PopulateDatacardFromBuffer(ref dc, "");
            dc.site = site; dc.histology = hist; dc.grade = grade; dc.age = age;
            dc.clinical_T = t; dc.clinical_N = n; dc.clinical_M = m; dc.path_T = pt; dc.path_N = pn; dc.path_M = pm;
            return dc;
        }

        // Stages the case and reads the derived groups back from the record.
        internal static (ErrorCode error, string clin, ErrorCode clinError, string path, ErrorCode pathError) Stage(Datacard dc)
        {
            // Both per-axis errors start at OK and are passed by ref, so they stay OK unless
            // CalculateStage sets them.
            ErrorCode clinError = ErrorCode.OK, pathError = ErrorCode.OK;
            ErrorCode error = stage.CalculateStage(ref dc, ref clinError, ref pathError);
            string record = "";
            Assert.Equal(ErrorCode.OK, stage.PopulateBufferFromDatacard(dc, ref record));
            // The clinical group sits in the four characters at 895 and the pathologic group in
            // the four at 899; trimming turns a padded "1A  " into "1A".
            return (error, record.Substring(895, 4).Trim(), clinError, record.Substring(899, 4).Trim(), pathError);
        }

        [Fact]
        public void ConstructsAndReportsTheFileVersion()
        {
            // The expected value is the AssemblyFileVersion of the assembly that holds TNM_Stage.
            string version = typeof(TNM_Stage).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
            Assert.Equal(version, new TNM_Stage().GetVersion());
        }

        [Fact]
        public void ReadsAndWritesEveryRecordField()
        {
            // 1100 characters cover the last field, which ends at 1074 + 3 = 1077.
            char[] chars = new string(' ', 1100).ToCharArray();
            foreach (var field in fields)
            {
                field.value.CopyTo(0, chars, field.offset, field.value.Length);
            }
            // Trailing blanks are dropped, so the parser must accept a line much shorter than the
            // full record.
            string line = new string(chars).TrimEnd();
            Datacard dc = new Datacard();
            Assert.Equal(ErrorCode.OK, stage.PopulateDatacardFromBuffer(ref dc, line));
            foreach (var field in fields)
            {
                // Values are trimmed because the card may hold them padded to field width.
                Assert.Equal(field.value, dc.GetDatacardValue(field.element).Trim());
            }

            dc.derived_clinical_stage = "1A  ";
            dc.derived_path_stage = "2B  ";
            string buffer = "";
            Assert.Equal(ErrorCode.OK, stage.PopulateBufferFromDatacard(dc, ref buffer));
            // The writer always emits the full 22824-character record.
            Assert.Equal(22824, buffer.Length);
            // Blanking the eight derived-stage characters at 895 and trimming must give back the
            // input line exactly, so every other field returns to its own offset.
            Assert.Equal(line, buffer.Remove(895, 8).Insert(895, "        ").TrimEnd());
            Assert.Equal("1A  2B  ", buffer.Substring(895, 8));

            // With a null field the write returns SYSTEM_EXCEPTION, and Assert.Same checks that
            // the ref buffer still points to the same string object.
            dc.ssf7 = null;
            string unchanged = buffer;
            Assert.Equal(ErrorCode.SYSTEM_EXCEPTION, stage.PopulateBufferFromDatacard(dc, ref buffer));
            Assert.Same(unchanged, buffer);
        }

        [Fact]
        public void FormatsErrorCodes()
        {
            Assert.Equal("No error", stage.FormatErrorCode(ErrorCode.OK));
            Assert.Equal("Site code not valid.", stage.FormatErrorCode(ErrorCode.SITE_NOT_VALID));
            // TABLE_NOT_FOUND has no text and maps to an empty string.
            Assert.Equal("", stage.FormatErrorCode(ErrorCode.TABLE_NOT_FOUND));
        }

        [Theory]
        [InlineData(CodeType.CLINICAL_T, "c1a", "c1A")]
        [InlineData(CodeType.PATHOLOGIC_T, "pis", "pIS")]
        [InlineData(CodeType.CLINICAL_N, "cX", "cX")]
        [InlineData(CodeType.PATHOLOGIC_N, "p1mi", "p1MI")]
        [InlineData(CodeType.PATHOLOGIC_M, "c0i+", "c0I+")]
        [InlineData(CodeType.DERIVED_CLINICAL_STAGE, "IIIC", "3C")]
        [InlineData(CodeType.DERIVED_PATHOLOGIC_STAGE, "Occult", "OC")]
        public void ConvertsDisplayAndStorageCodes(CodeType type, string display, string storage)
        {
            string converted = "";
            // Storage form is upper case, and stage groups use digits in place of Roman numerals,
            // for example "IIIC" becomes "3C".
            Assert.Equal(ErrorCode.OK, stage.GetStorageCode(display, (int)type, ref converted));
            Assert.Equal(storage, converted);
            // Two trailing spaces are appended to show that padded storage codes still convert
            // back to the display form.
            Assert.Equal(ErrorCode.OK, stage.GetDisplayCode(storage + "  ", (int)type, ref converted));
            Assert.Equal(display, converted);
        }

        [Fact]
        public void RejectsUnknownCodesAndCodeTypes()
        {
            // A failed storage lookup leaves the ref value untouched, while a failed display
            // lookup clears it to "".
            string converted = "kept";
            Assert.Equal(ErrorCode.STORAGE_CODE_NOT_FOUND, stage.GetStorageCode("c9z", (int)CodeType.CLINICAL_T, ref converted));
            Assert.Equal("kept", converted);
            Assert.Equal(ErrorCode.DISPLAY_CODE_NOT_FOUND, stage.GetDisplayCode("p9Z", (int)CodeType.PATHOLOGIC_T, ref converted));
            Assert.Equal("", converted);
            // Code types 8 and -1 are rejected as invalid types.
            Assert.Equal(ErrorCode.STORAGE_CODE_TYPE_NOT_VALID, stage.GetStorageCode("c1", 8, ref converted));
            Assert.Equal(ErrorCode.DISPLAY_CODE_TYPE_NOT_VALID, stage.GetDisplayCode("c1", -1, ref converted));
        }

        [Theory]
        [InlineData("341", "8140", ErrorCode.SITE_NOT_VALID)]
        [InlineData("C999", "8140", ErrorCode.SITE_NOT_VALID)]
        [InlineData("C341", "1234", ErrorCode.HISTOLOGY_NOT_VALID)]
        public void RejectsInvalidSiteAndHistology(string site, string hist, ErrorCode expected)
        {
            // Each invalid case gets only clinical inputs and must return the given error with
            // both derived groups left blank.
            var result = Stage(Case(site, hist, "1", "050", "c1", "c0", "c0", "", "", ""));
            Assert.Equal((expected, "", ""), (result.error, result.clin, result.path));
        }

        [Fact]
        public void ReportsSchemaIndexOutOfBounds()
        {
            // The count is one past the last valid index, so both the count and -1 are out of
            // bounds. GetRequiredDataItems returns an empty list in place of an error code.
            int count = stage.GetNumberOfSchemas();
            string name = "";
            TNMSchema schema = null;
            TNMTable table = null;
            int tables = 0;
            Assert.Equal(ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS, stage.GetSchemaName(count, ref name));
            Assert.Equal(ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS, stage.GetSchema(-1, ref schema));
            Assert.Equal(ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS, stage.GetNumberOfTables(count, ref tables));
            Assert.Equal(ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS, stage.GetTable(count, 0, ref table));
            Assert.Equal(ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS, stage.GetTableByRole(-1, TNMTableRole.CLINICAL_T, ref table));
            Assert.Equal(ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS, stage.GetTableByDataElement(count, DataElement.CLINICAL_T, ref table));
            Assert.Empty(stage.GetRequiredDataItems(count));
        }

        [Fact]
        public void LooksUpTableRows()
        {
            // Lookup takes one value per index column and skips the description column; the last
            // column is the result. A cell such as "1,2" lists alternatives.
            TNMTable table = new TNMTable();
            table.Columns.Add(new TNMTableColumn() { IndexVar = DataElement.CLINICAL_T });
            table.Columns.Add(new TNMTableColumn() { IndexVar = DataElement.NONE, IsDescription = true });
            table.Columns.Add(new TNMTableColumn() { IndexVar = DataElement.CLINICAL_N });
            table.Columns.Add(new TNMTableColumn() { IndexVar = DataElement.DERIVED_CLINICAL_STAGE_GRP });
            table.Rows.Add(new List<string>() { "1,2", "small", "0", "1" });
            table.Rows.Add(new List<string>() { "2", "any", "0,1", "2" });
            string result = "";
            // ["2","1"] fails row 0 on N ("0") but matches row 1, where T is "2" and N "0,1"
            // includes 1, giving "2".
            Assert.Equal(1, table.Lookup(new List<string>() { "2", "1" }, ref result));
            Assert.Equal("2", result);
            // Both rows match ["2","0"], and the first matching row wins, giving row 0 and "1".
            Assert.Equal(0, table.Lookup(new List<string>() { "2", "0" }, ref result));
            Assert.Equal("1", result);
            Assert.Equal(-1, table.Lookup(new List<string>() { "", "0" }, ref result));
            // A blank value and a list that is too short both return -1.
            Assert.Equal(-1, table.Lookup(new List<string>() { "1" }, ref result));
            Assert.Equal(0, table.Lookup("2", ref result));
        }
    }
}

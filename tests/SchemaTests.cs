/*
 * Checks schema selection and staging end to end through the shared stage object and the Case and
 * Stage helpers from StageTests. The staging tests cover one case per schema, routing rules for
 * bone, thyroid, testis and lymphoma, shared rules for 88 codes, a path descriptor and bad or
 * blank inputs, and the result when no schema applies. The browsing test fetches schemas and
 * tables by index, identifier, role and data element, shows that GetTable returns a copy, and
 * checks the required items. The last test round-trips schemas and work files through Save and
 * Load, including saves that fail and bare file names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TNM_Staging;
using Xunit;
using static TNM_Staging.Tests.StageTests;

namespace TNM_Staging.Tests
{
    public class SchemaTests
    {
        /// <summary>
        /// Returns the schema ID when both the number lookup and GetSchema give OK, and otherwise
        /// the error's name, so one string comparison covers both outcomes, e.g. "Testis" or
        /// "SCHEMA_NOT_APPLICABLE". dc is a copy, so ref dc here cannot change the caller's card.
        /// </summary>
        static string SchemaOf(Datacard dc)
        {
            int number = -1;
            DataElement required = DataElement.NONE;
            ErrorCode error = stage.GetSchemaNumber(ref dc, ref number, ref required);
            TNMSchema schema = null;
            return error == ErrorCode.OK && stage.GetSchema(number, ref schema) == ErrorCode.OK ? schema.ID : error.ToString();
        }

        /// <summary>
        /// The schema is checked on one copy of the card and staging runs on another.
        /// </summary>
        static void AssertStaged(Datacard dc, string schema, string clin, string path)
        {
            Assert.Equal(schema, SchemaOf(dc));
            // The tuple order is overall error, clinical group, clinical error, pathologic group,
            // pathologic error, with all three errors expected to be OK.
            Assert.Equal((ErrorCode.OK, clin, ErrorCode.OK, path, ErrorCode.OK), Stage(dc));
        }

        /// <summary>
        /// Each row gives site, histology, grade, age, then clinical and pathologic T, N and M in
        /// storage form, followed by the expected schema and groups; e.g. C343 with cX and p1A
        /// stages as Lung, OC clinically and 1A pathologically.
        /// </summary>
        [Theory]
        [InlineData("C402", "9180", "3", "030", "c1", "c0", "c0", "p2", "p0", "c0", "Bone", "2A", "2B")]
        [InlineData("C739", "8345", "2", "030", "c3", "c1A", "c0", "p3", "p0", "c0", "ThyroidMedullary", "3", "3")]
        [InlineData("C739", "8021", "4", "070", "c4A", "c0", "c0", "p4B", "p0", "p1", "ThyroidAnaplastic", "4A", "4C")]
        [InlineData("C504", "8500", "2", "050", "c2", "c1", "c0", "p1MI", "p1MI", "c0I+", "Breast", "2B", "1B")]
        [InlineData("C343", "8140", "2", "070", "cX", "c0", "c0", "p1A", "p0", "c0", "Lung", "OC", "1A")]
        [InlineData("C187", "8140", "2", "070", "c4", "c2", "c0", "p3", "p1A", "c0", "ColonRectum", "3", "3B")]
        public void StagesACaseOfEachSchema(string site, string hist, string grade, string age, string t, string n, string m,
            string pt, string pn, string pm, string schema, string clin, string path)
        {
            AssertStaged(Case(site, hist, grade, age, t, n, m, pt, pn, pm), schema, clin, path);
        }

        [Fact]
        public void LymphomaCopiesTheRecordedStageGroups()
        {
            // T, N and M are all empty, and the expected groups are exactly the recorded
            // clinical_stage and path_stage.
            Datacard dc = Case("C772", "9680", "3", "050", "", "", "", "", "", "");
            dc.clinical_stage = "2A";
            dc.path_stage = "3B";
            AssertStaged(dc, "Lymphoma", "2A", "3B");
        }

        /// <summary>
        /// The same TNM gives different groups: 9260 with grade 1 gives 2A, and 9180 with grade 9
        /// gives 1A, for both clinical and pathologic.
        /// </summary>
        [Theory]
        [InlineData("9260", "1", "2A")]
        [InlineData("9180", "9", "1A")]
        public void BoneTakesEwingTablesOrGrade(string hist, string grade, string stageGroup)
        {
            AssertStaged(Case("C400", hist, grade, "020", "c1", "c0", "c0", "p1", "p0", "c0"), "Bone", stageGroup, stageGroup);
        }

        /// <summary>
        /// With one fixed TNM, histology, grade and age choose the schema and groups; grade 4 sends
        /// 8260 to ThyroidAnaplastic, and age 999 gives 99 for both groups.
        /// </summary>
        [Theory]
        [InlineData("8260", "1", "030", "ThyroidPapFollic", "1", "2")]
        [InlineData("8330", "9", "045", "ThyroidPapFollic", "4A", "4C")]
        [InlineData("8260", "2", "999", "ThyroidPapFollic", "99", "99")]
        [InlineData("8260", "4", "030", "ThyroidAnaplastic", "4A", "4C")]
        public void ThyroidRoutesByGradeAndAge(string hist, string grade, string age, string schema, string clin, string path)
        {
            AssertStaged(Case("C739", hist, grade, age, "c4A", "c1B", "c0", "p4A", "p1A", "p1"), schema, clin, path);
        }

        /// <summary>
        /// Grades 7, 5 and blank leave the thyroid schema undecided.
        /// </summary>
        [Theory]
        [InlineData("8260", "7")]
        [InlineData("8346", "5")]
        [InlineData("8260", " ")]
        public void ThyroidWithoutAValidGradeNeedsTheDiscriminator(string hist, string grade)
        {
            var result = Stage(Case("C739", hist, grade, "050", "c2", "c0", "c0", "", "", ""));
            // Staging stops at schema selection, so both stage groups stay empty.
            Assert.Equal((ErrorCode.SCHEMA_DISCRIMINATOR_REQUIRED, "", ""), (result.error, result.clin, result.path));
        }

        /// <summary>
        /// Only SSF13, SSF15 and SSF16 change between rows, so the clinical group stays 2 while the
        /// pathologic group follows them, from 2A when all three are 000 to 3C when SSF16 is 030.
        /// </summary>
        [Theory]
        [InlineData("000", "000", "000", "2A")]
        [InlineData("020", "010", "000", "3B")]
        [InlineData("000", "999", "030", "3C")]
        [InlineData("010", "998", "000", "2")]
        public void TestisDerivesTheSValueFromTheMarkers(string afp, string hcg, string ldh, string path)
        {
            Datacard dc = Case("C621", "9061", "9", "030", "cX", "c1", "c0", "p1", "p1", "c0");
            dc.ssf13 = afp;
            dc.ssf15 = hcg;
            dc.ssf16 = ldh;
            AssertStaged(dc, "Testis", "2", path);
        }

        /// <summary>
        /// All rows use a bone case with grade 1. All-88 inputs give 88; descriptor 4 leaves the
        /// pathologic group empty with STAGE_GROUP_YP_NOT_REPORTABLE; an M of p1 or c1A gives 4B or
        /// 4 even with other items blank; a blank clinical T gives STAGING_ELEMENT_MISSING and c9
        /// gives INVALID_PATHOLOGIC_T; c0 c0 c0 gives STAGE_GROUP_IS_ERROR.
        /// </summary>
        [Theory]
        [InlineData("88", "88", "88", "88", "88", "88", " ", "88", ErrorCode.OK, "88", ErrorCode.OK)]
        [InlineData("c1", "c0", "c0", "p1", "p0", "c0", "4", "1A", ErrorCode.OK, "", ErrorCode.STAGE_GROUP_YP_NOT_REPORTABLE)]
        [InlineData("c2", "c1", "p1", "", "", "", " ", "4B", ErrorCode.OK, "4B", ErrorCode.OK)]
        [InlineData("", "", "c1A", "", "", "p1", " ", "4", ErrorCode.OK, "4", ErrorCode.OK)]
        [InlineData("", "c0", "c0", "c9", "p0", "c0", " ", "", ErrorCode.STAGING_ELEMENT_MISSING, "", ErrorCode.INVALID_PATHOLOGIC_T)]
        [InlineData("c0", "c0", "c0", "p1", "p0", "c0", " ", "", ErrorCode.STAGE_GROUP_IS_ERROR, "1A", ErrorCode.OK)]
        public void AppliesTheSharedRules(string t, string n, string m, string pt, string pn, string pm, string descriptor,
            string clin, ErrorCode clinError, string path, ErrorCode pathError)
        {
            Datacard dc = Case("C400", "9180", "1", "030", t, n, m, pt, pn, pm);
            dc.tnm_path_descriptor = descriptor;
            // The overall error is OK in every row; only the clinical and pathologic errors vary.
            Assert.Equal((ErrorCode.OK, clin, clinError, path, pathError), Stage(dc));
        }

        [Fact]
        public void ASiteAndHistologyThatNoSchemaTakesGives88()
        {
            var result = Stage(Case("C160", "8140", "2", "050", "c1", "c0", "c0", "", "", ""));
            // With no schema, both groups come back as 88 rather than empty.
            Assert.Equal((ErrorCode.SCHEMA_NOT_APPLICABLE, "88", "88"), (result.error, result.clin, result.path));
        }

        [Fact]
        public void BrowsesSchemasTablesAndRequiredItems()
        {
            // Nine schemas are loaded and Stomach is not among them, so its number is -1 and
            // fetching it by identifier gives SCHEMA_INDEX_OUT_OF_BOUNDS.
            Assert.Equal(9, stage.GetNumberOfSchemas());
            Assert.Equal(-1, stage.GetSchemaNumberBySchemaIdentifier(SchemaIdentifier.Stomach));
            TNMSchema schema = null;
            Assert.Equal(ErrorCode.SCHEMA_INDEX_OUT_OF_BOUNDS, stage.GetSchemaBySchemaIdentifier(SchemaIdentifier.Stomach, ref schema));
            Assert.Equal(ErrorCode.OK, stage.GetSchemaBySchemaIdentifier(SchemaIdentifier.Testis, ref schema));
            Assert.Equal("Testis", schema.ID);
            int testis = stage.GetSchemaNumberBySchemaIdentifier(SchemaIdentifier.Testis);

            TNMTable table = null;
            Assert.Equal(ErrorCode.OK, stage.GetTable(testis, 2, ref table));
            Assert.Equal(TNMTableRole.CLINICAL_N, table.Role);
            // The edit to the returned table does not reach the stored table: fetching the table
            // again still gives cX, so GetTable hands out a copy.
            table.Rows[0][0] = "changed";
            stage.GetTable(testis, 2, ref table);
            Assert.Equal("cX", table.Rows[0][0]);
            // Tables.Count is one past the last valid index.
            Assert.Equal(ErrorCode.TABLE_INDEX_OUT_OF_BOUNDS, stage.GetTable(testis, schema.Tables.Count, ref table));
            Assert.Equal(ErrorCode.OK, stage.GetTableByRole(testis, TNMTableRole.EXTRA, ref table));
            Assert.Equal(DataElement.S_VALUE, table.Columns.Last().IndexVar);
            Assert.Equal(ErrorCode.OK, stage.GetTableByDataElement(testis, DataElement.DERIVED_PATHOLOGIC_STAGE_GRP, ref table));
            Assert.Equal(TNMTableRole.DERIVED_PATHOLOGIC_STAGE, table.Role);
            // Testis has no SSF1 table, so the lookup by element gives TABLE_NOT_FOUND.
            Assert.Equal(ErrorCode.TABLE_NOT_FOUND, stage.GetTableByDataElement(testis, DataElement.SSF1, ref table));

            List<TableInfo> items = stage.GetRequiredDataItems(testis);
            // The order is clinical T, N, M and stage group, then pathologic, then descriptors 980
            // and 920, then SSF13, SSF15 and SSF16 as 2867, 2869 and 2870 from elementNAACCRMap;
            // index 11 is therefore SSF15.
            Assert.Equal(new[] { 940, 950, 960, 970, 880, 890, 900, 910, 980, 920, 2867, 2869, 2870 }, items.Select(i => i.naaccrItemNumber));
            Assert.Equal(TNMTableRole.SSF15, schema.Tables[items[11].tableNumber].Role);
            List<TableInfo> bone = stage.GetRequiredDataItems(stage.GetSchemaNumberBySchemaIdentifier(SchemaIdentifier.Bone));
            // Bone's last required item is GRADE, item 440, and it has tableNumber -1.
            Assert.Equal((DataElement.GRADE, 440, -1), (bone.Last().dataElement, bone.Last().naaccrItemNumber, bone.Last().tableNumber));
        }

        [Fact]
        public void SavesAndLoadsSchemasAndWork()
        {
            TNMSchema testis = null;
            stage.GetSchemaBySchemaIdentifier(SchemaIdentifier.Testis, ref testis);
            // dir is a fresh random name under the temp folder and is not created first, so the
            // save below must create it.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            testis.Save(Path.Combine(dir, "testis.xml"));
            TNMSchema loaded = TNMSchema.Load(Path.Combine(dir, "testis.xml"));
            // The rows are compared by content, table by table.
            Assert.Equal(testis.Tables.Select(t => t.Rows), loaded.Tables.Select(t => t.Rows));
            Assert.Equal(TNMTableRole.EXTRA, loaded.IntermediateVarMap[DataElement.S_VALUE]);

            TNM_Work work = new TNM_Work();
            work.fileName = Path.Combine(dir, "work.xml");
            work.schemaList.Add(testis);
            // Saving the work also writes each schema to a Schemas folder beside the work file, as
            // its ID plus .txt.
            work.Save();
            TNM_Work reloaded = TNM_Work.Load(work.fileName);
            Assert.True(File.Exists(Path.Combine(dir, "Schemas", "Testis.txt")));
            Assert.Equal("Testis", reloaded.schemaList.Single().ID);

            // A save that cannot write tells the caller.
            Assert.ThrowsAny<IOException>(() => testis.Save(Path.Combine(work.fileName, "testis.xml")));
            // Saving onto an existing directory path throws, and so does saving the work onto the
            // Schemas folder.
            Assert.ThrowsAny<UnauthorizedAccessException>(() => testis.Save(dir));
            work.fileName = Path.Combine(dir, "Schemas");
            Assert.ThrowsAny<UnauthorizedAccessException>(() => work.Save());

            // A bare file name saves in the current directory.
            string current = Directory.GetCurrentDirectory();
            // The current directory is process-wide, so the finally block restores it even when an
            // assertion fails.
            Directory.SetCurrentDirectory(dir);
            try
            {
                testis.Save("bare.xml");
                Assert.Equal("Testis", TNMSchema.Load(Path.Combine(dir, "bare.xml")).ID);
                work.fileName = "work.xml";
                // The earlier work.xml is deleted so the reload proves this save wrote it.
                File.Delete(Path.Combine(dir, "work.xml"));
                work.Save();
                Assert.Equal("Testis", TNM_Work.Load("work.xml").schemaList.Single().ID);
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
            // Cleanup runs only when every assertion before it passes.
            Directory.Delete(dir, true);
        }
    }
}

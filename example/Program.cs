/*
 * Reads every line of the input file as a case record, fills a Datacard from it, looks up and
 * names the case's schema, derives the clinical and pathologic stage groups, and prints them with
 * the overall, clinical and pathologic error codes. Each record is then rewritten from the card
 * and kept for the output file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TNM_Staging;

namespace Example
{
    /// <summary>
    /// Stages each fixed-width case record of the input file, one a line, prints the result and
    /// writes the updated records to the output file.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Any other argument count prints the usage and returns 1 without opening a file.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: example IN OUT");
                return 1;
            }
            TNM_Stage stage = new TNM_Stage();
            List<string> output = new List<string>();
            foreach (string line in File.ReadAllLines(args[0]))
            {
                Datacard dc = new Datacard();
                string record = line;
                stage.PopulateDatacardFromBuffer(ref dc, record);

                int schemaNumber = -1;
                DataElement requiredElement = DataElement.NONE;
                // Any error here leaves the fallback name shown, but staging below still runs on
                // the same card.
                ErrorCode schemaError = stage.GetSchemaNumber(ref dc, ref schemaNumber, ref requiredElement);
                string schemaName = "no schema applies";
                if (schemaError == ErrorCode.OK)
                {
                    stage.GetSchemaName(schemaNumber, ref schemaName);
                }

                ErrorCode clinicalError = ErrorCode.OK;
                ErrorCode pathologicError = ErrorCode.OK;
                ErrorCode error = stage.CalculateStage(ref dc, ref clinicalError, ref pathologicError);
                Console.WriteLine("{0} | clinical '{1}' pathologic '{2}' | {3} / {4} / {5}", schemaName, dc.derived_clinical_stage.Trim(),
                    dc.derived_path_stage.Trim(), stage.FormatErrorCode(error), stage.FormatErrorCode(clinicalError),
                    stage.FormatErrorCode(pathologicError));

                // record goes by ref so that the rewritten line, not the input line, reaches the
                // output list.
                stage.PopulateBufferFromDatacard(dc, ref record);
                output.Add(record);
            }
            // All lines stay in memory and are written in one call, only after every line is
            // staged.
            File.WriteAllLines(args[1], output);
            return 0;
        }
    }
}

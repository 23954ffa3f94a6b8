using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace TNM_Staging
{
    /// <summary>
    /// A schema table. Each row holds one cell per column; the last column holds the result, the
    /// non-description columns before it the inputs, and a cell may list several values separated
    /// by commas.
    /// </summary>
    [DataContract]
    public class TNMTable
    {
        [DataMember]
        public string Title;
        [DataMember]
        public string Subtitle;
        [DataMember]
        public string SubRole;
        [DataMember]
        public TNMTableRole Role;
        [DataMember]
        public TableLookupType LookupType;
        [DataMember]
        public List<TNMTableColumn> Columns;
        [DataMember]
        public List<List<string>> Rows;

        public TNMTable()
        {
            Title = "";
            Subtitle = "";
            SubRole = "";
            Role = TNMTableRole.NONE;
            LookupType = TableLookupType.OneD;
            Columns = new List<TNMTableColumn>();
            Rows = new List<List<string>>();
        }

        public TNMTable(TNMTable copyTable)
        {
            Title = copyTable.Title;
            Subtitle = copyTable.Subtitle;
            SubRole = copyTable.SubRole;
            Role = copyTable.Role;
            LookupType = copyTable.LookupType;
            Columns = new List<TNMTableColumn>();
            foreach (TNMTableColumn c in copyTable.Columns)
            {
                Columns.Add(new TNMTableColumn() { IndexVar = c.IndexVar, IsDescription = c.IsDescription });
            }
            Rows = new List<List<string>>();
            foreach (List<string> row in copyTable.Rows)
            {
                Rows.Add(new List<string>(row));
            }
        }

        public int NumColumns()
        {
            return Columns.Count;
        }

        /// <summary>
        /// Matches one code against the first input column.
        /// </summary>
        public int Lookup(string code, ref string result)
        {
            return Lookup(new List<string>() { code }, 1, ref result);
        }

        /// <summary>
        /// Matches the inputs against the input columns in order. Returns the index of the first
        /// row that matches, with its result, or -1.
        /// </summary>
        public int Lookup(List<string> inputs, ref string result)
        {
            return Lookup(inputs, NumColumns(), ref result);
        }

        private int Lookup(List<string> inputs, int numInputs, ref string result)
        {
            List<int> inputColumns = new List<int>();
            for (int i = 0; i < NumColumns() - 1 && inputColumns.Count < numInputs; ++i)
            {
                if (!Columns[i].IsDescription)
                {
                    inputColumns.Add(i);
                }
            }
            for (int row = 0; row < Rows.Count; ++row)
            {
                bool match = true;
                for (int i = 0; i < inputColumns.Count && match; ++i)
                {
                    // A missing or blank input matches no cell.
                    string value = i < inputs.Count ? inputs[i] : "";
                    match = !string.IsNullOrWhiteSpace(value) && Rows[row][inputColumns[i]].Split(',').Contains(value);
                }
                if (match)
                {
                    result = Rows[row][NumColumns() - 1];
                    return row;
                }
            }
            return -1;
        }
    }

    [DataContract]
    public class TNMTableColumn
    {
        [DataMember]
        public DataElement IndexVar;
        [DataMember]
        public bool IsDescription;
    }
}

/*
 * Parses the embedded tab-separated Variables resource into FSXVariable records and keeps only the
 * numeric ones; the array is built on the first read of FSXVars and reused after that. Variable
 * and VariableEventArgs carry a name, units and string value through events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FSXcontrols
{
    public class Variable
    {
        public Variable(string name, string units, bool fsx)
        {
            Name = name;
            Units = units;
            IsFSX = fsx;
        }
        public string Name { get; private set; }
        public string Value { get; set; }
        public string Units { get; set; }
        public bool IsFSX { get; private set; }
    }

    public class VariableEventArgs : EventArgs
    {
        public VariableEventArgs(Variable v)
        {
            Var = v;
        }
        public Variable Var { get; private set;}
    }

    public class FSXVariable
    {
        public string Name { get; private set; }
        public string Units { get; private set; }
        public string Category { get; private set; }
        /// <summary>
        /// Only format 'N' counts as indexed, while IsNumber also accepts 'n'.
        /// </summary>
        public bool Indexed { get { return Format == 'N'; } }
        public bool IsNumber { get { return Format == 'N' || Format == 'n'; } }
        public bool ReadOnly { get; private set; }
        private char Format;
        public string Comment { get; private set; }
        private static FSXVariable[] mFSXVars = null;
        public static FSXVariable[] FSXVars
        {
            get
            {
                if (mFSXVars == null)
                    mFSXVars = FSXVariables();
                return mFSXVars;
            }
        }
        private static FSXVariable[] FSXVariables()
        {
            string[] lines = Properties.Resources.Variables.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            List<FSXVariable> vars = new List<FSXVariable>();
            foreach (string li in lines)
            {
                // Lines that start with a space are skipped; RemoveEmptyEntries guarantees li[0]
                // exists.
                if (li[0] == ' ')
                    continue;
                string[] cols = li.Split('\t');
                // Rows with fewer than six tab-separated columns are dropped.
                if (cols.Length < 6)
                    continue;
                FSXVariable fv = new FSXVariable();
                fv.Category = cols[0];
                fv.Name = cols[1];
                fv.Units = cols[2];
                fv.Format = cols[3][0];
                // Only a fifth column starting with 'Y' makes the variable writable; any other
                // value marks it read-only.
                fv.ReadOnly = !(cols[4][0] == 'Y');
                // Each backslash in the comment column becomes a line break.
                fv.Comment = cols[5].Replace('\\', '\n');
                // Rows whose format is not 'N' or 'n' are left out of the table.
                if (fv.IsNumber)
                    vars.Add(fv);
            }
            return vars.ToArray();
        }
    }
}

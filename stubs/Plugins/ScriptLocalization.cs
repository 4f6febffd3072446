// Stand-in for I2 Localization (I2.Loc.ScriptLocalization): English texts from the term table
// Terms.csv (header "Term,English", quoted values with "" inside) beside the program.
// Not I2's code; written from the game's callers.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        private static Dictionary<string, string> terms;

        /// <summary>The English text of term; an unknown term (or no table) gives "".</summary>
        public static string Get(string term)
        {
            if (terms == null)
            {
                terms = Load(Path.Combine(System.AppContext.BaseDirectory, "Terms.csv"));
            }
            string text;
            return term != null && terms.TryGetValue(term, out text) ? text : string.Empty;
        }

        private static Dictionary<string, string> Load(string path)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return table;
            }
            string csv = File.ReadAllText(path);
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            bool header = true;
            for (int i = 0; i <= csv.Length; i++)
            {
                char c = i < csv.Length ? csv[i] : '\n';
                if (quoted)
                {
                    if (c != '"')
                    {
                        cell.Append(c);
                    }
                    else if (i + 1 < csv.Length && csv[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',' || c == '\n')
                {
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    if (c == '\n')
                    {
                        if (!header && row.Count > 1 && row[0].Length > 0)
                        {
                            table[row[0]] = row[1];
                        }
                        header = false;
                        row.Clear();
                    }
                }
                else if (c != '\r')
                {
                    cell.Append(c);
                }
            }
            return table;
        }
    }
}

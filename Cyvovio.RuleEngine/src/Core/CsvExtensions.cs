using System.Collections.Generic;
using System.Text;

namespace Cyvovio.Core
{
    public static class CsvExtensions
    {
        /// <summary>
        /// Splits one line of comma-separated text into trimmed values. A value in double quotes may
        /// hold commas, and a doubled quote inside it stands for one quote. Null gives an empty list.
        /// </summary>
        public static List<string> SplitCsv(this string text)
        {
            var values = new List<string>();
            if (text == null) return values;

            var current = new StringBuilder();
            var inQuotes = false;
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '"' && inQuotes && i + 1 < text.Length && text[i + 1] == '"')
                {
                    current.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    inQuotes = !inQuotes;
                }
                else if (c == ',' && !inQuotes)
                {
                    values.Add(current.ToString().Trim());
                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
            }

            values.Add(current.ToString().Trim());
            return values;
        }
    }
}

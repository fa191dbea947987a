using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a table from Resources. The first line names the columns and each later non-empty line
/// is a row keyed by them. A cell that parses as an int is boxed as an int, else one that parses as
/// a float as a float, else it stays a string; a quoted cell may hold commas.
/// </summary>
public class CSVReader
{
    public static List<Dictionary<string, object>> Read(string file)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        TextAsset data = Resources.Load<TextAsset>(file);
        string[] lines = data.text.Replace("\r", "").Split('\n');
        List<string> header = SplitLine(lines[0]);

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }
            List<string> values = SplitLine(lines[i]);
            Dictionary<string, object> entry = new Dictionary<string, object>();
            for (int j = 0; j < header.Count && j < values.Count; j++)
            {
                string value = values[j];
                object finalValue = value;
                int n;
                float f;
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                {
                    finalValue = n;
                }
                else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    finalValue = f;
                }
                entry[header[j]] = finalValue;
            }
            list.Add(entry);
        }
        return list;
    }

    static List<string> SplitLine(string line)
    {
        List<string> cells = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
            {
                cell.Append('"');
                i++;
            }
            else if (c == '"')
            {
                quoted = !quoted;
            }
            else if (c == ',' && !quoted)
            {
                cells.Add(cell.ToString());
                cell.Clear();
            }
            else
            {
                cell.Append(c);
            }
        }
        cells.Add(cell.ToString());
        return cells;
    }
}

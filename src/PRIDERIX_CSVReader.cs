/*
 * Reads a CSV TextAsset from Resources: the first row names the columns, every other row becomes
 * a dictionary. Whole numbers come back as int, other numbers as float, the rest as strings.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PRIDERIX_CSVReader
{
    public static List<Dictionary<string, object>> Read(string file)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        TextAsset data = (TextAsset)Resources.Load(file);
        string[] lines = data.text.Split('\n');
        string[] header = lines[0].Split(',');

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == string.Empty)
            {
                continue;
            }
            string[] values = lines[i].Split(',');

            Dictionary<string, object> entry = new Dictionary<string, object>();
            for (int j = 0; j < header.Length && j < values.Length; j++)
            {
                string value = values[j].Trim();
                int n;
                float f;
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                {
                    entry[header[j].Trim()] = n;
                }
                else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    entry[header[j].Trim()] = f;
                }
                else
                {
                    entry[header[j].Trim()] = value;
                }
            }
            list.Add(entry);
        }
        return list;
    }
}

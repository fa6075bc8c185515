/*
 * The game's texts by key. The table ships as data: Localization.csv in the data folder, loaded once
 * as the text asset "Localization". Its header row names the columns, "Key" then one column per
 * language; each further row is a key and its texts. language picks the column (Data sets
 * "Chinese"). Get gives the key itself back when the table, the key or its text is missing, so names
 * that are not in the table show as they are.
 */
using System.Collections.Generic;
using System.IO;
using LumenWorks.Framework.IO.Csv;
using UnityEngine;

public static class Localization
{
    private static List<string> columns;
    private static Dictionary<string, string[]> texts;

    public static string language { get; set; }

    public static string Get(string key)
    {
        if (key == null)
        {
            return null;
        }
        if (texts == null)
        {
            Load();
        }
        int column = columns == null ? -1 : columns.IndexOf(language);
        string[] row;
        if (column > 0 && texts != null && texts.TryGetValue(key, out row) && column < row.Length && row[column] != string.Empty)
        {
            return row[column];
        }
        return key;
    }

    private static void Load()
    {
        TextAsset table = Resources.Load<TextAsset>("Localization");
        if (table == null)
        {
            return;
        }
        string header = new StringReader(table.text).ReadLine() ?? string.Empty;
        columns = new List<string>(header.Trim().TrimStart('\uFEFF').Split(','));
        texts = new Dictionary<string, string[]>();
        CsvReader reader = new CsvReader(new StringReader(table.text), true);
        while (reader.ReadNextRecord())
        {
            string[] row = new string[columns.Count];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = reader[i];
            }
            texts[row[0]] = row;
        }
    }
}

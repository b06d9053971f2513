/*
 * Turns tab-separated tables from Resources/Data into lists of rows keyed by column name. The
 * item, floor and dialogue tables then become typed lists and dictionaries held in static fields,
 * read once per class. LangDB keeps its raw rows and builds its dictionary for the current
 * language on every read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reads a data table from Resources/Data: tab-separated text, a header line of column names, then a row a
/// line.
/// </summary>
public static class DataTable
{
    public static List<Dictionary<string, string>> Read(string tableName)
    {
        // Stripping \r lets CRLF files split the same way as LF files. Empty lines are dropped,
        // including a trailing one. A table with no lines left makes lines[0] throw.
        string[] lines = Resources.Load<TextAsset>("Data/" + tableName).text.Replace("\r", "").Split('\n')
            .Where(line => line.Length > 0).ToArray();
        string[] columns = lines[0].Split('\t');
        // A row shorter than the header gets "" for its missing cells, and extra cells are
        // ignored. Duplicate column names make ToDictionary throw.
        return lines.Skip(1).Select(line => line.Split('\t'))
            .Select(cells => columns.Select((column, i) => new { column, i })
                .ToDictionary(c => c.column, c => c.i < cells.Length ? cells[c.i] : ""))
            .ToList();
    }
}

public static class FloorDB
{
    /// <summary>
    /// A roomCountPerZone of "3,2" becomes [3, 2]: two zones, one of three rooms and one of two. A
    /// cell that is not a number makes int.Parse throw.
    /// </summary>
    public static List<FloorData> list = DataTable.Read("Floors").Select(row => new FloorData
    {
        floorNumber = int.Parse(row["floor"]),
        roomCountPerZone = row["roomCountPerZone"].Split(',').Select(int.Parse).ToList()
    }).ToList();
}

public static class WeaponDB
{
    /// <summary>
    /// Keyed by the name column, so a duplicate name in the table makes this initializer throw.
    /// </summary>
    public static Dictionary<string, WeaponData> dictionary = DataTable.Read("Weapons").ToDictionary(row => row["name"], row => new WeaponData
    {
        weaponType = row["weaponType"],
        rightHandModel = row["rightHandModel"],
        leftHandModel = row["leftHandModel"],
        effectOverrideBasic = row["effectOverrideBasic"],
        effectOverrideSmall = row["effectOverrideSmall"],
        tag = row["tag"]
    });
}

public static class AccessoryDB
{
    public static Dictionary<string, AccessoryData> dictionary = DataTable.Read("Accessories").ToDictionary(row => row["name"], row => new AccessoryData
    {
        name = row["name"],
        spec = new StatStruct { maxHP = float.Parse(row["maxHP"]), maxStamina = float.Parse(row["maxStamina"]) },
        tag = row["tag"]
    });
}

/// <summary>
/// The texts, with a column a language; dictionary is always the one of InGameLanguage.lang.
/// </summary>
public static class LangDB
{
    static readonly List<Dictionary<string, string>> rows = DataTable.Read("Language");

    public static Dictionary<string, string> dictionary
    {
        // Rebuilt on each read, so a change to InGameLanguage.lang shows on the next lookup. A
        // language with no column throws KeyNotFoundException.
        get { return rows.ToDictionary(row => row["key"], row => row[InGameLanguage.lang]); }
    }
}

public static class DialogueDB
{
    public static List<Dialogue> list = DataTable.Read("Dialogues").Select(row => new Dialogue
    {
        key = row["key"],
        speaker = row["speaker"],
        text = row["text"]
    }).ToList();
}

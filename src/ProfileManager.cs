using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Profile
{
    public string name;
    public Dictionary<string, bool> achievements = new Dictionary<string, bool>();
    public List<string> skills = new List<string>();
}

/// <summary>
/// The saved profiles. The save is PlayerPrefs' "Profiles": a line a profile, its name, achievements and
/// skills apart by tabs, the lists apart by commas.
/// </summary>
public static class ProfileManager
{
    public static List<Profile> profiles = Load();

    public static List<Profile> Load()
    {
        return PlayerPrefs.GetString("Profiles").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(line => line.Split('\t'))
            .Select(fields => new Profile
            {
                name = fields[0],
                achievements = Field(fields, 1).ToDictionary(achievement => achievement, achievement => true),
                skills = Field(fields, 2).ToList()
            }).ToList();
    }

    /// <summary>
    /// Writes the profiles to the save, in the lines that Load reads.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.SetString("Profiles", string.Join("\n", profiles.Select(profile => string.Join("\t", profile.name,
            string.Join(",", profile.achievements.Where(achievement => achievement.Value).Select(achievement => achievement.Key)),
            string.Join(",", profile.skills)))));
        PlayerPrefs.Save();
    }

    static string[] Field(string[] fields, int index)
    {
        return index < fields.Length ? fields[index].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
    }
}

/*
 * Lists are XML files. Load prefers the persistent data copy, and Save always writes to that
 * folder.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Reads a list from the player's saved copy, else the shipped file, and saves it back.
public static class DbFile
{
    public static T Load<T>(string p_sFileName)
    {
        string sPath = Path.Combine(Application.persistentDataPath, p_sFileName);
        // Falls back to the shipped file in streaming assets. If neither file exists, OpenRead
        // throws.
        if (!File.Exists(sPath))
        {
            sPath = Path.Combine(Application.streamingAssetsPath, p_sFileName);
        }
        using (FileStream fsFile = File.OpenRead(sPath))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(fsFile);
        }
    }

    public static void Save<T>(string p_sFileName, T p_oData)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // File.Create overwrites any earlier save. CreateDirectory above does nothing when the
        // folder exists.
        using (FileStream fsFile = File.Create(Path.Combine(Application.persistentDataPath, p_sFileName)))
        {
            new XmlSerializer(typeof(T)).Serialize(fsFile, p_oData);
        }
    }
}

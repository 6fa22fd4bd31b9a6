/*
 * Stores objects of one reference type T as binary files under the persistent data folder, and
 * loads assets from Resources. File calls build their path with GetFullPath, and loading checks
 * DataExists first, so a missing file gives null.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Save files under Application.persistentDataPath (paths start with "/") and data assets from
/// Resources.
/// </summary>
public static class DataManagingUtility<T> where T : class
{
    public static void SaveDataWithBinarryFormatter(T data, string path)
    {
        // File.Create overwrites any existing file, so each save replaces the previous one whole.
        using (var stream = File.Create(GetFullPath(path)))
        {
            new BinaryFormatter().Serialize(stream, data);
        }
    }

    /// <summary>
    /// Returns null when the file is missing or cannot be read.
    /// </summary>
    public static T LoadDataWithBinarryFormatter(string path)
    {
        if (!DataExists(path))
        {
            return null;
        }

        try
        {
            using (var stream = File.OpenRead(GetFullPath(path)))
            {
                // The as-cast gives null when the file holds another type, the same as a missing
                // file.
                return new BinaryFormatter().Deserialize(stream) as T;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("[DataManagingUtility][LoadDataWithBinarryFormatter] {0}: {1}", path, e.Message));
            // An unreadable file is logged and treated as absent, but it stays on disk.
            return null;
        }
    }

    public static bool DataExists(string path)
    {
        return File.Exists(GetFullPath(path));
    }

    public static void ClearData(string path)
    {
        if (DataExists(path))
        {
            File.Delete(GetFullPath(path));
        }
    }

    public static U LoadDataFromResources<U>(string path) where U : UnityEngine.Object
    {
        return Resources.Load<U>(path);
    }

    private static string GetFullPath(string path)
    {
        // Plain concatenation with no separator added, so a path without its leading "/" would
        // fuse with the folder name.
        return Application.persistentDataPath + path;
    }
}

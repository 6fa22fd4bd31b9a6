using System.IO;
using UnityEngine;

namespace Assets.Content.Scripts.System.ServerProvider.FileManager
{
    /// <summary>
    /// Cache files under persistentDataPath, one folder per download stage, and the database file.
    /// </summary>
    public class FileManager : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void SaveData(ServerProvideDownloadIndicator indicator, string json, string name)
        {
            var path = GetPath(indicator, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
        }

        /// <summary>
        /// Returns the file's text, or an empty string when there is no such file.
        /// </summary>
        public string LoadData(ServerProvideDownloadIndicator indicator, string name)
        {
            var path = GetPath(indicator, name);
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        public void DestroyDataBase(string name)
        {
            Debug.Log(string.Format("[{0}][DestroyDataBase]{1}", GetType().Name, name));
            File.Delete(Path.Combine(Application.persistentDataPath, name));
        }

        private static string GetPath(ServerProvideDownloadIndicator indicator, string name)
        {
            return Path.Combine(Application.persistentDataPath, indicator.ToString(), name + ".json");
        }
    }
}

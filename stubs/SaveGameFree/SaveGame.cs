// Stand-in for SaveGameFree's SaveGame (save/load by key): one JSON file per key in Application.persistentDataPath.
using System.IO;
using BayatGames.SaveGameFree.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public static class SaveGame
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new SettableMembersResolver() };

        static string FilePath(string identifier)
        {
            return Path.Combine(Application.persistentDataPath, identifier);
        }

        public static void Save<T>(string identifier, T obj)
        {
            string path = FilePath(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(obj, settings));
        }

        public static T Load<T>(string identifier)
        {
            return Load(identifier, default(T));
        }

        // Read through a JToken so that a number saved as a float loads as an int (converted).
        public static T Load<T>(string identifier, T defaultValue)
        {
            string path = FilePath(identifier);
            if (!File.Exists(path))
                return defaultValue;
            return JToken.Parse(File.ReadAllText(path)).ToObject<T>(JsonSerializer.Create(settings));
        }
    }
}

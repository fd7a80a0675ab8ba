// Stand-in for UnityEngine.Resources (Unity engine): loads what the game keeps in src/Resources (copied beside the
// program at build time). A ScriptableObject comes from a JSON file of its public fields (byte[] as base64), a
// TextAsset from its file's bytes; any other asset (sprites, fonts, audio clips) is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).FullName + ":" + path;
            Object asset;
            if (!loaded.TryGetValue(key, out asset))
            {
                asset = Read(typeof(T), path);
                if (asset != null)
                {
                    asset.name = Path.GetFileName(path);
                    loaded[key] = asset;
                }
            }
            return (T)asset;
        }

        private static Object Read(Type type, string path)
        {
            string file = Find(path);
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                return file == null ? null : new TextAsset(File.ReadAllBytes(file));
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null) return null;
                JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
                return (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, options);
            }
            return (Object)Activator.CreateInstance(type, true);
        }

        private static string Find(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string[] files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
            return files.Length > 0 ? files[0] : null;
        }
    }
}

// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (plug-in, not rebuilt): keys live in memory and are written unencrypted to one JSON file on Save().
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// The file is named by the environment variable GAME_PREFS_FILE, else "prefs.json" in the
    /// working folder. The variable is read on every call; when it names another file, the
    /// in-memory keys are dropped (unsaved changes too) and that file is loaded.
    /// File format: { "key": { "type": "int|long|bool|float|string|bytes", "value": ... }, ... },
    /// byte arrays as base64 strings.
    /// </summary>
    public static class ObscuredPrefs
    {
        private const string FileVariable = "GAME_PREFS_FILE";
        private const string DefaultFileName = "prefs.json";

        private static readonly object _lock = new object();
        private static Dictionary<string, object> _values = new Dictionary<string, object>();
        private static string _loadedPath;

        public static int GetInt(string key, int defaultValue)
        {
            object value = Find(key);
            return value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Store(key, value);
        }

        public static long GetLong(string key)
        {
            return GetLong(key, 0);
        }

        public static long GetLong(string key, long defaultValue)
        {
            object value = Find(key);
            return value is long ? (long)value : defaultValue;
        }

        public static void SetLong(string key, long value)
        {
            Store(key, value);
        }

        public static bool GetBool(string key)
        {
            return GetBool(key, false);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            object value = Find(key);
            return value is bool ? (bool)value : defaultValue;
        }

        public static void SetBool(string key, bool value)
        {
            Store(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value = Find(key);
            return value is float ? (float)value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Store(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            string value = Find(key) as string;
            return value ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Store(key, value ?? string.Empty);
        }

        /// <summary>
        /// A getter of another kind than the key's gives its default. A missing key (or one of another kind) gives a new array of defaultLength bytes, each
        /// set to defaultValue; never null.
        /// </summary>
        public static byte[] GetByteArray(string key, byte defaultValue = 0, int defaultLength = 0)
        {
            byte[] value = Find(key) as byte[];
            if (value != null)
                return (byte[])value.Clone();

            byte[] result = new byte[Math.Max(defaultLength, 0)];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = defaultValue;
            }
            return result;
        }

        public static void SetByteArray(string key, byte[] value)
        {
            Store(key, value == null ? new byte[0] : (byte[])value.Clone());
        }

        public static bool HasKey(string key)
        {
            return Find(key) != null;
        }

        /// <summary>
        /// Clears the keys in memory; the file keeps them until the next Save().
        /// </summary>
        public static void DeleteAll()
        {
            lock (_lock)
            {
                EnsureLoaded();
                _values.Clear();
            }
        }

        /// <summary>
        /// Only this call writes the file, and each call writes every key in memory over it. The
        /// plug-in's ObscuredPrefs stores into Unity's PlayerPrefs, which Unity also writes to disk
        /// when the application quits. Here, keys set after the last Save are lost when the process
        /// ends.
        /// </summary>
        public static void Save()
        {
            lock (_lock)
            {
                EnsureLoaded();
                string directory = Path.GetDirectoryName(_loadedPath);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);

                File.WriteAllBytes(_loadedPath, Serialize(_values));
            }
        }

        private static object Find(string key)
        {
            lock (_lock)
            {
                EnsureLoaded();
                object value;
                if (key != null && _values.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }

        private static void Store(string key, object value)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            lock (_lock)
            {
                EnsureLoaded();
                _values[key] = value;
            }
        }

        private static string CurrentPath()
        {
            string path = Environment.GetEnvironmentVariable(FileVariable);
            if (string.IsNullOrEmpty(path))
                path = DefaultFileName;
            return Path.GetFullPath(path);
        }

        private static void EnsureLoaded()
        {
            string path = CurrentPath();
            if (path == _loadedPath)
                return;

            _loadedPath = path;
            _values = Load(path);
        }

        private static Dictionary<string, object> Load(string path)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (!File.Exists(path))
                return result;

            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllBytes(path)))
                {
                    foreach (JsonProperty property in document.RootElement.EnumerateObject())
                    {
                        JsonElement value = property.Value.GetProperty("value");
                        switch (property.Value.GetProperty("type").GetString())
                        {
                            case "int":
                                result[property.Name] = value.GetInt32();
                                break;
                            case "long":
                                result[property.Name] = value.GetInt64();
                                break;
                            case "bool":
                                result[property.Name] = value.GetBoolean();
                                break;
                            case "float":
                                result[property.Name] = value.GetSingle();
                                break;
                            case "string":
                                result[property.Name] = value.GetString();
                                break;
                            case "bytes":
                                result[property.Name] = value.GetBytesFromBase64();
                                break;
                            default:
                                Console.WriteLine("[ObscuredPrefs] warning: key '" + property.Name + "' in " + path + " has an unknown type; skipped");
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[ObscuredPrefs] warning: cannot read " + path + " (" + ex.Message + "); starting with empty prefs");
                result.Clear();
            }
            return result;
        }

        private static byte[] Serialize(Dictionary<string, object> values)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, object> pair in values)
                    {
                        writer.WriteStartObject(pair.Key);
                        object value = pair.Value;
                        if (value is int)
                        {
                            writer.WriteString("type", "int");
                            writer.WriteNumber("value", (int)value);
                        }
                        else if (value is long)
                        {
                            writer.WriteString("type", "long");
                            writer.WriteNumber("value", (long)value);
                        }
                        else if (value is bool)
                        {
                            writer.WriteString("type", "bool");
                            writer.WriteBoolean("value", (bool)value);
                        }
                        else if (value is float)
                        {
                            writer.WriteString("type", "float");
                            writer.WriteNumber("value", (float)value);
                        }
                        else if (value is byte[])
                        {
                            writer.WriteString("type", "bytes");
                            writer.WriteBase64String("value", (byte[])value);
                        }
                        else
                        {
                            writer.WriteString("type", "string");
                            writer.WriteString("value", (string)value);
                        }
                        writer.WriteEndObject();
                    }
                    writer.WriteEndObject();
                }
                return stream.ToArray();
            }
        }
    }
}

// Stand-in for Windows.Storage: the app's local folder is a real folder under the root that the
// setting PHONE_APPDATA names (else under the temp folder); the local settings are kept in a file
// beside it, shared by the app and its background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        static readonly object Gate = new object();
        static ApplicationData _current;

        public static ApplicationData Current
        {
            get
            {
                lock (Gate)
                {
                    return _current ?? (_current = new ApplicationData());
                }
            }
        }

        public StorageFolder LocalFolder { get; }

        public ApplicationDataContainer LocalSettings { get; }

        ApplicationData()
        {
            var root = Environment.GetEnvironmentVariable("PHONE_APPDATA")
                       ?? Path.Combine(Path.GetTempPath(), "PhoneAppData");
            LocalFolder = new StorageFolder(Directory.CreateDirectory(Path.Combine(root, "LocalState")).FullName);
            LocalSettings = new ApplicationDataContainer(Path.Combine(root, "settings.json"));
        }

        internal static void Reset()
        {
            lock (Gate)
            {
                _current = null;
            }
        }
    }

    public sealed class StorageFolder
    {
        public string Path { get; }

        internal StorageFolder(string path)
        {
            Path = path;
        }
    }

    public sealed class ApplicationDataContainer
    {
        public ApplicationDataContainerSettings Values { get; }

        internal ApplicationDataContainer(string file)
        {
            Values = new ApplicationDataContainerSettings(file);
        }
    }

    public sealed class ApplicationDataContainerSettings
    {
        readonly string _file;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal ApplicationDataContainerSettings(string file)
        {
            _file = file;
            if (!File.Exists(file))
            {
                return;
            }
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
            {
                _values[pair.Key] = ToValue(pair.Value);
            }
        }

        /// <summary>
        /// The value kept under the key; null for a key never set.
        /// </summary>
        public object this[string key]
        {
            get
            {
                lock (_values)
                {
                    object value;
                    return _values.TryGetValue(key, out value) ? value : null;
                }
            }
            set
            {
                lock (_values)
                {
                    _values[key] = value;
                    File.WriteAllText(_file, JsonSerializer.Serialize(_values));
                }
            }
        }

        static object ToValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                case JsonValueKind.Number:
                    // Every number read back from the file is a double, so an int stored as 3
                    // comes back as 3.0 once settings are reloaded. Windows keeps the type that
                    // was stored.
                    return element.GetDouble();
                case JsonValueKind.String:
                    return element.GetString();
                default:
                    // Arrays, objects and JSON null all come back as null.
                    return null;
            }
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
    }
}

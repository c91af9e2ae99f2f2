// Stand-in for Q42.WinRT's data cache: each entry is a JSON file in a cache folder under the
// app's local folder; an entry past its expiry date is not served, and no date means none.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Q42.WinRT.Storage;
using Windows.Storage;

namespace Q42.WinRT.Storage
{
    public enum StorageSerializer
    {
        JSON
    }
}

namespace Q42.WinRT.Data
{
    public static class DataCache
    {
        static readonly object Gate = new object();

        public static Task<T> GetFromCache<T>(string key, StorageSerializer serializerType = StorageSerializer.JSON)
        {
            try
            {
                Entry<T> entry;
                lock (Gate)
                {
                    entry = JsonConvert.DeserializeObject<Entry<T>>(File.ReadAllText(PathOf(key)));
                }
                var fresh = entry.ExpireDate == null || entry.ExpireDate > DateTime.Now;
                return Task.FromResult(fresh ? entry.Value : default(T));
            }
            catch (Exception e) when (e is IOException || e is JsonException)
            {
                return Task.FromResult(default(T));
            }
        }

        /// <summary>
        /// This stub ignores serializerType and always writes JSON, whereas Q42.WinRT can also
        /// store XML.
        /// </summary>
        public static Task Set<T>(string key, T value, DateTime? expireDate = null,
            StorageSerializer serializerType = StorageSerializer.JSON)
        {
            var json = JsonConvert.SerializeObject(new Entry<T> { Value = value, ExpireDate = expireDate });
            lock (Gate)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PathOf(key)));
                File.WriteAllText(PathOf(key), json);
            }
            return Task.CompletedTask;
        }

        static string PathOf(string key)
        {
            return Path.Combine(ApplicationData.Current.LocalFolder.Path, "cache", key + ".json");
        }

        sealed class Entry<T>
        {
            public DateTime? ExpireDate { get; set; }

            public T Value { get; set; }
        }
    }
}

using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using VeldaVik.Common.Services.Interfaces;
using Newtonsoft.Json;
using Windows.Storage;

namespace VeldaVik.Services.Implementations
{
    /// <summary>
    /// Keeps objects as JSON files, and images under their id, in the app's local folder.
    /// Each file is written at once, so that saves made one after another land in that order.
    /// </summary>
    public class StorageService : IStorageService
    {
        /// <summary>
        /// Returns null when no file exists for the key. The read is synchronous and only wrapped
        /// in a completed task.
        /// </summary>
        public Task<T> GetObject<T>(string key) where T : class
        {
            var path = GetPath(key + ".json");
            return Task.FromResult(File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null);
        }

        /// <summary>
        /// Only IOException becomes false; serialization errors and other exceptions still
        /// propagate.
        /// </summary>
        public Task<bool> SaveObject<T>(string key, T obj) where T : class
        {
            try
            {
                File.WriteAllText(GetPath(key + ".json"), JsonConvert.SerializeObject(obj));
                return Task.FromResult(true);
            }
            catch (IOException)
            {
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// The id is used as the file name without an extension, and an existing file is
        /// overwritten. A failed download throws before anything is written.
        /// </summary>
        public async Task SaveImage(string id, string imageUrl)
        {
            using (var httpClient = new HttpClient())
            {
                var image = await httpClient.GetByteArrayAsync(imageUrl);
                File.WriteAllBytes(GetPath(id), image);
            }
        }

        /// <summary>
        /// All names are resolved against the app's local folder.
        /// </summary>
        private static string GetPath(string fileName)
        {
            return Path.Combine(ApplicationData.Current.LocalFolder.Path, fileName);
        }
    }
}

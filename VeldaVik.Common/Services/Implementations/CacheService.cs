/*
 * Stores and reads objects as JSON in the Q42 DataCache under a string key.
 */
using System;
using System.Threading.Tasks;
using VeldaVik.Common.Services.Interfaces;
using Q42.WinRT.Data;
using Q42.WinRT.Storage;

namespace VeldaVik.Common.Services.Implementations
{
    public class CacheService : ICacheService
    {
        public async Task<string> GetObject(string key)
        {
            var item = await DataCache.GetFromCache<StringDataObject>(key, StorageSerializer.JSON);
            // When the cache returns no item, the null-conditional read gives null instead of
            // throwing.
            return item?.Data;
        }

        public async Task<T> GetObject<T>(string key)
        {
            return await DataCache.GetFromCache<T>(key, StorageSerializer.JSON);
        }

        /// <summary>
        /// Raw strings are wrapped in StringDataObject so they are stored as a JSON object, and the
        /// string GetObject unwraps the same wrapper.
        /// </summary>
        public async Task PutObject(string key, string objectData)
        {
            await DataCache.Set(key, new StringDataObject(objectData), null, StorageSerializer.JSON);
        }

        public async Task PutObject<T>(string key, T obj)
        {
            // Any exception from the write is swallowed, so a failed store goes unnoticed and a
            // later read may miss; the string overload does not catch.
            try
            {
                await DataCache.Set(key, obj, null, StorageSerializer.JSON);
            }
            catch (Exception)
            {
                return;
            }
        }
    }

    public class StringDataObject
    {
        public string Data { get; }

        public StringDataObject(string data)
        {
            Data = data;
        }
    }
}

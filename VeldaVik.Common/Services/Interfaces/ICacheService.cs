/*
 * Key-based asynchronous cache that stores and reads either raw strings or typed objects.
 */
using System.Threading.Tasks;

namespace VeldaVik.Common.Services.Interfaces
{
    public interface ICacheService
    {
        Task<string> GetObject(string key);

        Task<T> GetObject<T>(string key);

        Task PutObject(string key, string objectData);

        Task PutObject<T>(string key, T obj);
    }
}

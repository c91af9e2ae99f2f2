/*
 * Keyed storage of reference-type objects, where each save reports success as a bool, plus image
 * saving by id and URL.
 */
using System.Threading.Tasks;

namespace VeldaVik.Common.Services.Interfaces
{
	public interface IStorageService
	{
		Task<T> GetObject<T>(string key) where T : class;
		Task<bool> SaveObject<T>(string key, T obj) where T : class;
		Task SaveImage(string id, string imageUrl);
	}
}

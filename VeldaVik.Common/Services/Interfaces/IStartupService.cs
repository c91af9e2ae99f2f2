/*
 * App lifecycle hooks for asynchronous activation and deactivation, plus error handling that takes
 * a message and an exception.
 */
using System.Threading.Tasks;
using VeldaVik.Common.Utils;

namespace VeldaVik.Common.Services.Interfaces
{
	public interface IStartupService : IAsyncInitable
	{
		Task AppActivated();
		Task AppDeactivated();
		void HandleError(string message, System.Exception ex);
	}
}

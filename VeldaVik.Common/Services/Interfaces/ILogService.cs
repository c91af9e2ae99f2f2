/*
 * Logging takes the sender plus either a plain message or a format string with its arguments.
 */
namespace VeldaVik.Common.Services.Interfaces
{
	public interface ILogService
	{
		void Log(object sender, string message);
		void Log(object sender, string format, params object[] parameters);
	}
}

/*
 * The formatting overload builds a message and passes it to the plain overload.
 */
using System;
using VeldaVik.Common.Services.Interfaces;

namespace VeldaVik.Common.Services.Implementations
{
    public class LogService : ILogService
    {
        public void Log(Object sender, string message)
        {

        }

        public void Log(Object sender, string format, params object[] parameters)
        {
            // A format string whose placeholders exceed the parameters throws FormatException
            // here, before anything is forwarded.
            var message = string.Format(format, parameters);
            Log(sender, message);
        }
    }
}

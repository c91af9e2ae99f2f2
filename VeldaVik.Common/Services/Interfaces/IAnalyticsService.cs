/*
 * Starts and ends analytics sessions and logs errors with their exception.
 */
using System;

namespace VeldaVik.Common.Services.Interfaces
{
    public interface IAnalyticsService
    {
        void StartSession();
        void EndSession();

        void LogError(string message, Exception ex);
    }
}

/*
 * Forwards session start, session end and errors to the tracker that EasyTracker hands out, taken
 * once when the service is built.
 */
using System;
using GoogleAnalytics;
using GoogleAnalytics.Core;
using VeldaVik.Common.Services.Interfaces;

namespace VeldaVik.Services.Implementations
{
    /// <summary>
    /// Reports sessions and errors to Google Analytics.
    /// </summary>
    public class AnalyticsService : IAnalyticsService
    {
        private readonly Tracker _tracker = EasyTracker.GetTracker();

        public void StartSession()
        {
            _tracker.StartSession();
        }

        public void EndSession()
        {
            _tracker.EndSession();
        }

        public void LogError(string message, Exception ex)
        {
            // Sends a non-fatal hit: "Load failed" with an IOException becomes "Load failed
            // (System.IO.IOException)".
            _tracker.SendException(string.Format("{0} ({1})", message, ex.GetType().FullName), false);
        }
    }
}

/*
 * Takes the services it drives from the locator when it is built. Init readies favorites, recent
 * and broadcast in that order, each awaited before the next. Activation and deactivation open and
 * close the analytics session. HandleError logs, reports and then shows an error.
 */
using System;
using System.Threading.Tasks;
using CommonServiceLocator;
using VeldaVik.Common.Services.Interfaces;

namespace VeldaVik.Services.Implementations
{
    /// <summary>
    /// Readies the services when the app starts, follows its activation for analytics, and handles its errors.
    /// </summary>
    public class StartupService : IStartupService
    {
        private readonly IFavoritesService _favoritesService;
        private readonly IRecentService _recentService;
        private readonly IBroadcastService _broadcastService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IAlertService _alertService;
        private readonly ILogService _logService;

        public StartupService(IServiceLocator locator)
        {
            _favoritesService = locator.GetInstance<IFavoritesService>();
            _recentService = locator.GetInstance<IRecentService>();
            _broadcastService = locator.GetInstance<IBroadcastService>();
            _analyticsService = locator.GetInstance<IAnalyticsService>();
            _alertService = locator.GetInstance<IAlertService>();
            _logService = locator.GetInstance<ILogService>();
        }

        /// <summary>
        /// Reads the favorite and recent channels, then restores the broadcast that they feed.
        /// </summary>
        public async Task Init()
        {
            await _favoritesService.Init();
            await _recentService.Init();
            await _broadcastService.Init();
        }

        public Task AppActivated()
        {
            _analyticsService.StartSession();
            // Nothing here is awaited; FromResult returns the interface's Task already completed.
            return Task.FromResult(0);
        }

        public Task AppDeactivated()
        {
            _analyticsService.EndSession();
            return Task.FromResult(0);
        }

        /// <summary>
        /// Because this is async void, callers such as the app's unhandled-exception handler cannot
        /// wait for the dialog to close.
        /// </summary>
        public async void HandleError(string message, Exception ex)
        {
            // Logging and reporting come before the dialog, so both are done even while the dialog
            // waits for the user.
            _logService.Log(this, "{0}: {1}", message, ex);
            _analyticsService.LogError(message, ex);
            await _alertService.ShowMessageAsync(message);
        }
    }
}

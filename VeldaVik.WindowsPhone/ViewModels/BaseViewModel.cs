/*
 * Base for view models: the constructor resolves each shared service from the given locator into a
 * field and then runs LoadData. Derived classes override LoadData. Because it is called only after
 * all services are set, overrides can use them, but not fields that their own constructors assign
 * later.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Services.Interfaces;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public abstract class BaseViewModel : ViewModelBase
    {
        protected readonly IAlertService AlertService;
        protected readonly IAnalyticsService AnalyticsService;
        public readonly IBroadcastService BroadcastService;
        protected readonly IFabric Fabric;
        protected readonly IFavoritesService FavoritesService;
        protected readonly ILogService Logger;
        protected readonly INavigationService NavigationService;
        protected readonly IRadioService RadioService;
        protected readonly IRecentService RecentService;
        protected readonly ISettingsService SettingsService;
        protected readonly IDeviceService DeviceService;
        protected readonly IStorageService StorageService;
        protected readonly IBackgroundAudioService BackgroundAudioService;

        protected BaseViewModel(IServiceLocator locator)
        {
            Logger = locator.GetInstance<ILogService>();
            AnalyticsService = locator.GetInstance<IAnalyticsService>();
            AlertService = locator.GetInstance<IAlertService>();
            SettingsService = locator.GetInstance<ISettingsService>();
            FavoritesService = locator.GetInstance<IFavoritesService>();
            RecentService = locator.GetInstance<IRecentService>();
            RadioService = locator.GetInstance<IRadioService>();
            NavigationService = locator.GetInstance<INavigationService>();
            Fabric = locator.GetInstance<IFabric>();
            BroadcastService = locator.GetInstance<IBroadcastService>();
            DeviceService= locator.GetInstance<IDeviceService>();
            StorageService = locator.GetInstance<IStorageService>();
            BackgroundAudioService = locator.GetInstance<IBackgroundAudioService>();

            // LoadData is virtual, so a derived override runs here before that class's constructor
            // body. The returned Task is discarded, so the constructor continues without waiting
            // for it to finish.
            LoadData();
        }

        /// <summary>
        /// Does nothing itself; overrides supply the loading and may await this base call first.
        /// </summary>
        public virtual async Task LoadData()
        {
            // Base Class Loaddata is empty
        }
    }
}

using System;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Views;
using VeldaVik.Common.Services.Implementations;
using VeldaVik.Common.Api;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Extensions;
using VeldaVik.Services.Implementations;
using VeldaVik.Services.Interfaces;
using VeldaVik.Views;

namespace VeldaVik.ViewModels
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// <para>
    /// Use the <strong>mvvmlocatorproperty</strong> snippet to add ViewModel
    /// properties to this locator.
    /// </para>
    /// <para>
    /// In Silverlight and WPF, place the ViewModelLocator in the App.xaml resources:
    /// </para>
    /// <code>
    /// &lt;Application.Resources&gt;
    ///     &lt;vm:ViewModelLocator xmlns:vm="clr-namespace:VeldaVik.ViewModels"
    ///                           x:Key="Locator" /&gt;
    /// &lt;/Application.Resources&gt;
    /// </code>
    /// <para>
    /// Then use:
    /// </para>
    /// <code>
    /// DataContext="{Binding Source={StaticResource Locator}, Path=ViewModelName}"
    /// </code>
    /// <para>
    /// You can also use Blend to do all this with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelLocator"/> class.
        /// </summary>
        public ViewModelLocator()
        {
            // This must run before anything resolves through ServiceLocator.Current, including the
            // factory lambdas below.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Factory lambdas run when an instance is first requested, so the services they
            // resolve only need to be registered by then, not earlier.
            SetupNavigation();

            RegisterServices();
            RegisterViewModels();
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        /// <value>The main.</value>
        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        /// <summary>
        /// Gets the Group property.
        /// </summary>
        /// <value>The group.</value>
        public GroupPageViewModel Group => ServiceLocator.Current.GetInstance<GroupPageViewModel>();

        /// <summary>
        /// Gets the About property.
        /// </summary>
        /// <value>The about.</value>
        public AboutPageViewModel About => ServiceLocator.Current.GetInstance<AboutPageViewModel>();

        /// <summary>
        /// Gets the Search property.
        /// </summary>
        /// <value>The search.</value>
        public SearchPageViewModel Search => ServiceLocator.Current.GetInstance<SearchPageViewModel>();

        /// <summary>
        /// Gets the Channel property.
        /// </summary>
        /// <value>The channel.</value>
        public ChannelPageViewModel Channel => ServiceLocator.Current.GetInstance<ChannelPageViewModel>(Guid.NewGuid().ToString());

        /// <summary>
        /// Sets up the navigation.
        /// </summary>
        private static void SetupNavigation()
        {
            // One instance is configured and returned by the factory below, so every resolve gets
            // this same configured service.
            NavigationService navigationService = new NavigationService();

            // pages
            ConfigureNavigationPage(navigationService, "Main", typeof(MainPage), typeof(MainViewModel));
            // These keys are the page keys passed to NavigateTo.
            ConfigureNavigationPage(navigationService, "About", typeof(AboutPage), typeof(AboutPageViewModel));
            ConfigureNavigationPage(navigationService, "Group", typeof(GroupPage), typeof(GroupPageViewModel));
            ConfigureNavigationPage(navigationService, "Search", typeof(SearchPage), typeof(SearchPageViewModel));
            ConfigureNavigationPage(navigationService, "Channel", typeof(ChannelPage), typeof(ChannelPageViewModel));

            // Registered after all pages are configured, since the factory hands out this one
            // object.
            SimpleIoc.Default.Register<INavigationService>(() => navigationService);
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        private static void RegisterServices()
        {
            // Type registrations are built by SimpleIoc through their constructors. Services
            // needing the locator get explicit factories instead.
            SimpleIoc.Default.Register<ILogService, LogService>();
            SimpleIoc.Default.Register<IDeviceService, DeviceService>();
            // ServiceLocator.Current is read when the factory runs, after SetLocatorProvider, so
            // it is SimpleIoc.Default.
            SimpleIoc.Default.Register<IApiService>(() => new ApiService(ServiceLocator.Current));
            SimpleIoc.Default.Register<IAlertService, AlertService>();
            SimpleIoc.Default.Register<IAnalyticsService, AnalyticsService>();
            SimpleIoc.Default.Register<IStorageService, StorageService>();
            SimpleIoc.Default.Register<ISettingsService, SettingsService>();
            SimpleIoc.Default.Register<IFabric>(() => new Fabric(ServiceLocator.Current));
            SimpleIoc.Default.Register<IRadioService>(() => new RadioService(ServiceLocator.Current));
            SimpleIoc.Default.Register<IRecentService>(() => new RecentService(ServiceLocator.Current));
            // The qualified name picks FavoritesService from VeldaVik.Services.Implementations.
            SimpleIoc.Default.Register<IFavoritesService>(() => new Services.Implementations.FavoritesService(ServiceLocator.Current));
            SimpleIoc.Default.Register<IBackgroundAudioService>(() => new BackgroundAudioService(ServiceLocator.Current));
            SimpleIoc.Default.Register<ICacheService, CacheService>();
            SimpleIoc.Default.Register<IBroadcastService>(() => new BroadcastService(ServiceLocator.Current));
            SimpleIoc.Default.Register<IStartupService>(() => new StartupService(ServiceLocator.Current));
        }

        /// <summary>
        /// Registers the view models.
        /// </summary>
        private static void RegisterViewModels()
        {
            // Each view model gets the same string as its navigation key.
            SimpleIoc.Default.Register(() => new MainViewModel("Main", ServiceLocator.Current));
            SimpleIoc.Default.Register(() => new AboutPageViewModel("About", ServiceLocator.Current));
            SimpleIoc.Default.Register(() => new GroupPageViewModel("Group", ServiceLocator.Current));
            SimpleIoc.Default.Register(() => new SearchPageViewModel("Search", ServiceLocator.Current));
            // The Channel property reads this with a new GUID key each time, so every ChannelPage
            // gets its own instance. The other view models are read without a key and are shared.
            SimpleIoc.Default.Register(() => new ChannelPageViewModel("Channel", ServiceLocator.Current));
        }

        /// <summary>
        /// Configures the navigation page.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="key">The key.</param>
        /// <param name="page">The page.</param>
        /// <param name="viewModelType">Type of the view model.</param>
        private static void ConfigureNavigationPage(NavigationService navigationService, string key, Type page, Type viewModelType)
        {
            navigationService.Configure(key, page);
            navigationService.Configure(key, page, viewModelType);
        }
    }
}

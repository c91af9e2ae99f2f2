/*
 * Hub page view model that builds six section view models and tracks which tab is selected.
 * Changing the tab deactivates the old section and then activates the new one. Page activation and
 * deactivation are passed on to the current section.
 */
using VeldaVik.Common.Utils;
using CommonServiceLocator;
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml.Navigation;

namespace VeldaVik.ViewModels
{
    public class MainViewModel : PageViewModel, IHubViewModel<SectionViewModel>
    {
        private int _selectedTabIndex;

        public RecentChannelsViewModel RecentChannels { get; }

        public FavoriteChannelsViewModel FavoriteChannels { get; }

        public AirViewModel Air { get; }

        public ProfessionalViewModel Professional { get; }

        public PersonalChannelsViewModel Personal { get; }

        public AboutViewModel About { get; }

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                // The old index is read before the new one is stored. There is no equality check,
                // so setting the same index deactivates that section and then activates it again.
                var oldIndex = _selectedTabIndex;
                _selectedTabIndex = value;
                RefreshSection(oldIndex);
                RaisePropertyChanged("SelectedTabIndex");
            }
        }

        public SectionViewModel[] Sections { get; }

        public MainViewModel(string pageId, IServiceLocator locator) : base(pageId, locator)
        {
            RecentChannels = Fabric.CreateRecentChannelsViewModel();
            FavoriteChannels = Fabric.CreateFavoriteChannelsViewModel();
            Air = Fabric.CreateAirViewModel();
            Professional = Fabric.CreateProfessionalViewModel();
            Personal = Fabric.CreatePersonalChannelsViewModel();
            About = Fabric.CreateAboutViewModel();

            // The order of this array fixes the tab indices: Recent is 0, Favorites 1, Air 2,
            // Professional 3, Personal 4 and About 5.
            Sections = new SectionViewModel[]
            {
                RecentChannels,
                FavoriteChannels,
                Air,
                Professional,
                Personal,
                About
            };

            // With the order above, the default index is 3.
            var indexOfDefaultSection = Array.IndexOf(Sections, Professional);
            // This runs through the setter while _selectedTabIndex is still 0. When no recent
            // channels exist, section 0 is deactivated and Professional, at index 3, is activated.
            SelectedTabIndex = RecentService.RecentChannels.Count > 0 
                ? 0
                : indexOfDefaultSection;
        }

        public async override Task Activate(NavigationEventArgs navigationArgs)
        {
            await base.Activate(navigationArgs);
            // Only the section at the current tab is activated.
            await Sections[SelectedTabIndex].Activated();
        }

        public async override Task Deactivate(NavigationEventArgs navigationArgs)
        {
            await base.Deactivate(navigationArgs);
            await Sections[SelectedTabIndex].Deactivated();
        }

        /// <summary>
        /// This is async void, so callers don't wait for it. Deactivation of the old section
        /// completes before the new section is activated.
        /// </summary>
        public async void RefreshSection(int oldIndex)
        {
            await Sections[oldIndex].Deactivated();
            await Sections[_selectedTabIndex].Activated();
        }
    }
}

/*
 * Shows the AboutUs and Development sections as tabs of one page and keeps one of them active. The
 * tab comes from the navigation parameter, except on back navigation, where the previous tab
 * stays. Each change of SelectedTabIndex deactivates the old section and activates the new one
 * through RefreshSection.
 */
using VeldaVik.Common.Utils;
using CommonServiceLocator;
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml.Navigation;

namespace VeldaVik.ViewModels
{
    public class AboutPageViewModel : PageViewModel, IHubViewModel<SectionViewModel>
    {
        private int _selectedTabIndex;

        #region Public properties

        public AboutUsViewModel AboutUs
        {
            get;
            private set;
        }

        public DevelopmentViewModel Development
        {
            get;
            private set;
        }

        public SectionViewModel[] Sections
        {
            get;
            private set;
        }

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                var oldValue = _selectedTabIndex;
                // Stored before RefreshSection runs, because that method reads this field to find
                // the section to activate.
                _selectedTabIndex = value;

                // Not awaited, so the change notification below can fire before the sections
                // finish switching. Setting the same index deactivates and then reactivates that
                // section.
                RefreshSection(oldValue);

                RaisePropertyChanged("SelectedTabIndex");
            }
        }


        #endregion


        #region Constructor

        public AboutPageViewModel(string pageId, IServiceLocator locator)
            : base(pageId, locator)
        {
            AboutUs = Fabric.CreateAboutUsViewModel();
            Development = Fabric.CreateDevelopmentViewModel();

            // The array order fixes the tab indices: 0 is AboutUs and 1 is Development. Any other
            // index throws in RefreshSection.
            Sections = new SectionViewModel[] { AboutUs, Development };
        }

        #endregion

        public async override Task Activate(NavigationEventArgs navigationArgs)
        {
            await base.Activate(navigationArgs);

            if (navigationArgs.NavigationMode != NavigationMode.Back)
            {
                // A null parameter, as sent by the menu's About item, selects tab 0. The
                // Development item sends 1.
                var tab = this.GetParamOrDefault<int?>(navigationArgs);
                if (tab == null)
                {
                    SelectedTabIndex = 0;
                }
                else
                {
                    SelectedTabIndex = (int)tab;
                }
            }
        }

        public async void RefreshSection(int oldIndex)
        {
            await Sections[oldIndex].Deactivated();
            await Sections[_selectedTabIndex].Activated();
        }
    }
}

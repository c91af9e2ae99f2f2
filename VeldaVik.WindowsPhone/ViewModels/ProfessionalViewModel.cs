/*
 * Fetches channel groups from RadioService for the selected grouping, Subject by default or
 * Professional, and exposes them as a bindable list. Activation fetches only while no list has
 * been loaded yet. The two grouping commands switch SelectedGroupType and then refetch. Clicking a
 * group navigates to GroupPageViewModel with that group and the current list.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using VeldaVik.Extensions;
using CommonServiceLocator;
using Windows.UI.Xaml.Controls;

namespace VeldaVik.ViewModels
{
    public class ProfessionalViewModel : SectionViewModel
    {
        private ObservableCollection<IChannelGroup> _groups;
        /// <summary>
        /// Starting at Subject means the first activation fetches subject groups and IsGroupByTheme
        /// starts out true.
        /// </summary>
        private ChannelGroupType _selectedGroupType = ChannelGroupType.Subject;

        public ProfessionalViewModel(string title, IServiceLocator locator) : base(title, locator)
        {
            // RelayCommand runs the async lambda without awaiting it, so Groups changes only
            // later, when the fetch finishes.
            GroupByGenreCommand = new RelayCommand(async () => await GroupByGenre());
            GroupByThemeCommand = new RelayCommand(async () => await GroupByTheme());
        }

        public override async Task Activated()
        {
            await base.Activated();
            // Groups stays null until the first fetch assigns it, so later activations keep the
            // loaded list and only the commands refetch.
            if (Groups == null)
            {
                await UpdateGroups();
            }
        }

        public ICommand GroupByGenreCommand { get; }

        private async Task GroupByGenre()
        {
            SelectedGroupType = ChannelGroupType.Professional;
            await UpdateGroups();
        }

        public ICommand GroupByThemeCommand { get; }

        private async Task GroupByTheme()
        {
            SelectedGroupType = ChannelGroupType.Subject;
            await UpdateGroups();
        }

        public bool IsGroupByTheme => SelectedGroupType == ChannelGroupType.Subject;

        public ChannelGroupType SelectedGroupType
        {
            get { return _selectedGroupType; }
            set
            {
                // There is no equality check, so choosing the current grouping again still raises
                // notifications, and the command still refetches.
                _selectedGroupType = value;
                RaisePropertyChanged(nameof(SelectedGroupType));
                // IsGroupByTheme is computed from this value, so it needs its own notification or
                // bindings would keep the stale flag.
                RaisePropertyChanged(() => IsGroupByTheme);
            }
        } 

        private async Task UpdateGroups()
        {
            Groups = await RadioService.GetGroups(SelectedGroupType);
        }

        public ObservableCollection<IChannelGroup> Groups
        {
            get { return _groups; }
            set
            {
                _groups = value;
                RaisePropertyChanged(nameof(Groups));
            }
        }

        private ICommand _groupSelectedCommand;

        /// <summary>
        /// Created on first access and then reused for every later read.
        /// </summary>
        public ICommand GroupSelectedCommand => _groupSelectedCommand ?? (_groupSelectedCommand = new RelayCommand<ItemClickEventArgs>(OnGroupSelected));

        private void OnGroupSelected(ItemClickEventArgs selectedObject)
        {
            var group = selectedObject.ClickedItem as IChannelGroup;
            // Clicks on items that are not IChannelGroup are ignored.
            if (group == null) return;

            // Passes the current Groups collection itself, not a copy, along with the clicked
            // group.
            NavigationService.NavigateToViewModel<GroupPageViewModel>(
                new GroupPageParams
                {
                    SelectedGroup = group,
                    Groups = Groups
                });
        }
    }
}

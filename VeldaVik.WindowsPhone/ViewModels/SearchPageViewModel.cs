using System;
using System.Linq;
using System.Threading.Tasks;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using CommonServiceLocator;
using Windows.UI.Xaml.Navigation;

namespace VeldaVik.ViewModels
{
    /// <summary>
    /// Class SearchPageViewModel.
    /// </summary>
    /// <seealso cref="VeldaVik.ViewModels.PageViewModel" />
    /// <seealso cref="VeldaVik.Common.Utils.IHubViewModel{VeldaVik.ViewModels.SearchViewModel}" />
    public class SearchPageViewModel : PageViewModel, IHubViewModel<SearchViewModel>
    {
        /// <summary>
        /// The _search query
        /// </summary>
        private string _searchQuery;

        /// <summary>
        /// The _selected tab index
        /// </summary>
        private int _selectedTabIndex;

        /// <summary>
        /// Gets or sets the index of the selected tab.
        /// </summary>
        /// <value>The index of the selected tab.</value>
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            // SelectedTabIndex must stay within 0..2, since RefreshSection indexes Sections
            // directly.
            set
            {
                // The old index is kept so RefreshSection can deactivate the tab being left after
                // the new tab has the query.
                var old = _selectedTabIndex;
                _selectedTabIndex = value;
                UpdateFilter();
                // RefreshSection is async void, so this setter returns before the old section is
                // deactivated and the new one activated.
                RefreshSection(old);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the search query.
        /// </summary>
        /// <value>The search query.</value>
        public string SearchQuery
        {
            get { return _searchQuery; }
            set
            {
                _searchQuery = value;
                RaisePropertyChanged();
                // Only the selected section gets the query here. The others get it from
                // RefreshSection when their tab is selected.
                UpdateFilter();
            }
        }

        /// <summary>
        /// Gets the sections.
        /// </summary>
        /// <value>The sections.</value>
        public SearchViewModel[] Sections { get; }

        /// <summary>
        /// Запускает страницу, создает представление страницы 
        /// </summary>
        /// <param name="pageId">Идентификатор страницы</param>
        /// <param name="locator">Функция доступа к реестру привязанных экземпляров</param>
        public SearchPageViewModel(string pageId, IServiceLocator locator) : base(pageId, locator)
        {
            // Tab order is Professional at 0, Personal at 1 and All at 2. Activate picks the tab
            // by filter, not by index.
            Sections = new[]
            {
                Fabric.CreateSearchViewModel(ChannelType.Professional),
                Fabric.CreateSearchViewModel(ChannelType.Personal),
                Fabric.CreateSearchViewModel(ChannelType.All)
            };
        }

        /// <summary>
        /// Вызывается при активации страницы
        /// </summary>
        /// <param name="navigationArgs">Аргументы события и данные состояния страницы</param>
        /// <returns>
        /// Задача, представляющая асинхронную операцию
        /// </returns>
        public override async Task Activate(NavigationEventArgs navigationArgs)
        {
            await base.Activate(navigationArgs);
            // The query is kept on back navigation, so a return shows the earlier search. Any
            // other navigation starts empty.
            if (navigationArgs.NavigationMode != NavigationMode.Back)
            {
                SearchQuery = string.Empty;
            }

            ChannelType? param = GetParamOrDefault<ChannelType?>(navigationArgs);


            // A missing parameter selects Professional. For example, navigating with
            // ChannelType.All selects index 2.
            SearchViewModel section = Sections.FirstOrDefault(q => q.SearchFilter == (param ?? ChannelType.Professional));
            if (section != null)
            {
                // Setting the same index again still deactivates and reactivates that section.
                SelectedTabIndex = Array.IndexOf(Sections, section);
            }
        }

        /// <summary>
        /// Обновляет фильтр
        /// </summary>
        private void UpdateFilter()
        {
            // ElementAtOrDefault gives null for an index out of range, so nothing is pushed then.
            var selected = Sections.ElementAtOrDefault(SelectedTabIndex);
            if (selected == null)
            {
                return;
            }

            selected.SearchQuery = SearchQuery;
        }

        /// <summary>
        /// Обновляет раздел
        /// </summary>
        /// <param name="oldIndex">старый индекс</param>
        public async void RefreshSection(int oldIndex)
        {
            await Sections[oldIndex].Deactivated();

            // This repeats UpdateFilter's assignment. SearchViewModel ignores an unchanged query,
            // so no second search runs.
            Sections[_selectedTabIndex].SearchQuery = SearchQuery;

            await Sections[_selectedTabIndex].Activated();
        }
    }
}

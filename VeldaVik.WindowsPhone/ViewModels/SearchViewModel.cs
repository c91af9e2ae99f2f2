using System.Collections.ObjectModel;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using CommonServiceLocator;
using Windows.ApplicationModel.Resources;

namespace VeldaVik.ViewModels
{
    /// <summary>
    /// Class SearchViewModel.
    /// </summary>
    /// <seealso cref="VeldaVik.ViewModels.SectionViewModel" />
    public class SearchViewModel : SectionViewModel
    {
        /// <summary>
        /// The _resource loader
        /// </summary>
        private readonly ResourceLoader _resourceLoader = new ResourceLoader();

        /// <summary>
        /// The _found channels
        /// </summary>
        private string _foundChannels;

        /// <summary>
        /// The _last criteria
        /// </summary>
        private string _lastCriteria;

        /// <summary>
        /// The _search query
        /// </summary>
        private string _searchQuery;

        /// <summary>
        /// The _search result channels
        /// </summary>
        private ObservableCollection<IChannel> _searchResultChannels;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchViewModel" /> class.
        /// </summary>
        /// <param name="searchFilter">The search filter.</param>
        /// <param name="title">The title.</param>
        /// <param name="locator">The locator.</param>
        public SearchViewModel(ChannelType searchFilter, string title, IServiceLocator locator) : base(title, locator)
        {
            // The filter is fixed for the life of the section, and it is what SearchPageViewModel
            // matches navigation parameters against.
            SearchFilter = searchFilter;
        }

        /// <summary>
        /// Gets the search filter.
        /// </summary>
        /// <value>The search filter.</value>
        public ChannelType SearchFilter { get; }

        /// <summary>
        /// Gets or sets the found channels.
        /// </summary>
        /// <value>The found channels.</value>
        public string FoundChannels
        {
            get { return _foundChannels; }
            set
            {
                _foundChannels = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the search result channels.
        /// </summary>
        /// <value>The search result channels.</value>
        public ObservableCollection<IChannel> SearchResultChannels
        {
            get { return _searchResultChannels; }
            set
            {
                _searchResultChannels = value;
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
                // An unchanged query returns early, so repeated assignments from the page start no
                // duplicate search.
                if (_searchQuery == value) return;

                _searchQuery = value;
                RaisePropertyChanged();
                ProcessSearchQuery();
            }
        }

        /// <summary>
        /// Process search query
        /// </summary>
        private async void ProcessSearchQuery()
        {
            // Null, empty and queries of one or two characters all map to the empty criteria. "a"
            // then "ab" run at most one search.
            string criteria = (string.IsNullOrEmpty(SearchQuery) || SearchQuery.Length < 3) ? string.Empty : SearchQuery;

            // _lastCriteria starts as null, so the first call searches even with empty criteria.
            if (criteria == _lastCriteria) return;

            _lastCriteria = criteria;
            // At most 20 channels are requested, limited to this section's channel type.
            SearchChannelsResults results = await RadioService.SearchChannels(criteria, SearchFilter, 20);
            // A newer query may have started while this one was awaited. That makes these results
            // stale, so they are dropped and only the latest criteria's results show.
            if (criteria != _lastCriteria) return;

            SearchResultChannels = results.Channels;
            // The count shown comes from FoundChannelsCount, not from the number of channels in
            // the list.
            FoundChannels = string.Format(_resourceLoader.GetString("FoundChannelsFormat"), results.FoundChannelsCount);
        }
    }
}

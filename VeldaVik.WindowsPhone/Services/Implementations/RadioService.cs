/*
 * Loads radio channel groups and channels through the API service and turns each raw result into a
 * view object through the fabric, returning observable collections. Group requests branch on the
 * requested ChannelGroupType to one of three API calls, and channel requests branch on the group's
 * own Type in the same way. A null result payload becomes an empty collection, while
 * single-channel lookups return null instead. Both dependencies are resolved once from the locator
 * in the constructor and shared by every method.
 */
using VeldaVik.Common.Api;
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Common.Utils;
using VeldaVik.Services.Interfaces;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace VeldaVik.Services.Implementations
{
    public class RadioService : IRadioService
    {
        private readonly IApiService _apiService;
        private readonly IFabric _fabric;

        public RadioService(IServiceLocator locator)
        {
            _apiService = locator.GetInstance<IApiService>();
            _fabric = locator.GetInstance<IFabric>();
        }

        /// <summary>
        /// Any group type not listed falls to the default branch and yields an empty collection
        /// rather than an exception.
        /// </summary>
        public async Task<ObservableCollection<IChannelGroup>> GetGroups(ChannelGroupType groupType)
        {
            switch (groupType)
            {
                case ChannelGroupType.Professional:
                    // Binds to the private parameterless overload, so this is not a recursive
                    // call.
                    return await this.GetGroups();
                    
                case ChannelGroupType.Subject:
                    return await GetSubjectGroups();

                case ChannelGroupType.Personal:
                    return await GetPersonalGroups();

                default:
                    return new ObservableCollection<IChannelGroup>();
            }
        }

        public async Task<ObservableCollection<IChannel>> GetGroupChannels(IChannelGroup group)
        {
            var channels = await GetChannels(group);
            return new ObservableCollection<IChannel>(channels);
        }

        /// <summary>
        /// Every channel goes into one group keyed by the group's lowercased title, so a group
        /// titled "Jazz" produces a single group keyed "jazz".
        /// </summary>
        public async Task<ObservableCollection<GroupedItem<IChannel>>> GetGroupedChannels(IChannelGroup group)
        {
            var channels = await GetChannels(group);
            return new ObservableCollection<GroupedItem<IChannel>>(new []
            {
                new GroupedItem<IChannel>(group.Title.ToLower(),  channels), 
            });
        }

        /// <summary>
        /// The count limit is sent to the API as text, so the default of 20 goes out as "20".
        /// </summary>
        public async Task<SearchChannelsResults> SearchChannels(string query, ChannelType channelType, int count = 20)
        {
            var allChannels = await _apiService.SearchChannels(query, count.ToString(), channelType);
            // A null Result or a null ResultList both produce an empty list with the count "0",
            // kept as a string to match AllCount.
            if (allChannels.Result?.ResultList == null)
            {
                return new SearchChannelsResults
                {
                    Channels = new ObservableCollection<IChannel>(),
                    FoundChannelsCount = "0"
                };
            }

           // FoundChannelsCount is taken from the API's AllCount, not from the number of channels
           // mapped here.
           return new SearchChannelsResults
            {
                Channels = new ObservableCollection<IChannel>(
                    allChannels.Result.ResultList.Select(q => _fabric.CreateChannelViewModel(q))),
                FoundChannelsCount = allChannels.Result.AllCount
            };
        }

        public async Task<IChannel> GetChannel(IChannel channel)
        {
            var result = await _apiService.GetChannel(channel);
            
            // The caller's channel Type is passed to the fabric along with the fetched data,
            // unlike search results, which are created without a type.
            return result.Result == null ? null : _fabric.CreateChannelViewModel(result.Result, channel.Type);
        }

        public async Task<IChannel> GetChannel(string id, ChannelType type)
        {
            var result = await _apiService.GetChannel(id, type);
            return result.Result == null ? null : _fabric.CreateChannelViewModel(result.Result, type);
        }

        private async Task<ObservableCollection<IChannelGroup>> GetGroups()
        {
            var result = await _apiService.GetGroups();
            // Select is lazy, so the fabric runs only when the ObservableCollection constructor
            // enumerates the sequence.
            var category = result?.Result?.Select(q => _fabric.CreateChannelGroup(q));

            return category == null ? new ObservableCollection<IChannelGroup>() : new ObservableCollection<IChannelGroup>(category);
        }
        
        private async Task<ObservableCollection<IChannelGroup>> GetPersonalGroups()
        {
            var result = await _apiService.GetPersonalGroups();
            var category = result?.Result?.Select(q => _fabric.CreateChannelGroup(q));

            return category == null ? new ObservableCollection<IChannelGroup>() : new ObservableCollection<IChannelGroup>(category);
        }

        private async Task<ObservableCollection<IChannelGroup>> GetSubjectGroups()
        {
            var result = await _apiService.GetSubjects();
            var category = result?.Result?.Select(q => _fabric.CreateChannelGroup(q));

            return category == null ? new ObservableCollection<IChannelGroup>() : new ObservableCollection<IChannelGroup>(category);
        }

        /// <summary>
        /// The sequence returned here is still lazy, and both public callers materialize it into a
        /// collection. Each null response falls back to an empty array, so callers never receive
        /// null.
        /// </summary>
        private async Task<IEnumerable<IChannel>> GetChannels(IChannelGroup group)
        {
            switch (group.Type)
            {
                case ChannelGroupType.Professional:
                    var result =  await _apiService.GetChannelsForGroup(group);
                    return result?.Result?.Select(q => _fabric.CreateChannelViewModel(q)) ?? new IChannel[0];
                case ChannelGroupType.Subject:
                    var response = await _apiService.GetChannelsForSubject(group); 
                    return response?.Result?.Select(q => _fabric.CreateChannelViewModel(q)) ?? new IChannel[0];
                case ChannelGroupType.Personal:
                    var personalResult = await _apiService.GetChannelsForPersonalGroup(group);
                    return personalResult?.Result?.Select(q => _fabric.CreateChannelViewModel(q)) ?? new IChannel[0];
                // Unknown group types give no channels and make no API call.
                default:
                    return new IChannel[0];
            }
        }
    }
}

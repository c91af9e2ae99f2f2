/*
 * Declares the app's catalogue calls: groups, subjects and personal groups, the channels in each,
 * one channel's details, its stream server, the track on air, broadcast history and search. Most
 * calls return their model wrapped in ApiResponse, but both GetServer overloads return a bare
 * Server. A channel can be named either by an IChannel or by an id with a ChannelType, and the
 * optional count and region strings default to null.
 */
using System.Net.Http;
using System.Threading.Tasks;
using VeldaVik.Common.Api.Enums;
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VeldaVik.Common.Api
{
    public interface IApiService
    {
        Task<ApiResponse<Group[]>> GetGroups();
        Task<ApiResponse<Subject[]>> GetSubjects();
        Task<ApiResponse<PersonalGroup[]>> GetPersonalGroups();
        Task<ApiResponse<Channel[]>> GetChannelsForGroup(IChannelGroup group);
        Task<ApiResponse<Channel[]>> GetChannelsForSubject(IChannelGroup group);
        Task<ApiResponse<PersonalChannel[]>> GetChannelsForPersonalGroup(IChannelGroup group);
        Task<ApiResponse<Channel>> GetChannel(IChannel channel);
        Task<Server> GetServer(IChannel channel, string region = null);
        Task<ApiResponse<Track>> GetTrack(IChannel channel);
        Task<ApiResponse<Broadcast[]>> GetBroadcastHistory(IChannel channel, string count = null);
        Task<ApiResponse<SearchResults>> SearchChannels(string searchQuery, string count,
            ChannelType channelType = ChannelType.All);

        Task<ApiResponse<Channel>> GetChannel(string id, ChannelType type);
        Task<Server> GetServer(string channelId, ChannelType type, string region = null);
    }
}

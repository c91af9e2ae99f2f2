/*
 * Asynchronous access to the channel catalogue: groups of a given group type, channel search,
 * lookup of one channel, and a group's channels as a flat or grouped list.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;

namespace VeldaVik.Common.Services.Interfaces
{
	public interface IRadioService
	{
		Task<ObservableCollection<IChannelGroup>> GetGroups(ChannelGroupType groupType);
		/// <summary>
		/// Callers that leave out count ask for 20 results.
		/// </summary>
		Task<SearchChannelsResults> SearchChannels(string query, ChannelType channelType, int count = 20);
		Task<IChannel> GetChannel(IChannel channel);
		Task<IChannel> GetChannel(string id, ChannelType type);
		Task<ObservableCollection<GroupedItem<IChannel>>> GetGroupedChannels(IChannelGroup group);
		Task<ObservableCollection<IChannel>> GetGroupChannels(IChannelGroup group);
	}
}

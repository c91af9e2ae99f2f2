/*
 * Keeps a most-recent-first list of channel states, loaded from storage in Init and updated
 * whenever the broadcast service reports a channel starting. Each update saves the whole list
 * under one key and raises RecentListChanged with the channel added, moved or dropped. Init must
 * run before any broadcast event, since the handler reads RecentChannels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Common.Utils;
using VeldaVik.Services.Interfaces;
using CommonServiceLocator;

namespace VeldaVik.Services.Implementations
{
    public class RecentService : IRecentService, IAsyncInitable
    {
	    private readonly IFabric _fabric;
	    private readonly IStorageService _storageService;
	    public IList<ChannelState> RecentChannels { get; private set; }
		public event Action<RecentChangedEventArgs> RecentListChanged = e => {};

	    public RecentService(IServiceLocator locator)
	    {
		    _storageService = locator.GetInstance<IStorageService>();
		    _fabric = locator.GetInstance<IFabric>();
	    }

	    public async Task Init()
        {
            var list = await _storageService.GetObject<List<ChannelState>>(RecentChannelsKey);
            // A missing stored list gives an empty one, so RecentChannels is not null after Init.
            RecentChannels = list ?? new List<ChannelState>();
            ServiceLocator.Current.GetInstance<IBroadcastService>().ChannelStateChanged +=
                BroadcastServiceOnChannelStateChanged;
        }

	    private async void BroadcastServiceOnChannelStateChanged(object sender, ChannelPlayStateChangedArgs args)
	    {
		    if (args.State != ChannelPlayState.Start) return;

		    var channel = args.Channel.GetState();

		    // Contains relies on ChannelState equality; a channel already present moves to the
		    // front instead of being added twice.
		    if (RecentChannels.Contains(channel))
		    {
			    RecentChannels.Remove(channel);
			    RecentChannels.Insert(0, channel);
				await _storageService.SaveObject(RecentChannelsKey, RecentChannels);
				RecentListChanged(new RecentChangedEventArgs(null, null, args.Channel));
				return;
		    }

		    IChannel removedChannel = null;
		    // With ten entries, the last one (index 9) is dropped and reported as removed before
		    // the new channel goes in first.
		    if (RecentChannels.Count == MaxRecentCount)
		    {
			    removedChannel = _fabric.CreateChannelViewModel(RecentChannels.ElementAt(MaxRecentCount - 1));
			    RecentChannels.RemoveAt(MaxRecentCount - 1);
		    }
		    RecentChannels.Insert(0, channel);
		    await _storageService.SaveObject(RecentChannelsKey, RecentChannels);
		    RecentListChanged(new RecentChangedEventArgs(removedChannel, args.Channel, null));
	    }

	    private const string RecentChannelsKey = "recentChannels";
	    private const int MaxRecentCount = 10;
    }
}

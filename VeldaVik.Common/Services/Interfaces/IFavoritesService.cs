/*
 * Describes the favorite channels: a list of saved ChannelState values, a check and a toggle per
 * channel, and an event raised with the affected channel.
 */
using System;
using System.Collections.Generic;
using VeldaVik.Common.Utils;

namespace VeldaVik.Common.Services.Interfaces
{
	public interface IFavoritesService : IAsyncInitable
	{
		IList<ChannelState> FavoriteChannels { get; }
		bool IsFavorite(IChannel channel);
		void ToggleFavoriteChannel(IChannel channel);
		event Action<IChannel> FavoriteStateChanged;
	}
}

/*
 * Recent channels are kept as ChannelState values, and an event with RecentChangedEventArgs is
 * raised when the list changes.
 */
using System;
using System.Collections.Generic;
using VeldaVik.Common.Utils;

namespace VeldaVik.Common.Services.Interfaces
{
	public interface IRecentService : IAsyncInitable
	{
		event Action<RecentChangedEventArgs> RecentListChanged;
		IList<ChannelState> RecentChannels { get; }
	}
}

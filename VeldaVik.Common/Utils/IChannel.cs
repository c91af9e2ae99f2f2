/*
 * A channel has read-only identity and display data, settable favorite and playing flags, and a
 * ChannelState snapshot through IRestorable.
 */
using System;
using VeldaVik.Common.Enums;

namespace VeldaVik.Common.Utils
{
	public interface IChannel : IRestorable<ChannelState>
	{
		string Id { get; }
		string Title { get; }
		string Description { get; }
		string ImageUrl { get; }
		ChannelType Type { get; }
		bool IsFavorite { get; set; }
		bool IsPlaying { get; set; }
	}
}

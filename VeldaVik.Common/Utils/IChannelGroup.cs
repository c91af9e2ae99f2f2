/*
 * Read-only description of a channel group: id, title, image URL and group type.
 */
using VeldaVik.Common.Enums;

namespace VeldaVik.Common.Utils
{
	public interface IChannelGroup
	{
		string Id { get; }
		string Title { get; }
		string ImageUrl { get; }
		ChannelGroupType Type { get; }
	}
}

/*
 * GetState returns a state value of type T; IChannel uses this to produce a ChannelState.
 */
namespace VeldaVik.Common.Utils
{
	public interface IRestorable<T>
	{
		T GetState();
	}
}

/*
 * Event data that carries a channel and its new play state; both are set once in the constructor.
 */
using System;
using VeldaVik.Common.Enums;

namespace VeldaVik.Common.Utils
{
    public class ChannelPlayStateChangedArgs: EventArgs
    {
        public IChannel Channel { get; }
        public ChannelPlayState State { get; }

        public ChannelPlayStateChangedArgs(IChannel channel, ChannelPlayState state)
        {
            Channel = channel;
            State = state;
        }
    }
}

/*
 * Pairs a channel state with a stream URL; two streams are equal when their channels are equal,
 * whatever their URLs.
 */
using System;

namespace VeldaVik.Common.Utils
{
    public sealed class MediaStream : IEquatable<MediaStream>
    {
        public ChannelState Channel { get; set; }
        public string Url { get; set; }

        public MediaStream()
        {

        }

        public MediaStream(ChannelState channel, string url)
        {
            Channel = channel;
            Url = url;
        }

        public bool Equals(MediaStream other)
        {
            if (other == null)
            {
                return false;
            }
            return Channel.Equals(other.Channel);
        }

        public override bool Equals(Object obj)
        {
            if (obj is MediaStream)
            {
                return Equals((MediaStream)obj);
            }
            // An argument that is not a MediaStream cannot be this same reference, so reference
            // equality always gives false here.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Uses the channel's Title-based hash, which fits equality based on the channel alone.
            return Channel.GetHashCode();
        }
    }
}

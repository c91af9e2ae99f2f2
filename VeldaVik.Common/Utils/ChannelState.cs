/*
 * Holds a channel's id, title, image, description and type as a mutable object. It equals another
 * ChannelState or any IChannel with the same Id, Title and Type; ImageUrl and Description play no
 * part.
 */
using System;
using VeldaVik.Common.Enums;

namespace VeldaVik.Common.Utils
{
    public class ChannelState : IEquatable<IChannel>, IEquatable<ChannelState>
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public string Description { get; set; }
        public ChannelType Type { get; set; }

        public ChannelState(string title, string id, string imageUrl, ChannelType type, string description)
        {
            Title = title;
            Id = id;
            ImageUrl = imageUrl;
            Type = type;
            Description = description;
        }

        public bool Equals(ChannelState other)
        {
            if (other == null)
            {
                return false;
            }
            return Id == other.Id
                   && Title == other.Title
                   && Type == other.Type;
        }

        public bool Equals(IChannel other)
        {
            if (other == null)
            {
                return false;
            }
            return Id == other.Id
                   && Title == other.Title
                   && Type == other.Type;
        }

        public ChannelState GetState() => this;

        /// <summary>
        /// The IChannel match is tried first, so an object implementing both compares through that
        /// overload; the result is the same, because both overloads check the same three fields.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var otherChannel = obj as IChannel;
            if (otherChannel != null)
            {
                return Equals(otherChannel);
            }
            var otherChannelState = obj as ChannelState;
            return otherChannelState != null && Equals(otherChannelState);
        }

        /// <summary>
        /// Hashing only Title keeps equal objects on equal hashes, because equality requires equal
        /// titles.
        /// </summary>
        public override int GetHashCode()
        {
            return Title.GetHashCode();
        }
    }
}

/*
 * Maps a channel group type to a channel type and reads titles through that channel type.
 * Professional and Subject groups both map to Professional, and Personal maps to Personal. Any
 * other value throws ArgumentOutOfRangeException, so both title methods throw for it too.
 */
using System;
using VeldaVik.Common.Enums;

namespace VeldaVik.Common.Enums
{
    public static class ChannelGroupTypeExtensions
    {
        public static ChannelType GetChannelType(this ChannelGroupType @this)
        {
            switch (@this)
            {
                case ChannelGroupType.Professional:
                case ChannelGroupType.Subject:
                    {
                        return ChannelType.Professional;
                    }
                case ChannelGroupType.Personal:
                    {
                        return ChannelType.Personal;
                    }
                default: throw new ArgumentOutOfRangeException(nameof(@this), @this, null);
            }
        }

        public static string GetTitle(this ChannelGroupType @this)
        {
            return @this.GetChannelType().GetTitle();
        }

        public static string GetLocalizedTitle(this ChannelGroupType @this)
        {
            return @this.GetChannelType().GetLocalizedTitle();
        }
    }
}

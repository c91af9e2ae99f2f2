/*
 * Converts channel types to and from short title strings, and gives each type a localized title, a
 * default stream format and a default audio quality.
 */
using Windows.ApplicationModel.Resources;

namespace VeldaVik.Common.Enums
{
    public static class ChannelTypeExtensions
    {
        /// <summary>
        /// Matching is case-sensitive. "all", null and any other string fall to All, so the "all"
        /// that GetTitle gives for All still maps back to All.
        /// </summary>
        public static ChannelType CreateFromTitle(string title)
        {
            switch (title)
            {
                case "personal":
                    {
                        return ChannelType.Personal;
                    }
                case "channel":
                    {
                        return ChannelType.Professional;
                    }
                default:
                    {
                        return ChannelType.All;
                    }
            }
        }

        /// <summary>
        /// Returns the string that CreateFromTitle reads back; values outside the three listed give
        /// null.
        /// </summary>
        public static string GetTitle(this ChannelType @this)
        {
            switch (@this)
            {
                case ChannelType.Professional:
                    {
                        return "channel";
                    }
                case ChannelType.Personal:
                    {
                        return "personal";
                    }
                case ChannelType.All:
                    {
                        return "all";
                    }
                default: return null;
            }
        }

        /// <summary>
        /// A new ResourceLoader is created on each call and reads a fixed resource key per type;
        /// values outside the three listed give null.
        /// </summary>
        public static string GetLocalizedTitle(this ChannelType @this)
        {
            var resourceLoader = new ResourceLoader();
            switch (@this)
            {
                case ChannelType.Professional:
                    {
                        return resourceLoader.GetString("ProfessionalSectionTitle");
                    }
                case ChannelType.Personal:
                    {
                        return resourceLoader.GetString("PersonalSectionTitle");
                    }
                case ChannelType.All:
                    {
                        return resourceLoader.GetString("AllSectionTitle");
                    }
                default: return null;
            }
        }

        /// <summary>
        /// All and any unlisted value have no default format and give null, so callers must handle
        /// null.
        /// </summary>
        public static string GetDefaultChannelFormat(this ChannelType @this)
        {
            switch (@this)
            {
                case ChannelType.Professional:
                    return "MP3";
                case ChannelType.Personal:
                    return "AAC";
                case ChannelType.All:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Quality is returned as text, not a number: "128" for Professional, "64" for Personal and
        /// null otherwise.
        /// </summary>
        public static string GetDefaultChannelAudioQuality(this ChannelType @this)
        {
            switch (@this)
            {
                case ChannelType.Professional:
                    return "128";
                case ChannelType.Personal:
                    return "64";
                case ChannelType.All:
                default:
                    return null;
            }
        }
    }
}

/*
 * Adapts three API models, or explicit values, to a single IChannelGroup and tags each with a
 * ChannelGroupType: Professional, Personal or Subject. All values are set once in a constructor.
 */
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public class GroupViewModel : BaseViewModel, IChannelGroup
    {
        public string Id { get; }
        public string Title { get; }
        public string ImageUrl { get; }
        public ChannelGroupType Type { get; }

        public GroupViewModel(Group group, IServiceLocator locator) : base(locator)
        {
            Id = group.GroupId;
            Title = group.Name;
            ImageUrl = group.PicUrlSquare;
            Type = ChannelGroupType.Professional;
        }

        /// <summary>
        /// A personal group supplies no picture, so ImageUrl stays null.
        /// </summary>
        public GroupViewModel(PersonalGroup group, IServiceLocator locator) : base(locator)
        {
            Id = group.Id;
            Title = group.Name;
            Type = ChannelGroupType.Personal;
        }

        public GroupViewModel(Subject subject, IServiceLocator locator) : base(locator)
        {
            Id = subject.Uid;
            Title = subject.Title;
            ImageUrl = subject.PicUrlSquare;
            Type = ChannelGroupType.Subject;
        }

        /// <summary>
        /// This constructor lets the caller choose the type, and ImageUrl stays null.
        /// </summary>
        public GroupViewModel(string id, string title, ChannelGroupType type, IServiceLocator locator) : base(locator)
        {
            Id = id;
            Title = title;
            Type = type;
        }
    }
}

/*
 * Declares the factory that turns API models and stored data into the app's page view models,
 * channel groups, channels, tracks and menu items. It also converts channels to and from
 * MediaStream and its serialized string form, which BackgroundAudioService puts in its messages to
 * the background audio task.
 */
using System.Windows.Input;
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using VeldaVik.ViewModels;
using Windows.UI.Xaml.Media.Imaging;

namespace VeldaVik.Services.Interfaces
{
    /// <summary>
    /// Makes the view models, channel groups, tracks and media streams of the app.
    /// </summary>
    public interface IFabric
    {
        RecentChannelsViewModel CreateRecentChannelsViewModel();
        FavoriteChannelsViewModel CreateFavoriteChannelsViewModel();
        AirViewModel CreateAirViewModel();
        ProfessionalViewModel CreateProfessionalViewModel();
        PersonalChannelsViewModel CreatePersonalChannelsViewModel();
        SearchViewModel CreateSearchViewModel(ChannelType type);
        AboutViewModel CreateAboutViewModel();
        AboutUsViewModel CreateAboutUsViewModel();
        DevelopmentViewModel CreateDevelopmentViewModel();
        ChannelStateViewModel CreateChannelStateViewModel(IChannel channel);
        ChannelInfoViewModel CreateChannelInfoViewModel(IChannel channel);
        MenuItemViewModel CreateMenuItem(string title, BitmapImage image, ICommand command);

        IChannelGroup CreateChannelGroup(Group group);
        IChannelGroup CreateChannelGroup(PersonalGroup group);
        IChannelGroup CreateChannelGroup(Subject subject);
        IChannelGroup CreateAirGroup();

        /// <summary>
        /// Channels come from five sources, and every overload returns the common IChannel. A
        /// Channel is taken as professional unless another type is passed.
        /// </summary>
        IChannel CreateChannelViewModel(Channel channel, ChannelType channelType = ChannelType.Professional);
        IChannel CreateChannelViewModel(PersonalChannel channel);
        IChannel CreateChannelViewModel(ChannelState channel);
        IChannel CreateChannelViewModel(SearchResult searchEntry);
        IChannel CreateChannelViewModel(MediaStream stream);

        string CreateSerializedMediaStream(ChannelState channel, string url = null);
        string CreateSerializedMediaStream(IChannel channel, string url = null);
        MediaStream CreateMediaStream(string serializedData);
        MediaStream CreateMediaStream(ChannelState channel);

        ITrack CreateTrackViewModel(Track track, string channelName);
        ITrack CreateTrackViewModel(Broadcast broadcast, string channelName);
    }
}

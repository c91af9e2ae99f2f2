/*
 * Builds view models and serialized media stream payloads, giving each created view model the
 * shared service locator so it can resolve its own dependencies. Section view models take their
 * titles from the app's string resources through one ResourceLoader. Every channel view model
 * passes through SetPlayingStateForChannelIfNeeded, which asks the broadcast service whether that
 * channel is the one now playing. Media streams round-trip as JSON through Newtonsoft.Json, and a
 * payload that fails to deserialize yields null rather than an exception.
 */
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Common.Utils;
using VeldaVik.Services.Interfaces;
using VeldaVik.ViewModels;
using CommonServiceLocator;
using System;
using System.Windows.Input;
using Windows.ApplicationModel.Resources;
using Windows.UI.Xaml.Media.Imaging;

namespace VeldaVik.Services.Implementations
{
    public class Fabric : IFabric
    {
        #region fields

        /// <summary>
        /// Handed to every created view model and also used on each channel creation to resolve
        /// IBroadcastService.
        /// </summary>
        private readonly IServiceLocator _locator;
        /// <summary>
        /// A parameterless ResourceLoader reads the default resource map; each title is looked up
        /// by key when its view model is created.
        /// </summary>
        private readonly ResourceLoader _resourceLoader = new ResourceLoader();

        #endregion

        #region construction

        public Fabric(IServiceLocator locator)
        {
            _locator = locator;
        }

        #endregion

        #region public api

        public RecentChannelsViewModel CreateRecentChannelsViewModel()
        {
            return new RecentChannelsViewModel(_resourceLoader.GetString("RecentSectionTitle"), _locator);
        }

        public FavoriteChannelsViewModel CreateFavoriteChannelsViewModel()
        {
            return new FavoriteChannelsViewModel(_resourceLoader.GetString("FavoritesSectionTitle"), _locator);
        }

        public AirViewModel CreateAirViewModel()
        {
            return new AirViewModel(_resourceLoader.GetString("AirSectionTitle"), _locator);
        }

        public ProfessionalViewModel CreateProfessionalViewModel()
        {
            return new ProfessionalViewModel(_resourceLoader.GetString("ProfessionalSectionTitle"), _locator);
        }

        public PersonalChannelsViewModel CreatePersonalChannelsViewModel()
        {
            return new PersonalChannelsViewModel(_resourceLoader.GetString("PersonalSectionTitle"), _locator);
        }

        public SearchViewModel CreateSearchViewModel(ChannelType type)
        {
            // Search titles come from the channel type's own extension method, not from the
            // resource loader.
            var title = type.GetLocalizedTitle();
            return new SearchViewModel(type, title, _locator);
        }

        public AboutViewModel CreateAboutViewModel()
        {
            return new AboutViewModel(_resourceLoader.GetString("AboutAppSectionTitle"), _locator);
        }

        public IChannelGroup CreateChannelGroup(Group group)
        {
            return new GroupViewModel(group, _locator);
        }

        public IChannelGroup CreateChannelGroup(PersonalGroup group)
        {
            return new GroupViewModel(group, _locator);
        }

        public IChannelGroup CreateChannelGroup(Subject subject)
        {
            return new GroupViewModel(subject, _locator);
        }

        public IChannelGroup CreateAirGroup()
        {
            // Builds the air group from a fixed id string, the air section title and the
            // Professional group type, not from an API model.
            return new GroupViewModel("1", _resourceLoader.GetString("AirSectionTitle"), ChannelGroupType.Professional,
                _locator);
        }

        public MenuItemViewModel CreateMenuItem(string title, BitmapImage image, ICommand command)
        {
            return new MenuItemViewModel(_locator, title, image, command);
        }

        /// <summary>
        /// The channel type is Professional when the caller omits it.
        /// </summary>
        public IChannel CreateChannelViewModel(Channel channel, ChannelType channelType = ChannelType.Professional)
        {
            return SetPlayingStateForChannelIfNeeded(new ChannelViewModel(channel, _locator, channelType));
        }

        public IChannel CreateChannelViewModel(PersonalChannel channel)
        {
            return SetPlayingStateForChannelIfNeeded(new ChannelViewModel(channel, _locator));
        }

        public IChannel CreateChannelViewModel(ChannelState channel)
        {
            return SetPlayingStateForChannelIfNeeded(new ChannelViewModel(channel, _locator));
        }

        public IChannel CreateChannelViewModel(SearchResult searchEntry)
        {
            return SetPlayingStateForChannelIfNeeded(new ChannelViewModel(searchEntry, _locator));
        }

        /// <summary>
        /// Only the stream's channel reaches the view model; the stream's url is not passed on.
        /// </summary>
        public IChannel CreateChannelViewModel(MediaStream stream)
        {
            return SetPlayingStateForChannelIfNeeded(new ChannelViewModel(stream.Channel, _locator));
        }

        /// <summary>
        /// Wraps the state and optional url in a MediaStream and serializes it to JSON;
        /// CreateMediaStream(string) reverses this.
        /// </summary>
        public string CreateSerializedMediaStream(ChannelState channel, string url = null)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new MediaStream(channel, url));
        }

        /// <summary>
        /// Malformed or null input makes Newtonsoft throw, which is caught here, so callers must
        /// check the result for null.
        /// </summary>
        public MediaStream CreateMediaStream(string serializedData)
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<MediaStream>(serializedData);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The stream gets no url, like the serializing overloads when url is omitted.
        /// </summary>
        public MediaStream CreateMediaStream(ChannelState channel)
        {
            return new MediaStream(channel, null);
        }

        /// <summary>
        /// Works like the ChannelState overload after taking the state from the channel, so channel
        /// must not be null.
        /// </summary>
        public string CreateSerializedMediaStream(IChannel channel, string url = null)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new MediaStream(channel.GetState(), url));
        }

        public ITrack CreateTrackViewModel(Track track, string channelName)
        {
            return new TrackViewModel(track, _locator, channelName);
        }

        public ITrack CreateTrackViewModel(Broadcast broadcast, string channelName)
        {
            return new TrackViewModel(broadcast, _locator, channelName);
        }

        public AboutUsViewModel CreateAboutUsViewModel()
        {
            return new AboutUsViewModel(_resourceLoader.GetString("AboutSectionTitle"), _locator);
        }

        public DevelopmentViewModel CreateDevelopmentViewModel()
        {
            return new DevelopmentViewModel(_resourceLoader.GetString("DevelopmentSectionTitle"), _locator);
        }

        public ChannelStateViewModel CreateChannelStateViewModel(IChannel channel)
        {
            return new ChannelStateViewModel(channel, _locator);
        }

        public ChannelInfoViewModel CreateChannelInfoViewModel(IChannel channel)
        {
            return new ChannelInfoViewModel(channel, _resourceLoader.GetString("ChannelInfoSectionTitle"), _locator);
        }

        #endregion

        #region  private methods

        /// <summary>
        /// Returns the instance it receives. IsPlaying is set to true only when the broadcast
        /// service has an active channel equal to this one and is playing, so a new view model of
        /// the playing channel shows as playing; IsPlaying is never set to false here.
        /// </summary>
        private IChannel SetPlayingStateForChannelIfNeeded(IChannel channel)
        {
            var broadcastService = _locator.GetInstance<IBroadcastService>();
            // A null channel or no active channel returns before any comparison.
            if (channel == null || broadcastService.ActiveChannel == null) return channel;

            if (broadcastService.ActiveChannel.Equals(channel) && broadcastService.IsPlaying)
                channel.IsPlaying = true;

            return channel;
        }

        #endregion
    }
}

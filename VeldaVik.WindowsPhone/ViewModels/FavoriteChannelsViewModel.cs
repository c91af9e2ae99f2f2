/*
 * Keeps a section's list of favourite channels up to date through two service events it subscribes
 * to in its constructor. Favourite changes add or remove entries, and broadcast state changes set
 * the playing flag on a matching entry. LoadData builds the list from the favourites service
 * through the factory. FavoriteChannels stays null until LoadData runs while the service has
 * favourites.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public class FavoriteChannelsViewModel : SectionViewModel
    {
        private ObservableCollection<IChannel> _favoriteChannels;

        public ObservableCollection<IChannel> FavoriteChannels
        {
            get { return _favoriteChannels; }
            set
            {
                _favoriteChannels = value;
                RaisePropertyChanged();
            }
        }

        public FavoriteChannelsViewModel(string title, IServiceLocator locator) : base(title, locator)
        {
            FavoritesService.FavoriteStateChanged += FavoritesServiceOnFavoriteStateChanged;
            BroadcastService.ChannelStateChanged += BroadcastServiceOnChannelStateChanged;
        }

        public override async Task LoadData()
        {
            await base.LoadData();
            if (FavoritesService.FavoriteChannels != null)
                FavoriteChannels =
                    new ObservableCollection<IChannel>(
                        FavoritesService.FavoriteChannels.Select(q => Fabric.CreateChannelViewModel(q)));
        }

        private void FavoritesServiceOnFavoriteStateChanged(IChannel channel)
        {
            if (channel.IsFavorite)
            {
                // The instance from the event is added as is. Removal matches items by Equals
                // rather than by reference.
                FavoriteChannels.Add(channel);
            }
            else
            {
                FavoriteChannels.Remove(channel);
            }
        }

        private void BroadcastServiceOnChannelStateChanged(object sender, ChannelPlayStateChangedArgs args)
        {
            if (args.Channel == null)
                return;
            // The playing channel is found by Equals. Channels that are not in the favourites list
            // are ignored.
            var channel = FavoriteChannels.FirstOrDefault(q => q.Equals(args.Channel));
            if (channel == null)
                return;
            // Start and Continue mark the channel as playing, and Pause and Stop clear the flag.
            // Any other state leaves the flag unchanged.
            switch (args.State)
            {
                case ChannelPlayState.Start:
                    channel.IsPlaying = true;
                    break;
                case ChannelPlayState.Pause:
                    channel.IsPlaying = false;
                    break;
                case ChannelPlayState.Continue:
                    channel.IsPlaying = true;
                    break;
                case ChannelPlayState.Stop:
                    channel.IsPlaying = false;
                    break;
            }
        }
    }
}

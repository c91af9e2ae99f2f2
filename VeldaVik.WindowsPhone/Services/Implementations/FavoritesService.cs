/*
 * Keeps the user's favorite channel states in memory and saves the whole list under one storage
 * key after each change. Init must complete before other calls, because FavoriteChannels is null
 * until it loads. Toggling updates both the list and the channel's IsFavorite flag, then raises
 * FavoriteStateChanged.
 */
using VeldaVik.Common.Services.Interfaces;
using VeldaVik.Common.Utils;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VeldaVik.Services.Implementations
{
    public class FavoritesService : IFavoritesService, IAsyncInitable
    {
        #region fields

        public IList<ChannelState> FavoriteChannels { get; private set; }
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event Action<IChannel> FavoriteStateChanged = e => { };

        private const String FavoriteChannelsKey = "favoriteChannels";
        private readonly IStorageService _storageService;

        #endregion

        #region construction

        public FavoritesService(IServiceLocator locator)
        {
            _storageService = locator.GetInstance<IStorageService>();
        }

        #endregion

        #region public api

        public async Task Init()
        {
            // A null result from storage becomes an empty list, so FavoriteChannels is not null
            // after Init.
            var channels = await _storageService.GetObject<List<ChannelState>>(FavoriteChannelsKey) ??
                           new List<ChannelState>();
            FavoriteChannels = channels;
        }

        public Boolean IsFavorite(IChannel channel)
        {
            // A null channel counts as not favorite; otherwise membership rests on how Contains
            // compares ChannelState values.
            return channel != null && FavoriteChannels.Contains(channel.GetState());
        }
        #endregion

        public void ToggleFavoriteChannel(IChannel channel)
        {
            if (channel == null) return;

            var favorite = IsFavorite(channel);

            if (IsFavorite(channel))
            {
                RemoveFavoriteChannel(channel.GetState());
            }
            else
            {
                AddFavoriteChannel(channel.GetState());
            }

            // Uses the state read before the list changed, so the flag ends opposite to it.
            channel.IsFavorite = !favorite;

            FavoriteStateChanged(channel);
        }

        private void AddFavoriteChannel(ChannelState channelState)
        {
            FavoriteChannels.Add(channelState);
            _storageService.SaveObject(FavoriteChannelsKey, FavoriteChannels);
        }

        private void RemoveFavoriteChannel(ChannelState channelState)
        {
            FavoriteChannels.Remove(channelState);
            _storageService.SaveObject(FavoriteChannelsKey, FavoriteChannels);
        }
    }
}

/*
 * Wraps a channel taken from an API channel, a search result, a personal channel or a saved state
 * into one bindable object with play, favourite and info commands. Each constructor copies the
 * source fields and then asks the favourites service for the starting favourite flag, passing this
 * instance. GetState produces a ChannelState that the fourth constructor turns back into a view
 * model. Equality with channels and states compares Id, Title and Type, so objects built from
 * different sources can count as the same channel.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VeldaVik.Common.Api.Models;
using VeldaVik.Common.Enums;
using VeldaVik.Common.Utils;
using VeldaVik.Extensions;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public class ChannelViewModel : BaseViewModel, IChannel, IRestorable<ChannelState>, IEquatable<IChannel>, IEquatable<ChannelState>
    {
        private string _imageUrl;
        private bool _isFavorite;
        private ICommand _openChannelInfoCommand;

        private ICommand _selectedCommand;

        private ICommand _toggleFavoriteCommand;

        public ICommand SelectedCommand
        {
            get
            {
                // Each command is created on first access and then reused.
                return _selectedCommand ?? (_selectedCommand = new RelayCommand(OnChannelSelected));
            }
        }

        public ICommand ToggleFavoriteCommand
        {
            get
            {
                return _toggleFavoriteCommand ?? (_toggleFavoriteCommand = new RelayCommand(ToggleFavorite));
            }
        }

        public ICommand OpenChannelInfoCommand
        {
            get { return _openChannelInfoCommand ?? (_openChannelInfoCommand = new RelayCommand(OpenChannelInfo)); }
        }

        public string Id { get; }
        public string Title { get; }
        public string Description { get; }
        public ChannelType Type { get; }

        public string ImageUrl
        {
            get { return _imageUrl; }
            // An empty string is stored as null, so a missing image is always represented by null.
            set { _imageUrl = string.IsNullOrEmpty(value) ? null : value; }
        }

        public bool IsFavorite
        {
            get { return _isFavorite; }
            // The constructors write _isFavorite directly, so no change notification is raised
            // while the object is being built.
            set
            {
                _isFavorite = value;
                RaisePropertyChanged();
            }
        }

        private bool _isPlaying;

        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                _isPlaying = value;
                RaisePropertyChanged();
            }
        }

        public ChannelViewModel(Channel channel,
            IServiceLocator locator,
            ChannelType channelType = ChannelType.Professional) : base(locator)
        {
            // The name is preferred over the title, and the full description over the short one,
            // whenever the preferred value is not null.
            Title = channel.Name ?? channel.Title;
            ImageUrl = channel.Logo;
            Id = channel.Id;
            Description = channel.FullDescription ?? channel.Description;
            Type = channelType;
            _isFavorite = FavoritesService.IsFavorite(this);
        }

        public ChannelViewModel(SearchResult searchEntry, IServiceLocator locator) : base(locator)
        {
            Title = searchEntry.Title;
            ImageUrl = searchEntry.PicUrl;
            // The numeric search id is turned into a string so it can be compared with the Id from
            // the other sources.
            Id = searchEntry.Id.ToString();
            Description = null;
            // Only "personal" maps to Personal. Any other value, including null, becomes
            // Professional.
            switch (searchEntry.TypeChannel)
            {
                case "personal":
                    Type = ChannelType.Personal;
                    break;
                default:
                    Type = ChannelType.Professional;
                    break;
            }

            _isFavorite = FavoritesService.IsFavorite(this);
        }

        public ChannelViewModel(PersonalChannel channel, IServiceLocator locator) : base(locator)
        {
            Title = channel.Title;
            ImageUrl = channel.Logo;
            Id = channel.UserId;
            Description = channel.Description;
            Type = ChannelType.Personal;
            _isFavorite = FavoritesService.IsFavorite(this);
        }

        public ChannelViewModel(ChannelState channel, IServiceLocator locator) : base(locator)
        {
            Title = channel.Title;
            ImageUrl = channel.ImageUrl;
            Id = channel.Id;
            Type = channel.Type;
            Description = channel.Description;
            _isFavorite = FavoritesService.IsFavorite(this);
        }

        public ChannelState GetState()
        {
            // The favourite and playing flags are not saved. On restore the favourite flag is
            // queried again, and IsPlaying starts false.
            return new ChannelState(Title, Id, ImageUrl, Type, Description);
        }

        /// <summary>
        /// The command handler cannot await, so the play or pause call runs without being awaited.
        /// </summary>
        private async void OnChannelSelected()
        {
            await BroadcastService.PlayPauseChannel(this);
        }

        private void OpenChannelInfo()
        {
            NavigationService.NavigateToViewModel<ChannelPageViewModel>(new ChannelPageParams
            {
                Channel = this
            });
        }

        private void ToggleFavorite()
        {
            FavoritesService.ToggleFavoriteChannel(this);
        }

        public bool Equals(IChannel other)
        {
            if (other == null)
                return false;
            // Image, description and the favourite and playing flags play no part in equality.
            return (Id == other.Id && Title == other.Title && Type == other.Type);
        }

        public bool Equals(ChannelState other)
        {
            if (other == null)
                return false;
            return (Id == other.Id && Title == other.Title && Type == other.Type);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Another ChannelViewModel is an IChannel, so comparisons between view models take
            // this branch.
            if (obj is IChannel)
                return Equals(obj as IChannel);
            if (obj is ChannelState)
                return Equals(obj as ChannelState);
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Objects that are equal always share a Title, so hashing on Title alone stays
            // consistent with Equals. For example, two channels with the same title but different
            // Ids share a hash yet are not equal.
            return Title.GetHashCode();
        }
    }
}

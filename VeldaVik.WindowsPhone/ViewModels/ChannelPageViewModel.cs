/*
 * View model for a channel page with two tab sections, one for channel state and one for channel
 * info. On first activation it reads navigation parameters, loads the channel, builds the sections
 * and activates the first one. It may also start playback. On later activations it reactivates
 * only the selected section. Changing the tab deactivates the old section and activates the new
 * one, and deactivation passes to every section.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Views;
using VeldaVik.Common;
using CommonServiceLocator;
using Newtonsoft.Json;
using VeldaVik.Common.Utils;
using VeldaVik.Common.Enums;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace VeldaVik.ViewModels
{
    public class ChannelPageViewModel : PageViewModel, IHubViewModel<SectionViewModel>
    {
        private int _selectedTabIndex;

        private SectionViewModel[] _sections;
        public SectionViewModel[] Sections
        {
            get { return _sections; }
            private set
            {
                _sections = value;
                RaisePropertyChanged("Sections");
            }
        }

        private IChannel _channel;
        public IChannel Channel
        {
            get { return _channel; }
            private set
            {
                // Set returns true only when the channel actually changed, so the flags that
                // depend on Channel are re-raised only then.
                if (Set(ref _channel, value))
                {
                    RaisePropertyChanged(() => IsActiveChannelExists);
                    RaisePropertyChanged(() => IsActiveTrackExists);
                }
            }
        }

        public override bool IsActiveChannelExists
        {
            get
            {
                // False when the broadcast's active channel is the one this page shows, so the
                // flag means some other channel is playing.
                return base.IsActiveChannelExists && BroadcastService.ActiveChannel != null && !BroadcastService.ActiveChannel.Equals(Channel);
            }
        }

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set 
            {
                // The old index is captured before the field is overwritten, because
                // RefreshSection deactivates the section at oldIndex and activates the one at the
                // new _selectedTabIndex.
                var oldIndex = _selectedTabIndex;
                _selectedTabIndex = value;

                RefreshSection(oldIndex);

                RaisePropertyChanged("SelectedTabIndex");
            }
        }

        public override bool IsPlayEnabled
        {
            get
            {
                return true;
            }
        }

        public ChannelPageViewModel(string pageId, IServiceLocator locator)
            : base(pageId, locator)
        {
        }

        public override async Task Activate(NavigationEventArgs navigationArgs)
        {
            await base.Activate(navigationArgs);
            // Non-null Sections means the page was already set up, so the channel is not reloaded
            // and only the selected tab is reactivated.
            if (Sections != null)
            {
                await Sections[SelectedTabIndex].Activated();
            }
            else
            {
                var parameters = GetParamOrDefault<ChannelPageParams>(navigationArgs);
                if (parameters != null)
                {
                    // A supplied channel object takes precedence; otherwise the channel is fetched
                    // by its id and type.
                    if (parameters.Channel != null)
                    {
                        Channel = await RadioService.GetChannel(parameters.Channel);
                    }
                    else
                    {
                        Channel = await RadioService.GetChannel(parameters.ChannelId, parameters.Type);
                    }

                    // Position defines tab order: index 0 is the state section and index 1 the
                    // info section, matching SelectedTabIndex values.
                    Sections = new SectionViewModel[] { Fabric.CreateChannelStateViewModel(Channel), Fabric.CreateChannelInfoViewModel(Channel) };
                    await Sections[0].Activated();

                    // Autoplay is skipped on back navigation, so returning to the page does not
                    // restart playback.
                    if (parameters.IsAutoPlay && navigationArgs.NavigationMode != NavigationMode.Back)
                    {
                        await BroadcastService.PlayChannel(Channel);
                    }
                }
            }
        }

        public override async Task Deactivate(NavigationEventArgs navigationArgs)
        {
            await base.Deactivate(navigationArgs);
            foreach (var section in Sections)
            {
                await section.Deactivated();
            }
        }

        protected override async void PlayPause()
        {
            // Pauses when something is playing; otherwise hands this page's channel to
            // PlayPauseChannel.
            if (IsPlaying)
            {
                BroadcastService.Pause();
            }
            else
            {
                await BroadcastService.PlayPauseChannel(Channel);
            }
        }

        protected override void ToggleFavorite()
        {
            FavoritesService.ToggleFavoriteChannel(Channel);
        }

        protected override void CreateChannelTile()
        {
            CreateSecondaryTileForChannel(Channel);
        }

        public async void RefreshSection(int oldIndex)
        {
            // If oldIndex equals the current index, the same section is deactivated and then
            // activated again.
            await Sections[oldIndex].Deactivated();
            await Sections[_selectedTabIndex].Activated();
        }
    }

    /// <summary>
    /// Navigation parameter for the channel page: either Channel or the ChannelId and Type pair
    /// identifies the channel.
    /// </summary>
    public class ChannelPageParams
    { 
        public IChannel Channel { get; set; }
        public string ChannelId { get; set; }
        public ChannelType Type { get; set; }

        public bool IsAutoPlay { get; set; }
    }
}

/*
 * A page bound to the locator's Channel view model, activated on navigation.
 */
namespace VeldaVik.Views
{
    public sealed class ChannelPage : NavigatablePage
    {
        public ChannelPage()
        {
            DataContext = Locator.Channel;
        }
    }
}

using VeldaVik.Common.Utils;
using VeldaVik.ViewModels;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace VeldaVik.Views
{
    /// <summary>
    /// A page whose view model comes from the app's locator, and is activated while the page is shown.
    /// The pages' markup is not built here: a page is its code and its DataContext.
    /// </summary>
    public abstract class NavigatablePage : Page
    {
        /// <summary>
        /// Requires a ViewModelLocator in the application resources under the key "Locator".
        /// </summary>
        protected static ViewModelLocator Locator => (ViewModelLocator)Application.Current.Resources["Locator"];

        protected override async void OnNavigatedTo(NavigationEventArgs e)
        {
            // DataContext must be set in the constructor and implement INavigatable. Async void,
            // so navigation does not wait for Activate.
            await ((INavigatable)DataContext).Activate(e);
        }

        protected override async void OnNavigatedFrom(NavigationEventArgs e)
        {
            // The same DataContext rule applies, and navigation does not wait for Deactivate.
            await ((INavigatable)DataContext).Deactivate(e);
        }
    }
}

/*
 * A page bound to the locator's Search view model, activated on navigation.
 */
namespace VeldaVik.Views
{
    public sealed class SearchPage : NavigatablePage
    {
        public SearchPage()
        {
            DataContext = Locator.Search;
        }
    }
}

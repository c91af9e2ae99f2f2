/*
 * A page bound to the locator's Main view model, activated on navigation.
 */
namespace VeldaVik.Views
{
    public sealed class MainPage : NavigatablePage
    {
        public MainPage()
        {
            DataContext = Locator.Main;
        }
    }
}

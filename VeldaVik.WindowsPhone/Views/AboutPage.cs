/*
 * A page bound to the locator's About view model, activated on navigation.
 */
namespace VeldaVik.Views
{
    public sealed class AboutPage : NavigatablePage
    {
        public AboutPage()
        {
            DataContext = Locator.About;
        }
    }
}

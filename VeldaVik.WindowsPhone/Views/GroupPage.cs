/*
 * A page bound to the locator's Group view model, activated on navigation.
 */
namespace VeldaVik.Views
{
    public sealed class GroupPage : NavigatablePage
    {
        public GroupPage()
        {
            DataContext = Locator.Group;
        }
    }
}

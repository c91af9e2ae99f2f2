/*
 * A section view model that adds nothing to SectionViewModel; it only passes the title and locator
 * to its base.
 */
using VeldaVik.Common.Utils;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public class AboutUsViewModel : SectionViewModel
    {
        public AboutUsViewModel(string title, IServiceLocator locator) : base(title, locator)
        {
        }
    }
}

/*
 * A section view model that adds nothing to the base section beyond its title.
 */
using GalaSoft.MvvmLight;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public class DevelopmentViewModel : SectionViewModel
    {
        public DevelopmentViewModel(string title, IServiceLocator locator) : base(title, locator)
        {
        }
    }
}

using GalaSoft.MvvmLight;
using Microsoft.Practices.ServiceLocation;

namespace VeldaVik.ViewModels
{
    public class DevelopmentViewModel : SectionViewModel
    {
        public DevelopmentViewModel(string title, IServiceLocator locator) : base(title, locator)
        {
        }
    }
}

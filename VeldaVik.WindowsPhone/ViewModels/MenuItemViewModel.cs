/*
 * Holds a menu entry's title, image and command. All three are set once in the constructor and are
 * read-only afterwards.
 */
using CommonServiceLocator;
using System.Windows.Input;
using Windows.UI.Xaml.Media.Imaging;

namespace VeldaVik.ViewModels
{
    public class MenuItemViewModel : BaseViewModel
    {
        public string Title { get; }
        public BitmapImage Image { get; }
        public ICommand Command { get; }

        public MenuItemViewModel(IServiceLocator locator, string title, BitmapImage image, ICommand command) : base(locator)
        {
            Title = title;
            Image = image;
            Command = command;
        }
    }
}

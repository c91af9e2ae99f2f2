// Stand-in for MVVM Light's navigation service for the Windows Runtime: pages by key, shown in the
// window's frame.
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GalaSoft.MvvmLight.Views
{
    public interface INavigationService
    {
        void NavigateTo(string pageKey, object parameter);
    }

    public class NavigationService : INavigationService
    {
        readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        public void Configure(string key, Type pageType)
        {
            _pages[key] = pageType;
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            ((Frame)Window.Current.Content).Navigate(_pages[pageKey], parameter);
        }
    }
}

using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Views;

namespace VeldaVik.Extensions
{
    /// <summary>
    /// Navigation by view-model type, to the page configured for it.
    /// </summary>
    public static class NavigationExtensions
    {
        /// <summary>
        /// Static, so shared by all navigation services; each view-model type maps to one key.
        /// </summary>
        private static readonly Dictionary<Type, string> PageKeys = new Dictionary<Type, string>();

        /// <summary>
        /// Configures the view-model type of the page registered under the key.
        /// </summary>
        public static void Configure(this NavigationService navigationService, string key, Type pageType, Type viewModelType)
        {
            // Configuring the same view-model type again replaces its key.
            PageKeys[viewModelType] = key;
        }

        /// <summary>
        /// Navigates to the page whose view model is TViewModel.
        /// </summary>
        public static void NavigateToViewModel<TViewModel>(this INavigationService navigationService, object parameter = null)
        {
            // Throws KeyNotFoundException if TViewModel was never configured.
            navigationService.NavigateTo(PageKeys[typeof(TViewModel)], parameter);
        }
    }
}

/*
 * Supplies a menu section with four commands: rate the app in the Store, send feedback by email,
 * and open the about page on its first or second tab. Titles come from localized resources and
 * icons from packaged images. The async handlers are async void, so the commands that run them do
 * not wait for them to finish.
 */
using GalaSoft.MvvmLight.Command;
using GoogleAnalytics;
using GoogleAnalytics.Core;
using VeldaVik.Extensions;
using VeldaVik.Common.Utils;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Text;
using Windows.ApplicationModel.Email;
using Windows.ApplicationModel.Resources;
using Windows.ApplicationModel.Store;
using Windows.System;
using Windows.UI.Xaml.Media.Imaging;

namespace VeldaVik.ViewModels
{
    public class AboutViewModel : SectionViewModel
    {
        #region Properties

        public IList<MenuItemViewModel> MenuItems { get; private set; }

        #endregion

        #region Constructors

        public AboutViewModel(string title, IServiceLocator locator)
            : base(title, locator)
        {
            InitMenuItems();
        }

        #endregion

        private void InitMenuItems()
        {
            // Each item pairs a localized title, a packaged icon and a RelayCommand bound to one
            // of the handlers below.
            var loader = new ResourceLoader();
            MenuItems = new List<MenuItemViewModel>()
            {
                Fabric.CreateMenuItem(loader.GetString("MenuItemRate"), new BitmapImage(new Uri("ms-appx:///Assets/Images/Menu_Item_Rate.png", UriKind.RelativeOrAbsolute)), new RelayCommand(GoToRate)),
                Fabric.CreateMenuItem(loader.GetString("MenuItemReport"), new BitmapImage(new Uri("ms-appx:///Assets/Images/Menu_Item_Report.png", UriKind.RelativeOrAbsolute)), new RelayCommand(GoToReport)),
                Fabric.CreateMenuItem(loader.GetString("MenuItemAbout"), new BitmapImage(new Uri("ms-appx:///Assets/Images/Menu_Item_About.png", UriKind.RelativeOrAbsolute)), new RelayCommand(GoToAbout)),
                Fabric.CreateMenuItem(loader.GetString("MenuItemDevelopment"), new BitmapImage(new Uri("ms-appx:///Assets/Images/Menu_Item_Development.png", UriKind.RelativeOrAbsolute)), new RelayCommand(GoToDevelopment)),
            };
            
        }

        private void GoToAbout()
        {
            // A null parameter makes AboutPageViewModel fall back to tab 0, the AboutUs section.
            NavigationService.NavigateToViewModel<AboutPageViewModel>(null);
        }

        private async void GoToRate()
        {
            // The app's Store ID goes into the ms-windows-store review URI, so the Store opens
            // this app's review page.
            var myappid = CurrentApp.AppId;
            await Windows.System.Launcher.LaunchUriAsync(new Uri(string.Format("ms-windows-store:reviewapp?appid={0}", myappid)));
        }

        private void GoToDevelopment()
        {
            // Parameter 1 selects the Development tab, the second entry of the page's Sections
            // array.
            NavigationService.NavigateToViewModel<AboutPageViewModel>(1);
        }

        private async void GoToReport()
        {
            // The recipient address and subject are resource strings, so they can differ per
            // language.
            var loader = new ResourceLoader();
            var emailRecipient = new EmailRecipient { Address = loader.GetString("FeedbackEmail") };
            var email = new EmailMessage { Subject = loader.GetString("FeedbackSubject") };
            email.To.Add(emailRecipient);

            var bodyBuilder = new StringBuilder();
            // The body starts with the bracketed placeholder and a blank line for the user to
            // replace. The device and app details follow between two separator lines, one "label:
            // value" line each, with labels from resources and values from DeviceService.
            bodyBuilder.AppendLine(string.Format("[{0}]", loader.GetString("FeedbackPlaceholder")));
            bodyBuilder.AppendLine();
            bodyBuilder.AppendLine("---------------------------------");
            bodyBuilder.AppendLine(string.Format("{0}: {1}", loader.GetString("FeedbackDeviceName"), DeviceService.Name));
            bodyBuilder.AppendLine(string.Format("{0}: {1}", loader.GetString("FeedbackDeviceManufacturer"), DeviceService.Manufacturer));
            bodyBuilder.AppendLine(string.Format("{0}: {1}", loader.GetString("FeedbackDeviceFirmware"), DeviceService.FirmwareVersion));
            bodyBuilder.AppendLine(string.Format("{0}: {1}", loader.GetString("FeedbackDeviceHardware"), DeviceService.HardwareVersion));
            bodyBuilder.AppendLine(string.Format("{0}: {1}", loader.GetString("FeedbackAppVersion"), DeviceService.AppVersion));
            bodyBuilder.AppendLine(string.Format("{0}: {1}", loader.GetString("FeedbackDeviceLocale"), DeviceService.DeviceLocaleIdentifier));
            bodyBuilder.AppendLine("---------------------------------");
            email.Body = bodyBuilder.ToString();
            // This only opens the compose window with the message filled in; the user still
            // decides whether to send it.
            await EmailManager.ShowComposeNewEmailAsync(email);
        }
    }
}

/*
 * Reads device and app identity once, at construction, from Exchange ActiveSync client device
 * information, the current culture and the app package, and exposes the values as read-only
 * properties behind IDeviceService.
 */
using Windows.ApplicationModel;
using Windows.Security.ExchangeActiveSyncProvisioning;
using VeldaVik.Common.Services.Interfaces;
using System;
using System.Globalization;

namespace VeldaVik.Services.Implementations
{
    public class DeviceService : IDeviceService
    {
        #region fields

        public string Manufacturer { get; }
        public string Name { get; }
        public string DeviceLocaleIdentifier { get; }
        public string FirmwareVersion { get; }
        public string HardwareVersion { get; }
        public string AppVersion { get; }

        #endregion

        #region construction

        public DeviceService()
        {
            var se = new EasClientDeviceInformation();
            Manufacturer = se.SystemManufacturer;
            Name = se.SystemProductName;
            // The culture name is read only here, so a later culture change does not update this
            // property.
            DeviceLocaleIdentifier = CultureInfo.CurrentCulture.Name;
            FirmwareVersion = se.SystemFirmwareVersion;
            HardwareVersion = se.SystemHardwareVersion;
            AppVersion = string.Format("{0}.{1}.{2}.{3}",
                Package.Current.Id.Version.Major,
                Package.Current.Id.Version.Minor,
                Package.Current.Id.Version.Build,
                Package.Current.Id.Version.Revision);
        }

        #endregion
    }
}

/*
 * Read-only strings describing the device and the app: manufacturer, name, locale, firmware,
 * hardware and app versions.
 */
namespace VeldaVik.Common.Services.Interfaces
{
    public interface IDeviceService
    {
        string Manufacturer { get; }
        string Name { get; }
        string DeviceLocaleIdentifier { get; }
        string FirmwareVersion { get; }
        string HardwareVersion { get; }
        string AppVersion { get; }
    }
}

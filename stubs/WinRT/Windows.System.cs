// Stand-in for Windows.System, Windows.Security.ExchangeActiveSyncProvisioning and
// Windows.UI.StartScreen: a launched URI and a pinned tile are printed as one line; the device facts
// are this machine's.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Windows.System
{
    public static class Launcher
    {
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            WinRT.Phone.Show("launch: " + uri);
            // This is always true, whereas Windows gives false when the URI could not be launched.
            return Task.FromResult(true);
        }
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        public string SystemManufacturer { get; } = ReadDmi("sys_vendor");
        public string SystemProductName { get; } = Environment.MachineName;
        public string SystemFirmwareVersion { get; } = ReadDmi("bios_version");
        public string SystemHardwareVersion { get; } = RuntimeInformation.OSArchitecture.ToString();

        static string ReadDmi(string name)
        {
            var path = Path.Combine("/sys/class/dmi/id", name);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : RuntimeInformation.OSDescription;
        }
    }
}

namespace Windows.UI.StartScreen
{
    public enum TileSize
    {
        Default
    }

    public sealed class SecondaryTile
    {
        readonly string _tileId;
        readonly string _displayName;
        readonly string _arguments;
        readonly Uri _logo;

        public SecondaryTile(string tileId, string displayName, string arguments, Uri square150x150Logo, TileSize desiredSize)
        {
            _tileId = tileId;
            _displayName = displayName;
            _arguments = arguments;
            _logo = square150x150Logo;
        }

        public SecondaryTileVisualElements VisualElements { get; } = new SecondaryTileVisualElements();

        public Task<bool> RequestCreateAsync()
        {
            WinRT.Phone.Show("tile: " + _displayName + " | " + _arguments + " | " + _logo + " | " + _tileId);
            return Task.FromResult(true);
        }
    }

    public sealed class SecondaryTileVisualElements
    {
        public bool ShowNameOnSquare150x150Logo { get; set; }
    }
}

// Stand-in for Windows.ApplicationModel: the launch arguments, the package version (from the app's
// assembly), the store (which answers for an app not bought: a side-loaded app's id is all zeros),
// and the e-mail compose window, printed as one line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Windows.UI.Xaml;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current { get; } = new Package();

        public PackageId Id { get; } = new PackageId();
    }

    public sealed class PackageId
    {
        public PackageVersion Version
        {
            get
            {
                // Where Application.Current is null, the entry assembly is read instead. A version
                // part left unset reads as -1 from System.Version and is shown here as 0, so 1.2
                // becomes 1.2.0.0. A package manifest always states all four parts.
                var app = Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly();
                var version = app.GetName().Version;
                return new PackageVersion
                {
                    Major = (ushort)version.Major,
                    Minor = (ushort)version.Minor,
                    Build = (ushort)Math.Max(version.Build, 0),
                    Revision = (ushort)Math.Max(version.Revision, 0)
                };
            }
        }
    }

    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }
}

namespace Windows.ApplicationModel.Activation
{
    public sealed class LaunchActivatedEventArgs
    {
        public string Arguments { get; }

        internal LaunchActivatedEventArgs(string arguments)
        {
            Arguments = arguments;
        }
    }
}

namespace Windows.ApplicationModel.Store
{
    public static class CurrentApp
    {
        public static Guid AppId => Guid.Empty;
    }
}

namespace Windows.ApplicationModel.Email
{
    public sealed class EmailRecipient
    {
        public string Address { get; set; }
    }

    public sealed class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public IList<EmailRecipient> To { get; } = new List<EmailRecipient>();
    }

    public static class EmailManager
    {
        public static Task ShowComposeNewEmailAsync(EmailMessage message)
        {
            WinRT.Phone.Show("email: to " + string.Join(", ", message.To.Select(r => r.Address))
                             + "; subject " + message.Subject
                             + "; body " + message.Body.Replace("\r", string.Empty).Replace("\n", "\\n"));
            return Task.CompletedTask;
        }
    }
}

// Stand-in for Windows.ApplicationModel.Resources: the strings come from the app's
// Strings/en-US/Resources.resw in the output folder; a name A/B is the entry A.B.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Windows.ApplicationModel.Resources
{
    public sealed class ResourceLoader
    {
        /// <summary>
        /// Reads en-US only; the real loader follows the user's languages.
        /// </summary>
        static readonly Lazy<Dictionary<string, string>> Strings = new Lazy<Dictionary<string, string>>(() =>
            XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Strings", "en-US", "Resources.resw"))
                .Root.Elements("data")
                .ToDictionary(data => (string)data.Attribute("name"), data => (string)data.Element("value")));

        public string GetString(string resource)
        {
            string value;
            return Strings.Value.TryGetValue(resource.Replace('/', '.'), out value) ? value : string.Empty;
        }
    }
}

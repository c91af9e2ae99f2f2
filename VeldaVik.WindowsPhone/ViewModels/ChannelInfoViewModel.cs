/*
 * Holds one channel and exposes its description as plain text for display.
 */
using System.Text.RegularExpressions;
using VeldaVik.Common.Utils;
using VeldaVik.Services.Interfaces;
using CommonServiceLocator;

namespace VeldaVik.ViewModels
{
    public class ChannelInfoViewModel : SectionViewModel
    {
        private readonly IChannel _channel;
        private string _description;

        public string Description
        {
            get { return _description; }
            set
            {
                // Null becomes empty. Tags and &nbsp; are removed and the result is trimmed, then
                // runs of two or more whitespace characters collapse to one space, e.g.
                // "<p>A&nbsp;&nbsp;  B</p>" gives "A  B" and then "A B".
                var temp = Regex.Replace(value ?? string.Empty, "<[^>]+>|&nbsp;", "").Trim();
                _description = Regex.Replace(temp, "\\s{2,}", " "); 
            }
        }

        public ChannelInfoViewModel(IChannel channel, string title, IServiceLocator locator)
            : base(title, locator)
        {
            _channel = channel;
            Description = _channel.Description;
        }
    }
}

// Stand-in for Windows.UI.Popups: a message dialog is shown as one printed line, and closed.
using System.Threading.Tasks;

namespace Windows.UI.Popups
{
    public interface IUICommand
    {
    }

    public sealed class MessageDialog
    {
        readonly string _content;
        readonly string _title;

        public MessageDialog(string content)
            : this(content, string.Empty)
        {
        }

        public MessageDialog(string content, string title)
        {
            _content = content;
            _title = title;
        }

        public Task<IUICommand> ShowAsync()
        {
            WinRT.Phone.Show("dialog: " + (string.IsNullOrEmpty(_title) ? string.Empty : _title + ": ") + _content);
            // This gives null, whereas Windows returns the command that closed the dialog.
            return Task.FromResult<IUICommand>(null);
        }
    }
}

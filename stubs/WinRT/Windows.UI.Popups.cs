// Stand-in for Windows.UI.Popups: a message dialog is shown as one printed line.
namespace Windows.UI.Popups
{
    public interface IUICommand
    {
    }
}

/*
 * Shows alert dialogs with a message and an optional title, returning a Windows.UI.Popups
 * IUICommand.
 */
using System.Threading.Tasks;
using Windows.UI.Popups;

namespace VeldaVik.Common.Services.Interfaces
{
    public interface IAlertService
    {
        Task<IUICommand> ShowMessageAsync(string message);
        Task<IUICommand> ShowMessageAsync(string title, string message);
    }
}

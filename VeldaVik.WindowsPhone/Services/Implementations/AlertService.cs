/*
 * Shows a message in a system dialog (the second overload adds a title) and completes with the
 * command the user closed it with.
 */
using System.Threading.Tasks;
using VeldaVik.Common.Services.Interfaces;
using Windows.UI.Popups;

namespace VeldaVik.Services.Implementations
{
    /// <summary>
    /// Shows messages to the user in a message dialog.
    /// </summary>
    public class AlertService : IAlertService
    {
        public async Task<IUICommand> ShowMessageAsync(string message)
        {
            return await new MessageDialog(message).ShowAsync();
        }

        public async Task<IUICommand> ShowMessageAsync(string title, string message)
        {
            return await new MessageDialog(message, title).ShowAsync();
        }
    }
}

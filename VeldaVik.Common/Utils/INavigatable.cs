/*
 * Implementers provide asynchronous Activate and Deactivate steps, and each step receives the XAML
 * NavigationEventArgs.
 */
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace VeldaVik.Common.Utils
{
	public interface INavigatable
	{
		Task Activate(NavigationEventArgs navigationArgs);
		Task Deactivate(NavigationEventArgs navigationArgs);
	}
}

/*
 * A hub view model holds an array of sections of type T and tracks the selected tab index.
 */
namespace VeldaVik.Common.Utils
{
	public interface IHubViewModel<T>
	{
		T[] Sections { get; }
		int SelectedTabIndex { get; set; }
		void RefreshSection(int oldIndex);
	}
}

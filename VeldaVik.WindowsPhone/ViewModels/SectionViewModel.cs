using System.Threading.Tasks;
using CommonServiceLocator;
using Windows.UI.Xaml.Navigation;

namespace VeldaVik.ViewModels
{
    /// <summary>
    /// Class SectionViewModel.
    /// </summary>
    /// <seealso cref="VeldaVik.ViewModels.BaseViewModel" />
    public abstract class SectionViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SectionViewModel" /> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="locator">The locator.</param>
        protected SectionViewModel(string title, IServiceLocator locator) : base(locator)
        {
            // Title is set once and has no setter, so it raises no change notification.
            Title = title;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        /// <returns>Task.</returns>
        public virtual Task Activated()
        {
            // Default is an already completed task, so SearchPageViewModel can await sections that
            // do nothing on activation.
            return Task.FromResult(0);
        }

        /// <summary>
        /// Deactivateds this instance.
        /// </summary>
        /// <returns>Task.</returns>
        public virtual Task Deactivated()
        {
            // Completed task as default, as with Activated.
            return Task.FromResult(0);
        }
    }
}

/*
 * Forwards requests to close windows or child controls and to change titles to a shared
 * NavigationManager, so derived explorers can use them without holding the manager themselves.
 */
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Navigation;
using System.Windows;
using Window = System.Windows.Window;

namespace OMS.ViewModels.Core.Navigation
{
    public class NavigationExplorerBase
    {
        /// <summary>
        /// Protected so derived classes can reach the manager directly; each method here passes its
        /// arguments to it unchanged.
        /// </summary>
        protected NavigationManager NavigationManager;

        public NavigationExplorerBase(NavigationManager navigationManager)
        {
            NavigationManager = navigationManager;
        }

        public void CloseWindow(IBaseChildControl child, CloseParameter parameter = null)
        {
            NavigationManager.CloseWindow(child, parameter);
        }
        public void CloseWindow(Window window, CloseParameter parameter = null)
        {
            NavigationManager.CloseWindow(window, parameter);
        }

        /// <summary>
        /// Closes by view model rather than by control; a null parameter is passed through as is.
        /// </summary>
        public void CloseOwnerByViewModel(object viewModel, CloseParameter parameter = null)
        {
            NavigationManager.CloseOwnerByViewModel(viewModel, parameter);
        }

        public void ChangeTitle(IBaseChildControl window, string newTitle)
        {
            NavigationManager.ChangeTitle(window, newTitle);
        }
    }
}

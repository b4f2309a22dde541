using System;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels
{
    /// <summary>
    /// Shows the view model's busy indicator while it is held and hides it when disposed.
    /// </summary>
    public sealed class WaitDialogManager : IDisposable
    {
        private readonly BaseViewModel _viewModel;

        public WaitDialogManager(BaseViewModel viewModel)
        {
            _viewModel = viewModel;
            _viewModel?.Wait(true);
        }

        public void Dispose()
        {
            _viewModel?.Wait(false);
        }
    }
}

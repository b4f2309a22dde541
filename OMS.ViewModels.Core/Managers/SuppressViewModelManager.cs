/*
 * Collects NotificationObjects that have been put into suppressed mode and later restores them all
 * in one call.
 */
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Core.Managers
{
    public class SuppressViewModelManager : ISuppressViewModelManager
    {
        #region Fields
        private readonly IList<NotificationObject> _suppressedViewModels = new List<NotificationObject>();
        #endregion
        
        #region Public methods
        public void AddSuppressedViewModel(NotificationObject viewModel)
        {
            // Null is ignored. Adding the same object twice lists it twice.
            if (viewModel == null)
            {
                return;
            }
            viewModel.ChangeSuppressProperty(true);
            _suppressedViewModels.Add(viewModel);
        }

        public void ReleaseSuppressedViewModels()
        {
            foreach (var viewModel in _suppressedViewModels)
            {
                viewModel.ChangeSuppressProperty(false);
                // Each object raises PropertyChanged right after its suppression is turned off.
                viewModel.RaisePropertyChanged(string.Empty);
            }

            // Cleared after the loop, so a second release finds nothing to restore.
            _suppressedViewModels.Clear();
        }
        #endregion
    }
}

/*
 * Generic base for managers that hold one view model through a weak reference and can put
 * NotificationObjects into suppressed mode for a while. Suppressed objects are collected until
 * ReleaseSuppressedViewModels turns suppression off for each of them and empties the list. It then
 * calls an overridable hook with the given view model.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common;

namespace OMS.ViewModels.Core.Managers
{
    public class BaseViewModelManager<T> where T : class
    {
        #region Fields
        private readonly IList<NotificationObject> _suppressedViewModels = new List<NotificationObject>();
        /// <summary>
        /// Null until SetViewModel is first called, so GetViewModel returns the default value
        /// before then.
        /// </summary>
        private WeakReferenceEx<T> _viewModelReference;
        #endregion

        #region Protected methods
        protected T GetViewModel()
        {
            if (_viewModelReference == null)
            {
                return default(T);
            }

            return _viewModelReference.Target;
        }
        protected void SetViewModel(T vm)
        {
            _viewModelReference = new WeakReferenceEx<T>(vm);
        }
        /// <summary>
        /// Null is ignored. Adding the same object twice lists it twice.
        /// </summary>
        protected void AddSuppressedViewModel(NotificationObject viewModel)
        {
            if (viewModel == null)
            {
                return;
            }
            viewModel.ChangeSuppressProperty(true);
            _suppressedViewModels.Add(viewModel);
        }
        protected void ReleaseSuppressedViewModels(T vm)
        {
            foreach (var viewModel in _suppressedViewModels)
            {
                viewModel.ChangeSuppressProperty(false);
            }

            _suppressedViewModels.Clear();
            ReleaseSuppressedViewModelsInternal(vm);
        }
        /// <summary>
        /// Runs only after the list has been cleared. It does nothing by default.
        /// </summary>
        protected virtual void ReleaseSuppressedViewModelsInternal(T vm)
        {
        }
        #endregion
    }
}

/*
 * Represents one filter option for a list view, exposing the model's Id and Name, a selection flag
 * and a count. The parent list is held only through a weak reference. When the Selected setter
 * changes the flag, it starts a refresh of the parent without waiting for it. SetSelection changes
 * the flag without any refresh.
 */
using System.Linq.Expressions;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Core.Base
{
    public class FilterCounterViewModel<T>: NotificationObject<T> where T: class, INameModel
    {
        #region Fields

        private WeakReferenceEx<IListViewModel> _parentViewModel;
        private bool _selected;
        private int _count;

        #endregion

        #region Properties

        public long? Id => Model?.Id;

        public string Name => Model?.Name;

        public IListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment wraps the value in a new weak reference. Before the first assignment
            // the getter returns null.
            set => _parentViewModel = new WeakReferenceEx<IListViewModel>(value);
        }

        public bool Selected
        {
            get => _selected;
            set
            {
                // The refresh runs only when the value really changed and a parent is still
                // reachable. Forget discards the task, so the setter returns at once.
                if (SetProperty(() => Selected, ref _selected, value) && ParentViewModel != null)
                    ParentViewModel.RefreshData().Forget();
            }
        }

        public int Count
        {
            get => _count;
            set => SetProperty(() => Count, ref _count, value);
        }

        #endregion


        #region Constructor

        public FilterCounterViewModel(IListViewModel parentViewModel, T model)
        {
            ParentViewModel = parentViewModel;
            Model = model;
        }

        #endregion

        /// <summary>
        /// Writes the field directly and raises only the notification. Unlike the setter, it never
        /// calls RefreshData, so the parent can set selections without starting another load.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, fireOnChanging: false, notifyDependencies: true);
        }
    }
}

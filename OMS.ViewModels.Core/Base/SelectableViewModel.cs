using MireDex.Client.ViewModels;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using System.Linq.Expressions;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// Модель для BindableRadioButtonList
    /// </summary>
    public class SelectableViewModel<T> : NotificationObject, ISelectableItemViewModel
    {
        /// <summary>
        /// Выбран ли элемент
        /// </summary>
        private bool _selected;

        /// <summary>
        /// Объект
        /// </summary>
        private T _value;

        /// <summary>
        /// Счетчик, обновляется каждый раз, когда изменяются данные из Memento
        /// </summary>
        private long _counter;

        /// <summary>
        /// Родительская модель
        /// </summary>
        private WeakReferenceEx<ISelectableBaseViewModel> _parentViewModel;

        /// <summary>
        /// Указывает, нужно ли обновлять данные на уровне родительской модели
        /// </summary>
        public bool IsNotNeedRefresh { get; set; }

        /// <summary>
        /// Notifies the parent only on an actual change, and not at all while IsNotNeedRefresh is
        /// set.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (SetProperty(() => Selected, ref _selected, value) && !IsNotNeedRefresh)
                {
                    ParentViewModel?.SelectionChanged();
                }
            }
        }

        /// <summary>
        /// Значение
        /// </summary>
        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (SetProperty(() => Value, ref _value, value))
                {
                    // The parent's refresh task is not awaited, so Value updates never block on it
                    // and its errors do not reach this setter.
                    ParentViewModel?.ItemChanged().Forget();
                }
            }
        }

        /// <summary>
        /// Счетчик, обновляется каждый раз, когда изменяются данные из Memento
        /// </summary>
        public long Counter
        {
            get { return _counter; }
            set { SetProperty(() => Counter, ref _counter, value); }
        }

        /// <summary>
        /// Родительская модель
        /// </summary>
        public ISelectableBaseViewModel ParentViewModel
        {
            // The parent is held weakly so a list item does not keep its parent alive; returns
            // null once the parent is collected or was never set.
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<ISelectableBaseViewModel>(value);
            }
        }

        /// <summary>
        /// Changes the flag without notifying the parent, for bulk updates driven by the parent
        /// itself.
        /// </summary>
        public void SetSelectionInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}

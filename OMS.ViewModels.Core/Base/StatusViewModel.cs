using MireDex.Client.ViewModels;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// Модель отображения статуса
    /// </summary>
    public abstract class StatusViewModel : NotificationObject, ISelectableItemViewModel
    {
        /// <summary>
        /// Родительская модель
        /// </summary>
        private WeakReferenceEx<IListViewModelWithStatuses> _parentViewModel;

        /// <summary>
        /// Родительская модель
        /// </summary>
        public IListViewModelWithStatuses ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<IListViewModelWithStatuses>(value);
            }
        }

        /// <summary>
        /// Указывает, нужно ли обновлять данные на уровне родительской модели
        /// </summary>
        public bool IsNotNeedRefresh { get; set; }

        /// <summary>
        /// Выбран ли элемент
        /// </summary>
        private bool _selected;

        /// <summary>
        /// Выбран ли элемент
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Every change makes the parent recheck its selection; a new search runs only when
                // refresh is allowed and the parent is still alive.
                if (SetProperty(() => Selected, ref _selected, value))
                {
                    ParentViewModel?.CheckSelection();
                    if (!IsNotNeedRefresh && ParentViewModel != null)
                    {
                        // The search is started and not awaited, so a status toggle does not wait
                        // for results.
                        ParentViewModel.Search(true).Forget();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag with no parent check and no search, for updates made by the parent itself.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }

    /// <summary>
    /// Модель отображения статуса
    /// </summary>
    public class StatusViewModel<T> : StatusViewModel where T : struct, IConvertible
    {
        /// <summary>
        /// Переопределенное имя. Если статус не совпадает с енамом. (Возможно изменили енам но на сервере осталось старое значение)
        /// </summary>
        private string _overrideName;

        /// <summary>
        /// Значение по нему ружо фильтровать
        /// </summary>
        public T Value { get; set; }


        /// <summary>
        /// Счетчик, обновляется каждый раз, когда изменяются данные из Memento
        /// </summary>
        private long _counter;

        /// <summary>
        /// Счетчик, обновляется каждый раз, когда изменяются данные из Memento
        /// </summary>
        public long Counter
        {
            get { return _counter; }
            set { SetProperty(() => Counter, ref _counter, value); }
        }


        /// <summary>
        /// Имя которое возвращается только для вывода
        /// </summary>
        public string OverrideName
        {
            // The override wins when set; otherwise an enum value shows its description and any
            // other type uses ToString.
            get => _overrideName ?? (Value is Enum enumValue ? enumValue.GetEnumDescription() : Value.ToString());
            set => _overrideName = value;
        }
    }
}

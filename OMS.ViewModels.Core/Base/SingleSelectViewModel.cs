/*
 * Serves as one option in a single-choice list, holding a value and a selected flag. Setting
 * Selected through the property tells the parent view model by passing this item to its
 * SelectionChanged. Select and UnSelect change the same flag but do not call the parent.
 */
using MireDex.Client.ViewModels;
using JetBrains.Annotations;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using System.Linq.Expressions;
using OMS.Resources;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// Модель для BindableRadioButtonList
    /// </summary>
    public class SingleSelectViewModel<T> : NotificationObject, ISingleSelectItemViewModel<T>
    {
        /// <summary>
        /// Выбран ли элемент
        /// </summary>
        private bool _selected;

        /// <summary>
        /// Объект
        /// </summary>
        private T _value;

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // The parent is notified only when the flag actually changes and a parent is set.
                // Setting true on an already selected item calls nothing.
                if (SetProperty(() => Selected, ref _selected, value))
                {
                    ParentViewModel?.SelectionChanged(this);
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
                SetProperty(() => Value, ref _value, value);
            }
        }

        /// <summary>
        /// Goes through SetProperty on the backing field rather than the Selected setter, so a
        /// change is raised to bindings but SelectionChanged on the parent is not reached.
        /// </summary>
        public void Select()
        {
            SetProperty(() => Selected, ref _selected, true);
        }

        /// <summary>
        /// Mirrors Select: clears the flag and raises the change without notifying the parent.
        /// </summary>
        public void UnSelect()
        {
            SetProperty(() => Selected, ref _selected, false);
        }

        /// <summary>
        /// Родительская модель
        /// </summary>
        private WeakReferenceEx<ISingleSelectViewModel<T>> _parentViewModel;

        public ISingleSelectViewModel<T> ParentViewModel
        {
            get
            {
                // Reading this before the setter has run returns null.
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<ISingleSelectViewModel<T>>(value);
            }
        }
    }
}

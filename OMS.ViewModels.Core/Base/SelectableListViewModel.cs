/*
 * Keeps a list's SelectAll flag and its items' selection in step in both directions. Setting
 * SelectAll pushes the new value to every loaded item through SelectInternal. Items report back
 * through ChildSelectionChanged, which recomputes the flag from the items. After each load, newly
 * loaded items are selected too while SelectAll is on.
 */
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using JetBrains.Annotations;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Linq.Expressions;
using MoreLinq;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// Представление списка
    /// </summary>
    /// <typeparam name="TModel">Модель</typeparam>
    /// <typeparam name="TFilter">Фильтр</typeparam>
    /// <typeparam name="TListItemModel">Модель для элемента списка</typeparam>
    public abstract class SelectableListViewModel<TModel, TFilter, TListItemModel> :
        ListViewModel<TModel, TFilter, TListItemModel>, ISelectableParentViewModel
        where TFilter : BaseFilter
        where TListItemModel : class, ISelectableChildViewModel<ISelectableParentViewModel>
    {
        /// <summary>
        /// Выбрано ли все
        /// </summary>
        protected bool _selectAll;

        /// <summary>
        /// Создает экземпляр ViewModel для списка с использованием удаленного сервиса
        /// </summary>
        /// <param name="viewParams">Параметры текущего окна</param>
        /// <param name="service">Удаленный сервис</param>
        protected SelectableListViewModel(ViewParams viewParams, ISearchService<TModel, TFilter> service, NavigationManager navigationManager, Messenger messenger) : base(viewParams, service, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Выбраны все
        /// </summary>
        public virtual bool SelectAll
        {
            get { return _selectAll; }
            set
            {
                // Items are touched only when SetProperty reports a real change, so assigning the
                // current value again leaves per-item choices alone.
                if (SetProperty(() => SelectAll, ref _selectAll, value))
                {
                    foreach (var item in Items)
                    {
                        item.SelectInternal(value);
                    }
                }
            }
        }

        /// <summary>
        /// Изменилось ли значение выбора элемента
        /// </summary>
        public virtual void ChildSelectionChanged()
        {
            // Writes the field directly rather than through the setter, so recomputing the flag
            // does not push selection back onto the items. On an empty Items list All returns
            // true, so SelectAll becomes true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
        }

        protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
        {
            await base.LoadInternal(concat, isSearch, forceLoader);

            // For example, with SelectAll on and concat true, the page appended by the base load
            // gets selected along with the items already shown.
            if (SelectAll)
            {
                Items.ForEach(x => x.SelectInternal(true));
            }
        }
    }
}

/*
 * Base for views that fill a list page by page. LoadInternal takes a function that fetches one
 * page. Before calling it, LoadInternal sets Skip so the function can read where the page starts
 * and use Take as the page size. The result either replaces the whole Items collection or is
 * appended to it. CanLoad lets only one load run at a time.
 */
using MireDex.Client.Commands;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Core.Base
{
    public abstract class InfiniteScrollViewModel<TModel> : BaseViewModel
        where TModel : class
    {
        #region Fields

        private ObservableRangeCollection<TModel> _items = new ObservableRangeCollection<TModel>();

        #endregion

        #region Commands

        public DelegateCommand LoadMoreCommand => GetCommand(() => LoadMoreCommand, LoadMore);

        #endregion

        #region Properties

        protected bool CanLoad { get; set; } = true;
        public ObservableRangeCollection<TModel> Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }

        /// <summary>
        /// Page size. Derived views can override it.
        /// </summary>
        public virtual int Take => 50;

        /// <summary>
        /// Written by LoadInternal before the fetch function runs.
        /// </summary>
        public int Skip { get; set; }

        #endregion

        #region Constructor

        protected InfiniteScrollViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {

        }

        #endregion

        #region Methods

        protected abstract void LoadMore();

        protected virtual async Task LoadInternal(System.Func<Task<IEnumerable<TModel>>> func, bool concat = false)
        {
            // A call made while another load runs returns at once. The request is dropped, not
            // queued.
            if (!CanLoad)
                return;

            CanLoad = false;
            // Example: with 100 items shown, concat true gives Skip 100. concat false gives Skip
            // 0, and the list is rebuilt.
            Skip = concat ? Items.Count : 0;

            Wait(true);
            try
            {
                var data = await func();
                // A fresh load assigns a new collection through the setter, which raises a change
                // for Items. A concat load adds to the existing collection in place.
                if (!concat)
                    Items = new ObservableRangeCollection<TModel>(data);
                else
                    Items.AddRange(data);
            }
            finally
            {
                // Reset even if func throws, so later loads are not ignored.
                CanLoad = true;
                Wait(false);
            }
        }

        #endregion
    }

}

/*
 * Generic base for searchable list screens. Initialization creates an empty TFilter, runs the
 * derived hooks for counters, filter params and the column picker, then optionally loads the first
 * page. LoadInternalAsync is the one load path: it pages through Filter.Skip and Take, fetches
 * through the search service, maps results to list items, and replaces or extends Items. CanLoad
 * lets only one load run at a time, and RefreshSearch remembers a search asked for during a load.
 * Delete, sort and load-more lead back into this path, while edit and new open ShowEditDialog.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Resources;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using OMS.Domain.Base;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Core.Base
{
    public abstract class ListViewModel<TModel, TFilter, TListItemModel>: BaseViewModel, IListViewModel
        where TFilter : BaseFilter
    {
        #region Events

        public FastSmartWeakEvent<EventHandler<EventArgs>> SelectedModelChanged { get; protected set; } = new();

        #endregion

        #region Fields

        private bool _noItems;
        private TListItemModel _selectedModel;
        private TFilter _filter;
        /// <summary>
        /// Set when a search arrives while a load is running. The search then runs once that load
        /// ends.
        /// </summary>
        private bool _refreshSearch = false;
        private bool _isFilterEmpty;
        private ColumnSelectorViewModel _columnSelector;

        #endregion

        #region Properties

        public ColumnSelectorViewModel ColumnSelector
        {
            set => SetProperty(() => ColumnSelector, ref _columnSelector, value);
            get => _columnSelector;
        }
        protected readonly ISearchService<TModel, TFilter> Service;

        /// <summary>
        /// Created once in the constructor. Loads change its contents in place with ReplaceRange,
        /// AddRange or InsertRange, so bindings keep the same collection.
        /// </summary>
        public virtual ObservableRangeCollection<TListItemModel> Items { get; }

        public virtual TListItemModel SelectedModel
        {
            get => _selectedModel;
            set
            {
                // Returns early on an unchanged value, so HasSelected and SelectedModelChanged
                // fire only on real changes.
                if (!SetProperty(() => SelectedModel, ref _selectedModel, value))
                    return;

                RaisePropertyChanged(() => HasSelected);
                OnSelectedModelChanged();
            }
        }
        public virtual TFilter Filter
        {
            get => _filter;
            set => SetProperty(() => Filter, ref _filter, value);
        }
        public virtual bool NoItems
        {
            get => _noItems;
            set => SetProperty(() => NoItems, ref _noItems, value);
        }
        public virtual string NoItemsMessage => Dictionary.l_noItems;
        public virtual bool HasSelected => SelectedModel != null;
        public virtual bool CanAddNew => true;
        public virtual bool CanEdit => true;


        public virtual bool AutoLoadOnInit => true;

        public bool IsFilterEmpty
        {
            get => _isFilterEmpty;
            set => SetProperty(() => IsFilterEmpty, ref _isFilterEmpty, value);
        }
        /// <summary>
        /// False until InitializeInternal runs. An earlier search only sets RefreshSearch, and an
        /// earlier page load is ignored.
        /// </summary>
        protected bool CanLoad { get; set; }
        /// <summary>
        /// When true, a load clears Items and skips the service call entirely.
        /// </summary>
        protected bool NeedToClearItems { get; set; }
        protected virtual long Take => 50;

        protected virtual bool RefreshSearch
        {
            get => _refreshSearch;
            set => SetProperty(() => RefreshSearch, ref _refreshSearch, value);
        }

        #endregion

        #region Commands

        public SimpleAsyncDelegateCommand DeleteCommand => GetAsyncCommand(() => DeleteCommand, Delete, CanDelete);

        public DelegateCommand EditCommand => GetCommand(() => EditCommand, EditModel, CanEditModel);

        public SimpleAsyncDelegateCommand NewCommand => GetAsyncCommand(() => NewCommand, NewModel);

        public SimpleAsyncDelegateCommand ClearFilterCommand => GetAsyncCommand(() => ClearFilterCommand, ClearFilter);
        public SimpleAsyncDelegateCommand LoadMoreCommand => GetAsyncCommand(() => LoadMoreCommand, LoadMore);
        public DelegateCommand SortCommand => GetCommand<SortModel>(() => SortCommand, SortItems);

        public DelegateCommand AddUserTaskCommand => GetCommand(() => AddUserTaskCommand, AddUserTask, () => SelectedModel != null);

        #endregion

        #region Constructor

        protected ListViewModel(ViewParams viewParams, ISearchService<TModel, TFilter> service, NavigationManager navigationManager,
                                Messenger messenger) :
            base(navigationManager, messenger, viewParams)
        {
            Service = service;
            Items = new();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Returns the same empty id whatever the params are.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => string.Empty;

        public override object GetHashId() => string.Empty;

        /// <summary>
        /// Rebuilds the column picker only if one was already created.
        /// </summary>
        protected virtual async Task PermissionsUpdated(bool value)
        {
            if (ColumnSelector is not null)
            {
                await InitColumnPicker();
                ColumnSelector.Refresh();
            }
        }

        /// <summary>
        /// A refresh runs the base refresh first, then a search that forces the loader.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await base.RefreshDataInternal(externalRefresh);
            await Search(true);
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();

            Messenger.Register(EventMessageTypes.CurrentUserPermissionsUpdated, (bool value) => PermissionsUpdated(value), this);
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            CanLoad = true;
            // Activator needs a public parameterless constructor on TFilter and throws without
            // one. The hooks below run after this line, so they can fill the new filter.
            Filter = (TFilter)Activator.CreateInstance(typeof(TFilter));
            InitCounters();
            InitFilterParams();
            await InitColumnPicker();

            OnInitialized();
            // With AutoLoadOnInit false, the list stays empty until a Search or LoadMore.
            if (AutoLoadOnInit)
                await LoadInternal();

            AfterInitAction();

            return true;
        }
        protected virtual void AfterInitAction() { }

        protected virtual Task<bool> InitColumnPicker()
        {
            return Task.FromResult(true);
        }

        protected virtual void InitFilterParams()
        {

        }

        protected virtual void InitCounters()
        {

        }

        protected virtual async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
            => await LoadInternalAsync(concat, isSearch, forceLoader);

        protected async virtual Task LoadInternalAsync(bool concat = false, bool isSearch = false, bool forceLoader = false)
        {
            // While busy, search requests are remembered and page requests are dropped.
            if (!CanLoad)
            {
                RefreshSearch = RefreshSearch || isSearch;
                return;
            }

            try
            {
                var count = GetItemsCount();
                // Stops paging once the last page added nothing. Example: Skip was 50 and only 50
                // items are shown, so 50 >= 50 and the load returns. The finally block still runs.
                if (Filter?.Skip >= count && count > 0 && concat)
                    return;
                CanLoad = false;

                // Filter is assumed non-null here because InitializeInternal created it.
                Filter!.Skip = concat ? count : 0;
                Filter.Take = Take;

                // Default, Page and DetailedPanel modes apply the normal search params and refresh
                // the counters, on the first page only and without waiting for them. Other modes
                // use the linked-info params.
                if (ViewMode == ViewMode.Default || ViewMode == ViewMode.Page || ViewMode == ViewMode.DetailedPanel)
                {
                    ApplySearchParams();
                    if (Filter.Skip == 0)
                        RefreshCountersEx(Filter).Forget();
                }
                else
                    ApplyLinkedInfoFilterParams();

                IsFilterEmpty = Filter.IsEmpty;

                // Cancels any search still running, then stores a fresh token source. The finally
                // block clears it again.
                var cancellationTokenSource = Filter.GetSearchCancellationToken();
                if (cancellationTokenSource is {IsCancellationRequested: false})
                    await cancellationTokenSource.CancelAsync();
                Filter.SetSearchCancellationToken(new CancellationTokenSource());

                // Reads as (!concat && !isSearch) || forceLoader. A plain reload shows the loader;
                // searches and page loads show it only when forceLoader is set.
                if (!concat && !isSearch || forceLoader)
                    Wait(true);

                await ActionBeforeLoad(concat);
                if (NeedToClearItems)
                    Items.Clear();
                else
                {
                    var mappedList = MapSearchResults(await Service.Search(Filter)).ToList();
                    await ActionAfterMapping(mappedList);

                    if (!concat) //если таблицу надо удлять при каждом поиске
                    {
                        Items.ReplaceRange(mappedList);
                    }
                    else
                    {
                        // If a derived GetItemsCount counts differently from Items, the page is
                        // inserted at position Skip instead of appended.
                        if (GetItemsCount() != Items.Count)
                            Items.InsertRange(mappedList, (int)Filter.Skip);
                        else
                            Items.AddRange(mappedList);
                    }

                    await ActionAfterLoad(concat, mappedList);
                }

                // Updated after both the clearing path and the fetching path.
                NoItems = Items.Count == 0;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Hides the loader and restores CanLoad even on an early return or when the
                // service throws.
                Wait(false);
                CanLoad = true;
                Filter?.SetSearchCancellationToken(null);
            }

            // Runs after CanLoad is restored, so the pending search is not blocked. If the load
            // threw, this point is never reached.
            if (RefreshSearch)
            {
                RefreshSearch = false;
                await Search();
            }
        }

        protected virtual Task<bool> ActionAfterMapping(IList<TListItemModel> items) => Task.FromResult(true);

        protected virtual void ApplyLinkedInfoFilterParams()
        {

        }
        protected virtual void ApplySearchParams()
        {

        }

        /// <summary>
        /// Gives the paging offset and the end-of-data check. Derived views may count differently.
        /// </summary>
        protected virtual int GetItemsCount()
        {
            return Items?.Count ?? 0;
        }

        protected IEnumerable<TListItemModel> MapSearchResults(IEnumerable<TModel> items)
        {
            return MapSearchResultToItems(items);
        }

        protected abstract IEnumerable<TListItemModel> MapSearchResultToItems(IEnumerable<TModel> items);
        protected virtual void OnSelectedModelChanged()
        {
            SelectedModelChanged?.Raise(this, EventArgs.Empty);
        }

        protected async virtual Task Delete()
        {

            await LoadInternal();
        }

        protected virtual bool CanDelete()
        {
            return SelectedModel is not null;
        }

        protected virtual void EditModel()
        {
            // Copies a long or Guid id into ViewParams. For any other item type, Id is left
            // unchanged and the dialog still opens.
            if (SelectedModel is IBaseListItemModel model)
            {
                ViewParams["Id"] = ((IIdModel)model).Id;   
            }
            else if (SelectedModel is IBaseUListItemModel guidModel)
            {
                ViewParams["Id"] = ((IUIdModel)guidModel).Id;  
            }

            ShowEditDialog();
        }

        protected virtual bool CanEditModel()
        {
            return SelectedModel is not null;
        }

        protected virtual Task NewModel()
        {
            // Clears Id so an id left from an earlier edit is not passed to the dialog.
            ViewParams["Id"] = null;
            ShowEditDialog();

            return Task.CompletedTask;
        }

        protected virtual void ShowEditDialog()
        {
        }

        /// <summary>
        /// Leads to LoadInternal(false, true, false): the items are replaced and no loader is
        /// shown.
        /// </summary>
        public virtual Task Search() => Search(false);

        public virtual async Task Search(bool forceLoader)
        {
            await LoadInternal(false, true, forceLoader);
        }

        /// <summary>
        /// With forceClearItems the rows shown are dropped first, so old results do not stay
        /// visible while the search runs.
        /// </summary>
        public async Task Search(bool forceLoader = false, bool forceClearItems = false)
        {
            if (forceClearItems)
                Items.Clear();
            await Search(forceLoader);
        }

        protected async virtual Task LoadMore()
        {
            if (!CanLoad)
                return;
            await LoadInternal(true);
        }

        protected virtual Task ClearFilter()
        {
            throw new NotImplementedException(Dictionary.e_clearFilterNotImplemented);
        }

        protected virtual async Task RefreshCountersEx(TFilter filter)
        {
            try
            {
                // Uses the same cancel-and-replace scheme as the search token. A cancelled counter
                // refresh is absorbed by the catch below.
                var cancellationTokenSource = filter?.GetCounterCancellationToken();
                if (cancellationTokenSource is {IsCancellationRequested: false})
                    await cancellationTokenSource.CancelAsync();
                filter?.SetCounterCancellationToken(new CancellationTokenSource());

                var task = RefreshCounters();

                await Task.WhenAll(task);
            }
            catch (OperationCanceledException)
            {
                //не пришло время
            }
            finally
            {
                filter?.SetCounterCancellationToken(null);
            }
        }

        protected virtual Task RefreshCounters()
        {
            return Task.CompletedTask;
        }

        protected virtual void AddUserTask()
        {
        }

        protected virtual Task ActionBeforeLoad(bool concat)
        {
            return Task.CompletedTask;
        }

        protected virtual Task ActionAfterLoad(bool concat, IEnumerable<TListItemModel> concatItems)
        {
            return ActionAfterLoad(concat);
        }

        protected virtual Task ActionAfterLoad(bool concat)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Resets the view params, clears the filter, re-applies the filter params, then notifies
        /// every property.
        /// </summary>
        protected override async Task RefreshViewParamsInternal()
        {
            InitViewParams();
            await ClearFilter();
            InitFilterParams();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Stores the sort in the filter and starts a search without waiting for it.
        /// </summary>
        protected virtual void SortItems(SortModel model)
        {
            Filter.OrderBy = model.OrderBy;
            Filter.OrderDirection = model.OrderDirection;
            Search().Forget();
        }

        /// <summary>
        /// Cancels any running counter or search without waiting, then clears Items and hands off
        /// to the base.
        /// </summary>
        protected override void DestroyInternal()
        {
            ColumnSelector?.Destroy();
            Items.Clear();
            var cts = Filter?.GetCounterCancellationToken();
            if (cts is {IsCancellationRequested: false})
                cts.Cancel();
            var scts = Filter?.GetSearchCancellationToken();
            if (scts is {IsCancellationRequested: false})
                scts.Cancel();
            base.DestroyInternal();
        }

        #endregion
    }
}

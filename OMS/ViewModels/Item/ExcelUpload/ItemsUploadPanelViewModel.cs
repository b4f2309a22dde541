/*
 * Lets a user review rows parsed from an Excel item import, filter and select them, and turn the
 * selected ones into items through ItemService. InitData reads the parsed rows and the custom
 * order data from ViewParams. InitItems then builds one ItemsUploadItemViewModel per distinct item
 * name and wraps Items in a filtered collection view. CreateItems sends every parsed row to
 * CreateByInfo and merges the returned ids and skipped rows back into the row view models. When
 * any row failed, it opens an import message dialog; it then bulk-creates the chosen rows and
 * copies the reloaded server values onto them. Each filter change refreshes the view and
 * recomputes SelectAll.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.ImportMessage;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ExcelUpload
{
    public partial class ItemsUploadPanelViewModel : DetailedPanelViewModel<CreateNewObjectResult<SellingItemModel, ItemInfo>>
    {
        /// <summary>
        /// Only CheckAllSelection writes this field, so SelectAll keeps its old value until a
        /// filter changes or an outside caller runs CheckAllSelection.
        /// </summary>
        private bool _selectAll;
        private CustomOrderDataModel _customOrderDataModel;
        private ExcelCustomOrderDataModel _excelCustomOrderDataModel;
        private bool _supportTax;
        private string _nameFilter;
        private string _descriptionFilter;
        private bool _unlinkedOnlyFilter;
        private ICollectionView _itemsView;
        private ObservableCollection<ItemsUploadItemViewModel> _items;

        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ItemService _itemService;
        private readonly IExcelHelper _excelHelper;
        private readonly NavigationExplorer _navigationExplorer;

        /// <summary>
        /// The parsed rows from the InputModel view parameter. UploadItems appends to this same
        /// Result list, and CreateItems sends the whole list to CreateByInfo. Removing a row from
        /// Items does not remove it from this list.
        /// </summary>
        private ParseExcelResultModel<ItemInfo> _excelResult { get; set; }

        public ItemsUploadPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CompanySettingsProvider companySettingsProvider, ItemService itemService, IExcelHelper excelHelper, NavigationExplorer navigationExplorer)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _companySettingsProvider = companySettingsProvider;
            _itemService = itemService;
            _excelHelper = excelHelper;
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// The create command can run only while at least one selected row passes its own CanSave
        /// check.
        /// </summary>
        public AsyncDelegateCommand<object> CreateItemsCommand => GetAsyncCommand(() => CreateItemsCommand, CreateItems, CanCreateItems);
        public AsyncDelegateCommand<object> UploadItemsCommand => GetAsyncCommand(() => UploadItemsCommand, UploadItems);
        public DelegateCommand DeleteItemsCommand => GetCommand(() => DeleteItemsCommand, DeleteItem, CanDeleteItem);
        /// <summary>
        /// Each setter below refreshes the view, so clearing the filters refreshes it three times.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () =>
        {
            NameFilter = null;
            DescriptionFilter = null;
            UnlinkedOnlyFilter = false;
        });

        public bool SelectAll => _selectAll;
        private bool SupportTax { get => _supportTax; set => _supportTax = value; }

        /// <summary>
        /// The setter calls RefreshFilter, which uses ItemsView, so ItemsView must be set before
        /// any filter is assigned.
        /// </summary>
        public string NameFilter
        {
            get => _nameFilter;
            set
            {
                _nameFilter = value;
                RaisePropertyChanged(() => NameFilter);
                RefreshFilter();
            }
        }

        public string DescriptionFilter
        {
            get => _descriptionFilter;
            set
            {
                _descriptionFilter = value;
                RaisePropertyChanged(() => DescriptionFilter);
                RefreshFilter();
            }
        }

        public bool UnlinkedOnlyFilter
        {
            get => _unlinkedOnlyFilter;
            set
            {
                _unlinkedOnlyFilter = value;
                RaisePropertyChanged(() => UnlinkedOnlyFilter);
                RefreshFilter();
            }
        }

        public ICollectionView ItemsView
        {
            get => _itemsView;
            set
            {
                _itemsView = value;
                RaisePropertyChanged(() => ItemsView);
            }
        }

        public ObservableCollection<ItemsUploadItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// Enumerating ItemsView yields only the rows that pass the current filter, so hidden rows
        /// do not count. When no row is visible, All returns true and SelectAll becomes true.
        /// </summary>
        public void CheckAllSelection()
        {
            _selectAll = ItemsView.OfType<ItemsUploadItemViewModel>().All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
        }

        /// <summary>
        /// The order of steps matters: InputModel must be read into _excelResult before InitItems
        /// runs, because InitItems walks _excelResult.Result.
        /// </summary>
        protected override async void InitData(CreateNewObjectResult<SellingItemModel, ItemInfo> param)
        {
            InitModel(param);
            SupportTax = (await _companySettingsProvider.Get()).SupportTax;

            if (ViewParams.HasValue<ParseExcelResultModel<ItemInfo>>("InputModel"))
            {
                _excelResult = ViewParams.Get<ParseExcelResultModel<ItemInfo>>("InputModel");
            }

            if (ViewParams.HasValue<ExcelCustomOrderDataModel>("CustomOrderDataModel"))
            {
                _excelCustomOrderDataModel = ViewParams.Get<ExcelCustomOrderDataModel>("CustomOrderDataModel");
            }

            await InitItems(Model);
        }

        protected override void ClearDataInternal()
        {
            Items = null;
            ItemsView = null;
        }

        /// <summary>
        /// This only reapplies FilterItems to the rows already loaded; it reloads nothing.
        /// </summary>
        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            ItemsView?.Refresh();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Rows already in Items are kept, and each call replaces ItemsView with the default view
        /// of the same collection and sets the filter on it again. For example, parsed rows "Bolt",
        /// "bolt" and "Nut" produce two view models, "Bolt" and "Nut", because names are compared
        /// regardless of case.
        /// </summary>
        private async Task InitItems(CreateNewObjectResult<SellingItemModel, ItemInfo> model)
        {
            if (Items == null)
            {
                Items = new ObservableCollection<ItemsUploadItemViewModel>();
            }

            foreach (var itemModel in _excelResult.Result)
            {
                if (Items?.FirstOrDefault(x => !string.IsNullOrEmpty(x.ItemName) && x.ItemName.Equals(itemModel.ItemName, StringComparison.InvariantCultureIgnoreCase)) == null)
                {
                    // Each new row starts in edit mode and points back to this panel through
                    // ParentViewModel.
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemsUploadItemViewModel>();

                    await vm.Initialize();

                    vm.IsEdit = true;
                    vm.ItemName = itemModel.ItemName;
                    vm.Description = itemModel.Description;
                    vm.Keywords = itemModel.Keywords;
                    vm.ManufacturingSkuNumber = itemModel.SKU;
                    vm.ItemCost = itemModel.ItemCost;
                    // A parent is set only when the parent name has non-whitespace text; the
                    // parent id is passed through as parsed.
                    vm.ParentItem = !string.IsNullOrWhiteSpace(itemModel.ParentItemName) ? new NameDto(itemModel.ParentItemId, itemModel.ParentItemName) : null;
                    vm.TaxCode = !string.IsNullOrEmpty(itemModel.TaxCode) ? new() { Code = itemModel.TaxCode } : null;
                    vm.ParentViewModel = this;
                    vm.Trackable = itemModel.SerializedItem;

                    Items.Add(vm);
                }
            }

            ItemsView = CollectionViewSource.GetDefaultView(Items);
            ItemsView.Filter = FilterItems;
        }

        /// <summary>
        /// Merges a CreateByInfo result into the existing rows. Created items are matched to rows
        /// by name regardless of case and take the server id as both ItemId and Id. Skipped inputs
        /// are matched by exact name. When reInitView is false, the current ItemsView is kept and
        /// only refreshed, so it must already exist.
        /// </summary>
        private async Task InitItemsAfterCreate(CreateNewObjectResult<SellingItemModel, ItemInfo> model, bool reInitView = true)
        {
            if (Items == null)
            {
                Items = new ObservableCollection<ItemsUploadItemViewModel>();
            }

            foreach (var itemModel in model.Items)
            {
                // A result whose id is already linked to some row is left alone, so repeated
                // merges do not rewrite that row.
                if (Items?.FirstOrDefault(x => x.ItemId == itemModel.Id) == null)
                {
                    var itemToEdit = Items?.FirstOrDefault(x => !string.IsNullOrEmpty(x.ItemName) && x.ItemName.Equals(itemModel.Name, StringComparison.InvariantCultureIgnoreCase));

                    if (itemToEdit != null)
                    {
                        itemToEdit.IsEdit = false;
                        itemToEdit.ItemId = itemModel.Id;
                        itemToEdit.Id = itemModel.Id;
                        itemToEdit.CustomFields = itemModel.CustomFields;
                        itemToEdit.CustomDictionaries = itemModel.CustomDictionaries;
                        itemToEdit.ParentItem = !string.IsNullOrWhiteSpace(itemModel.ParentName) ? new NameDto(itemModel.ParentId, itemModel.ParentName) : null;
                        itemToEdit.ParentViewModel = this;
                    }
                }
            }

            // Skipped inputs leave edit mode but receive no ItemId. This match is case-sensitive,
            // so a skipped "bolt" does not update a row named "Bolt".
            foreach (var itemModel in model.SkippedInputs)
            {
                var itemToEdit = Items?.FirstOrDefault(x => !string.IsNullOrEmpty(x.ItemName) && x.ItemName == itemModel.ItemName);

                if (itemToEdit != null)
                {
                    itemToEdit.ParentItem = !string.IsNullOrWhiteSpace(itemModel.ParentItemName) ? new NameDto(itemModel.ParentItemId, itemModel.ParentItemName) : null;
                    itemToEdit.IsEdit = false;
                    itemToEdit.CustomFields = itemModel.CustomFields;
                    itemToEdit.CustomDictionaries = itemModel.CustomDictionaries;
                    itemToEdit.ParentViewModel = this;
                }
            }

            if (reInitView)
            {
                ItemsView = CollectionViewSource.GetDefaultView(Items);
                ItemsView.Filter = FilterItems;
            }

            ItemsView.Refresh();
        }

        /// <summary>
        /// Filters combine with AND. Name and description use case-sensitive Contains. Blank or
        /// whitespace filters are ignored. A row with a null ItemName or Description is hidden when
        /// that filter is set.
        /// </summary>
        private bool FilterItems(object obj)
        {
            // An object that is not an ItemsUploadItemViewModel always passes the filter.
            var isShow = true;

            if (obj is ItemsUploadItemViewModel item)
            {
                if (!string.IsNullOrWhiteSpace(NameFilter))
                {
                    isShow = item.ItemName?.Contains(NameFilter) == true;
                }

                if (!string.IsNullOrWhiteSpace(DescriptionFilter))
                {
                    isShow = isShow && item.Description?.Contains(DescriptionFilter) == true;
                }

                // A row has ItemId once CreateByInfo linked it or BulkCreate saved it, so this
                // hides every row that has been linked or saved.
                if (UnlinkedOnlyFilter)
                {
                    isShow = isShow && !item.ItemId.HasValue;
                }
            }

            return isShow;
        }

        private void RefreshFilter()
        {
            ItemsView.Refresh();
            // The set of visible rows may have changed, so SelectAll is recomputed only after the
            // refresh.
            CheckAllSelection();
        }

        /// <summary>
        /// Returns false when the upload produced no result. Otherwise the new rows are appended to
        /// _excelResult.Result and InitItems walks the whole list again. Names already shown are
        /// skipped, so only new names become rows.
        /// </summary>
        private async Task<bool> UploadItems(object obj)
        {
            var result = await _excelHelper.UploadFile<ItemInfo>(ExcelUploadObjectType.Item);

            if (result?.Result == null)
            {
                return false;
            }

            _excelResult.Result.AddRange(result.Result);

            await InitItems(new CreateNewObjectResult<SellingItemModel, ItemInfo>());

            return true;
        }

        private bool CanCreateItems(object obj)
        {
            return Items != null && Items.Any(x => x.Selected && x.CanSave());
        }

        /// <summary>
        /// True when a skipped input with exactly the same name carries the Error flag.
        /// </summary>
        private bool IsError(ItemsUploadItemViewModel item, IList<ItemInfo> skippedItems)
        {
            if (skippedItems.Any(x => x.ItemName == item.ItemName && x.Error))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs two server passes. CreateByInfo handles all parsed rows, and its result is merged
        /// into the rows. BulkCreate then handles the selected rows that are error-free and
        /// deduplicated. Returns false when nothing is left to send to BulkCreate.
        /// </summary>
        private async Task<bool> CreateItems(object obj)
        {
            var createResult = await _itemService.CreateByInfo(_excelResult.Result, _excelResult.GetRequiredFields());

            // Copies Error and ErrorReason onto the parsed rows by exact name, so that
            // ImportResult carries the failure reasons. InputModel in ViewParams is then replaced
            // by an ImportMessageModel before the dialog is shown.
            if (createResult.SkippedInputs.Any(x => x.Error))
            {
                foreach (var info in _excelResult.Result)
                {
                    var skippedInfo = createResult.SkippedInputs.FirstOrDefault(x => x.ItemName == info.ItemName);

                    if (skippedInfo != null)
                    {
                        info.Error = skippedInfo.Error;
                        info.ErrorReason = skippedInfo.ErrorReason;
                    }
                }

                var param = new ImportMessageModel
                {
                    Type = ExcelUploadObjectType.Item,
                    ErrorMessage = OMS.Resources.Dictionary.m_ImportItemsErrorMessage,
                    BaseErrorMessage = OMS.Resources.Dictionary.m_BaseImportItemsErrorMessage,
                    ImportResult = _excelResult.Result
                };

                ViewParams["InputModel"] = param;
                ViewParams["CustomOrderDataModel"] = _excelCustomOrderDataModel;    
                
                _navigationExplorer.ShowImportMessageDialog();
            }

            // The merge must run first, because the selection below depends on the ItemId and Id
            // values it sets.
            await InitItemsAfterCreate(createResult, false);

            // Keeps selected rows that are not linked and have no validation errors, then keeps
            // the first row per exact name. For example, two selected unlinked "Bolt" rows become
            // one.
            var items = Items.Where(x => x.Selected && !x.ItemId.HasValue && !x.HasErrors).ToList();
            items = items.GroupBy(x => x.ItemName)
                .Select(x => x.First())
                .ToList();

            // Unlinked rows whose name matches a row that already has an Id are dropped, so such a
            // name is not sent as a new item.
            var createdItems = Items.Where(x => x.Id.HasValue).Select(x => x.ItemName).ToList();

            items = items.Where(x => !createdItems.Contains(x.ItemName)).ToList();

            // Selected rows that already have an Id are sent with that Id, one row per Id.
            var groupByItems = Items.Where(x => x.Selected && x.Id.HasValue)
                .GroupBy(x => x.Id.Value)
                .Select(x => x.First())
                .ToList();

            items.AddRange(groupByItems);

            // Rows flagged Error by CreateByInfo and rows with an empty name are dropped. A null
            // ItemCost is sent as 0, and Orderable is always true.
            var bulkCreateModel = items.Where(x => !IsError(x, createResult.SkippedInputs) && !string.IsNullOrEmpty(x.ItemName)).Select(x => new BulkCreateItemsModel
            {
                Id = x.Id,
                ItemName = x.ItemName,
                Description = x.Description,
                Keywords = x.Keywords,
                ItemCost = x.ItemCost.GetValueOrDefault(),
                ManufacturingSKU = x.ManufacturingSkuNumber,
                TaxCode = x.TaxCode?.Code,
                Orderable = true,
                CustomFields = x.CustomFields,
                CustomDictionaries = x.CustomDictionaries,
                ParentItemId = x.ParentItem?.Id,
                ParentItemName = x.ParentItem?.Name,
                Trackable = x.Trackable,
                LotNumbered = x.LotNumbered
            }).ToList();

            // When nothing is left, the method returns before calling the service or entering the
            // wait state.
            if (bulkCreateModel.Count == 0)
            {
                return false;
            }

            // Wait(false) runs in the finally block, so the wait state is cleared even when
            // BulkCreate or the reload throws.
            try
            {
                Wait(true);

                var result = await _itemService.BulkCreate(bulkCreateModel);
                // The ids returned by BulkCreate are used to reload the saved items and read their
                // server-side values.
                var updatedItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = result });

                items.ForEach(x =>
                {
                    // Rows are matched to reloaded items by Name regardless of case; a row with no
                    // match stays unsaved. A matched row's ItemName is then replaced by
                    // DisplayName.
                    var updatedItem = updatedItems.FirstOrDefault(ui => ui.Name.Equals(x.ItemName, StringComparison.InvariantCultureIgnoreCase));

                    if (updatedItem == null)
                    {
                        return;
                    }

                    x.Saved = true;
                    x.ItemId = updatedItem.Id;
                    x.ItemName = updatedItem.DisplayName;
                    x.Description = updatedItem.Description;
                    x.ManufacturingSkuNumber = updatedItem.ManufacturerPartNumber;
                    x.ItemCost = updatedItem.ItemCost;
                    x.TaxCode = updatedItem.AdditionalInfo?.TaxCode;
                    x.IsEdit = false;
                });
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        private bool CanDeleteItem()
        {
            return Items != null && Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Removes every selected row, including rows the current filter hides. The ToList snapshot
        /// is needed because removing from Items while enumerating a query over it would throw.
        /// RaiseCanExecuteChanged then lets the commands re-evaluate against the shorter list.
        /// </summary>
        private void DeleteItem()
        {
            foreach (var item in Items.Where(x => x.Selected).ToList())
            {
                Items.Remove(item);
            }

            ItemsView.Refresh();
            this.RaiseCanExecuteChanged();
        }
    }
}

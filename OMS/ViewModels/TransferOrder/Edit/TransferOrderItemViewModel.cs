/*
 * Backs one line of the transfer order edit screen, wrapping a TransferOrderItemModel and calling
 * back into the parent TransferOrderEditViewModel for warehouses, order status, totals and command
 * state. An item reaches the line through name search, a barcode exact match, the archive dialog
 * or Create, and each path ends in SetItemInternal. SetItemInternal clears the quantities, loads
 * the item's additional info and default unit, merges its dynamic dictionary values and may open
 * the transfer requests panel. Changing the unit converts Qty and AvailableQty through the
 * transfer order item service, and case, case pack, pallet and carton rule values are kept in step
 * through the carton case manager. The archive manager's event is subscribed in AttachEvents and
 * must be removed in DestroyInternal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core.Managers;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.TransferOrder;
using OMS.Managers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.TransferOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.AutoComplete;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.TransferOrder.Edit
{
    public class TransferOrderItemViewModel : BaseOrderItemViewModel<TransferOrderItemModel, TransferOrderEditViewModel>
    {
        #region Fields

        /// <summary>
        /// Each service below is set once by the constructor and then only read; none is replaced
        /// during the line's life.
        /// </summary>
        private readonly ItemService _itemService;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly IArchiveItemManager _archiveItemManager;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly TransferOrderItemService _transferOrderItemService;

        #endregion

        public TransferOrderItemViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService,
            UnitOfMeasureManager unitOfMeasureManager,
            ICartonCaseManager cartonCaseManager,
            NavigationExplorer navigationExplorer,
            IArchiveItemManager archiveItemManager,
            DynamicDictionaryService dynamicDictionaryService,
            TransferOrderItemService transferOrderItemService) : base(validationManager,
            viewParams,
            navigationManager,
            messenger)
        {
            _itemService = itemService;
            _unitOfMeasureManager = unitOfMeasureManager;
            _cartonCaseManager = cartonCaseManager;
            _navigationExplorer = navigationExplorer;
            _archiveItemManager = archiveItemManager;
            _dynamicDictionaryService = dynamicDictionaryService;
            _transferOrderItemService = transferOrderItemService;
        }

        #region Commands

        /// <summary>
        /// Each command is built through GetAsyncCommand or GetCommand, keyed by its own property
        /// expression, so every read of the property goes through the same helper.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasureCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUnitsOfMeasureCommand, SearchUnitsOfMeasure);
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByName);
        public AsyncDelegateCommand<ResolveExactMatchModel> ResolveItemExactMatchCommand => GetAsyncCommand<AsyncDelegateCommand<ResolveExactMatchModel>, ResolveExactMatchModel>(() => ResolveItemExactMatchCommand, ResolveItemExactMatch);
        public AsyncDelegateCommand<string> AddNewItemOrderCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => AddNewItemOrderCommand, AddNewItem);
        public AsyncDelegateCommand<string> OpenAddItemDialogCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => OpenAddItemDialogCommand, OpenArchiveItemsDialog);

        /// <summary>
        /// The command parameter is the tab to open first in the item transaction dialog.
        /// </summary>
        public DelegateCommand ShowItemTransactionInfoDialogCommand =>
            GetCommand<DelegateCommand, ItemOverviewTabMenu>(() => ShowItemTransactionInfoDialogCommand, ShowItemTransactionInfoDialog);

        public AsyncDelegateCommand<SearchFilterModel> SearchAreasByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAreasByNameCommand, SearchAreasByName);

        #endregion
        
        #region Properties
        
        private ObservableRangeCollection<SellingItemModel> _items;
        /// <summary>
        /// Autocomplete results for the item box; SearchItemsByName replaces this collection for
        /// the first page and appends to it for later pages.
        /// </summary>
        public ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// The setter starts SetItemInternal without awaiting it, so the loading of additional info
        /// and the default unit finishes after the setter returns.
        /// </summary>
        [RequiredRule]
        public SellingItemModel SelectedItem
        {
            get => Model.Item;
            set => SetItemInternal(value).Forget();
        }

        /// <summary>
        /// A null value is stored as 0, so clearing the available quantity in SetItemInternal, or a
        /// failed unit conversion, leaves it at 0 rather than empty.
        /// </summary>
        public decimal? AvailableQty
        {
            get => Model.AvailableQty;
            set => SetProperty(() => AvailableQty, () => Model.AvailableQty, Model, value ?? 0);
        }

        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures
        {
            get => _unitOfMeasures;
            set
            {
                _unitOfMeasures = value;
                RaisePropertyChanged(() => UnitOfMeasures);
            }
        }

        /// <summary>
        /// The unit is required only when the chosen item has a unit of measure; otherwise
        /// NotNeedUnitOfMeasure switches the rule off.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure))]
        public UnitOfMeasureDto UnitOfMeasure
        {
            get => Model.UnitOfMeasure;
            // The setter does not await SetUnitOfMeasure, so the conversion of Qty and
            // AvailableQty completes after the new unit is stored.
            set => SetUnitOfMeasure(value);
        }

        public TransferOrderItemStatus Status
        {
            get => Model.Status;
            set => SetProperty(() => Status, () => Model.Status, Model, value);
        }

        public TransferOrderItemReceiveStatus ReceiveStatus => Model.ReceiveStatus;
        public bool IsProcessed => Model.IsProcessed;

        /// <summary>
        /// Set to Qty at the end of SetItemInternal, after that method has cleared Qty.
        /// </summary>
        public decimal? OriginalQty { get; set; }

        /// <summary>
        /// The available-quantity limit on Qty is checked only for processed lines that are not yet
        /// received, on an order with a parent that is neither closed nor rejected.
        /// </summary>
        public bool NeedValidateAvailQty =>
            IsProcessed &&
            ReceiveStatus != TransferOrderItemReceiveStatus.Received &&
            ParentViewModel != null && ParentViewModel.Status != TransferOrderStatus.Closed &&
            ParentViewModel.Status != TransferOrderStatus.Rejected;

        /// <summary>
        /// Qty stays editable until the line is received, on an order that is neither closed nor rejected.
        /// </summary>
        public bool CanChangeQty =>
            ReceiveStatus != TransferOrderItemReceiveStatus.Received &&
            ParentViewModel != null && ParentViewModel.Status != TransferOrderStatus.Closed &&
            ParentViewModel.Status != TransferOrderStatus.Rejected;

        /// <summary>
        /// True only when the model has an item and that item carries a unit of measure; false
        /// while the line is blank.
        /// </summary>
        public bool CanUseUnitsOfMeasure => Model?.Item?.UnitOfMeasure != null;
        public bool NotNeedUnitOfMeasure => !CanUseUnitsOfMeasure;

        public long? ItemId => Model.Item?.Id;

        /// <summary>
        /// The unit can be switched only on a line not yet saved (no Id), whose item has units, and
        /// that is not tied to any transfer request.
        /// </summary>
        public bool CanChangeUnitOfMeasure => !Model.Id.HasValue && CanUseUnitsOfMeasure && (Model.RequestIds == null || Model.RequestIds.Count == 0);

        public string MaxQtyErrorMessage => "Not enough items in stock, current Avail. Qty is " + AvailableQty.FormatQtyShortString();

        public bool IsDraft => ParentViewModel?.Status == TransferOrderStatus.Draft;
        public string OriginalSKU => SelectedItem?.AdditionalInfo?.SKUNumber;

        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

        /// <summary>
        /// Qty is required first; when editable it must not drop below the shipped quantity, and
        /// for processed lines it must not exceed AvailableQty, whose message is
        /// MaxQtyErrorMessage.
        /// </summary>
        [RequiredRule(Order = 0)]
        [GreaterOrEqualsThanValueNumericRule(Order = 2, OppositeProperty = nameof(ShippedQty), ErrorMessage = "Must be greater or equals than shipped quantity {0:#,0.#####}.", IsEnableValidationProperty = nameof(CanChangeQty), ComparisonType = ComparisonType.GreaterOrEqual)]
        [LessThanOrEqualsNumericRule(Order = 3, OppositeProperty = nameof(AvailableQty), IsEnableValidationProperty = nameof(NeedValidateAvailQty))]
        public decimal? Qty
        {
            get => Model.Qty;
            set => SetProperty(() => Qty, () => Model.Qty, Model, value);
        }

        public decimal ReceivedQty => Model.ReceivedQty;
        public decimal ShippedQty => Model.ShippedQty;
        public decimal? RequestsQty => Model.RequestsQty;


        private string _newItemName;
        public string NewItemName => _newItemName;

        private TransferOrderItemUploadInfo _notFoundModel;
        public TransferOrderItemUploadInfo NotFoundModel => _notFoundModel;

        private ObservableCollection<NameDescriptionDto> _dynamicDictionaryAreas;
        public ObservableCollection<NameDescriptionDto> DynamicDictionaryAreas
        {
            get => _dynamicDictionaryAreas;
            set
            {
                _dynamicDictionaryAreas = value;
                RaisePropertyChanged(() => DynamicDictionaryAreas);
            }
        }

        /// <summary>
        /// Writes straight to the model without SetProperty, so setting an area does not re-raise
        /// the parent's command state.
        /// </summary>
        public NameDescriptionDto SelectedArea { get => Model.DynamicDictionaryArea; set { Model.DynamicDictionaryArea = value; RaisePropertyChanged(() => SelectedArea); } }
        #endregion
        #region Methods


        /// <summary>
        /// Processed lines keep whatever status they already have; only unprocessed lines are
        /// re-derived from Qty and AvailableQty.
        /// </summary>
        public void UpdateStatus()
        {
            if (IsProcessed)
            {
                return;
            }


            // Example: Qty 5 with AvailableQty 3 gives ItemInAdvance; Qty 3 with AvailableQty 3
            // gives OrderPlaced; Qty null or 0 gives New.
            if (Qty is null or 0)
            {
                Status = TransferOrderItemStatus.New;
            }
            else if (Qty > AvailableQty)
            {
                Status = TransferOrderItemStatus.ItemInAdvance;
            }
            else
            {
                Status = TransferOrderItemStatus.OrderPlaced;
            }

            // After this line's status changes, the parent recomputes line statuses and its own
            // sub status from all of its lines.
            ParentViewModel?.UpdateOrderItemStatuses();
            ParentViewModel?.UpdateSubStatus();
        }
        #endregion
        public override List<OrderDescriptionModel> Descriptions { get; set; }

        /// <summary>
        /// Item picks made through the base class always check open transfer requests and pass the
        /// caller's duplicate flag.
        /// </summary>
        public override async Task SetItem(SetItemModel item)
        {
            await SetItemInternal(item.Item, true, item.SkipDuplicates);
        }
        
        /// <summary>
        /// Returns null when the item did not change, so callers can tell a new pick from a repeat
        /// of the same item; otherwise returns this line.
        /// </summary>
        public async Task<TransferOrderItemViewModel> SetItemInternal(SellingItemModel value,
            bool checkOpenRequests = true, bool skipDuplicates = false)
        {
            // SetProperty returns false when the value equals the current item, and nothing below
            // runs in that case.
            if (!SetProperty(() => SelectedItem, () => Model.Item, Model, value))
            {
                return null;
            }

            // A row picked from a blank row becomes a line, and a blank row is added when none is left.
            if (IsEmptyItem)
            {
                IsEmptyItem = false;
                ParentViewModel.CheckAddEmptyItem();
            }

            // The parent re-checks unit usage as soon as the item changes, before the unit is
            // filled in below.
            ParentViewModel.CheckHasUom();

            // A new item starts with no quantity; the available quantity becomes 0 through the
            // AvailableQty setter.
            Qty = null;
            AvailableQty = null;

            // An item without an Id, such as a cleared pick, leaves the line with only the reset
            // values above.
            if (Model.Item?.Id == null)
            {
                return this;
            }

            // CheckOpenRequests is async void and not awaited, so the request lookup runs
            // alongside the additional-info load below.
            if (checkOpenRequests)
                CheckOpenRequests();

            // The additional info feeds OriginalSKU, the unit-set search and the case and carton
            // rule lookups used later.
            Model.Item.AdditionalInfo = await _itemService.GetAdditionalInfo(Model.Item.Id.Value);
            // The default unit is written to the model directly, not through SetUnitOfMeasure, so
            // no quantity conversion runs for it.
            var setDefaultUom = Model.Item.UnitOfMeasure != null;
            if (setDefaultUom)
            {
                Model.UnitOfMeasure = Model.Item.UnitOfMeasure;
            }

            // Values are matched by DynamicDictionaryPropertyId: a value already on the line is
            // overwritten, and any other is added to the line's list.
            if (value?.DynamicDictionaryProperties != null)
            {
                foreach (var dataModel in value?.DynamicDictionaryProperties)
                {
                    var existData = Model?.DynamicDictionaryProperties?.FirstOrDefault(x =>
                        x.DynamicDictionaryPropertyId == dataModel.DynamicDictionaryPropertyId);
                    if (existData != null)
                    {
                        existData.Value = dataModel.Value;
                    }
                    else
                    {
                        Model?.DynamicDictionaryProperties?.Add(dataModel);
                    }
                }
            }

            // Qty was cleared above, so this records the quantity as it stands after the reset.
            OriginalQty = Qty;

            ParentViewModel.RaiseCanExecuteChanged();
            return this;
        }

        /// <summary>
        /// Every change that goes through SetProperty here also makes the parent order re-check
        /// whether its commands can run, unless the caller asks to skip that.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value,
            bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if(result && !skipCanExecuteRaise)
                ParentViewModel?.RaiseCanExecuteChanged();
            return result;
        }

        #region Validations

        /// <summary>
        /// Item search is limited to inventory and assembly items, with units for transfer orders,
        /// in the context of the order's source warehouse.
        /// </summary>
        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            var filterModel = new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.TransferOrder,
                Types = new List<ItemType>() { ItemType.InventoryItem, ItemType.AssemblyItem },
                WarehouseId = ParentViewModel.WarehouseFrom?.Id,
                IncludeAssemblyItems = true
            };

            var data = await _itemService.Search(filterModel);

            // Skip 0 means a fresh search, so the list is replaced; a later page is appended to
            // the existing results.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(data);
            }
            else
            {
                Items.AddRange(data);
            }

            // Returns whether the page held any item, which tells the caller whether more pages
            // may follow.
            return data.Any();
        }

        /// <summary>
        /// Resolves typed or scanned text to one item by barcode; returns false for empty text, no
        /// match or more than one match.
        /// </summary>
        public async Task<bool> ResolveItemExactMatch(ResolveExactMatchModel request)
        {
            if (request is null || string.IsNullOrWhiteSpace(request.Search))
            {
                return false;
            }

            // Only the first five barcode matches are fetched; five are enough to tell one match
            // from several.
            var filter = new SellingItemFilter(request.Search, 0, 5)
            {
                SearchOnlyByBarcode = true,
                UomType = UnitOfMeasureBusinessObjectType.TransferOrder,
                Types = new List<ItemType>() { ItemType.InventoryItem, ItemType.AssemblyItem },
                WarehouseId = ParentViewModel.WarehouseFrom?.Id,
                IncludeAssemblyItems = true
            };

            var filterData = await _itemService.Search(filter);
            // Results without an Id are dropped before counting, and a null result counts as no
            // match.
            var matchedData = filterData?.Where(x => x.Id.HasValue).ToList() ?? new List<SellingItemModel>();

            // Example: a barcode shared by two items gives a count of 2, so nothing is chosen.
            if (matchedData.Count != 1)
            {
                return false;
            }

            var matchedId = matchedData[0].Id;
            // When the autocomplete already holds an item with the matched Id, that same instance
            // is returned, so the selection points at an object the list already shows.
            var selectedCandidate = request.Items?.OfType<SellingItemModel>().FirstOrDefault(x => x.Id == matchedId);
            request.MatchedItem = (object)selectedCandidate ?? matchedData[0];
            return true;
        }

        private async Task<bool> AddNewItem(string value)
        {
            // The wait indicator is turned off whether or not AddNewItem succeeds.
            ParentViewModel.Wait(true);
            try
            {
                // The archive dialog is opened for the source warehouse, with the typed text as
                // its starting search.
                await _archiveItemManager.AddNewItem(new ArchiveItemOpenDialogParam()
                {
                    Search = value,
                    WarehouseId = ParentViewModel.WarehouseFrom?.Id,
                    UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.SalesOrder
                });
            }
            finally
            {
                ParentViewModel.Wait(false);
            }
            // Returns true whenever the archive call finishes without throwing, whatever it
            // produced.
            return true;
        }

        /// <summary>
        /// Returns the archive manager's own result for the add-item dialog, searched in the source
        /// warehouse.
        /// </summary>
        protected async Task<bool> OpenArchiveItemsDialog(string search)
        {
            return await _archiveItemManager.OpenAddItemDialog(new ArchiveItemOpenDialogParam()
            {
                Search = search,
                WarehouseId = ParentViewModel.WarehouseFrom?.Id,
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.SalesOrder
            });
        }


        /// <summary>
        /// Event handlers return void, so the async work is started and not awaited.
        /// </summary>
        protected void AddSearchResultFromArchiveEventHandler(object sender, AddItemFromArchiveResultEventArgs e) =>
            AddSearchResultFromArchive(e.Data).Forget();

        protected async Task<bool> AddSearchResultFromArchive(AddItemFromArchiveResult result)
        {
            return await this.AddSearchResultFromArchiveToOrderItem(result);
        }

        /// <summary>
        /// The line listens for items added from the archive while it is alive.
        /// </summary>
        protected override void AttachEvents()
        {
            _archiveItemManager?.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);
        }

        /// <summary>
        /// Removing the same handler detaches this line from the archive manager before the base
        /// cleanup runs.
        /// </summary>
        protected override void DestroyInternal()
        {
            _archiveItemManager?.AddSearchResultFromArchive.Remove(AddSearchResultFromArchiveEventHandler);
            base.DestroyInternal();
        }

        #endregion




        #region Methods

        /// <summary>
        /// Unit search is limited to the unit set of the chosen item; with no additional info
        /// loaded the set id is null.
        /// </summary>
        private async Task<bool> SearchUnitsOfMeasure(SearchFilterModel filter)
        {
            // Skip and Take come from the autocomplete so the units can be paged in the same way
            // as items.
            var filterModel = new UnitOfMeasureFilter()
            {
                UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
            };

            var data = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(filterModel);

            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(data);
            }
            else
            {
                UnitOfMeasures.AddRange(data);
            }

            return data.Any();
        }

        /// <summary>
        /// Returns null when the unit did not change or no conversion was needed; otherwise returns
        /// the converted line values.
        /// </summary>
        public async Task<UomTransferOrderLineItem> SetUnitOfMeasure(UnitOfMeasureDto value)
        {
            // The old unit is captured before the change so the quantities can be converted from
            // it.
            var oldUnitOfMeasure = Model.UnitOfMeasure;
            if (!SetProperty(() => UnitOfMeasure, () => Model.UnitOfMeasure, Model, value))
            {
                return null;
            }

            ParentViewModel.CheckHasUom();

            // Qty and AvailableQty are converted before Qty is revalidated, so the limits compare
            // values in the new unit.
            var result = await UpdateAvailQtyByUnitOfMeasure(oldUnitOfMeasure);

            // After the unit changes, Qty is revalidated and the cases, pallets and warnings are
            // recomputed and raised for the view.
            Validate(() => Qty);
            RaisePropertyChanged(() => IsCasedUom);
            CalculateCasesByQty();
            RaisePropertyChanged(() => WarningsCasePack);
            RaisePropertyChanged(() => WarningsPallet);
            RaisePropertyChanged(() => IsUomBasedCase);
            RevalidateCases();

            return result;
        }


        /// <summary>
        /// Converts the current AvailableQty and Qty from the old unit into the line's current
        /// unit.
        /// </summary>
        private async Task<UomTransferOrderLineItem> UpdateAvailQtyByUnitOfMeasure(UnitOfMeasureDto oldUnitOfMeasureDto)
        {
            // When the old and current unit ids are equal, including both null, nothing is
            // converted and null is returned.
            if (oldUnitOfMeasureDto?.Id == UnitOfMeasure?.Id)
            {
                return null;
            }

            // The request carries the current quantities and the target unit id; the source unit
            // id goes in the separate UomObject.
            var item = new UomTransferOrderLineItem()
            {
                AvailableQty = AvailableQty,
                Ordered = Qty,
                UnitOfMeasureId = UnitOfMeasure?.Id
            };
            // The service does the conversion; this method only writes its answer back.
            var result = await _transferOrderItemService.ConvertMeasures(item, new UomObject() { UnitOfMeasureId = oldUnitOfMeasureDto?.Id });

            // A null result clears Qty and sets AvailableQty to 0 through its setter.
            AvailableQty = result?.AvailableQty;
            Qty = result?.Ordered;

            return result;
        }

        /// <summary>
        /// The dialog reads its inputs from ViewParams, so all four keys are set before it is
        /// shown.
        /// </summary>
        private void ShowItemTransactionInfoDialog(ItemOverviewTabMenu selectedTab)
        {
            ViewParams["SelectedTab"] = selectedTab;
            ViewParams["ItemId"] = SelectedItem?.Id;
            // The transaction info is shown for the destination warehouse, unlike the item
            // searches, which use the source warehouse.
            ViewParams["WarehouseId"] = ParentViewModel?.WarehouseTo?.Id;
            ViewParams["ViewMode"] = ViewMode.View;
            _navigationExplorer.ShowItemTransactionInfoDialog();
        }


        /// <summary>
        /// Area search has no paging: each call replaces the whole list with the matching Area
        /// dictionary entries.
        /// </summary>
        private async Task<bool> SearchAreasByName(SearchFilterModel filter)
        {
            var data = (await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter()
            {
                Name = filter.Search,
                DictionaryType = DynamicDictionaryType.Area
            })).ToArray();

            // Each dictionary entry's Value becomes the Name shown in the area box.
            var availableDocumentsSources = data?.Select(x => new NameDescriptionDto
            {
                Id = x.Id,
                Name = x.Value,
                Description = x.Description
            })
                .ToList();

            // Returns whether any area matched the typed name.
            DynamicDictionaryAreas = new ObservableRangeCollection<NameDescriptionDto>(availableDocumentsSources);

            return data.Any();
        }

        #endregion

        #region Cartons CBM

        /// <summary>
        /// SetCartonCBMRule
        /// </summary>
        public async Task<UomTransferOrderLineItem> SetCartonCBMRule(CartonCBMRuleDto value)
        {
            // SetProperty stores the rule and raises SelectedCartonCBMRule; the CartonCBMRule
            // setter then raises CartonCBMRule and IsUomBasedCase as well.
            SetProperty(() => SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, value);

            CartonCBMRule = value;

            // Clearing the rule stops here and returns null without touching the quantities.
            if (value == null)
            {
                return null;
            }

            // The current unit is passed as the old one, and UpdateAvailQtyByUnitOfMeasure returns
            // null when the old and current unit ids match.
            var result = await UpdateAvailQtyByUnitOfMeasure(Model.UnitOfMeasure);

            return result;
        }

        /// <summary>
        /// OpenCartonCBMSelectorCommand
        /// </summary>
        public SimpleAsyncDelegateCommand OpenCartonCBMSelectorCommand =>
            GetAsyncCommand(() => OpenCartonCBMSelectorCommand,
                OpenCartonCBMSelector);

        /// <summary>
        /// IsCasedUom
        /// </summary>
        public bool IsCasedUom => UnitOfMeasure?.IsCased ?? false;

        /// <summary>
        /// Built on first use from the line's model and then reused for the life of the line.
        /// </summary>
        private ItemDynamicDictionariesViewModel _itemDynamicDictionaries;

        /// <summary>
        /// The line's dynamic dictionary values.
        /// </summary>
        public ItemDynamicDictionariesViewModel ItemDynamicDictionaries => _itemDynamicDictionaries ??= new ItemDynamicDictionariesViewModel(Messenger, Model);

        /// <summary>
        /// The line's amounts.
        /// </summary>
        public OrderItemAmountSummary AmountSummary { get; } = new();

        /// <summary>
        /// Backing field for IsVisited; setting it always raises the change, even when the value is
        /// the same.
        /// </summary>
        private bool _isVisited;

        /// <summary>
        /// True once the user has looked at the line.
        /// </summary>
        public bool IsVisited
        {
            get => _isVisited;
            set
            {
                _isVisited = value;
                RaisePropertyChanged(() => IsVisited);
            }
        }

        /// <summary>
        /// Makes the line for the item with the quantity; false when the item cannot be set on it.
        /// </summary>
        public async Task<bool> Create(SellingItemModel item, decimal quantity)
        {
            // A null item fails at once, before any part of the line is changed.
            if (item == null)
            {
                return false;
            }

            // Open requests are not checked here, and duplicates are skipped, so lines can be made
            // without opening the requests panel.
            await SetItemInternal(item, false, true);
            IsEmptyItem = false;
            // The quantity is set after the item because SetItemInternal clears Qty.
            Qty = quantity;

            // Succeeds only when the model now holds an item with the requested Id.
            return Model.Item?.Id == item.Id;
        }

        /// <summary>
        /// The line's amount: its quantity at the item's cost.
        /// </summary>
        public void CalculateTotals()
        {
            // A missing quantity or item cost counts as 0; example: Qty 4 at cost 2.5 gives an
            // amount of 10.
            Model.Amount = (Model.Qty ?? 0) * (Model.Item?.ItemCost ?? 0);
            RaisePropertyChanged(nameof(Model.Amount));
        }

        /// <summary>
        /// Puts the line's units in the barcode box scanned for the ticket and gives back the
        /// quantity put in it.
        /// </summary>
        public Task<decimal?> ScannedBarcode(decimal barcodeBox, decimal? quantity, long ticketId)
        {
            // The explicit cast drops any fractional part of the box number, and a value outside
            // the range of long throws an OverflowException.
            Model.PackageId = (long)barcodeBox;
            // A null quantity falls back to the line's current Qty; nothing is awaited, so the
            // task is already complete when returned.
            return Task.FromResult(quantity ?? Model.Qty);
        }

        /// <summary>
        /// The pallets of the line received and shipped so far.
        /// </summary>
        public decimal? NumOfPalletsReceived => Model.NumOfPalletsReceived;

        public decimal? NumOfPalletsShipped => Model.NumOfPalletsShipped;

        /// <summary>
        /// True when the line's cases come from its cased unit of measure rather than from a carton
        /// rule.
        /// </summary>
        public bool IsUomBasedCase => IsCasedUom && SelectedCartonCBMRule == null;

        /// <summary>
        /// The line's carton rule.
        /// </summary>
        public CartonCBMRuleDto CartonCBMRule
        {
            get => Model.CartonCBMRule;
            set
            {
                Model.CartonCBMRule = value;
                RaisePropertyChanged(() => CartonCBMRule);
                RaisePropertyChanged(() => IsUomBasedCase);
            }
        }

        /// <summary>
        /// When the chosen item has released transfer requests between the order's warehouses that
        /// the order has not taken in yet, the requests panel opens for it.
        /// </summary>
        private async void CheckOpenRequests()
        {
            // The item Id is read before the await, so the check uses the item chosen when it
            // started.
            var itemId = Model.Item?.Id;

            if (itemId == null || ParentViewModel == null)
            {
                return;
            }

            // The requests panel opens only for this item and asks for no follow-up action.
            if (await ParentViewModel.HasOpenRequests(itemId))
            {
                ParentViewModel.OpenTransferRequests(new List<long> { itemId.Value }, OMS.Shared.Common.Enums.ActionsManager.ActionsManagerNextAction.None);
            }
        }

        /// <summary>
        /// The line's quantities, cases, pallets, unit and carton rule, for the carton case
        /// calculations.
        /// </summary>
        private CartonCaseManagerModel GetCartonCaseManagerModel()
        {
            // A fresh model is built on every call, so the carton case manager always works on the
            // line's current values.
            return new CartonCaseManagerModel
            {
                QtyCasePack = Model.QtyCasePack,
                CasePack = Model.CasePack,
                Qty = Model.Qty,
                CasePerPallet = Model.CasePerPallet,
                NumberOfPallets = Model.NumberOfPallets,
                UnitOfMeasure = UnitOfMeasure,
                CartonCbmRule = SelectedCartonCBMRule,
                CaseUnitOfMeasures = Model.Item?.AdditionalInfo?.CaseUnitOfMeasures?.Cast<OMS.Shared.Common.Interfaces.IUnitOfMeasure>().ToList()
            };
        }

        /// <summary>
        /// WarningsCasePack
        /// </summary>
        public bool WarningsCasePack =>
            CasePack.HasValue && Math.Round(CasePack.Value) != CasePack.Value;

        /// <summary>
        /// WarningsPallet
        /// </summary>
        public bool WarningsPallet =>
            NumberOfPallets.HasValue && Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value;

        /// <summary>
        /// SelectedCartonCBMRule
        /// </summary>
        public CartonCBMRuleDto SelectedCartonCBMRule => Model.CartonCBMRule;

        /// <summary>
        /// Pallets
        /// </summary>
        public IList<NameDto> Pallets => Model.Pallets;

        /// <summary>
        /// IsDisableValidationQtyCasePack
        /// </summary>
        public bool IsDisableValidationQtyCasePack => ParentViewModel.CanEditUnitPerCaseOnTransferOrder;

        /// <summary>
        /// QtyCasePack
        /// </summary>
        public virtual decimal? QtyCasePack
        {
            // The setter runs the case chain only when the value actually changes.
            get => Model.QtyCasePack;
            set
            {
                if (SetProperty(() => QtyCasePack, () => Model.QtyCasePack, Model, value))
                {
                    // The carton case manager derives cases, quantity and pallets from units per
                    // case; the parent decides whether Qty is recalculated.
                    var result = _cartonCaseManager.CalculateByQtyCasePack(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

                    Model.CasePack = result.CasePack;
                    // Qty goes through its property so it is validated and the parent's commands
                    // are refreshed; the other results are written to the model directly.
                    Qty = result.OrderItemQty;
                    Model.CasePerPallet = result.CasePerPallet;
                    Model.NumberOfPallets = result.NumberOfPallets;

                    // A carton rule whose units per case differs from the new value no longer fits
                    // the line and is dropped.
                    if (SelectedCartonCBMRule != null && QtyCasePack != SelectedCartonCBMRule.UnitsPerCase)
                    {
                        Model.CartonCBMRule = null;
                    }

                    // Example: with no rule and 12 units per case, the first transfer carton rule
                    // with 12 units per case is taken, else the first purchase carton rule with
                    // 12, else none.
                    if (Model.CartonCBMRule == null && QtyCasePack.HasValue)
                    {
                        Model.CartonCBMRule = Model.Item?.AdditionalInfo?.TransferCartonCBMRules?.Where(x =>
                            x.UnitsPerCase == QtyCasePack)
                            .FirstOrDefault();
                        if (Model.CartonCBMRule == null)
                            Model.CartonCBMRule = Model.Item?.AdditionalInfo?.PurchaseCartonCBMRules?.Where(x =>
                                x.UnitsPerCase == QtyCasePack)
                                .FirstOrDefault();
                    }

                    // The warnings, case validation and parent total are refreshed after the rule
                    // lookup so they reflect the final values.
                    RaisePropertyChanged(() => WarningsCasePack);
                    RaisePropertyChanged(() => WarningsPallet);
                    RevalidateCases();
                    ParentViewModel.UpdateTotal();
                }
            }
        }

        /// <summary>
        /// CasePack
        /// </summary>
        public virtual decimal? CasePack
        {
            get => Model.CasePack;
            set => SetProperty(() => CasePack, () => Model.CasePack, Model, value);
        }

        /// <summary>
        /// CasePerPallet
        /// </summary>
        public decimal? CasePerPallet => Model.CasePerPallet;

        /// <summary>
        /// NumberOfPallets
        /// </summary>
        public decimal? NumberOfPallets => Model.NumberOfPallets;

        /// <summary>
        /// Roundup
        /// </summary>
        public void Roundup()
        {
            // Roundup gives a whole-case result from the current values, which is applied as a
            // whole, including Qty.
            var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
            ApplyCartonCaseManagerResult(result);
        }

        /// <summary>
        /// Validates and raises the four case and pallet values together, then lets the parent
        /// re-check its commands.
        /// </summary>
        private void RevalidateCases()
        {
            Validate(() => QtyCasePack);
            Validate(() => CasePack);
            Validate(() => CasePerPallet);
            Validate(() => NumberOfPallets);
            RaisePropertyChanged(() => QtyCasePack);
            RaisePropertyChanged(() => CasePack);
            RaisePropertyChanged(() => CasePerPallet);
            RaisePropertyChanged(() => NumberOfPallets);
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        private async Task OpenCartonCBMSelector()
        {
            // Without a saved item there is no rule list to choose from, so the dialog is not
            // opened.
            if (SelectedItem?.Id == null)
            {
                return;
            }

            // The selector gets the current rule, quantity and unit so it can offer to recalculate
            // from them.
            ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel()
            {
                ItemId = SelectedItem.Id.Value,
                RuleType = CartonCBMRuleType.TransferCarton,
                Extended = true,
                CartonCBMRule = SelectedCartonCBMRule,
                CurrentQty = Qty,
                UnitOfMeasure = UnitOfMeasure
            };
            // The dialog's result is read once it returns; a null result means nothing was chosen
            // and the line is left as it was.
            var result = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog().GetOutputResult<CartonCBMRuleSelectorResultModel>();

            if (result != null)
            {
                // RecalculateQty takes the new rule and the quantity that comes with it; None
                // keeps the current quantity.
                if (result.ActionType == CartonCBMRuleActionType.RecalculateQty)
                {
                    // CasePack is kept so it can be put back when no converted line is returned.
                    var currentCasePack = CasePack;
                    var lineItem = await SetCartonCBMRule(result.Rule);
                    if (lineItem == null)
                    {
                        // The model value is cleared first so the CasePack setter sees a change
                        // and raises it, even when the value is unchanged.
                        Model.CasePack = null;
                        CasePack = currentCasePack;
                    }
                    else
                    {
                        // Clearing the model first makes the Qty setter treat the ordered value as
                        // a change, so it is validated and raised.
                        Model.Qty = null;
                        Qty = lineItem.Ordered;
                    }
                }
                else if (result.ActionType == CartonCBMRuleActionType.None)
                {
                    // The quantity is saved before the rule change and written back with the same
                    // clear-then-set step so it is validated and raised again.
                    var qty = Qty;
                    await SetCartonCBMRule(result.Rule);
                    Model.Qty = null;
                    Qty = qty;
                }
            }
        }

        /// <summary>
        /// CalculateCasesByQty
        /// </summary>
        public void CalculateCasesByQty()
        {
            // Derives cases, units per case and pallets from the current Qty; the parent decides
            // whether the quantity may be recalculated.
            var result = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

            // These values go straight to the model; RevalidateCases then validates them and
            // raises their changes.
            Model.CasePack = result.CasePack;
            Model.QtyCasePack = result.QtyCasePack;
            Model.CasePerPallet = result.CasePerPallet;
            Model.NumberOfPallets = result.NumberOfPallets;

            RevalidateCases();
        }

        private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
        {
            // Qty is written to the model directly, so it is validated and raised by hand instead
            // of through SetProperty.
            Model.Qty = result.OrderItemQty;

            Validate(() => Qty);
            RaisePropertyChanged(nameof(Qty));

            // Clearing the model value first makes the QtyCasePack setter see a change, so its
            // case recalculation and carton rule lookup run again.
            Model.QtyCasePack = null;
            QtyCasePack = result.QtyCasePack;
            Model.CasePerPallet = result.CasePerPallet;
            Model.NumberOfPallets = result.NumberOfPallets;

            RevalidateCases();
            RaisePropertyChanged(() => IsUomBasedCase);
            ParentViewModel.UpdateTotal();
        }

        /// <summary>
        /// Clears the carton rule and every case and pallet value on the model, then raises each of
        /// them and IsUomBasedCase for the view.
        /// </summary>
        private void ResetPackage()
        {
            Model.CartonCBMRule = null;
            Model.QtyCasePack = null;
            Model.CasePack = null;
            Model.CasePerPallet = null;
            Model.NumberOfPallets = null;

            RaisePropertyChanged(() => SelectedCartonCBMRule);
            RaisePropertyChanged(() => QtyCasePack);
            RaisePropertyChanged(() => CasePack);
            RaisePropertyChanged(() => CasePerPallet);
            RaisePropertyChanged(() => NumberOfPallets);
            RaisePropertyChanged(() => IsUomBasedCase);
        }

        #endregion
    }
}

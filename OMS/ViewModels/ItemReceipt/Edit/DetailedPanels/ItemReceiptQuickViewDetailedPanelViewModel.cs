/*
 * Shows a read-only quick view of one item receipt in a side panel, loading it by its long id and
 * offering notes saving, navigation, payment term search, emailing and report and label printing.
 * InitInternal fetches the receipt, refreshes company settings for the area option, and derives
 * the linked purchase orders and the flat list of row view models. Most display properties read
 * straight from the current _model, which is replaced on load and on clear, so each replacement is
 * followed by RaisePropertiesChanged. Saving sends a short save only for a receipt that has an id,
 * then closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Note;
using OMS.Helpers.AttachFiles;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Schedule.Helpers.Report; 
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ItemReceipt.Pdf;
using Dictionary = OMS.Resources.Dictionary;

namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels
{
    /// <summary>
    /// The generic argument is the receipt id type: InitData receives it and AttachmentsSourceId
    /// reports it back to the attachments base class.
    /// </summary>
    public class ItemReceiptQuickViewDetailedPanelViewModel :
        QuickViewAttachmentsPanelViewModel<long>
    {
        private readonly PaymentTermService _paymentTermService;
        private readonly ItemReceiptService _itemReceiptService;
        private readonly NoteService _noteService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ItemReceiptPrintService _itemReceiptPrintService;
        private readonly MessageDialog _messageDialog;
        private readonly FreightPackingService _freightPackingService;
        private readonly ICalculateSubtotalAmountHelper _calculateSubtotalAmountHelper;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        /// <summary>
        /// Filled page by page through SearchPaymentTermsByName and reset to an empty list on every
        /// load.
        /// </summary>
        private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
        private readonly ItemReceiptLabelPrintHelper _itemReceiptLabelPrintHelper;
        private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;

        /// <summary>
        /// Flat row list built by MapItem, where each top-level line is followed directly by its
        /// child lines.
        /// </summary>
        private ObservableRangeCollection<ItemReceiptItemQuickViewDetailedPanelViewModel> _items;
        /// <summary>
        /// Distinct purchase orders referenced by the receipt lines; it stays null until the first
        /// load.
        /// </summary>
        private IList<NameDto> _linkedPOs;

        /// <summary>
        /// Replaced as a whole by InitInternal and ClearDataInternal; the pass-through properties
        /// always read whichever instance is current.
        /// </summary>
        private ItemReceiptModel _model;
        /// <summary>
        /// When false, AskToSaveOrder returns at once without showing its dialog.
        /// </summary>
        private bool _isChanged;

        public ItemReceiptQuickViewDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager, 
            Messenger messenger,
            PaymentTermService paymentTermService,
            ItemReceiptService itemReceiptService,
            NoteService noteService,
            ITransactionNavigationHelper transactionNavigationHelper,
            ISendNotificationManager sendNotificationManager,
            ItemReceiptPrintService itemReceiptPrintService,
            ItemReceiptLabelPrintHelper itemReceiptLabelPrintHelper,
            ProductionDoorStickerLabelService productionDoorStickerLabelService,
            CompanySettingsProvider companySettingsProvider, 
            MessageDialog messageDialog, 
            FreightPackingService freightPackingService,
            ICalculateSubtotalAmountHelper calculateSubtotalAmountHelper,
            DynamicDictionaryService dynamicDictionaryService, 
            AttachFilesListViewModel attachFilesListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _paymentTermService = paymentTermService;
            _itemReceiptService = itemReceiptService;
            _noteService = noteService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _sendNotificationManager = sendNotificationManager;
            _itemReceiptPrintService = itemReceiptPrintService;
            _itemReceiptLabelPrintHelper = itemReceiptLabelPrintHelper;
            _productionDoorStickerLabelService = productionDoorStickerLabelService;
            _companySettingsProvider = companySettingsProvider;
            _messageDialog = messageDialog;
            _freightPackingService = freightPackingService;
            _calculateSubtotalAmountHelper = calculateSubtotalAmountHelper;
            _dynamicDictionaryService = dynamicDictionaryService;

            // An empty model lets Vendor, CanEdit and the other pass-through properties be read
            // before InitData has fetched the receipt.
            _model = new ItemReceiptModel();
        }

        #region Commands

        /// <summary>
        /// The filter carries paging; the handler reports whether the requested page returned any
        /// payment terms.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPaymentTermsByNameCommand, SearchPaymentTermsByName);
        
        public SimpleAsyncDelegateCommand SaveOrderNotesCommand =>
            GetAsyncCommand(() => SaveOrderNotesCommand, SaveOrderNotes);

        public DelegateCommand OpenItemCommand =>
            GetCommand(() => OpenItemCommand, OpenItem);

        /// <summary>
        /// The parameter is an INameModel, for example one of the LinkedPOs entries.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand =>
            GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        public SimpleAsyncDelegateCommand EmailReportCommand =>
            GetAsyncCommand(() => EmailReportCommand, EmailReport);

        #endregion

        #region Properties
        
        public IList<NameDto> LinkedPOs => _linkedPOs;

        public ItemReceiptModel Model => _model;

        /// <summary>
        /// Null-conditional access gives a null name when the receipt has no vendor.
        /// </summary>
        public string Vendor => Model.Vendor?.Name;

        public PaymentTermDto PaymentTerm => Model.PaymentTerm;

        public ObservableRangeCollection<PaymentTermDto> PaymentTerms
        {
            get => _paymentTerms;
            set
            {
                // Assigning a new list alone is not seen by bindings, so change notification is
                // raised right after.
                _paymentTerms = value;
                RaisePropertiesChanged();
            }
        }

        public string Warehouse => Model.Warehouse?.Name;

        public DateTime? ReceiptReturnDate => Model.ReceiptReturnDate;

        /// <summary>
        /// SetProperty writes the value through to Model.ReferenceNumber; the attribute limits it
        /// to 20 characters for validation.
        /// </summary>
        [StringLengthRule(20)]
        public string ReferenceNumber { get => Model.ReferenceNumber; set => SetProperty(() => ReferenceNumber, () => Model.ReferenceNumber, Model, value); }

        /// <summary>
        /// The setter writes straight into the model and raises no change notification.
        /// </summary>
        public IList<Models.Shared.Packing.ItemReceiptPackingItemDto> PackingItems
        {
            get => Model.PackingItems;
            set => Model.PackingItems = value;
        }

        public OrderAddressDto OrderShippingAddress => Model.OrderShippingAddress;

        public string TitleNumber => Model.Number;

        public bool UseCases { get; set; }
        
        public ObservableRangeCollection<ItemReceiptItemQuickViewDetailedPanelViewModel> Items => _items;

        /// <summary>
        /// Every status other than Completed counts as editable.
        /// </summary>
        public bool CanEdit => Model.Status != ItemReceiptStatus.Completed;

        public bool IsDeleted => Model.IsDeleted;

        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

        public bool ShowArea { get; set; }

        public string AreaDictionaryName { get; set; }
        #endregion
        
        public override void CopyTitle(string text)
        {
            // The base class copies the text first; the success toast follows only when that call
            // returns normally.
            base.CopyTitle(text);

            _sendNotificationManager.Success(OMS.Resources.Dictionary.m_OrderNumberWasCopied);
        }

        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.ItemReceipt;

        /// <summary>
        /// Null while the model has no id, as for the empty model made on construction or clear.
        /// </summary>
        protected override long? AttachmentsSourceId => Model?.Id;

        protected override LinkedAttachmentSourceModel[] AttachmentsLinkedSources =>
            AttachmentLinkedSourceHelper.ForItemReceipt(Model);

        /// <summary>
        /// The override returns void, so the method returns at the first await and the panel fills
        /// in once InitInternal finishes.
        /// </summary>
        protected override async void InitData(long param)
        {
            await InitInternal(param);
        }

        protected override void ClearDataInternal()
        {
            // Only the model and rows are reset here; a single notification then refreshes every
            // bound property.
            _model = new ItemReceiptModel();
            _items = new ObservableRangeCollection<ItemReceiptItemQuickViewDetailedPanelViewModel>();

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Wait(true) shows the busy state; the finally block clears it even when saving throws,
        /// while ClosePanel runs only after a save that completes.
        /// </summary>
        protected override async Task Save()
        {
            Wait(true);

            try
            {
                await SaveInternal();

                ClosePanel();
            }
            finally
            {
                Wait(false);
            }
        }

        private async Task InitInternal(long param)
        {
            // The model is loaded first because every later step reads from it.
            _model = await _itemReceiptService.Get(param);

            // Settings are refreshed on every load, so a change to the area option takes effect
            // the next time a receipt is opened.
            var settings = await _companySettingsProvider.RefreshAsync();
            ShowArea = settings.ShowArea;

            if (ShowArea)
            {
                var dictionary = await _dynamicDictionaryService.Get(OMS.Shared.Common.Enums.Dictionaries.DynamicDictionaryType.Area);
                if (dictionary != null)
                {
                    // The dictionary's name becomes the area label; without a dictionary
                    // AreaDictionaryName keeps its previous value.
                    AreaDictionaryName = dictionary.Name;
                }

                // Area is replaced by an object that carries only AreaId, so any other fields of
                // the loaded area are not kept.
                Model.Area = new DynamicDictionaryDto()
                {
                    Id = Model.AreaId
                };
            }
            
            // The payment term list starts empty on each load and is filled by the search command.
            _paymentTerms = new ObservableRangeCollection<PaymentTermDto>();
        
            // Lines without a purchase order are skipped, duplicates by id collapse to the first
            // seen, and the result is sorted by number; for example ids 7, 7, 3 numbered PO-B,
            // PO-B, PO-A give two entries, PO-A then PO-B.
            _linkedPOs = Model.Items
                .Where(x => x.PurchaseOrderId.HasValue)
                .Select(x =>
                    new NameDto()
                    {
                        Id = x.PurchaseOrderId,
                        Name = x.PurchaseOrderNumber,
                        BusinessObjectType = BusinessObjectType.None
                    })
                .DistinctBy(x => x.Id)
                .OrderBy(x => x.Name).ToList();

            // Rows are built only after Model is set, because MapItem reads the loaded lines.
            _items = new ObservableRangeCollection<ItemReceiptItemQuickViewDetailedPanelViewModel>(
                MapItem(Model.Items));

            // One notification after every field is set, so bindings never see a half-loaded
            // state.
            RaisePropertiesChanged();
        }

        private async Task SaveInternal()
        {
            // A model without an id is not sent; the call then just returns.
            if (!Model.Id.HasValue)
            {
                return;
            }

            await _itemReceiptService.SaveShort(Model);
        }

        private async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
        {
            var data = await _paymentTermService.Search(filter);

            // Skip of 0 means a new search, so the list is replaced; later pages are appended to
            // it.
            if (filter.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(data);
            }
            else
            {
                PaymentTerms.AddRange(data);
            }

            // Returns false once a page comes back empty.
            return data.Any();
        }
        
        /// <summary>
        /// Flattens the lines, places each line's ChildItems right after it, and numbers rows;
        /// children follow their parent's header flag. Example: a header H with children A and B,
        /// then a line C with child D, gives H, A, B unnumbered and C = 1, D = 2.
        /// </summary>
        private IList<ItemReceiptItemQuickViewDetailedPanelViewModel> MapItem(IList<ItemReceiptItemModel> models)
        {
            List<ItemReceiptItemQuickViewDetailedPanelViewModel> items = new();
            var rowNumber = 0;
            foreach (var orderItemModel in models)
            {
                var item = DependencyLocatorBase.Resolve<ItemReceiptItemQuickViewDetailedPanelViewModel>();
                item.Model = orderItemModel;
                // A line whose item is missing counts as not a header.
                var isGroup = orderItemModel.Item?.IsHeader ?? false;
                if (!isGroup)
                {
                    item.RowOrderNumber = ++rowNumber;
                }
                items.Add(item);

                if (orderItemModel.ChildItems != null && orderItemModel.ChildItems.Any())
                {
                    foreach (var childItem in orderItemModel.ChildItems)
                    {
                        var childItemModel = DependencyLocatorBase.Resolve<ItemReceiptItemQuickViewDetailedPanelViewModel>();
                        childItemModel.Model = childItem;
                        if (!isGroup)
                        {
                            childItemModel.RowOrderNumber = ++rowNumber;
                        }

                        items.Add(childItemModel);
                    }
                }
            }

            // A second pass over the finished flat list links each row to every row whose GroupId
            // equals its model Id, whether that row came from ChildItems or stood at the top
            // level.
            foreach (var orderItem in items)
            {
                orderItem.ChildItems =
                    new ObservableRangeCollection<ItemReceiptItemQuickViewDetailedPanelViewModel>(
                        items.Where(x => x.Model.GroupId == orderItem.Model.Id).ToList());

                if (orderItem.IsGroupHeader)
                {
                    // For headers the model's ChildItems is rebuilt from the linked rows, so the
                    // group amount and rate below are computed from exactly those lines.
                    orderItem.Model.ChildItems =
                        orderItem.ChildItems.Select(x => x.Model).ToList();

                    // A null group amount or rate is stored as 0.
                    orderItem.Model.Amount = orderItem.Model.GetGroupAmount() ?? 0m;
                    orderItem.Model.ItemCost = orderItem.Model.GetGroupRate() ?? 0m;
                    // The end number is the header's number plus its child count; for example a
                    // header numbered 4 with 3 children ends at 7.
                    orderItem.RowOrderNumberGroupEndNumber =
                        orderItem.RowOrderNumber + orderItem.ChildItems.Count;
                }
            }
            
            return items;
        }

        /// <summary>
        /// Rebuilds the packing list from the default freight packings: it does nothing when no
        /// defaults exist, otherwise it clears PackingItems and adds entries for each row that is
        /// not a group and not a group child.
        /// </summary>
        private async Task AutoCalculateCases()
        {
            var freightPackings = await _freightPackingService.LoadDefaults();
            if (freightPackings.Count == 0)
            {
                return;
            }

            var itemFreightPacking =
                freightPackings.FirstOrDefault(x => x.Type == FreightPackingType.Item);
            
            var caseFreightPacking =
                freightPackings.FirstOrDefault(x => x.Type == FreightPackingType.Case);

            // The list must exist before it can be cleared and filled.
            if (PackingItems == null)
            {
                PackingItems = new List<Models.Shared.Packing.ItemReceiptPackingItemDto>();
            }

            // Clearing makes each run replace the earlier packing instead of adding to it.
            PackingItems.Clear();

            var items = Items.Where(x => x.Model.Item != null && x.Model.Item.Type != ItemType.Group && !x.IsGroupChild).ToList();
            
            foreach (var item in items)
            {
                CreatePackingItems(item, itemFreightPacking, caseFreightPacking);
            }
        }

        /// <summary>
        /// Adds one item-level packing entry holding the line's full quantity, then, when case data
        /// is present, case entries whose ParentPackingItem is that item entry.
        /// </summary>
        private void CreatePackingItems(ItemReceiptItemQuickViewDetailedPanelViewModel item,
            FreightPackingDto itemFreightPacking, FreightPackingDto caseFreightPacking)
        {
            // A line without a quantity gets no packing entries at all.
            if (item.Qty == null)
            {
                return;
            }
            
            var itemPackingItem = new Models.Shared.Packing.ItemReceiptPackingItemDto()
            {
                UniqueIdentifier = Guid.NewGuid(),
                FreightPacking = itemFreightPacking,
                Qty = item.Qty,
                OrderItemId = item.Model.Id,
                OrderItemUniqueIdentifier = item.Model.UniqueIdentifier
            };
            
            PackingItems.Add(itemPackingItem);


            if (item.Model.CasePack != null && item.Model.QtyCasePack != null)
            {
                // For a cased unit of measure the quantity to split is cases times quantity per
                // case, otherwise it is the line quantity; for example CasePack 3 and QtyCasePack
                // 4 give 12 when cased.
                var qty = item.Model.UnitOfMeasure != null && item.Model.UnitOfMeasure.IsCased
                    ? item.Model.CasePack.Value * item.Model.QtyCasePack.Value
                    : item.Qty.Value;

                var index = 0;
                // Exactly CasePack case entries are made, each taking the smaller of the remainder
                // and QtyCasePack; Qty 10 with CasePack 3 and QtyCasePack 4 gives 4, 4, 2, and Qty
                // 5 gives 4, 1, 0.
                while (index < item.Model.CasePack)
                {
                    var caseQty = qty > item.Model.QtyCasePack.Value
                        ? item.Model.QtyCasePack.Value
                        : qty;

                    var casePackingItem = new Models.Shared.Packing.ItemReceiptPackingItemDto()
                    {
                        FreightPacking = caseFreightPacking,
                        UniqueIdentifier = Guid.NewGuid(),
                        Qty = caseQty,
                        ParentPackingItem = itemPackingItem,
                        OrderItemId = item.Model.Id,
                        OrderItemUniqueIdentifier = item.Model.UniqueIdentifier,
                        CaseIndex = index + 1
                    };

                    qty -= caseQty;
                    
                    PackingItems.Add(casePackingItem);
                    index++;
                }
            }
        }

        /// <summary>
        /// Only the first note is saved, under the item receipt business object type and the
        /// receipt id, or 0 when there is none; any exception becomes an error toast.
        /// </summary>
        private async Task SaveOrderNotes()
        {
            Wait(true);

            try
            {
                await _noteService.Save(Notes.FirstOrDefault(), (long)BusinessObjectType.ItemReceipt,
                    Model.Id ?? 0);
                _sendNotificationManager.Success(OMS.Resources.Dictionary.NotesWasSaved);
            }
            catch (Exception)
            {
                _sendNotificationManager.Error(OMS.Resources.Dictionary.FailedToSaveNotes);
            }

            Wait(false);
        }

        private void OpenItem()
        {
            // Opens the full item receipt transaction for the current id.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt, Model.Id);
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // A null model or one without an id opens nothing.
            if (model?.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        /// <summary>
        /// Bundles the current model and its lines with the currency and quick-save flags for the
        /// print service.
        /// </summary>
        private BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel> GetReportParamModel(bool printCurrency, bool quickSave)
        {
            var param = new BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel>
            {
                Model = Model,
                Items = Model.Items,
                PrintCurrency = printCurrency,
                QuickSave = quickSave,
            };

            return param;
        }

        private async Task EmailReport()
        {
            // The user may be asked to save first, so the emailed report can include those
            // changes; the report omits currency and uses no quick save.
            await AskToSaveOrder();

            await _itemReceiptPrintService.EmailReport(GetReportParamModel(false, false));
        }

        private async Task AskToSaveOrder()
        {
            if (!_isChanged)
            {
                return;
            }

            // A No answer still lets the caller go on with the unsaved model.
            var result = _messageDialog.Show(OMS.Resources.Dictionary.YouWantToSaveOrder, MessageType.Question, MessageBoxButton.YesNo);

            // Saving and reloading happen only on Yes and only for an opened receipt; the reload
            // replaces the model and all rows.
            if (result == MessageBoxResult.Yes && Model.Status == ItemReceiptStatus.Opened)
            {
                await SaveInternal();
                await InitInternal(Model.Id.Value);
            }
        }

        public void CalculateSubtotalAmount()
        {
            // Header rows, whose amounts MapItem set from their group, are left out; each
            // remaining row is cast to ICalculateSubtotalBase, so every row view model must
            // implement it.
            var items = Items
                .Where(x => !x.IsGroupHeader).Select(x => (ICalculateSubtotalBase) x)
                .ToList();

            _calculateSubtotalAmountHelper.CalculateSubtotalAmount(items);
        }
        #region Report
        
        public SimpleAsyncDelegateCommand PrintReportCommand =>
            GetAsyncCommand(() => PrintReportCommand, PrintReport);

        public SimpleAsyncDelegateCommand QuickPrintReportCommand =>
            GetAsyncCommand(() => QuickPrintReportCommand, QuickPrintReport);
        
        public SimpleAsyncDelegateCommand PrintLabelsCommand => GetAsyncCommand(() => PrintLabelsCommand, PrintLabels, CanPrintCaseLabels );
        
        public SimpleAsyncDelegateCommand PrintReceiptLabelCommand => GetAsyncCommand(() => PrintReceiptLabelCommand, PrintReceiptLabel);

        public SimpleAsyncDelegateCommand PrintProductionLabelCommand => GetAsyncCommand(() => PrintProductionLabelCommand, PrintProductionLabel);
        
        public SimpleAsyncDelegateCommand PrintProductionLabelWithPriceCommand => GetAsyncCommand(() => PrintProductionLabelWithPriceCommand, PrintProductionLabelWithPrice);

        public SimpleAsyncDelegateCommand PrintProductionLabelWithoutPriceCommand => GetAsyncCommand(() => PrintProductionLabelWithoutPriceCommand, PrintProductionLabelWithoutPrice);

        private async Task PrintReport()
        {
            // Both report commands print the current model and lines; the quick variant only adds
            // quickPrint.
            await _itemReceiptPrintService.PrintReport(null, Model, Model.Items);
        }

        private async Task QuickPrintReport()
        {
            await _itemReceiptPrintService.PrintReport(null, Model, Model.Items, quickPrint: true);
        }

        private bool CanPrintCaseLabels()
        {
            // Enabled when any packing entry is not item-level; false when there is no packing
            // list.
            return Model.PackingItems?.Any(x => x.FreightPacking.Type != FreightPackingType.Item) ?? false;
        }

        private async Task PrintLabels()
        {
            // Stays true when no case sits under a pallet, so in that case labels print without
            // asking.
            var print = true;
            // A case whose parent's parent is a pallet triggers the question, and the answer is
            // passed to the helper as the print flag.
            if (Model.PackingItems.Any(x =>
                    x.FreightPacking.Type == FreightPackingType.Case &&
                    x.ParentPackingItem.ParentPackingItem?.FreightPacking.Type ==
                    FreightPackingType.Pallet))
            {
                print = _messageDialog.Show("Do you want to print case labels that in the Boxes?",
                    MessageType.Info,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            await _itemReceiptLabelPrintHelper.PrintCaseLabels(null, Model.Items, Model.PackingItems, print);
        }
        
        private async Task PrintReceiptLabel()
        {
            await _itemReceiptLabelPrintHelper.PrintReceiptLabel(Model, Model.Items);
        }
        
        private async Task PrintProductionLabel()
        {
            // A Yes answer prints prices on the labels; Model.Id.Value throws when the receipt has
            // no id.
            var result = _messageDialog.Show("Do you want to print prices on labels?", MessageType.Question,
                MessageBoxButton.YesNo);
            await _productionDoorStickerLabelService.PrintMarkerLabelByItemReceiptIds(
                new List<long> {Model.Id.Value}, result == MessageBoxResult.Yes);
        }

        private async Task PrintProductionLabelWithPrice()
        {
            // Both fixed variants skip the question and pass the price flag directly, true here
            // and false below.
            await _productionDoorStickerLabelService.PrintMarkerLabelByItemReceiptIds(
                new List<long> {Model.Id.Value}, true);
        }
        
        private async Task PrintProductionLabelWithoutPrice()
        {
            await _productionDoorStickerLabelService.PrintMarkerLabelByItemReceiptIds(
                new List<long> {Model.Id.Value}, false);
        }

        #endregion
    }
}

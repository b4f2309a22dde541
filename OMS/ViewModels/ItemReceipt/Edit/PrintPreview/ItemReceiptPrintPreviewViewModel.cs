/*
 * Prepares and prints item-receipt labels from a print-preview window, for five label kinds: case,
 * generic, ship-order case, receipt and carton. InitViewParamsInternal stores the input model, and
 * InitializeInternal then assigns PrintType. Each PrintType assignment builds the preview rows for
 * that kind in the background and caches them in a field, so each list is built once and keeps the
 * user's edits. PrintCommand enables itself through CanPrint, which validates the current rows. It
 * then runs the print method for the current kind and closes the window only when that method
 * returns true.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.ItemReceipt.PrintPreview;
using OMS.Helpers.CartonLabelPrint;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ItemReceipt.LabelInfo;
using OMS.Models.Shared.Reports.ItemReceipt;
using OMS.Models.Shared.Settings;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Reports.DataSources.Label.ItemReceipt;
using OMS.Reports.Label.ItemReceiptLabel;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.ItemReceipt.Edit.PrintPreview
{
    public class ItemReceiptPrintPreviewViewModel : BaseViewModel
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly ItemReceiptService _itemReceiptService;
        private readonly ItemReceiptLabelPrintHelper _itemReceiptLabelPrintHelper;
        private readonly ShipOrderService _shipOrderService;

        /// <summary>
        /// Set only by InitViewParamsInternal from the "InputParameter" view parameter. The Init*
        /// and print methods read its ReceiptItems and Items without a null check, so
        /// InitializeInternal refuses to continue while it is still null.
        /// </summary>
        private ItemReceiptPrintPreviewInputModel _inputParam;

        #region fields for printing properties

        /// <summary>
        /// Each row list stays null until its Init* method first runs, and that null is what tells
        /// the method to build it. Switching PrintType away and back reuses the existing rows
        /// instead of rebuilding them. CaseLabel and GenericLabel share this one list.
        /// </summary>
        private List<ItemReceiptPrintPreviewCaseItemViewModel> _caseLabelItems;
        private IList<DynamicDictionaryItemDto> _uomDictionaryItems;
        private ItemReceiptLabelPrintType _printType;
        private List<ItemReceiptPrintPreviewShipOrderCaseItemViewModel> _shipOrderCaseLabelItems;
        private List<ItemReceiptPrintPreviewOrderItemViewModel> _receiptLabelItems;
        private List<ItemReceiptPrintPreviewCartonGroupViewModel> _cartonGroups;

        /// <summary>
        /// These flags start true and nothing here changes them. PrintCartonLabel copies them into
        /// the carton label model to choose which fields the label shows.
        /// </summary>
        private bool _viewItemName = true;
        private bool _viewDescription = true;
        private bool _viewBrands = true;
        private bool _viewTags = true;
        private bool _viewSaleOrderNumber = true;

        #endregion

        public ItemReceiptPrintPreviewViewModel(NavigationManager navigationManager,
                                                Messenger messenger,
                                                ViewParams viewParams,
                                                CompanySettingsProvider companySettingsProvider,
                                                PrinterSettingManager printerSettingManager,
                                                LabelPrintProvider labelPrintProvider,
                                                DynamicDictionaryService dynamicDictionaryService,
                                                ItemReceiptService itemReceiptService,
                                                ItemReceiptLabelPrintHelper itemReceiptLabelPrintHelper,
                                                ShipOrderService shipOrderService) : base(navigationManager, messenger, viewParams)
        {
            _companySettingsProvider = companySettingsProvider;
            _printerSettingManager = printerSettingManager;
            _labelPrintProvider = labelPrintProvider;
            _dynamicDictionaryService = dynamicDictionaryService;
            _itemReceiptService = itemReceiptService;
            _itemReceiptLabelPrintHelper = itemReceiptLabelPrintHelper;
            _shipOrderService = shipOrderService;
        }

        #region properties

        /// <summary>
        /// Print runs when the command executes, and CanPrint decides whether it is enabled. The
        /// window passed as the parameter is closed after a successful print and is also handed to
        /// the generic report printer.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintCommand, Print, CanPrint);

        public ItemReceiptType Type { get; set; }

        /// <summary>
        /// Changing the print type also changes ShowNoteColumn, so both are raised.
        /// UpdateByPrintType is started without being awaited, so the setter returns before the
        /// rows exist. The lists appear later through their own property-changed notifications.
        /// </summary>
        public ItemReceiptLabelPrintType PrintType
        {
            get => _printType;
            set
            {
                _printType = value;
                RaisePropertyChanged(() => PrintType);
                RaisePropertyChanged(() => ShowNoteColumn);
                UpdateByPrintType().Forget();
            }
        }

        public List<ItemReceiptPrintPreviewCaseItemViewModel> CaseLabelItems
        {
            get => _caseLabelItems;
            set
            {
                _caseLabelItems = value;
                RaisePropertyChanged(() => CaseLabelItems);
            }
        }

        /// <summary>
        /// A plain auto-property with no notification of its own, so InitShipOrderCaseLabelInfo
        /// raises it by hand after filling the list. NoReceiptLabelItems and NoCartonGroups follow
        /// the same pattern.
        /// </summary>
        public bool NoShipOrderCaseLabelItems { get; set; }

        public List<ItemReceiptPrintPreviewShipOrderCaseItemViewModel> ShipOrderCaseLabelItems
        {
            get => _shipOrderCaseLabelItems;
            set
            {
                _shipOrderCaseLabelItems = value;
                RaisePropertyChanged(() => ShipOrderCaseLabelItems);
            }
        }

        public bool NoReceiptLabelItems { get; set; }

        public List<ItemReceiptPrintPreviewOrderItemViewModel> ReceiptLabelItems
        {
            get => _receiptLabelItems;
            set
            {
                _receiptLabelItems = value;
                RaisePropertyChanged(() => ReceiptLabelItems);
            }
        }

        public bool NoCartonGroups { get; set; }

        public List<ItemReceiptPrintPreviewCartonGroupViewModel> CartonGroups
        {
            get => _cartonGroups;
            set
            {
                _cartonGroups = value;
                RaisePropertyChanged(() => CartonGroups);
            }
        }

        public IList<DynamicDictionaryItemDto> UOMDictionaryItems
        {
            get => _uomDictionaryItems;
            set
            {
                _uomDictionaryItems = value;
                RaisePropertyChanged(() => UOMDictionaryItems);
            }
        }

        public bool ViewItemName => _viewItemName;

        public bool ViewDescription => _viewDescription;

        public bool ViewBrands => _viewBrands;

        public bool ViewTags => _viewTags;

        public bool ViewSaleOrderNumber => _viewSaleOrderNumber;

        public string ItemReceiptUniqueId { get; set; }

        /// <summary>
        /// Printed as the lot barcode on generic labels. ItemReceiptUniqueId becomes the lot
        /// number.
        /// </summary>
        public string ItemReceiptUniqueIdInt { get; set; }

        public bool AllowAddingNoteForItemBarcodeLabel { get; set; }

        /// <summary>
        /// The note column shows only for item barcode labels (Case) and only when the company
        /// setting allows notes. The PrintType setter re-raises it.
        /// </summary>
        public bool ShowNoteColumn => AllowAddingNoteForItemBarcodeLabel && PrintType == ItemReceiptLabelPrintType.CaseLabel;

        #endregion

        #region methods

        /// <summary>
        /// If the parameter is absent, _inputParam stays null and InitializeInternal later throws.
        /// </summary>
        protected override void InitViewParamsInternal(){
            if (ViewParams.HasValue<ItemReceiptPrintPreviewInputModel>("InputParameter"))
            {
                _inputParam = ViewParams.Get<ItemReceiptPrintPreviewInputModel>("InputParameter");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Company settings are read before the input check because the note-column flag comes
            // from them.
            var result = await base.InitializeInternal();

            var companySettings = await _companySettingsProvider.Get();
            AllowAddingNoteForItemBarcodeLabel = companySettings.AllowAddingNoteForItemBarcodeLabel;

            if (_inputParam == null)
            {
                throw new InvalidOperationException();
            }

            ItemReceiptUniqueId = _inputParam.ItemReceiptUniqueId;
            ItemReceiptUniqueIdInt = _inputParam.ItemReceiptUniqueIdInt;
            
            Type = _inputParam.Type;
            RaisePropertyChanged(() => Type);

            // Assigned through the property rather than the field so that the setter starts
            // building the rows for the initial print type.
            PrintType = _inputParam.PrintType;

            return result;
        }

        /// <summary>
        /// CaseLabel and GenericLabel build the same rows. Any other enum value builds nothing and
        /// leaves every list null, which makes CanPrint return true for it.
        /// </summary>
        private async Task UpdateByPrintType()
        {
            switch (PrintType)
            {
                case ItemReceiptLabelPrintType.CaseLabel:
                case ItemReceiptLabelPrintType.GenericLabel:
                    await IntiCaseLabelInfo();
                    break;
                case ItemReceiptLabelPrintType.ShipOrderCaseLabel:
                    await InitShipOrderCaseLabelInfo();
                    break;
                case ItemReceiptLabelPrintType.ReceiptLabel:
                    await InitReceiptLabelInfo();
                    break;
                case ItemReceiptLabelPrintType.CartonLabel:
                    await InitCartonLabelInfo();
                    break;
                
            }
        }
        
        /// <summary>
        /// Builds one case row per receipt item, each with its own view model resolved from the
        /// container. MapItem throws if a receipt item's ItemId is missing from _inputParam.Items.
        /// </summary>
        private async Task IntiCaseLabelInfo()
        {
            if (_caseLabelItems == null)
            {
                List<ItemReceiptPrintPreviewCaseItemViewModel> items = new List<ItemReceiptPrintPreviewCaseItemViewModel>();
                foreach (var receiptItem in _inputParam.ReceiptItems)
                {
                    var item = MapItem<ItemReceiptPrintPreviewItemModel>(receiptItem, _inputParam.Items);
                    ItemReceiptPrintPreviewCaseItemViewModel vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptPrintPreviewCaseItemViewModel>();
                    vm.Model = item;
                    vm.ParentViewModel = this;
                    await vm.Initialize();

                    items.Add(vm);
                }

                CaseLabelItems = new List<ItemReceiptPrintPreviewCaseItemViewModel>(items);
            }

            // Runs on every switch to GenericLabel, even when the rows are cached, so the
            // unit-of-measure list is fetched again each time. A null dictionary becomes an empty
            // list.
            if (PrintType == ItemReceiptLabelPrintType.GenericLabel)
            {
                var d = await _dynamicDictionaryService.Get(DynamicDictionaryType.UnitOfMeasure);
                UOMDictionaryItems = d?.Items ?? new List<DynamicDictionaryItemDto>();
            }
        }

        /// <summary>
        /// Builds one row per distinct (sale order, ship order) pair found on the receipt items.
        /// Each row is preselected with one copy.
        /// </summary>
        private async Task InitShipOrderCaseLabelInfo()
        {
            if (_shipOrderCaseLabelItems == null)
            {
                List<ItemReceiptPrintPreviewShipOrderCaseItemViewModel> items = new List<ItemReceiptPrintPreviewShipOrderCaseItemViewModel>();

                // Collects the distinct non-null sale-order ids from all receipt items. The
                // related ship orders are then loaded in a single call while the loading indicator
                // is shown.
                var saleOrderIds = _inputParam.ReceiptItems.Where(x => x.SaleOrders != null).SelectMany(x => x.SaleOrders).Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList();
                var shipOrders = await _shipOrderService.LoadShortBySaleOrders(saleOrderIds).ShowLoading(Wait);
                List<ItemReceiptShipOrderCaseLabelPrintInfo> info = new List<ItemReceiptShipOrderCaseLabelPrintInfo>();
                foreach (var receiptItem in _inputParam.ReceiptItems)
                {               
                    if (receiptItem.ShipOrders != null)
                    {
                        foreach (var itemShipOrder in receiptItem.ShipOrders)
                        {
                            // Finds the loaded ship order by id, then uses its SaleOrderId to pick
                            // the matching sale order from this receipt item's own sale orders.
                            var currentShipOrder = shipOrders.FirstOrDefault(x => x.Id == itemShipOrder.Id);
                            var itemSaleOrder = receiptItem.SaleOrders.FirstOrDefault(x => x.Id == currentShipOrder?.SaleOrderId);
                            ItemReceiptShipOrderCaseLabelPrintInfo infoItem = new ItemReceiptShipOrderCaseLabelPrintInfo()
                            {
                                ShipOrder = itemShipOrder,
                            };

                            // A ship order that cannot be tied to one of the receipt item's sale
                            // orders produces no row.
                            if (itemSaleOrder != null)
                            {
                                infoItem.SaleOrder = itemSaleOrder;
                                // Sets the type tags directly on the receipt item's sale-order and
                                // ship-order objects, not on copies, so the input model is changed
                                // too.
                                infoItem.SaleOrder.BusinessObjectType = BusinessObjectType.SaleOrder;
                                infoItem.ShipOrder.BusinessObjectType = BusinessObjectType.ShipOrder;
                                // Removes duplicates by sale-order id plus ship-order id. For
                                // example, two receipt items that both list ship order 7 under
                                // sale order 3 produce one row.
                                if (info.FirstOrDefault(x => x.SaleOrder?.Id == infoItem.SaleOrder?.Id && x.ShipOrder?.Id == infoItem.ShipOrder?.Id) == null)
                                {
                                    info.Add(infoItem);
                                }
                                
                            }


                        }
                    }
                }

                foreach (var itemInfo in info)
                {
                    ItemReceiptPrintPreviewShipOrderCaseItemViewModel vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptPrintPreviewShipOrderCaseItemViewModel>();
                    vm.Model = itemInfo;
                    vm.ParentViewModel = this;

                    vm.PrintCount = 1;
                    vm.PrintLabel = true;
                    await vm.Initialize();

                    items.Add(vm);
                }

                ShipOrderCaseLabelItems = items;
                // Reads the field just assigned by the setter. An empty list marks the preview as
                // having nothing to print.
                NoShipOrderCaseLabelItems = _shipOrderCaseLabelItems.Count == 0;
                RaisePropertyChanged(() => NoShipOrderCaseLabelItems);
            }
        }

        /// <summary>
        /// Builds one receipt-label row per (sale order, purchase order) pair. It sums received
        /// quantities and collects item ids and note texts from every receipt item that shares the
        /// pair.
        /// </summary>
        private async Task InitReceiptLabelInfo()
        {
            if (_receiptLabelItems == null)
            {
                List<ItemReceiptRelatedOrdersPrintInfo> saleOrdersInfos = new List<ItemReceiptRelatedOrdersPrintInfo>();
                foreach (var receiptItem in _inputParam.ReceiptItems)
                {
                    if (receiptItem.SaleOrders != null && receiptItem.SaleOrders.Count > 0)
                    {
                        // Uses the text of the receipt item's Notes description, which may be
                        // null. Null values are still added to the Descriptions list.
                        var desc = receiptItem.Descriptions?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Notes)?.Text;
                        foreach (var itemSaleOrder in receiptItem.SaleOrders)
                        {
                            var saleOrderQty = receiptItem.SaleOrderQtyInfo?.FirstOrDefault(x => x.Id == itemSaleOrder.Id)?.Qty;
                            ItemReceiptRelatedOrdersPrintInfo info = new ItemReceiptRelatedOrdersPrintInfo()
                            {
                                SaleOrder = itemSaleOrder,
                                ItemIds = new List<long?>{ receiptItem.Id },
                                Descriptions = new List<string>() {desc},
                                ReceivedQty = receiptItem.Qty > receiptItem.PurchaseOrderItemQty ? saleOrderQty : receiptItem.Qty,
                                Date = _inputParam.Date,
                            };
                            if (receiptItem.PurchaseOrderId != null)
                            {
                                info.PurchaseOrder = new NameDto()
                                {
                                    Id = receiptItem.PurchaseOrderId,
                                    Name = receiptItem.PurchaseOrderNumber,
                                    BusinessObjectType = BusinessObjectType.PurchaseOrder,
                                };
                            }

                            // Rows are matched by sale-order id and purchase-order id, with a
                            // missing purchase order counting as null. A match adds this quantity
                            // to the existing row. Under nullable addition, a null on either side
                            // makes the sum null.
                            var items = saleOrdersInfos.FirstOrDefault(x => x.SaleOrder.Id == info.SaleOrder.Id && x.PurchaseOrder?.Id == info.PurchaseOrder?.Id);
                            if (items == null)
                            {
                                saleOrdersInfos.Add(info);
                            }
                            else
                            {
                                items.ReceivedQty = items.ReceivedQty + info.ReceivedQty;
                                items.ItemIds.Add(receiptItem.Id);
                                items.Descriptions.Add(desc);
                            }
                        }
                    }
                }

                List<ItemReceiptPrintPreviewOrderItemViewModel> receiptItems = new List<ItemReceiptPrintPreviewOrderItemViewModel>();
                foreach (var info in saleOrdersInfos)
                {
                    ItemReceiptPrintPreviewOrderItemViewModel vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptPrintPreviewOrderItemViewModel>();
                    vm.Model = info;
                    vm.ParentViewModel = this;

                    // The copy count is the received quantity rounded up, so 2.3 gives 3. A null
                    // quantity gives one copy.
                    vm.ReceiptCount = info.ReceivedQty.HasValue ? Convert.ToInt32(Math.Ceiling(info.ReceivedQty.Value)) : 1;
                    vm.PrintReceipt = true;
                    await vm.Initialize();

                    receiptItems.Add(vm);
                }

                ReceiptLabelItems = receiptItems;
                NoReceiptLabelItems = _receiptLabelItems.Count == 0;
                RaisePropertyChanged(() => NoReceiptLabelItems);
            }
        }

        /// <summary>
        /// Creates one carton group per distinct sale order across the receipt items. Each group
        /// holds the receipt items linked to that sale order, so an item linked to two sale orders
        /// appears in both groups.
        /// </summary>
        private async Task InitCartonLabelInfo()
        {
            if (_cartonGroups == null)
            {
                List<ItemReceiptPrintPreviewCartonGroupViewModel> groups = new List<ItemReceiptPrintPreviewCartonGroupViewModel>();

                var ordersOfItems = _inputParam.ReceiptItems
                                               .Where(x => x.SaleOrders?.Count > 0)
                                               .SelectMany(x => x.SaleOrders)
                                               .DistinctBy(x => x.Id)
                                               .ToList();
                foreach (var order in ordersOfItems)
                {
                    ItemReceiptPrintPreviewCartonGroupViewModel orderVm = DependencyLocatorBase.Resolve<ItemReceiptPrintPreviewCartonGroupViewModel>();
                    orderVm.SaleOrder = order;
                    List<ItemReceiptPrintPreviewCartonItemViewModel> items = new List<ItemReceiptPrintPreviewCartonItemViewModel>();

                    var rfItems = _inputParam.ReceiptItems.Where(x => x.SaleOrders?.FirstOrDefault(c => c.Id == order.Id) != null).ToList();
                    foreach (var receiptItem in rfItems)
                    {
                        var item = MapItem<ItemReceiptPrintPreviewCartonItemModel>(receiptItem, _inputParam.Items);
                        ItemReceiptPrintPreviewCartonItemViewModel vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptPrintPreviewCartonItemViewModel>();
                        vm.Model = item;
                        vm.ParentViewModel = this;
                        await vm.Initialize();

                        items.Add(vm);
                    }

                    orderVm.Items = items;
                    groups.Add(orderVm);
                }

                CartonGroups = groups;
                NoCartonGroups = groups.Count == 0;
                RaisePropertyChanged(() => NoCartonGroups);
            }
        }

        /// <summary>
        /// Builds a preview model from a receipt item and its catalog item. It fills the shared
        /// fields and then the fields specific to the case type or the carton type. First throws
        /// when no catalog item has the receipt item's ItemId.
        /// </summary>
        private T MapItem<T>(ItemReceiptItemModel model, IList<SellingItemModel> items) where T : ItemReceiptPrintPreviewItemModelBase, new()
        {
            var item = items.First(x => x.Id == model.ItemId);

            T previewItem = new()
            {
                ItemId = item.Id.GetValueOrDefault(),
                Name = item.Name,
                Description = model.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text,

                Qty = model.Qty.GetValueOrDefault(),
            };

            if (previewItem is ItemReceiptPrintPreviewItemModel itemModel)
            {
                itemModel.SalePriceA = item.AdditionalInfo?.SalesPriceA;
                itemModel.Brand = string.Join(", ", model.Brands.Select(x => x.Name));
                itemModel.PurchaseOrderNumber = model.PurchaseOrderNumber;
                itemModel.ManufacturerPartNumber = item.ManufacturerPartNumber;
                // Rounds half away from zero, then adds one if the result is still below Qty,
                // which rounds positive quantities up. For example, 2.4 rounds to 2 and then
                // becomes 3, 2.5 becomes 3, and 3 stays 3.
                itemModel.ReceiptCount = (int)Math.Round(itemModel.Qty, MidpointRounding.AwayFromZero);
                if (itemModel.ReceiptCount < itemModel.Qty)
                {
                    itemModel.ReceiptCount++;
                }
            }
            else if (previewItem is ItemReceiptPrintPreviewCartonItemModel cartonModel)
            {
                cartonModel.ShipOrders = model.ShipOrders;
                // The first ship order, if any, is used as the carton's ship order. The full list
                // is also kept.
                cartonModel.ShipOrder = model.ShipOrders?.FirstOrDefault();
                cartonModel.Brands = model.Brands;
                cartonModel.Tags = model.Tags;
                cartonModel.UnitPerCases = model.QtyCasePack;
                cartonModel.TotalCases = model.CasePack;
                
                // Carton rows start at one copy regardless of quantity.
                cartonModel.ReceiptCount = 1;
            }

            return previewItem;
        }

        #endregion

        #region Print

        /// <summary>
        /// Reads printer and company settings, then runs the print method for the current print
        /// type. CaseLabel printing is synchronous. ShipOrderCaseLabel runs without the loading
        /// indicator, and the other three show it.
        /// </summary>
        private async Task<bool> Print(BaseChildControl window)
        {
            var settings = _printerSettingManager.Settings;
          
            var companySettings = await _companySettingsProvider.Get();
            bool result = false;
            switch (PrintType)
            {
                case ItemReceiptLabelPrintType.CaseLabel:
                    result = PrintCaseLabel(settings, companySettings);
                break;
                case ItemReceiptLabelPrintType.ShipOrderCaseLabel:
                    result = await PrintShipOrderCaseLabel(settings);
                    break;
                case ItemReceiptLabelPrintType.GenericLabel:
                    result = await PrintGenericLabel(window, settings, companySettings).ShowLoading(Wait);
                    break;
                case ItemReceiptLabelPrintType.ReceiptLabel:
                    result = await PrintReceiptLabel(settings).ShowLoading(Wait);
                    break;
                case ItemReceiptLabelPrintType.CartonLabel:
                    result = await PrintCartonLabel(settings).ShowLoading(Wait);
                    break;
            }

            if (result)
            {
                // The window closes only on a true result. The print methods mostly return true
                // when the relevant printer name is configured, not based on what was printed.
                NavigationManager.CloseWindow(window, new CloseParameter() { IsCancel = false });
            }
            
            // The command always reports success, including when the window stays open.
            return true;
        }

        /// <summary>
        /// For every kind except GenericLabel, every row must validate as Successful. Because All
        /// is true on an empty list, an empty but built list passes. A list that is still null
        /// compares unequal to true, so printing stays disabled until the rows are built.
        /// GenericLabel only needs at least one case row.
        /// </summary>
        private bool CanPrint(BaseChildControl window)
        {
            switch (PrintType)
            {
                case ItemReceiptLabelPrintType.CaseLabel:
                    return CaseLabelItems?.All(x => x.Validate() == ValidationResult.Successful) == true;
                case ItemReceiptLabelPrintType.GenericLabel:
                    return CaseLabelItems?.Count > 0;
                case ItemReceiptLabelPrintType.ShipOrderCaseLabel:
                    return ShipOrderCaseLabelItems?.All(x => x.Validate() == ValidationResult.Successful) == true;
                case ItemReceiptLabelPrintType.ReceiptLabel:
                    return ReceiptLabelItems?.All(x => x.Validate() == ValidationResult.Successful) == true;
                case ItemReceiptLabelPrintType.CartonLabel:
                    // A carton group with null Items fails the check.
                    return CartonGroups?.All(x => x.Items != null && x.Items.All(c => c.Validate() == ValidationResult.Successful)) == true;
            }

            return true;
        }

        private bool PrintCaseLabel(PrinterSettingsModel settings, CompanySettingsDto companySettings)
        {
            List<ItemLabelDataSource> dataSource = new List<ItemLabelDataSource>();
            // Only rows marked for printing with a positive ReceiptCount are sent. A null count
            // fails the > 0 test, so those rows are left out. Prices are hidden unless the company
            // setting prints them by default.
            dataSource = CaseLabelItems.Where(x => x.PrintReceipt && x.ReceiptCount > 0).Select(item => new ItemLabelDataSource()
            {
                Id = item.Model.ItemId,
                Barcode = item.Barcode,
                Amount = item.Model.SalePriceA.GetValueOrDefault(),
                Name = item.Name,
                Description = item.Description,
                CopiesCount = item.ReceiptCount.GetValueOrDefault(1),
                HidePrice = !companySettings.PrintItemBarcodeLabelWithPriceByDefault,
                Brand = item.Model.Brand,
                Date = DateTime.Now,
                CompanyName = companySettings.CompanyName,
                ManufacturerPartNumber = item.Model.ManufacturerPartNumber,
                Note = item.Note
            }).ToList();

            if (dataSource.Count > 0)
            {
                // Printing is started without being awaited, so this method returns before the
                // labels are printed and does not see any print failure.
                _labelPrintProvider.PrintItemLabelWithDatSourceCopies(settings.ItemBarCodeLabelSize, dataSource, settings.ItemBarCodeLabelPrinter).Forget();
            }

            return !string.IsNullOrEmpty(settings.ItemBarCodeLabelPrinter);
        }

        /// <summary>
        /// Expands each selected row into one report row per copy. For example, ReceiptCount 3
        /// gives three rows with Index 1, 2 and 3, each carrying LabelsCount 3. All rows go to one
        /// report sent to the item barcode printer.
        /// </summary>
        private async Task<bool> PrintGenericLabel(BaseChildControl window, PrinterSettingsModel settings, CompanySettingsDto companySettings)
        {
            List<ItemReceiptGenericLabelDataSourceRow> dataSource = new List<ItemReceiptGenericLabelDataSourceRow>();

            foreach (var item in CaseLabelItems.Where(x => x.PrintReceipt && x.ReceiptCount > 0))
            {
                for (int i = 0; i < item.ReceiptCount.GetValueOrDefault(1); i++)
                {
                    var row = new ItemReceiptGenericLabelDataSourceRow()
                    {
                        CustomUom = item.SelectedUOMDynamicDictionary?.Value,
                        Description = item.Description,
                        ItemBarcode = item.Barcode,
                        ItemName = item.Name,
                        LabelsCount = item.ReceiptCount.GetValueOrDefault(1),
                        PurchaseOrderNumber = item.Model.PurchaseOrderNumber,
                        PurchaseOrdersCount = 1,
                        UmQty = item.QtyPerUom,
                        LotBarcode = ItemReceiptUniqueIdInt,
                        LotNumber = ItemReceiptUniqueId,
                        Index = i + 1
                    };
                    dataSource.Add(row);
                }
            }

            ItemReceiptGenericLabel report = new ItemReceiptGenericLabel();
            report.DataSource = dataSource;
            // The lot number is shown only when the company supports serialized unique ids.
            report.ShowLotNumber = companySettings.ItemReceiptSupportSerializedUniqueId;
            await PrintHelperEx.PrintReportAsync(report, window, settings.ItemBarCodeLabelPrinter);

            return !string.IsNullOrEmpty(settings.ItemBarCodeLabelPrinter);
        }

        /// <summary>
        /// Pairs every sale/ship-order item id on the receipt items with that receipt item's full
        /// Qty. For example, a receipt item with Qty 5 and ids 11 and 12 gives (11, 5) and (12, 5).
        /// </summary>
        private async Task<bool> PrintShipOrderCaseLabel(PrinterSettingsModel settings)
        {
            List<KeyValuePair<long?, decimal?>> pairs = new List<KeyValuePair<long?, decimal?>>();
            foreach (var receiptItem in _inputParam.ReceiptItems.Where(x => x.SaleShipOrderItemIds != null))
            {
                foreach (var item in receiptItem.SaleShipOrderItemIds)
                {
                    KeyValuePair<long?, decimal?> pair = new KeyValuePair<long?, decimal?>(item, receiptItem.Qty);
                    pairs.Add(pair);
                }
            }

            var info = _shipOrderCaseLabelItems.Where(x => x.PrintLabel && x.PrintCount > 0).Select(x => x.Model).ToList();
            // Returns false without printing when no row is selected or no pair exists, so the
            // window stays open.
            if(info.Count == 0 || pairs.Count == 0)
            {
                return false;
            }

            await _itemReceiptLabelPrintHelper.PrintShipOrderCaseLabel(info, pairs, settings.CaseLabelPrinter, settings.CaseLabelSize);

            return !string.IsNullOrEmpty(settings.CaseLabelPrinter);
        }

        /// <summary>
        /// Passes only the models of the selected rows with a positive count to the receipt-label
        /// printer.
        /// </summary>
        private async Task<bool> PrintReceiptLabel(PrinterSettingsModel settings)
        {
            var info = _receiptLabelItems.Where(x => x.PrintReceipt && x.ReceiptCount > 0).Select(x => x.Model).ToList();
            await _itemReceiptLabelPrintHelper.PrintReceiptLabel(info, settings.ItemReceiptLabelPrinter);

            return !string.IsNullOrEmpty(settings.ItemReceiptLabelPrinter);
        }

        /// <summary>
        /// Flattens the selected items of every carton group into one label model. Each item
        /// carries its group's sale-order id, and the view flags decide which fields are shown.
        /// </summary>
        private async Task<bool> PrintCartonLabel(PrinterSettingsModel settings)
        {
            ItemReceiptCartonLabelDto model = new()
            {
                ViewItemName = ViewItemName,
                ViewItemDescription = ViewDescription,
                ViewSaleOrderNumber = ViewSaleOrderNumber,
                ViewBrands = ViewBrands,
                ViewTags = ViewTags,
                Items = new List<ItemReceiptCartonLabelItemDto>()
            };

            foreach (var item in CartonGroups)
            {
                // The ReceiptCount > 0 filter excludes null counts, which makes ReceiptCount.Value
                // below safe to read.
                foreach (var orderItem in item.Items.Where(x => x.PrintReceipt && x.ReceiptCount > 0))
                {
                    model.Items.Add(new ItemReceiptCartonLabelItemDto()
                    {
                        ItemName = orderItem.Name,
                        Description = orderItem.Description,
                        Qty = orderItem.Qty,
                        UnitPerCases = orderItem.Model.UnitPerCases,
                        TotalCases = orderItem.Model.TotalCases,
                        SaleOrderId = item.SaleOrder.Id,
                        ShipOrderId = orderItem.ShipOrder?.Id,
                        Brands = orderItem.Model.Brands,
                        Tags = orderItem.Model.Tags,
                        ReceiptCount = orderItem.ReceiptCount.Value
                    });
                }
            }

            await _itemReceiptLabelPrintHelper.PrintReceiptCartonLabel(model, settings.ItemReceiptCartonLabelPrinter);

            return !string.IsNullOrEmpty(settings.ItemReceiptCartonLabelPrinter);
        }

        #endregion
    }
}

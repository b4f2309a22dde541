/*
 * Serves the item receipt editor's line grid and header fields. Search text, the attention flag
 * and the zero-quantity switch each store their value and start a view refresh without waiting,
 * and ItemsFilter then decides which lines stay visible. Picking a search result inserts a new
 * line just above the blank row, and picking a location copies it onto the checked lines. Vendor,
 * warehouse, address, terms and checklist setters write straight into Model and mostly set
 * IsChanged. A vendor change reloads vendor data and price history. A warehouse change rebuilds
 * the ship-to address, reloads locations and re-checks the transfer-to warehouse.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using DevExpress.Mvvm.UI.Interactivity;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels.ItemReceiptItemWarehouseInfo;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using ApiResponse = OMS.Server.ApiResponse;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.Quoting;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.Models.Shared.Extensions;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<Domain.Models.ItemReceipt.ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<Domain.Models.ItemReceipt.ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
        /// <summary>
        /// Emailing the report is enabled by the same condition that allows saving.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, EmailReport, CanSave);
        /// <summary>
        /// Lot and serial numbers can be opened in edit mode, in view mode or on a new receipt.
        /// </summary>
        public DelegateCommand OpenLotSerialNumbersCommand => GetCommand(() => OpenLotSerialNumbersCommand, OpenLotSerialNumbers, () => EditMode || IsView || IsNew);



        public OrderChecklistDto OrderChecklist
        {
            get => Model.OrderChecklist;
            set
            {
                // IsChanged is only raised when the new checklist differs from the stored one,
                // since SetProperty reports no change otherwise.
                if (SetProperty(() => OrderChecklist, () => Model.OrderChecklist, value))
                    IsChanged = true;
            }
        }





        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                // Placeholder rows keep their selection state; only real lines follow the header
                // checkbox.
                if (SetProperty(() => SelectAll, ref _selectAll, value))
                    Items.Where(x => !x.IsEmptyItem).ForEach(x => x.Selected = value);
            }
        }


        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                if (SetProperty(() => SearchQuery, ref _searchQuery, value))
                {
                    // Forget starts the refresh without awaiting it, so the setter returns before
                    // the grid is filtered again.
                    RefreshView().Forget();
                }
            }
        }


        public bool ShowOnlyAttentionItems
        {
            get => _showOnlyAttentionItems;
            set
            {
                if (SetProperty(() => ShowOnlyAttentionItems, ref _showOnlyAttentionItems, value))
                {
                    RefreshView().Forget();
                }
            }
        }

        /// <summary>
        /// The lines' grid filter: placeholder lines and lines without an item always show; with
        /// search text only lines whose item name or description holds it show, with the
        /// attention flag only lines that need attention, and with zero lines excluded only lines
        /// with a received quantity or a quantity still to receive.
        /// </summary>
        public bool ItemsFilter(object obj)
        {
            // Anything that is not a line, the blank placeholder row and lines with no item chosen
            // are always kept, so the entry row never disappears under a filter.
            if (obj is not ItemReceiptItemViewModel item || item.IsEmptyItem || item.SelectedItem == null)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(SearchQuery))
            {
                // Both sides are upper-cased with the invariant culture, so the match ignores
                // case: "bolt" finds "Steel BOLT".
                var query = SearchQuery.ToUpperInvariant();
                // A line matches on its item name or on any non-empty description text; a null
                // name or description list counts as no match rather than throwing.
                var matches = (item.SelectedItem.Name?.ToUpperInvariant().Contains(query) ?? false)
                              || (item.Descriptions?.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(query)) ?? false);
                if (!matches)
                {
                    return false;
                }
            }

            if (ShowOnlyAttentionItems && !item.IsAttention)
            {
                return false;
            }

            // GetValueOrDefault treats a missing quantity as zero, so a line with received null
            // and to-receive 0 is hidden while this switch is on.
            if (ExcludeZeroItems && item.ReceivedQty.GetValueOrDefault() == 0 && item.QtyToReceive.GetValueOrDefault() == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Forgets the partial-receive decisions: no action for the remaining quantities and no
        /// allocation or stock purchase order chosen on the lines.
        /// </summary>
        public void ClearPartialReceive()
        {
            // Without a loaded model there is nothing to reset.
            if (Model == null)
            {
                return;
            }

            Model.PartialReceiveActionType = OMS.Shared.Common.Enums.ItemReceipt.ItemReceiptPartialReceiveActionType.DoNothing;

            // A null line list is treated as empty.
            foreach (var item in Model.Items ?? new List<ItemReceiptItemModel>())
            {
                item.AllocationInfo = null;
                item.CreatePOForStock = null;
            }
        }

        public bool ExcludeZeroItems
        {
            get => _excludeZeroItems;
            set
            {
                if (SetProperty(() => ExcludeZeroItems, ref _excludeZeroItems, value))
                {
                    RefreshView().Forget();
                }
            }
        }




        public SellingItemModel SelectedSearchItem
        {
            get => _selectedSearchItem;
            set
            {
                // Clearing the search selection only stores null; a line is added only for a real
                // item.
                if (SetProperty(() => SelectedSearchItem, ref _selectedSearchItem, value) && value != null)
                {
                    var emptyItem = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptItemViewModel>();
                    emptyItem.ParentViewModel = this;
                    emptyItem.IsEmptyItem = true;
                    // The item on the new line stays editable unless the receipt comes from
                    // production or a transfer, or is only being viewed.
                    emptyItem.CanChangeItem = !Model.FromProduction && !IsView && !Model.FromTransfer;
                    // ReSharper disable once MethodHasAsyncOverload
                    emptyItem.Initialize().Forget();
                    emptyItem.SelectedItem = value;
                    // The index of the first placeholder row is where the new line goes, which
                    // pushes that row down and leaves the new line directly above it.
                    var emptyItemIndex = Items.IndexOf(Items.FirstOrDefault(x => x.IsEmptyItem));
                    Items.Insert(emptyItemIndex, emptyItem);
                }
            }
        }


        /// <summary>
        /// These flags read Model on every get and raise no change notification of their own.
        /// </summary>
        public bool HasLinkedSaleOrders => Model.HasLinkedSaleOrders;
        





        public bool FromProduction => Model.FromProduction;

        public bool HasProductionSchedulingItems => Model.HasProductionSchedulingItems;




        
        



        public ObservableCollection<InventoryLocationDto> Locations
        {
            get => _locations;
            set => SetProperty(() => Locations, ref _locations, value);
        }


        public InventoryLocationDto SelectedLocation
        {
            get => _selectedLocation;
            set
            {
                if (SetProperty(() => SelectedLocation, ref _selectedLocation, value) && SelectedLocation != null)
                {
                    // Only checked, real lines take the new location; choosing null changes no
                    // line.
                    foreach (var item in OrderItems.Where(x => x.Selected && !x.IsEmptyItem))
                    {
                        item.SelectedLocation = SelectedLocation;
                    }
                }
            }
        }






        /// <summary>
        /// Brings the receipt in line with its vendor: terms, consignment, the transaction panel
        /// and, on a new receipt, the line costs and the number; then the price history of the
        /// selected line.
        /// </summary>
        private async Task UpdateVendorInfo(bool updateVendor, bool updatePriceHistory)
        {
            if (updateVendor)
            {
                // A receipt without an Id is new, so only then are line costs reloaded and the
                // number regenerated from the vendor.
                await RefreshVendorDataAsync(loadCost: Model.Id == null, updateNumber: Model.Id == null);
            }

            if (updatePriceHistory)
            {
                // The vendor refresh is awaited first, so it finishes before the price history
                // load starts.
                await LoadPriceHistory();
            }
        }

        /// <summary>
        /// The required check is switched off whenever DisableVendorValidation is true.
        /// </summary>
        [RequiredRule(0, IsDisableValidationProperty = nameof(DisableVendorValidation))]
        public VendorListDto SelectedVendor
        {
            get => Model.Vendor;
            set
            {
                if (SetProperty(() => SelectedVendor, () => Model.Vendor, value))
                {
                    // The setter does not wait for the vendor update, so the new vendor shows
                    // before its terms and costs arrive.
                    UpdateVendorInfo(updateVendor: true, updatePriceHistory: true).Forget();
                }
            }
        }






        public bool CanChangeShipTo => Model.CanChangeShipTo;

        /// <summary>
        /// By De Morgan this is true when the receipt has an Id or the ship-to can change, so the
        /// required check below applies only to a new receipt whose ship-to is fixed.
        /// </summary>
        public bool IsSelectedWarehouseDisabled => !(!Model.Id.HasValue && !CanChangeShipTo);


        [RequiredRule(0, IsDisableValidationProperty = nameof(IsSelectedWarehouseDisabled))]
        public WarehouseDto Warehouse
        {
            get => Model.Warehouse;
            set
            {
                if (SetProperty(() => Warehouse, () => Model.Warehouse, value))
                {
                    // The address goes through the OrderShippingAddress setter, built from the
                    // warehouse with the current address passed in, so it is validated and marks
                    // the receipt changed like a manual edit.
                    OrderShippingAddress = _addressMapper.CopyFromWarehouse(Warehouse, BusinessObjectType.Warehouse, OrderShippingAddress);
                    IsChanged = true;
                    // Inventory locations depend on the warehouse and are reloaded in the
                    // background.
                    UpdateInventoryLocations().Forget();

                    // The transfer-to rule forbids matching the order store, so changing this side
                    // must re-run that check or a stale error would remain.
                    this.Validate(() => TransferToWarehouse);
                }
            }
        }

        [ActionRule(nameof(ValidateTransferToWarehouse), ErrorMessage = "Cannot be the same as order store")]
        public WarehouseDto TransferToWarehouse
        {
            get => Model.TransferToWarehouse;
            set => SetProperty(() => TransferToWarehouse, () => Model.TransferToWarehouse, value);
        }


        [ActionRule(0, nameof(ValidateShippingAddress))]
        public OrderAddressDto OrderShippingAddress
        {
            get => Model.OrderShippingAddress;
            set
            {
                // Only a real change of address marks the receipt as changed; assigning the same
                // value does nothing.
                if (SetProperty(() => OrderShippingAddress, () => Model.OrderShippingAddress, value))
                    IsChanged = true;
            }
        }

        public OrderAddressDto CustomerBillingAddress
        {
            get => Model.CustomerBillingAddress;
            set
            {
                if (SetProperty(() => CustomerBillingAddress, () => Model.CustomerBillingAddress, value))
                    IsChanged = true;
            }
        }

        public PaymentTermDto PaymentTerm
        {
            get => Model.PaymentTerm;
            set
            {
                if (SetProperty(() => PaymentTerm, () => Model.PaymentTerm, value))
                    IsChanged = true;
            }
        }
    }
}

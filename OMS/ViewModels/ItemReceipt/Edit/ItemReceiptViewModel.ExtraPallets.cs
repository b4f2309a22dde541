/*
 * Adjusts saved scan logs to match the packing quantities on a receipt line, and refreshes
 * vendor-dependent data on the item receipt view model. CreateScanLogForExtraPallets loads the
 * line's scan logs, compares each pallet's scanned total with its packed total, edits the newest
 * logs in place, saves only the edited ones and returns the new scanned total.
 * RefreshVendorDataAsync fills the payment term, consignment flag, transaction panel, item costs,
 * document number and terms and conditions from the selected vendor.
 */
using DevExpress.Mvvm;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core;
using OMS.Core.Base;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Pallet;
using OMS.ECommerce.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Modules;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.UnitOfMeasure.Models;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Packing;
using OMS.View;
using OMS.View.Core;
using OMS.Domain.Models.Settings;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Shared.Common.Helpers;
using OMS.Domain.Models.Schedule;
using OMS.Managers;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Taxes;
using OMS.Domain;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Pallet;
using OMS.Models.Shared.Base;
using OMS.Remote;
using OMS.Remote.Services.ECommerce;
using System.Text.Json.Nodes;
#pragma warning disable 1573

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel,
        ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
      /// <summary>
      /// Returns the scanned total after adjustment; an unsaved receipt or line returns the packed
      /// total, and a line with no scan logs returns 0.
      /// </summary>
      protected virtual async Task<decimal> CreateScanLogForExtraPallets(ItemReceiptItemViewModel orderItem, IList<ItemReceiptPackingItemDto> mappedPackingItems)
        {
            if(Model.Id == null || orderItem.Id == null)
                return mappedPackingItems.Sum(x => x.Qty ?? 0);

            var originalScanLogs = await _scanLogService.LoadByOrderItemAsync(new OrderItemEntityKey(
                orderItem.Id.Value,
                OMS.Shared.Common.Enums.BusinessObjectType.ItemReceiptItem,
                Model.Id.Value,
                OMS.Shared.Common.Enums.BusinessObjectType.ItemReceipt));

            if(originalScanLogs.Count == 0)
                return 0;

            // Packed quantity per pallet; packing items without a pallet are ignored and a null
            // Qty counts as 0.
            var originalQuantitiesByPallet = mappedPackingItems
                .Where(x => x.Pallet?.Id != null)
                .GroupBy(x => x.Pallet?.Id)
                .ToDictionary(x => x.Key, x => x.Sum(y => y.Qty ?? 0));

            List<ScanExceptionDto> _modifiedExceptionsList = new();

            // Only pallets that have scan logs are visited, so a pallet that is packed but never
            // scanned gets no log.
            foreach(var palletGroup in originalScanLogs.GroupBy(x => x.PalletId))
            {
                if(!originalQuantitiesByPallet.TryGetValue(palletGroup.Key, out var originalPackingItemQty))
                   originalPackingItemQty = 0;

                var scannedQty = palletGroup
                    .Sum(x => x.ScannedQty);

                if(scannedQty == originalPackingItemQty)
                    continue;

                // Example: packed 10, logs of 4 (newest) and 8 give 12, so diff is 2; packed 15
                // would give diff -3.
                var diff = scannedQty - originalPackingItemQty;

                // Newest first, with CreateDate ties broken by the higher Id and a null Id treated
                // as 0, so adjustments land on the latest scans.
                var scanLogs = palletGroup
                    .OrderByDescending(x => x.CreateDate)
                    .ThenByDescending(x => x.Id ?? 0)
                    .ToList();

                // Scanned less than packed: the whole shortfall goes onto the newest log, so with
                // diff -3 that log goes from 4 to 7.
                if(diff < 0)
                {
                    var scanLog = scanLogs.FirstOrDefault();
                    if(scanLog != null)
                    {
                        scanLog.ScannedQty += Math.Abs(diff);
                        _modifiedExceptionsList.Add(scanLog);
                    }

                    continue;
                }  

                // Scanned more than packed: the excess is taken from the newest logs first, each
                // at most down to zero, so with diff 2 the 4 becomes 2 and the 8 is untouched.
                var remaining = diff;
                foreach(var scanLog in scanLogs)
                {
                    if(remaining <= 0)
                        break;

                    // Logs already at zero or below are skipped so no quantity goes negative.
                    if(scanLog.ScannedQty <= 0)
                        continue;

                    var deduction = Math.Min(scanLog.ScannedQty, remaining);
                    scanLog.ScannedQty -= deduction;
                    remaining -= deduction;

                    _modifiedExceptionsList.Add(scanLog);
                }
            }

            if(_modifiedExceptionsList.Count > 0)
            {
                // Only edited logs are saved, without post-date changes and with recalculation
                // skipped.
                await _scanLogService.Update(_modifiedExceptionsList, includePostDateUpdate: false, skipRecalculation: true);
            }

            // The logs were edited in place, so this sum already holds the adjusted quantities.
            return originalScanLogs.Sum(x => x.ScannedQty);
        }

      /// <summary>
      /// Whether the receipt is received on consignment.
      /// </summary>
      public bool Consignment
      {
          get => Model.Consignment;
          // Writes through to Model.Consignment and raises the change notification for
          // Consignment.
          set => SetProperty(() => Consignment, () => Model.Consignment, Model, value);
      }

      private async Task RefreshVendorDataAsync(bool loadCost, bool updateNumber)
        {
            // An existing payment term is kept; the vendor's is used only when none is set.
            if(PaymentTerm == null)
                PaymentTerm = SelectedVendor?.PaymentTerm;

            // The vendor's consignment flag is applied only when no line comes from a purchase
            // order item, which includes a receipt with no lines.
            if(SelectedVendor != null && Model.Items.All(x => !x.PurchaseOrderItemId.HasValue))
                Consignment = SelectedVendor.Consignment;

            TransactionPanel.VendorId = SelectedVendor?.Id;
            TransactionPanel.HideVendorInfo = IsWorkOrder;
            await TransactionPanel.RefreshData(false);

            if(loadCost)
            {
                // Only lines with a selected item are costed, since their item Id is read without
                // a null check.
                var itemsWithSelection = Items
                    .Where(x => x.SelectedItem != null)
                    .ToList();

                var itemCosts = await _itemService.LoadItemCosts(itemsWithSelection
                    .Select(x => new ItemUomParamDto
                    {
                        ItemId = x.SelectedItem.Id.Value,
                        UnitOfMeasureId = x.SelectedUnitOfMeasure?.Id
                    })
                    .ToArray(), SelectedVendor?.Id);

                foreach(var item in itemsWithSelection)
                {
                    // Costs are matched by item Id alone; when no cost comes back the line keeps
                    // its current cost.
                    var itemCost = itemCosts.FirstOrDefault(x => x.Id == item.SelectedItem.Id);
                    item.ItemCost = itemCost?.ItemCost ?? item.ItemCost;
                }
            }

            // Work-order receipts keep their number; others get a new one when asked, and the
            // current number is passed to the generator.
            if(ItemReceiptParamModel?.ItemReceiptType != ItemReceiptType.WorkOrder && updateNumber)
            {
                Number = await _vendorService.GenerateNumber(
                    OMS.Shared.Common.Enums.BusinessObjectType.ItemReceipt,
                    OMS.Shared.Common.Enums.BusinessObjectState.New,
                    SelectedVendor?.Id,
                    Number);
            }

            if(SelectedVendor?.Id != null)
            {
                var companyData = await _companySettingsProvider.LoadCompanyDataByVendor(SelectedVendor.Id.Value, OMS.Shared.Common.Enums.BusinessObjectType.ItemReceipt);
                // Terms and conditions are replaced only when the company data for the vendor has
                // non-empty terms.
                if(companyData != null && !string.IsNullOrEmpty(companyData.TermsAndConditions))
                    TermsAndConditions = companyData.TermsAndConditions;
            }
        }
    }
}

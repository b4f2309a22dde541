/*
 * Handles deleting the credit, the restocking fee commands, paged zone and warehouse searches, and
 * a few line helpers for the credit editor. Applying a fee runs through a chain.
 * CanApplyingRestockingFee gates the command. ApplyingRestockingFee collects the chargeable lines
 * and opens the price dialog, and ApplyRestockingFeeToChargeableLines spreads the result over
 * those lines. TryAbsorbRestockingFeeDifference settles any remaining difference, and
 * RestoreRestockingFees rolls the lines back when it cannot. Both the apply and remove paths raise
 * the shared _lineBatchDepth counter while lines change, then call RefreshAfterLineBatch once so
 * each group and the order total are recomputed a single time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Payment;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models.Settings;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Settings;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Orders;
using OMS.ViewModels.Orders.Currency;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Reports;
using OMS.ViewModels.Core.Base.Enums;
using OMS.Domain.Helpers;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.CustomerCredit.Edit;

public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>, IDiscountableOrderModel, ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<CustomerCreditModel>
{
    /// <summary>
    /// Returns true only when the server deleted the credit; a refused delete returns false and
    /// leaves the window open, and a No answer returns false before anything is sent.
    /// </summary>
    private async Task<bool> DeleteOrder(BaseChildControl baseChildControl)
    {
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return false;
        }

        // Three outcomes: true when deleted, false when the server refused, null when the credit
        // was never saved.
        bool? customResult = await DeleteOrderWithoutMessage();
        if (customResult == true)
        {
            // The credit list drops the row on this message.
            Messenger.Send(EventMessageTypes.DeleteCredit, Model.Id);
        }

        // The resync runs only after a successful delete and only for credits with masked card
        // numbers.
        if (customResult == true && GetExternalSource() == OrderExternalSource.CreditCardProcessor)
        {
            // The deletion is passed on to the accounting sync of this record.
            await _syncEntityManager.ReSync(new List<ISyncEntityViewModel> { this });
        }

        // The editor closes once its credit is gone, or at once for a credit never saved, as the
        // vendor credit editor does.
        if (customResult != false)
        {
            _navigationExplorer.CloseWindow(baseChildControl);
        }

        // A never-saved credit closes the window but still reports false here.
        return customResult.GetValueOrDefault();
    }

    /// <summary>
    /// Deletes the saved credit on the server without asking; null when it was never saved.
    /// </summary>
    private async Task<bool?> DeleteOrderWithoutMessage()
    {
        // Covers both a missing model and a credit that has no server id yet.
        if (Model?.Id == null)
        {
            return null;
        }

        return await _customerCreditService.DeleteDraftAsync(Model.Id.Value, null, null);
    }

    /// <summary>
    /// A credit that carries card numbers was refunded through the card processor.
    /// </summary>
    private OrderExternalSource GetExternalSource()
    {
        return string.IsNullOrEmpty(MaskedCardNumbers) ? OrderExternalSource.None : OrderExternalSource.CreditCardProcessor;
    }

    /// <summary>
    /// Every selected non-empty line must be valid and free of a fee. A selected group header must
    /// have all of its children selected and none of them carrying a fee. A selected child row
    /// fails when its header has a discount applied. If no non-empty line is selected, or
    /// OrderItems is null, the result is false.
    /// </summary>
    private bool CanApplyingRestockingFee()
    {
        // check Any Selected lines
        var selected = OrderItems?
            .Where(x => x.Selected && !x.IsEmptyItem)
            .ToList();

        if (selected == null || !selected.Any())
            return false;

        // and none of them has a restocking fee or is invalid
        if (selected.Any(x =>
                x.HasRestockingFee || !x.IsValid())) return false;

        // if Any header row => Whole the header has to be selected
        var headersRows = selected.Where(x => x is CustomerCreditGroupItemViewModel).ToList();
        // Example: header G with children A and B, where only A is selected, gives counts 2 and 1,
        // so the check returns false.
        if (headersRows.Any())
            foreach (CustomerCreditGroupItemViewModel item in headersRows.Cast<CustomerCreditGroupItemViewModel>())
            {
                if (item.GroupItems.Any(x => x.HasRestockingFee)) return false;

                var selectedChild = item.GroupItems.Where(x => x.Selected).ToList();
                if (item.GroupItems.Count != selectedChild.Count)
                {
                    return false;
                }
            }

        // None of the selected rows` items has discounts applied
        var childRows = selected.Where(x => x is CustomerCreditGroupSubItemViewModel).ToList();
        // With no child rows selected, only plain lines and fully selected groups remain, and
        // these have already passed.
        if (!childRows.Any())
        {
            return true;
        }

        // A child row is checked through its HeaderItem, so a discount on the group blocks the fee
        // for any of its children.
        foreach (CustomerCreditGroupSubItemViewModel? item in childRows.Cast<CustomerCreditGroupSubItemViewModel>())
        {
            if (item.HeaderItem.IsDiscountApplied)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// After a batched restocking fee change finishes, recompute every parent group once and the order total
    /// once.
    /// </summary>
    private void RefreshAfterLineBatch(IEnumerable<CustomerCreditItemViewModel> lines)
    {
        // Each child maps to its HeaderItem, a header maps to itself and a plain line maps to
        // null, which is dropped. Distinct keeps the work to one pass per group, so three changed
        // children of one group trigger a single recompute, and UpdateTotal runs once after all of
        // them.
        foreach (var parentGroup in lines
                     .Select(x => x is CustomerCreditGroupSubItemViewModel child
                         ? child.HeaderItem
                         : x as CustomerCreditGroupItemViewModel)
                     .Where(x => x != null)
                     .Distinct()
                     .ToList())
        {
            parentGroup.UpdateFooterAndHeaderAmount(false);
        }

        UpdateTotal();
    }

    /// <summary>
    /// Returns the selected lines the restocking fee dialog should charge; group rows are represented
    /// by their children, footers and empty rows are skipped and every line is taken once.
    /// </summary>
    private List<CustomerCreditItemViewModel> GetChargeableLines(IEnumerable<CustomerCreditItemViewModel> selectedItems)
    {
        // Result order follows first appearance. Example: selecting header G (children c1, c2) and
        // c1 itself yields [c1, c2], with c1 taken once. Footers and the header itself never
        // appear, and its empty children are skipped.
        var result = new List<CustomerCreditItemViewModel>();
        var seen = new HashSet<CustomerCreditItemViewModel>();
        foreach (var selectedItem in selectedItems
                     .Where(x => !x.IsEmptyItem && x is not CustomerCreditGroupFooterItemViewModel))
        {
            if (selectedItem is CustomerCreditGroupItemViewModel groupItem)
            {
                // seen.Add inside the filter both tests and records the line, so a child already
                // taken on its own is not repeated, and a child taken here is skipped if it
                // appears later.
                foreach (var child in groupItem.GroupItems
                             .Where(x => !x.IsEmptyItem && seen.Add(x)))
                {
                    result.Add(child);
                }

                continue;
            }

            if (seen.Add(selectedItem))
            {
                result.Add(selectedItem);
            }
        }

        return result;
    }

    /// <summary>
    /// All selected lines that carry a restocking fee, including the children of selected group rows,
    /// each taken once.
    /// </summary>
    private List<CustomerCreditItemViewModel> GetLinesWithRestockingFee()
    {
        // Unlike GetChargeableLines, a group header itself is included when it carries a fee. The
        // children of a selected group are included even if they are not selected themselves.
        var selected = OrderItems?
            .Where(x => x.Selected && !x.IsEmptyItem)
            .ToList();
        if (selected == null || selected.Count == 0)
            return [];

        var result = new List<CustomerCreditItemViewModel>();
        var seen = new HashSet<CustomerCreditItemViewModel>();
        foreach (var item in selected)
        {
            // seen.Add is evaluated first so every visited line is marked, including those without
            // a fee, which keeps a child from being revisited through its group.
            if (seen.Add(item) && item.HasRestockingFee)
            {
                result.Add(item);
            }

            if (item is CustomerCreditGroupItemViewModel group)
            {
                foreach (var child in group.GroupItems
                             .Where(x => seen.Add(x) && x.HasRestockingFee))
                {
                    result.Add(child);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Mirrors GetLinesWithRestockingFee: true when a selected line has a fee, or when a selected
    /// group header has a child with a fee, even an unselected one.
    /// </summary>
    private bool CanRemoveRestockingFee()
    {
        if (OrderItems == null)
            return false;

        return OrderItems.Any(x =>
        {
            if (!x.Selected || x.IsEmptyItem)
                return false;

            if (!x.HasRestockingFee)
            {
                return x is CustomerCreditGroupItemViewModel y &&
                       y.GroupItems.Any(child => child.HasRestockingFee);
            }

            return true;
        });
    }

    private void RemoveRestockingFee()
    {
        var linesWithFee = GetLinesWithRestockingFee();
        if (linesWithFee.Count == 0)
            return;

        // The counter is lowered in finally so an exception while removing fees cannot leave the
        // batch marked as open.
        _lineBatchDepth++;
        try
        {
            foreach (var item in linesWithFee)
            {
                item.RemoveRestockingFee();
            }
        }
        finally
        {
            _lineBatchDepth--;
        }

        // The refresh happens once for all changed lines, after the batch counter has dropped.
        RefreshAfterLineBatch(linesWithFee);
    }

    private void ApplyingRestockingFee()
    {
        var selectedItems = OrderItems.Where(x => x.Selected).ToList();
        var chargeableLines = GetChargeableLines(selectedItems);
        if (chargeableLines.Count == 0)
        {
            return;
        }

        // The parameters are stored in ViewParams under the type name before the dialog is shown.
        // Amount sums the chargeable lines' totals. The taxable box starts checked when every line
        // already has a taxable fee or every line is taxed; example: fee-taxable flags [true,
        // true] with tax flags [true, false] still gives true.
        ViewParams[nameof(DiscountPriceInitParam)] = new DiscountPriceInitParam
        {
            CanDelete = false,
            Amount = chargeableLines.Sum(x => x.TotalAmount),
            DiscountTaxable = chargeableLines.All(x => x.RestockingFeeTaxable) || chargeableLines.All(x => x.Tax),
            BusinessObjectType = BusinessObjectType.CustomerCredit
        };

        var results = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.CustomerCredit);
        // A cancelled dialog, or one without a DiscountPriceResult, leaves every line untouched.
        if (results.Result == true &&
            results.HasOutputResult<DiscountPriceResult>())
        {
            // By the time the warning shows, the lines already hold their previous fees again.
            if (!ApplyRestockingFeeToChargeableLines(chargeableLines, results.GetOutputResult<DiscountPriceResult>()))
            {
                _messageDialog.Show(Resources.Dictionary.m_restockingFeeCouldNotBeApplied, MessageType.Warning);
            }
        }
    }

    /// <summary>
    /// Spreads the dialog amount over the chargeable lines; a remaining difference is absorbed by one line.
    /// Returns false when the amount could not be fully allocated; the lines' previous fees are restored then.
    /// </summary>
    private bool ApplyRestockingFeeToChargeableLines(IList<CustomerCreditItemViewModel> lines, DiscountPriceResult outputResult)
    {
        // Without a rate nothing is applied, and true avoids the warning.
        if (outputResult.DiscountRate == null || lines.Count == 0)
        {
            return true;
        }

        // The snapshot is index-aligned with lines; RestoreRestockingFees relies on that order.
        var originalFees = lines
            .Select(x => (x.RestockingFeeRate, x.RestockingFeeValue, x.RestockingFeeTaxable, x.IsRestockingFeeApplied, x.RestockingFeeType))
            .ToList();

        bool absorbed;
        _lineBatchDepth++;
        try
        {
            // The remaining amount starts at the dialog total and is passed by ref through the
            // lines in list order, so each call sees what the earlier lines left.
            decimal? remainingFee = outputResult.DiscountAmount;
            foreach (var item in lines)
            {
                item.ApplyRestockingFee(outputResult.DiscountRate.Value, ref remainingFee, outputResult.DiscountTaxable);
            }

            // Rollback happens inside the batch, and the refresh below runs either way, so the
            // totals show either the new fees or the restored ones.
            absorbed = TryAbsorbRestockingFeeDifference(lines, outputResult, ref remainingFee);
            if (!absorbed)
            {
                RestoreRestockingFees(lines, originalFees);
            }
        }
        finally
        {
            _lineBatchDepth--;
        }

        RefreshAfterLineBatch(lines);
        return absorbed;
    }

    /// <summary>
    /// Returns false when the difference cannot be absorbed in one line.
    /// </summary>
    private bool TryAbsorbRestockingFeeDifference(
        IList<CustomerCreditItemViewModel> lines,
        DiscountPriceResult outputResult,
        ref decimal? remainingFee)
    {
        // With no fixed amount there is nothing to reconcile.
        if (!outputResult.DiscountAmount.HasValue)
            return true;

        // Example: 10.00 spread over three lines at 3.33 each sums to 9.99, leaving a difference
        // of 0.01.
        var difference = outputResult.DiscountAmount.Value - lines.Sum(x => x.RestockingFeeValue ?? 0M);
        if (difference != 0)
        {
            // Takes the last line whose fee stays non-negative after the difference is added and
            // whose total (null counts as 0) is at least the difference. Continuing the example,
            // the last line becomes 3.34. With a difference of -0.02 and a last-line fee of 0.01,
            // that line fails and earlier lines are tried.
            var loser = lines.LastOrDefault(x =>
                x.RestockingFeeValue.GetValueOrDefault() + difference >= 0 &&
                difference <= (x.TotalAmount ?? 0));
            if (loser == null)
            {
                return false;
            }

            // The chosen line's current fee is credited back to the remaining amount before it is
            // re-applied with the explicit value of fee plus difference.
            remainingFee = remainingFee + loser.RestockingFeeValue.GetValueOrDefault();
            loser.ApplyRestockingFee(
                outputResult.DiscountRate!.Value,
                ref remainingFee,
                outputResult.DiscountTaxable,
                loser.RestockingFeeValue.GetValueOrDefault() + difference);
        }

        // Success requires the line fees to sum exactly to the requested amount.
        return lines.Sum(x => x.RestockingFeeValue ?? 0M) == outputResult.DiscountAmount.Value;
    }

    /// <summary>
    /// Assigns the five saved fields back by index, then UpdateTotalAmount recomputes each line's
    /// total from the restored values.
    /// </summary>
    private void RestoreRestockingFees(
        IList<CustomerCreditItemViewModel> lines,
        IList<(decimal? Rate, decimal? Value, bool Taxable, bool IsApplied, RestockingFeeType Type)> originalFees)
    {
        for (var i = 0; i < lines.Count; i++)
        {
            var item = lines[i];
            var original = originalFees[i];

            item.RestockingFeeRate = original.Rate;
            item.RestockingFeeValue = original.Value;
            item.RestockingFeeTaxable = original.Taxable;
            item.IsRestockingFeeApplied = original.IsApplied;
            item.RestockingFeeType = original.Type;
            item.UpdateTotalAmount();
        }
    }

    /// <summary>
    /// Order of precedence: the company setting can block any change. An explicit zone id on the
    /// address wins next, with its name fetched from the server only when the address carries none.
    /// Otherwise the zone is looked up by zip, and a null result keeps the current zone.
    /// </summary>
    private async Task TrySetZoneFromShippingAddress()
    {
        if (OrderShippingAddress == null) return;
        var companySettings = await _companySettingsProvider.Get();
        if (companySettings?.DontChangeShippingZoneAfterAddressChangingOnPickupDocuments ?? false)
        {
            return;
        }

        if (OrderShippingAddress.ZoneId.HasValue)
        {
            var name = OrderShippingAddress.ZoneName;
            if (string.IsNullOrEmpty(name))
            {
                var zone = await _zoneService.Get(OrderShippingAddress.ZoneId.Value);
                name = zone?.Name;
            }

            ShippingZone = new NameDto { Id = OrderShippingAddress.ZoneId, Name = name };
            return;
        }

        if (string.IsNullOrEmpty(OrderShippingAddress.Zip)) return;
        var data = await _zoneService.GetByZip(OrderShippingAddress.Zip);
        if (data != null) ShippingZone = data;
    }

    /// <summary>
    /// Skip 0 starts a new search and replaces the list; any other skip appends the page. Returns
    /// false on an empty page.
    /// </summary>
    private async Task<bool> SearchZones(SearchFilterModel filter)
    {
        var data = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), ActiveState.All));
        if (filter.Skip == 0)
            Zones = new ObservableRangeCollection<NameDto>(data);
        else
            Zones.AddRange(data);

        return data.Any();
    }

    /// <summary>
    /// Same paging pattern as SearchZones; this one passes ExcludeWarehouseTypeStores, while the
    /// allocation search below passes ExcludeSalesTypeInAllocationStores in a different position.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var data = await _warehouseService.Search(
            filter.GetNameFilter(),
            ExcludeWarehouseTypeStores,
            false,
            false);

        if (filter.Skip == 0)
            Warehouses = new ObservableRangeCollection<WarehouseDto>(data);
        else
            Warehouses.AddRange(data);

        return data.Any();
    }

    private async Task<bool> SearchAllocationWarehouses(SearchFilterModel filter)
    {
        var data = await _warehouseService.Search(
            filter.GetNameFilter(),
            false,
            ExcludeSalesTypeInAllocationStores,
            false);

        if (filter.Skip == 0)
            AllocationWarehouses = new ObservableRangeCollection<WarehouseDto>(data);
        else
            AllocationWarehouses.AddRange(data);

        return data.Any();
    }

    /// <summary>
    /// Matches the line by its internal unique id; no match means nothing changes.
    /// </summary>
    public void ApplyAmount(ApplyAmountActionParam param)
    {
        var item = OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == param.UniqueNumber);

        if (item != null)
            item.TotalAmount = param.Amount;
    }

    /// <summary>
    /// Group headers, group children and footers clear the remembered row; only plain lines are
    /// kept as the explicitly selected item.
    /// </summary>
    public void NotifyOrderItemGridRowInteraction(CustomerCreditItemViewModel row)
    {
        if (row == null || row is CustomerCreditGroupFooterItemViewModel || row is CustomerCreditGroupItemViewModel or CustomerCreditGroupSubItemViewModel)
        {
            _explicitlySelectedOrderItem = null;

            return;
        }

        _explicitlySelectedOrderItem = row;
    }

    private void ShowCurrency()
    {
        // Payment items are included whatever their quantity; other lines need a positive
        // quantity. The total is set before Show so the currency view opens with it.
        var items = OrderItems.Where(x => !x.IsEmptyItem && x is not CustomerCreditGroupFooterItemViewModel && (x.Qty > 0 || x.SelectedItem.Type == ItemType.PaymentItem)).ToList();
        var returnableItems = GetItems(items);
        OrderCurrencyViewModel.Total = Total;
        OrderCurrencyViewModel.Show(_orderCurrencyItemMapper.Map(returnableItems));
    }

    private async Task RefreshView()
    {
        await Task.Delay(50);
        OrderItemsView.Refresh();
    }

    private async Task SetNonTax()
    {
        // Every non-empty line receives the same first non-taxable code returned by the service.
        var firstNonTaxable = await _taxCodeService.GetFirstNonTaxable();

        foreach (var item in OrderItems.Where(x => !x.IsEmptyItem).ToList())
        {
            item.SelectedTaxCode = firstNonTaxable;
        }
    }

    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        await RefreshInternal();
    }

    /// <summary>
    /// Only the flag changes; the description text itself is left as it is.
    /// </summary>
    private void LinkDescriptionToCustomer()
    {
        var customerCreditItems = OrderItems
            .Where(x => !x.IsEmptyItem && x.Selected)
            .ToList();

        foreach (var item in customerCreditItems)
        {
            item.IsCustomerDescriptionSet = true;
        }
    }
}

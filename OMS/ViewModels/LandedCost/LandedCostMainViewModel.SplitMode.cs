/*
 * Loads the rows that landed cost is applied to, splits the allocated amount across them by the
 * chosen mode, and tears down the child panels when the view model is destroyed. InitItems reads
 * _inputModel and hands the first non-empty source collection to the matching Init method. When
 * the input is a list of entity references, LoadItemsByEntities fetches the items from the remote
 * services first. For splitting, GetSelectedAddToItemsByMode settles which rows receive cost and
 * syncs their Selected flags, and ApplyGeneralSplitMode then weights the amount by CBM, quantity
 * or item amount. The tariff and duty setters copy a code to other selected rows and then reapply
 * the split.
 */
using System.Windows;
using OMS.Core.Providers;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Utils;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.Remote.Services.Orders.Bill;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.ViewModels.Managers;
using OMS.ViewModels.LandedCost.Managers;
using OMS.Models.Shared.LandedCost;
using OMS.ViewModels.LandedCost.AddFromItem;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ProductionRequest;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.LandedCost.AddToItem.Base;
using OMS.ViewModels.ProductionRequest.DetailedPanel;
using OMS.Remote.Services.Production;
using OMS.ViewModels.LandedCost.AddToItem;
using OMS.Resources;

namespace OMS.ViewModels.LandedCost;
using Dictionary = OMS.Resources.Dictionary;

public partial class LandedCostMainViewModel : BaseViewModel
{
    /// <summary>
    /// Each child panel that was created gets the same teardown: its Saved handler is detached so
    /// the panel no longer holds a reference to this view model, the panel is destroyed, and the
    /// field is nulled so a second call skips it.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        if (LandedCostAddBillDetailedPanelViewModel != null)
        {
            LandedCostAddBillDetailedPanelViewModel.Saved -= LandedCostAddBillDetailedPanelViewModel_Saved;
            LandedCostAddBillDetailedPanelViewModel.Destroy();
            LandedCostAddBillDetailedPanelViewModel = null;
        }
        if (LandedCostAddVendorCreditDetailedPanelViewModel != null)
        {
            LandedCostAddVendorCreditDetailedPanelViewModel.Saved -= LandedCostAddVendorCreditDetailedPanelViewModel_Saved;
            LandedCostAddVendorCreditDetailedPanelViewModel.Destroy();
            LandedCostAddVendorCreditDetailedPanelViewModel = null;
        }
        if (LandedCostAddSaleDetailedPanelViewModel != null)
        {
            LandedCostAddSaleDetailedPanelViewModel.Saved -= LandedCostAddSaleDetailedPanelViewModel_Saved;
            LandedCostAddSaleDetailedPanelViewModel.Destroy();
            LandedCostAddSaleDetailedPanelViewModel = null;
        }
        if (LandedCostAddInvoiceDetailedPanelViewModel != null)
        {
            LandedCostAddInvoiceDetailedPanelViewModel.Saved -= LandedCostAddInvoiceDetailedPanelViewModel_Saved;
            LandedCostAddInvoiceDetailedPanelViewModel.Destroy();
            LandedCostAddInvoiceDetailedPanelViewModel = null;
        }
        if (PurchaseOrderItemsListDetailedPanelViewModel != null)
        {
            PurchaseOrderItemsListDetailedPanelViewModel.Saved -= PurchaseOrderItemsListDetailedPanelViewModel_Saved;
            PurchaseOrderItemsListDetailedPanelViewModel.Destroy();
            PurchaseOrderItemsListDetailedPanelViewModel = null;
        }
        if (BillItemsListDetailedPanelViewModel != null)
        {
            BillItemsListDetailedPanelViewModel.Saved -= BillItemsListDetailedPanelViewModel_Saved;
            BillItemsListDetailedPanelViewModel.Destroy();
            BillItemsListDetailedPanelViewModel = null;
        }
        if (SaleOrderItemsListDetailedPanelViewModel != null)
        {
            SaleOrderItemsListDetailedPanelViewModel.Saved -= SaleOrderItemsListDetailedPanelViewModel_Saved;
            SaleOrderItemsListDetailedPanelViewModel.Destroy();
            SaleOrderItemsListDetailedPanelViewModel = null;
        }
        if (InvoiceItemsListDetailedPanelViewModel != null)
        {
            InvoiceItemsListDetailedPanelViewModel.Saved -= InvoiceItemsListDetailedPanelViewModel_Saved;
            InvoiceItemsListDetailedPanelViewModel.Destroy();
            InvoiceItemsListDetailedPanelViewModel = null;
        }
        if (ContainerLoadOrderItemsListDetailedPanelViewModel != null)
        {
            ContainerLoadOrderItemsListDetailedPanelViewModel.Saved -= ContainerLoadOrderItemsListDetailedPanelViewModel_Saved;
            ContainerLoadOrderItemsListDetailedPanelViewModel.Destroy();
            ContainerLoadOrderItemsListDetailedPanelViewModel = null;
        }
        if (ShipOrderItemsListDetailedPanelViewModel != null)
        {
            ShipOrderItemsListDetailedPanelViewModel.Saved -= ShipOrderItemsListDetailedPanelViewModelOnSaved;
            ShipOrderItemsListDetailedPanelViewModel.Destroy();
            ShipOrderItemsListDetailedPanelViewModel = null;
        }
        if (ProductionRequestsListDetailedPanelViewModel != null)
        {
            ProductionRequestsListDetailedPanelViewModel.Saved -= ProductionRequestsListDetailedPanelViewModelOnSaved;
            ProductionRequestsListDetailedPanelViewModel.Destroy();
            ProductionRequestsListDetailedPanelViewModel = null;
        }
        if (WorkOrdersListDetailedPanelViewModel != null)
        {
            WorkOrdersListDetailedPanelViewModel.Saved -= WorkOrdersListDetailedPanelViewModel_Saved;
            WorkOrdersListDetailedPanelViewModel.Destroy();
            WorkOrdersListDetailedPanelViewModel = null;
        }
    }

    /// <summary>
    /// Groups the references by BusinessObjectType, skipping entries without an Id. Each group is
    /// loaded through its own service and passed to the matching Init method with the same
    /// settings. Only purchase order item, bill, ship order and production request references are
    /// handled, in that order, and the others are ignored. A group with no ids still reaches its
    /// service as an empty list. The method returns true whenever no call throws.
    /// </summary>
    private async Task<bool> LoadItemsByEntities(List<NameDto> models)
    {
        var settings = await _companySettingsProvider.Get();

        var purchaseOrderItemIds = models.Where(x => x.BusinessObjectType == BusinessObjectType.PurchaseOrderItem && x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var purchaseItems = await _purchaseOrderItemService.LoadByIds(purchaseOrderItemIds);

        await InitPurchaseItems(purchaseItems.ToList(), settings);

        // Bill rows are matched on BusinessObjectType.Bill, not on an item type. The load is
        // narrowed to the item types the landed cost manager allows for the vendor flow, which
        // depend on the company setting for non-inventory and service items.
        var billItemIds = models.Where(x => x.BusinessObjectType == BusinessObjectType.Bill && x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var availableItemTypes = _landedCostManager.GetVendorFlowTargetItemTypes(settings.AllowApplyLandedCostToNonInventoryOrServiceItems);
        var billItems = await _billService.LoadItemsByIds(billItemIds, availableItemTypes, true);

        await InitBillItems(billItems.ToList(), settings);

        var shipOrderItemIds = models.Where(x => x.BusinessObjectType == BusinessObjectType.ShipOrder && x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var shipOrderItems = await _shipOrderItemService.LoadByIds(shipOrderItemIds);

        await InitShipOrderItems(shipOrderItems.ToList(), settings);

        var productionRequestIds = models.Where(x => x.BusinessObjectType == BusinessObjectType.ProductionRequest && x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var productionRequestItems = await _productionRequestService.LoadByIds(productionRequestIds);

        await InitProductionRequests(productionRequestItems.ToList(), settings);

        return true;
    }

    /// <summary>
    /// Returns false only when there is no input model. The else-if chain uses just the first
    /// non-empty source, with entity references ahead of bill items, purchase items and the rest.
    /// For example, an input holding both BillItems and PurchaseItems loads only the bill items.
    /// The wait indicator is raised before loading and cleared afterwards.
    /// </summary>
    private async Task<bool> InitItems()
    {
        if (_inputModel != null)
        {
            Wait(true);
            var settings = await _companySettingsProvider.Get();

            if (_inputModel.Entities.Any())
            {
                await LoadItemsByEntities(_inputModel.Entities);
            }
            else if (_inputModel.BillItems.Any())
            {
                await InitBillItems(_inputModel.BillItems, settings);
            }
            else if (_inputModel.PurchaseItems.Any())
            {
                await InitPurchaseItems(_inputModel.PurchaseItems, settings);
            }
            else if (_inputModel.ContainerLoadOrderItems.Any())
            {
                await InitContainerLoadOrderItems(_inputModel.ContainerLoadOrderItems, settings);
            }
            else if (_inputModel.ShipOrderItems.Any())
            {
                await InitShipOrderItems(_inputModel.ShipOrderItems, settings);
            }
            else if (_inputModel.ProductionRequests.Any())
            {
                await InitProductionRequests(_inputModel.ProductionRequests, settings);
            }
            else if (_inputModel.SaleOrderItems.Any())
            {
                await InitSaleOrderItems(_inputModel.SaleOrderItems, settings);
            }
            else if (_inputModel.InvoiceItems.Any())
            {
                await InitInvoiceItems(_inputModel.InvoiceItems, settings);
            }

            Wait(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Numbers only the header rows, 1 to n in list order, so rows of other types take no number.
    /// For example, header, other row, header gives the row numbers 1 and 2.
    /// </summary>
    private void UpdateRowIndexes()
    {
        var rowNumber = 1;
        foreach (var viewModel in LandedCostOrderItems.Where(x => x is LandedCostAddToOrderHeaderItemViewModel).ToList())
        {
            ((LandedCostAddToOrderHeaderItemViewModel)viewModel).RowNumber = rowNumber;
            rowNumber++;
        }
    }


    /// <summary>
    /// Splitting needs the source-items collection and a checked source item that is valid and
    /// allowed to allocate an amount.
    /// </summary>
    private bool CanApplySplitMode()
    {
        return AddLandedCostFromItems != null && CheckedFromOrderItem != null && CheckedFromOrderItem.IsValid() && CheckedFromOrderItem.CanAllocateAmount;
    }

    /// <summary>
    /// With no applied mode the result is empty and the rows are left as they are. Otherwise the
    /// rows eligible for the mode are taken: the user-selected ones if any are selected, else all
    /// of them. For example, eligible rows A, B and C with none selected all become selected.
    /// </summary>
    private IList<LandedCostAddToOrderItemBaseViewModel> GetSelectedAddToItemsByMode()
    {
        if (AppliedSplitModeType == null)
        {
            return new List<LandedCostAddToOrderItemBaseViewModel>();
        }

        var nonEmptyItems = LandedCostOrderItems.Where(x => x.IsEmptyItem == false).ToList();
        var itemsMode = GetSplitModeItems(AppliedSplitModeType.Value);
        IList<LandedCostAddToOrderItemBaseViewModel> checkedItems = itemsMode.Where(x => x.Selected).ToList();
        if (checkedItems.Count == 0)
        {
            checkedItems = itemsMode;
        }

        // With no eligible rows, validation and command states are refreshed and nothing is
        // returned, leaving the current selection as it is.
        if (checkedItems.Count == 0)
        {
            ValidateAppliedToAllocateAmount();
            RaiseCanExecuteChanged();
            return new List<LandedCostAddToOrderItemBaseViewModel>();
        }

        // Every non-empty row is resynced, including rows outside the mode's set, which become
        // unselected. Unselected rows lose their LandedCost so they do not keep an amount from an
        // earlier split.
        foreach (var item in nonEmptyItems)
        {
            item.Selected = checkedItems.Contains(item);
            if (item.Selected == false)
            {
                item.LandedCost = null;
            }

            item.RaiseCanSelect();
        }

        // Runs after the loop so it sees the final Selected values.
        CheckSelectAll();
        return checkedItems;
    }

    /// <summary>
    /// Cast requires every row to be a header item and throws InvalidCastException otherwise.
    /// Because &amp;&amp; binds tighter than ||, the second branch is (Amount with every Cost zero)
    /// or Qty. Amount mode with all costs at zero therefore falls back to weighting by Qty, and All
    /// is also true on an empty list. Modes not named here leave the rows untouched.
    /// </summary>
    private void ApplyGeneralSplitMode(IList<LandedCostAddToOrderItemBaseViewModel> orderItems)
    {
        var applyingOrderItems = orderItems.Cast<LandedCostAddToOrderHeaderItemViewModel>().ToList();

        if (AppliedSplitModeType == LandedCostSplitModeType.CBM)
        {
            // A single message is shown if any row lacks CBM, but the split still runs with those
            // rows' CBM values.
            if (applyingOrderItems.Count(x => x.CBM == null || x.CBM == decimal.Zero) > 0)
            {
                _messageDialog.Show(Dictionary.m_LandedCostMissingCbmWarning, MessageType.Info);
            }
            SplitAmountByWeight(applyingOrderItems, x => x.CBM);
        }
        else if (AppliedSplitModeType == LandedCostSplitModeType.Amount && applyingOrderItems.All(x => x.Cost == decimal.Zero)
                 || AppliedSplitModeType == LandedCostSplitModeType.Qty)
        {
            SplitAmountByWeight(applyingOrderItems, x => x.Qty);
        }

        else if (AppliedSplitModeType == LandedCostSplitModeType.Amount)
        {
            SplitAmountByWeight(applyingOrderItems, x => x.ItemAmount);
        }
        else if (AppliedSplitModeType == LandedCostSplitModeType.Manual)
        {
            // Manual mode clears every row's LandedCost so the amounts can be entered by hand.
            foreach (var orderItem in applyingOrderItems)
            {
                orderItem.LandedCost= null;
            }
        }
        
    }

    /// <summary>
    /// Collects the other selected tariff rows and narrows them through ChooseItemsToReceiveCode,
    /// using each row's SelectedTariff. The tariff is set on the rows that remain, and then the
    /// Tariff split is reapplied.
    /// </summary>
    public void SetTariffToSelectedItem(LandedCostAddToOrderTariffItemViewModel sourceItem, DutyListItemDto tariff)
    {
        var otherSelectedItems = GetOtherSelectedCodeItems(sourceItem);
        foreach (var item in ChooseItemsToReceiveCode(otherSelectedItems, tariff, x => x.SelectedTariff))
        {
            item.SetTariff(tariff);
        }

        ReapplySplitModeAfterCodeChange(LandedCostSplitModeType.Tariff);
    }

    /// <summary>
    /// Follows the same path as the tariff setter, but for duty rows: it compares SelectedDuty,
    /// calls SetDuty, and reapplies the Duty split mode.
    /// </summary>
    public void SetDutyToSelectedItem(LandedCostAddToOrderDutyItemViewModel sourceItem, DutyListItemDto duty)
    {
        var otherSelectedItems = GetOtherSelectedCodeItems(sourceItem);
        foreach (var item in ChooseItemsToReceiveCode(otherSelectedItems, duty, x => x.SelectedDuty))
        {
            item.SetDuty(duty);
        }

        ReapplySplitModeAfterCodeChange(LandedCostSplitModeType.Duty);
    }
}

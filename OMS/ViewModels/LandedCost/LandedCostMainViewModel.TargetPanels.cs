/*
 * Manages the landed-cost source rows and the panels that add target rows. DeleteSourceOrder and
 * ClearLandedCostSourceOrders remove rows from AddLandedCostFromItems, then top the list back up
 * with empty placeholder rows to EmptyItemsCount. Each Add* command opens a detailed-panel picker
 * with a filter model. The matching handlers with an (object, EventArgs) signature read the picked
 * rows from ViewParams under the output-parameter key. They then await the company settings and
 * pass both to the matching Init* method. The items grid's column picker is built here as well.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.LandedCost;
using OMS.Models.Shared.Settings;
using OMS.Reports.DataSources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Bill.List.DetailedPanels;
using OMS.ViewModels.Bill.List.DetailedPanels.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.ContainerLoadTracking.DetailedPanels;
using OMS.ViewModels.ContainerLoadTracking.DetailedPanels.Models;
using OMS.ViewModels.Invoice.DetailedPanels;
using OMS.ViewModels.Invoice.DetailedPanels.Models;
using OMS.ViewModels.LandedCost.AddFromItem;
using OMS.ViewModels.LandedCost.AddToItem.Base;
using OMS.ViewModels.LandedCost.Managers;
using OMS.ViewModels.PurchaseOrder.List.DetailedPanels;
using OMS.ViewModels.PurchaseOrder.List.DetailedPanels.Models;
using OMS.ViewModels.ProductionRequest.DetailedPanel;
using OMS.ViewModels.SaleOrder.DetailedPanels;
using OMS.ViewModels.SaleOrder.DetailedPanels.Models;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.ShipOrders.DetailedPanels.Models;
using OMS.ViewModels.WorkOrder.DetailedPanels;
using OMS.ViewModels.WorkOrder.DetailedPanels.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.LandedCost;

public partial class LandedCostMainViewModel : BaseViewModel
{
    #region Public Properties

    /// <summary>
    /// Removes the checked source rows, or the current row if none are checked. It keeps header
    /// rows, their order items and the checked and applied references consistent, then rebuilds the
    /// placeholder rows and refreshes validation, command states, memo visibility and columns.
    /// </summary>
    private void DeleteSourceOrder()
    {
        // Placeholder rows are filtered out, so checking an empty row never deletes it.
        var selectedSourceOrders = AddLandedCostFromItems.Where(x => x.Selected && !x.IsEmptyItem).ToList();

        // Fallback to the focused row only applies when nothing is checked. If some rows are
        // checked, the focused row is ignored unless it is checked too.
        if (selectedSourceOrders.Count == 0 && SelectedAddLandedCostFromItem != null && !SelectedAddLandedCostFromItem.IsEmptyItem)
        {
            selectedSourceOrders.Add(SelectedAddLandedCostFromItem);
        }

        foreach (var sourceOrder in selectedSourceOrders)
        {
            // Deleting a header also removes every order item under it from the flat list. The
            // checked and applied references are cleared for each child as well as the header, so
            // neither keeps pointing at a removed row.
            if (sourceOrder is LandedCostAddFromHeaderItemViewModel headerItem)
            {
                foreach (var item in headerItem.OrderItems)
                {
                    AddLandedCostFromItems.Remove(item);

                    if (CheckedFromOrderItem == item)
                    {
                        CheckedFromOrderItem = null;
                    }

                    // AppliedFromOrderItem holds a model, not a row view model, so it is compared
                    // against item.Model.
                    if (AppliedFromOrderItem == item.Model)
                    {
                        AppliedFromOrderItem = null;
                    }
                }
            }
            else
            {
                // A child row is detached from its header's OrderItems so the header no longer
                // lists it. The null and Contains checks skip rows that have no header or are
                // already detached.
                if (sourceOrder.HeaderItem?.OrderItems != null && sourceOrder.HeaderItem.OrderItems.Contains(sourceOrder))
                {
                    sourceOrder.HeaderItem.OrderItems.Remove(sourceOrder);
                }
            }

            AddLandedCostFromItems.Remove(sourceOrder);

            if (CheckedFromOrderItem == sourceOrder)
            {
                CheckedFromOrderItem = null;
            }

            // Same model-versus-row distinction as above, this time for the deleted row itself.
            if (AppliedFromOrderItem == sourceOrder.Model)
            {
                AppliedFromOrderItem = null;
            }
        }

        // Placeholders are collected first and added in one AddRange call rather than added one at
        // a time.
        var items = new List<LandedCostAddFromOrderItemViewModel>();

        // The loop starts at the current row count, so it only fills the gap. For example, with
        // EmptyItemsCount 10 and 3 rows left, i runs 3..9 and 7 placeholders are made. With 12
        // rows left, none are made.
        for (var i = AddLandedCostFromItems.Count; i < EmptyItemsCount; i++)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostAddFromOrderItemViewModel>();
            item.ParentViewModel = this;
            item.IsEmptyItem = true;
            // Initialize is started and not awaited, so placeholders are added to the list before
            // their initialization finishes.
            item.Initialize().Forget();
            items.Add(item);
        }

        if (items.Count > 0)
        {
            AddLandedCostFromItems.AddRange(items);
        }

        // Removing rows changes which source amounts exist, so the applied-to-allocate amount is
        // revalidated before commands re-query their CanExecute.
        ValidateAppliedToAllocateAmount();

        RaiseCanExecuteChanged();

        // HasMemo is recomputed from the rows that remain, so deleting the only row with a memo
        // turns it false.
        HasMemo = AddLandedCostFromItems.Any(x => !string.IsNullOrEmpty(x.Memo));

        // Column visibility can depend on HasMemo, via ShowMemo, so the selector is refreshed
        // after it changes.
        ColumnSelector.Refresh();
    }

    /// <summary>
    /// Removes every non-empty source row and keeps the existing placeholders. It then adds
    /// placeholders so the list holds at least EmptyItemsCount rows.
    /// </summary>
    private void ClearLandedCostSourceOrders()
    {
        // The rows are copied to a list first because AddLandedCostFromItems is modified inside
        // the loop.
        var sourceOrders = AddLandedCostFromItems.Where(x => !x.IsEmptyItem).ToList();

        foreach (var orderModel in sourceOrders)
        {
            AddLandedCostFromItems.Remove(orderModel);
        }

        var items = new List<LandedCostAddFromOrderItemViewModel>();

        // Same top-up as in DeleteSourceOrder. For example, if 4 placeholders survive and
        // EmptyItemsCount is 10, 6 more are created.
        for (var i = AddLandedCostFromItems.Count; i < EmptyItemsCount; i++)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostAddFromOrderItemViewModel>();
            item.ParentViewModel = this;
            item.IsEmptyItem = true;
            item.Initialize().Forget();
            items.Add(item);
        }

        if (items.Count > 0)
        {
            AddLandedCostFromItems.AddRange(items);
        }
    }

    /// <summary>
    /// Returns HasMemo, which DeleteSourceOrder recomputes from the rows' Memo values.
    /// </summary>
    private bool ShowMemo()
    {
        return HasMemo;
    }

    #endregion

    #region Commands

    /// <summary>
    /// Each command is obtained through GetCommand with the property's own expression and the
    /// method it runs. The same pattern is used for every command below.
    /// </summary>
    public DelegateCommand AddPurchaseOrderItemsCommand => 
        GetCommand(() => AddPurchaseOrderItemsCommand, AddPurchaseOrderItems);

    public DelegateCommand AddBillItemsCommand => 
        GetCommand(() => AddBillItemsCommand, AddBillItems);
    
    public DelegateCommand AddContainerLoadOrderItemsCommand => 
        GetCommand(() => AddContainerLoadOrderItemsCommand, AddContainerLoadOrdersItems);        
    
    public DelegateCommand AddShipOrderItemsCommand => 
        GetCommand(() => AddShipOrderItemsCommand, AddShipOrderItems);
    
    public DelegateCommand AddProductionRequestsCommand => 
        GetCommand(() => AddProductionRequestsCommand, AddProductionRequests);
    
    public DelegateCommand AddWorkOrdersCommand =>
        GetCommand(() => AddWorkOrdersCommand, AddWorkOrders);

    public DelegateCommand AddSaleOrderItemsCommand => 
        GetCommand(() => AddSaleOrderItemsCommand, AddSaleOrderItems);
    
    public DelegateCommand AddInvoiceItemsCommand => 
        GetCommand(() => AddInvoiceItemsCommand, AddInvoiceItems);

    /// <summary>
    /// This handler reads the picked rows using the literal "OutputParameter" key. The other
    /// handlers use BaseViewModel.OutputParameter.
    /// </summary>
    private async void ContainerLoadOrderItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        // The HasValue guard means a save that produced no typed list does nothing.
        if (ViewParams.HasValue<IList<OMS.Models.Shared.ContainerLoadOrder.ContainerLoadOrderItemListItemModel>>("OutputParameter"))
        {
            var addedItems = ViewParams.Get<IList<OMS.Models.Shared.ContainerLoadOrder.ContainerLoadOrderItemListItemModel>>("OutputParameter");
            // Company settings are awaited before the rows are initialized, because every Init*
            // method takes them as a second argument.
            var companySettings = await _companySettingsProvider.Get();
            await InitContainerLoadOrderItems(addedItems, companySettings);
        }
    }

    private async void ShipOrderItemsListDetailedPanelViewModelOnSaved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<OMS.Models.Shared.ShipOrder.ShipOrderItemListDto>>(BaseViewModel.OutputParameter))
        {
            var addedItems = ViewParams.Get<IList<OMS.Models.Shared.ShipOrder.ShipOrderItemListDto>>(BaseViewModel.OutputParameter);
            var companySettings = await _companySettingsProvider.Get();
            await InitShipOrderItems(addedItems, companySettings);
        }
    }

    private async void ProductionRequestsListDetailedPanelViewModelOnSaved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<OMS.Models.Shared.ProductionRequest.ProductionRequestListDto>>(BaseViewModel.OutputParameter))
        {
            var addedItems = ViewParams.Get<IList<OMS.Models.Shared.ProductionRequest.ProductionRequestListDto>>(BaseViewModel.OutputParameter);
            // Production requests are copied with ToList before being passed on. This handler and
            // the work-order one pass a List rather than the IList read from ViewParams.
            await InitProductionRequests(addedItems.ToList(), await _companySettingsProvider.Get());
        }
    }

    private async void PurchaseOrderItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemListItemDto>>(BaseViewModel.OutputParameter))
        {
            var addedItems = ViewParams.Get<IList<OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemListItemDto>>(BaseViewModel.OutputParameter);
            var companySettings = await _companySettingsProvider.Get();
            await InitPurchaseItems(addedItems, companySettings);
        }
    }

    private async void SaleOrderItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<OMS.Models.Shared.SaleOrder.SaleOrderItemListDto>>(BaseViewModel.OutputParameter))
        {
            var addedItems = ViewParams.Get<IList<OMS.Models.Shared.SaleOrder.SaleOrderItemListDto>>(BaseViewModel.OutputParameter);
            var companySettings = await _companySettingsProvider.Get();
            await InitSaleOrderItems(addedItems, companySettings);
        }
    }

    private async void InvoiceItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<OMS.Models.Shared.Invoice.InvoiceItemListDto>>(BaseViewModel.OutputParameter))
        {
            var addedItems = ViewParams.Get<IList<OMS.Models.Shared.Invoice.InvoiceItemListDto>>(BaseViewModel.OutputParameter);
            var companySettings = await _companySettingsProvider.Get();
            await InitInvoiceItems(addedItems, companySettings);
        }
    }

    private async void WorkOrdersListDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<OMS.Models.Shared.WorkOrder.WorkOrderListItemDto>>(BaseViewModel.OutputParameter))
        {
            var addedItems = ViewParams.Get<IList<OMS.Models.Shared.WorkOrder.WorkOrderListItemDto>>(BaseViewModel.OutputParameter);
            await InitWorkOrders(addedItems.ToList(), await _companySettingsProvider.Get());
        }
    }

    private async void BillItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<OMS.Models.Shared.Bill.BillItemListItemDto>>(BaseViewModel.OutputParameter))
        {
            var addedItems = ViewParams.Get<IList<OMS.Models.Shared.Bill.BillItemListItemDto>>(BaseViewModel.OutputParameter);
            var companySettings = await _companySettingsProvider.Get();
            await InitBillItems(addedItems, companySettings);
        }
    }

    /// <summary>
    /// Removes target rows from the landed-cost item list.
    /// </summary>
    public DelegateCommand DeleteAddToOrderItemCommand => 
        GetCommand(() => DeleteAddToOrderItemCommand, DeleteAddToOrderItem);

    /// <summary>
    /// This command is async, so it awaits RefreshTargetPart instead of running synchronously like
    /// the others.
    /// </summary>
    public SimpleAsyncDelegateCommand RefreshTargetPartCommand =>
        GetAsyncCommand(() => RefreshTargetPartCommand, RefreshTargetPart);

    public DelegateCommand ClearTargetPartCommand =>
        GetCommand(() => ClearTargetPartCommand, ClearTargetPart);

    #endregion

    #region Child ViewModels

    public PurchaseOrderItemsListDetailedPanelViewModel PurchaseOrderItemsListDetailedPanelViewModel { get; private set; }

    public ContainerLoadOrderItemsListDetailedPanelViewModel ContainerLoadOrderItemsListDetailedPanelViewModel { get; private set; }

    /// <summary>
    /// Unlike the neighbouring panel properties, this one and
    /// ProductionRequestsListDetailedPanelViewModel have a public setter.
    /// </summary>
    public ShipOrderItemsListDetailedPanelViewModel ShipOrderItemsListDetailedPanelViewModel { get; set; }

    public ProductionRequestsListDetailedPanelViewModel ProductionRequestsListDetailedPanelViewModel { get; set; }

    public BillItemsListDetailedPanelViewModel BillItemsListDetailedPanelViewModel { get; private set; }

    public SaleOrderItemsListDetailedPanelViewModel SaleOrderItemsListDetailedPanelViewModel { get; private set; }

    public InvoiceItemsListDetailedPanelViewModel InvoiceItemsListDetailedPanelViewModel { get; private set; }

    public WorkOrdersListDetailedPanelViewModel WorkOrdersListDetailedPanelViewModel { get; private set; }

    #endregion

    #region Landed Cost Picker

    /// <summary>
    /// Read-only access to the column selector that InitColumnPickerForItems fills.
    /// </summary>
    public ColumnSelectorViewModel ColumnSelectorForItems => _columnSelectorForItems;

    /// <summary>
    /// Replacing the whole collection raises a change notification, so bindings switch to the new
    /// instance.
    /// </summary>
    public ObservableRangeCollection<LandedCostAddToOrderItemBaseViewModel> LandedCostOrderItems { get => _landedCostOrderItems; set { _landedCostOrderItems = value; RaisePropertyChanged(() => LandedCostOrderItems); } }

    /// <summary>
    /// Raises a change notification on every assignment, even when the value is unchanged.
    /// </summary>
    public LandedCostAddToOrderItemBaseViewModel SelectedLandedCostOrderItem { get => _selectedLandedCostOrderItem; set { _selectedLandedCostOrderItem = value; RaisePropertyChanged(() => SelectedLandedCostOrderItem); } }
    
    /// <summary>
    /// Read-only view of the select-all flag, held in _selectAllLandedCostOrderItems.
    /// </summary>
    public bool SelectAllLandedCostOrderItems => _selectAllLandedCostOrderItems;
    
    /// <summary>
    /// Read by ShowDiscountRate, which the Discount column uses as its condition.
    /// </summary>
    public bool HasDiscountRate { get => _hasDiscountRate; set { _hasDiscountRate = value; RaisePropertyChanged(() => HasDiscountRate); } }

    /// <summary>
    /// Builds seven columns, Line #, Description, Cost / Rate, CBM, Cost, Discount and Amount, in
    /// that order. Each column gets true as its second Map argument. Init with the
    /// "LandedCostAddItemList" key decides the boolean result.
    /// </summary>
    protected async Task<bool> InitColumnPickerForItems()
    {
        var columns = new List<ColumnSelectorItemViewModel>();
        var lineNumberItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        lineNumberItem.Map("Line #", true);
        columns.Add(lineNumberItem);

        var descriptionItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        descriptionItem.Map("Description", true);
        columns.Add(descriptionItem);
        
        var costRateItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        costRateItem.Map("Cost / Rate", true);
        columns.Add(costRateItem);
        
        var cbmItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The CBM condition is a lambda rather than a value, so the current CanApplyCbm is read
        // whenever the selector calls it, not captured at setup.
        cbmItem.Map("CBM", true, () => CanApplyCbm);
        columns.Add(cbmItem);
        
        var costItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        costItem.Map("Cost", true);
        columns.Add(costItem);

        var discountItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The method group ShowDiscountRate is passed instead of HasDiscountRate's value, for the
        // same reason as CBM.
        discountItem.Map("Discount", true, ShowDiscountRate);
        columns.Add(discountItem);

        var amountItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        amountItem.Map("Amount", true);
        columns.Add(amountItem);
        
        return await ColumnSelectorForItems.Init(columns, "LandedCostAddItemList");
    }
    
    private bool ShowDiscountRate()
    {
        return HasDiscountRate;
    }

    #endregion

    #region PurchaseOrder

    /// <summary>
    /// Purchase-order lines are limited to the item types the landed-cost manager allows for
    /// CanApplyToNonInventoryAndServiceItems. Only Approved and Closed orders are offered, and rows
    /// flagged as not landed-cost items are excluded.
    /// </summary>
    private void AddPurchaseOrderItems()
    {
        var itemTypes = _landedCostManager.GetVendorFlowTargetItemTypes(CanApplyToNonInventoryAndServiceItems);

        PurchaseOrderItemsListDetailedPanelViewModel.Show(new PurchaseOrderItemsListDetailedPanelModel()
        {
            ItemTypes = itemTypes,
            PurchaseOrderStatuses = new List<PurchaseOrderStatus> { PurchaseOrderStatus.Approved, PurchaseOrderStatus.Closed },
            ExcludeNotLandedCostItems = true,
        });
    }

    /// <summary>
    /// Uses the same manager-derived item types as purchase orders, across four bill types: Bill,
    /// CreditMemo, DebitMemo and MerchandiseReceipt.
    /// </summary>
    private void AddBillItems()
    {
        var itemTypes = _landedCostManager.GetVendorFlowTargetItemTypes(CanApplyToNonInventoryAndServiceItems);

        BillItemsListDetailedPanelViewModel.Show(new BillItemsListDetailedPanelModel()
        {
            ItemTypes = itemTypes,
            BillStatuses = new List<BillType> { BillType.Bill, BillType.CreditMemo, BillType.DebitMemo, BillType.MerchandiseReceipt },
            ExcludeNotLandedCostItems = true,
        });
    }
    
    /// <summary>
    /// Sale-order item types are a fixed list of four, and CanApplyToNonInventoryAndServiceItems
    /// does not affect them. Draft, Open, FulFilled and Closed buckets are all included.
    /// </summary>
    private void AddSaleOrderItems()
    {
        SaleOrderItemsListDetailedPanelViewModel.Show(new SaleOrderItemsListDetailedPanelModel()
        {
            ItemTypes = new List<ItemType>{ ItemType.InventoryItem, ItemType.AssemblyItem, ItemType.Service, ItemType.NonInventoryItem },
            SaleOrderBuckets = new List<SaleOrderBucket>() { SaleOrderBucket.Draft, SaleOrderBucket.Open, SaleOrderBucket.FulFilled, SaleOrderBucket.Closed },
            ExcludeNotLandedCostItems = true,
        });
    }
    
    /// <summary>
    /// Invoice lines use the same fixed four item types, limited to Draft and Invoice statuses.
    /// </summary>
    private void AddInvoiceItems()
    {
        InvoiceItemsListDetailedPanelViewModel.Show(new InvoiceItemsListDetailedPanelModel()
        {
            ItemTypes = new List<ItemType>{ ItemType.InventoryItem, ItemType.AssemblyItem, ItemType.Service, ItemType.NonInventoryItem },
            InvoiceStatuses = new List<InvoiceType> { InvoiceType.Draft, InvoiceType.Invoice },
            ExcludeNotLandedCostItems = true,
        });
    }
        
    /// <summary>
    /// Item types come from the landed-cost manager as for purchase orders and bills. No status
    /// filter is set.
    /// </summary>
    private void AddContainerLoadOrdersItems()
    {
        var itemTypes = _landedCostManager.GetVendorFlowTargetItemTypes(CanApplyToNonInventoryAndServiceItems);

        ContainerLoadOrderItemsListDetailedPanelViewModel.Show(new ContainerLoadOrderItemsListDetailedPanelModel()
        {
            ItemTypes = itemTypes,
            ExcludeNotLandedCostItems = true,
        });
    }

    /// <summary>
    /// Ship-order lines are limited to inventory and assembly items, whatever the non-inventory
    /// flag says.
    /// </summary>
    private void AddShipOrderItems()
    {
        ShipOrderItemsListDetailedPanelViewModel.Show(new ShipOrderItemsListDetailedPanelModel()
        {
            ItemTypes = new List<ItemType>() { ItemType.InventoryItem, ItemType.AssemblyItem },
            ExcludeNotLandedCostItems = true,
        });
    }

    /// <summary>
    /// The production-request panel is opened with null, so no filter model is passed.
    /// </summary>
    private void AddProductionRequests()
    {
        ProductionRequestsListDetailedPanelViewModel.Show(null);
    }

    /// <summary>
    /// Work orders are filtered only by the landed-cost-item flag, not by item type or status.
    /// </summary>
    private void AddWorkOrders()
    {
        WorkOrdersListDetailedPanelViewModel.Show(new WorkOrdersListDetailedPanelModel()
        {
            ExcludeNotLandedCostItems = true,
        });
    }

    #endregion

    #region Clear Target Part

    /// <summary>
    /// Delegates to RefreshTargetPartInternal with both of its flags false.
    /// </summary>
    private async Task RefreshTargetPart()
    {
        await RefreshTargetPartInternal(false, false);
    }

    /// <summary>
    /// Clears the landed-cost items, then refreshes the column selector so column conditions are
    /// re-read after the list changes.
    /// </summary>
    private void ClearTargetPart()
    {
        ClearLandedCostItems();
        ColumnSelectorForItems.Refresh();
    }

    #endregion
}

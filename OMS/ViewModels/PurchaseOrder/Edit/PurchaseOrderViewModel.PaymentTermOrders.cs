/*
 * Handles the item-grid tools and the payment-term side of the purchase order editor. The grid
 * tools are bulk warehouse apply, bulk tags, stock info and default-description refresh. On the
 * payment-term side, it loads the payment term orders tied to this order, builds the term split
 * summary and exposes the amounts paid and owed. InitPaymentTermOrders must load the related
 * orders before LoadPaymentTermInfoModel runs, because the summary is built from that list.
 * OpenPoTerms hands the current term settings to a dialog and applies what comes back. Most
 * amounts are read straight from Model, so they show whatever Model holds when the binding reads
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Helpers;
using OMS.ViewModels.Core.Locators;
using System.ServiceModel;
using System.Threading.Tasks;
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.Item.Warehouses.DetailedPanel.Models;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList.Model;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using System.Collections.ObjectModel;
using OMS.Models.Shared.Notes;
using System.Windows.Threading;
using OMS.Utils;
using OMS.Models.Shared.ChartOfAccount;
using OMS.View.Core.Models;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.PurchaseOrderItem;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Models.Order;
using OMS.Remote.Services.Reports;
using Flurl.Http;
using OMS.Core;
using OMS.Domain.Models.OrderPaymentTerms;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Models.Shared.Warehouse;
using OMS.View.Core;
using OMS.View.Core.Extensions;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel :
    BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
    IAddVendorItemsViewModel
{
    public DelegateCommand ShowAllocationCommand =>
        GetCommand(() => ShowAllocationCommand, ShowAllocation);

    public DelegateCommand BulkApplyToStoresCommand =>
        GetCommand(() => BulkApplyToStoresCommand, BulkApplyToStores);

    /// <summary>
    /// CanOpenItemWarehouseStockInfo is the can-execute check for this command.
    /// </summary>
    public DelegateCommand ItemWarehouseStockInfoCommand =>
        GetCommand(() => ItemWarehouseStockInfoCommand, ItemWarehouseStockInfo, CanOpenItemWarehouseStockInfo);

    public DelegateCommand BulkApplyTagsCommand =>
        GetCommand(() => BulkApplyTagsCommand, BulkApplyTags, CanBulkApplyTags);

    public SimpleAsyncDelegateCommand RefreshDescriptionCommand =>
        GetAsyncCommand(() => RefreshDescriptionCommand, RefreshDescription);

    public override BusinessObjectType BusinessObjectType => BusinessObjectType.PurchaseOrder;

    public AttachFilesListViewModel AttachFilesList { get; private set; }

    public bool ShowSafetyStock => ShowPoRequests;

    /// <summary>
    /// A null OrderItems gives null, and null == true is false, so this is true only when at least
    /// one line's selected item has a unit of measure.
    /// </summary>
    public bool HasUom => OrderItems?.Any(x => x.SelectedItem?.UnitOfMeasure != null) == true;

    public PurchaseOrderEditTabMenu SelectedTabMenu { get => _selectedTabMenu; set => SetProperty(ref _selectedTabMenu, value); }

    public async Task<bool> CloseOrder(IBaseChildControl window)
    {
        var closeResult = await CloseOrder(window, false);

        if (!closeResult)
        {
            return false;
        }

        if (AttachFilesList.IsDetailedPanelShowing)
        {
            AttachFilesList.IsDetailedPanelShowing = false;
            return false;
        }

        return false;
    }

    /// <summary>
    /// The related orders are loaded first, then the three derived amounts are re-announced, and
    /// only then is PaymentTermInfo rebuilt from the freshly loaded list.
    /// </summary>
    public async Task InitPaymentTermOrders()
    {
        await LoadRelatedPaymentTermOrders();
        RaisePropertyChanged(() => PaymentOnBill);
        RaisePropertyChanged(() => AmountDue);
        RaisePropertyChanged(() => AmountDueIsValid);
        await LoadPaymentTermInfoModel();
    }

    /// <summary>
    /// Loads the payment term orders related to this order, oldest first. A new order has none.
    /// </summary>
    private async Task LoadRelatedPaymentTermOrders()
    {
        // The collection is created once and later refilled with ReplaceRange, so anything bound
        // to it keeps the same instance.
        RelatedPaymentTermOrders ??= new ObservableRangeCollection<PurchaseOrderPaymentTermOrderViewModel>();

        // An order without an Id has not been saved, so the list is emptied and the service is not
        // called.
        if (Model.Id == null)
        {
            RelatedPaymentTermOrders.Clear();
            return;
        }

        var paymentTermOrders = await _purchaseOrderService.LoadPaymentTermOrders(Model.Id.Value);
        // The percent comes from the first settings item flagged IsDeposit. It is null when there
        // are no settings or no deposit item, and that null is handed to every row.
        var depositPercent = OrderPaymentTermSettings?.Items?.FirstOrDefault(x => x.IsDeposit)?.PercentAmount;

        // A null service result counts as empty. Rows are sorted by OrderDate ascending, and each
        // row is resolved from the container and given the order's Total as it stands at this
        // moment.
        RelatedPaymentTermOrders.ReplaceRange((paymentTermOrders ?? []).OrderBy(x => x.OrderDate).Select(x =>
        {
            var result = DependencyLocatorBase.Resolve<PurchaseOrderPaymentTermOrderViewModel>();
            result.Model = x;
            result.OrderTotal = Total;
            result.DepositPaymentTermPercent = depositPercent;
            return result;
        }).ToList());
    }

    /// <summary>
    /// Recalculates the deposit and shipping split of the related payment term orders.
    /// </summary>
    private Task LoadPaymentTermInfoModel()
    {
        // OfType keeps only rows that implement IOrderPaymentTermViewModel, and a null list is
        // treated as empty. The settings passed here come from the transaction panel's order info,
        // not from Model, so they are null when there is no panel.
        PaymentTermInfo = OrderPaymentTermHelper.CalculateInfo(
            (RelatedPaymentTermOrders ?? []).OfType<IOrderPaymentTermViewModel>().ToList(),
            Total,
            TotalApplied,
            orderPaymentTermSettings: TransactionPanel?.OrderInfo?.OrderPaymentTermSettings);
        // Tells the transaction panel to re-evaluate whether it shows the payment term totals now
        // that PaymentTermInfo has changed.
        TransactionPanel?.RaisePropertyChanged(() => TransactionPanel.ShowOrderPaymentTermsTotals);
        // The work is synchronous, so an already-completed task is returned.
        return Task.CompletedTask;
    }

    protected override async Task<bool> CloseMdi(IBaseChildControl window)
    {
        // A false result from CloseOrder leaves the window open and its state untouched. Only
        // after it succeeds are internals destroyed and the closing notification raised, in that
        // order.
        var closeResult = await CloseOrder(window, false);

        if (!closeResult)
        {
            return false;
        }

        DestroyInternal();

        OnWindowClosing();

        return true;
    }

    private void AttachFiles()
    {
        AttachFilesList.Show(null);
    }

    private void BulkApplyToStores()
    {
        // Candidates exclude empty rows, rows whose quantity cannot change and group footer rows.
        // If any candidate is selected, only the selected ones are used; otherwise all candidates
        // are. For example, with 5 candidates of which 2 are selected, 2 rows are passed on.
        var notEmptyItems = OrderItems.Where(x => !x.IsEmptyItem && x.CanChangeQty && !(x is PurchaseOrderGroupFooterItemViewModel)).ToList();

        if (notEmptyItems.Any(x => x.Selected))
        {
            notEmptyItems = notEmptyItems.Where(x => x.Selected).ToList();
        }

        // The currently selected warehouse is passed as the starting warehouse for the bulk apply.
        var model = new PurchaseOrderWarehousesModel
        {
            PurchaseOrderItems = notEmptyItems,
            IsBulkApplyMode = true,
            Warehouse = SelectedWarehouse
        };

        PurchaseOrderItemWarehousesListViewModel.Show(model);
    }

    private void ItemWarehouseStockInfo()
    {
        // The can-execute check has already ensured there is a selected, non-empty row holding an
        // inventory or assembly item.
        var request = new ItemWarehouseInfoInputModel
        {
            ItemId = SelectedOrderItem.Model.Item.Id!.Value,
            WarehouseId = SelectedWarehouse?.Id,
        };

        ItemWarehouseInfoDetailedViewModel.Show(request);
    }

    private bool CanOpenItemWarehouseStockInfo()
    {
        var selectedItem = SelectedOrderItem;
        if (selectedItem is null || selectedItem.IsEmptyItem)
        {
            return false;
        }

        var item = selectedItem.Model.Item;
        return item is not null && item.Type.IsInventoryOrAssembly();
    }

    private bool CanBulkApplyTags()
    {
        // Needs at least one selected non-empty row, and an order that is not closed, closed
        // manually, fully received or partly received.
        return OrderItems.Where(x => x.Selected && !x.IsEmptyItem).ToList().Count > 0
               && PurchaseOrderStatus != PurchaseOrderStatus.Closed
               && PurchaseOrderStatus != PurchaseOrderStatus.ClosedManually
               && PurchaseOrderStatus != PurchaseOrderStatus.GoodsReceived
               && PurchaseOrderStatus != PurchaseOrderStatus.PartialReceived;
    }

    private void BulkApplyTags()
    {
        var items = OrderItems.Where(x => x.Selected && !x.IsEmptyItem).ToList();

        var viewParams = ViewParams;
        // The tags dialog starts with no notes and no tags, and has tag editing switched on.
        viewParams["InputParameter"] = new NoteOrderEditNavigationModel
        {
            NoteModel = Array.Empty<OrderNoteModel>(),
            BusinessObjectType = BusinessObjectType.PurchaseOrder,
            TagModel = new List<TagModel>().ToArray(),
            ShowTags = true
        };

        var navigation = _navigationExplorer.ShowOrderTagsDialog();

        // Tags are applied only when the dialog is confirmed and returns an EditNoteModel. Rows
        // without tags get a new collection; rows with tags have the returned tags appended to
        // what they already have.
        if (navigation.Result.HasValue)
        {
            if (navigation.Result.Value && navigation.HasOutputResult<EditNoteModel>())
            {
                var noteModel = navigation.GetOutputResult<EditNoteModel>();

                foreach (var item in items)
                {
                    if (item.Tags is null)
                    {
                        item.Tags = new ObservableCollection<TagModel>(noteModel.Tags.ToList());
                    }
                    else
                    {
                        item.Tags.AddRange(noteModel.Tags);
                    }
                }
            }
        }
    }

    private async Task RefreshDescription()
    {
        // The scope is the selected non-empty rows, or every non-empty row when nothing is
        // selected.
        var selectedItems = OrderItems.Where(x => x.Selected && !x.IsEmptyItem).ToList();

        if (selectedItems.Count == 0)
        {
            selectedItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();
        }

        // Rows with neither a saved Id nor a chosen item are left out of the request. Every entry
        // carries the same vendor Id, which is null when no vendor is chosen.
        var itemsWithDefaultDescriptionRequest = selectedItems
            .Where(x => x.Id is not null || x.SelectedItem?.Id is not null)
            .Select(x => new LoadPurchaseOrderItemDefaultDescriptionsDto
            {
                Id = x.Id,
                ItemId = x.SelectedItem?.Id,
                VendorId = SelectedVendor?.Id,
            })
            .ToList();

        var itemsWithDefaultDescription = await _purchaseOrderItemService.LoadPurchaseOrderItemDefaultDescriptions(itemsWithDefaultDescriptionRequest);

        foreach (var selectedItem in selectedItems)
        {
            // Saved rows are matched on their own Id, and unsaved rows on their item Id.
            var itemWithDefaultDescription = selectedItem.Id is not null
                ? itemsWithDefaultDescription.FirstOrDefault(x => x.Id == selectedItem.Id)
                : itemsWithDefaultDescription.FirstOrDefault(x => x.ItemId == selectedItem.SelectedItem?.Id);

            // Only the row's default description (ShowAsDefault) is overwritten. A row with no
            // default description, or with no match in the reply, keeps its text.
            var description = selectedItem.Descriptions?.FirstOrDefault(x => x.ShowAsDefault);

            if (itemWithDefaultDescription is not null && description is not null)
            {
                description.Text = itemWithDefaultDescription.Description;

                if (selectedItem.Descriptions is null)
                {
                    selectedItem.Descriptions = [description];
                }
                else
                {
                    // A new list instance is assigned through the setter, rather than only editing
                    // the existing entry in place.
                    selectedItem.Descriptions = selectedItem.Descriptions.ToList();
                }
            }
        }
    }

    public DelegateCommand OpenPoTermsCommand =>
        GetCommand(() => OpenPoTermsCommand, OpenPoTerms);

    /// <summary>
    /// Opens the order term dialog; the term it hands back becomes the order's payment term. A
    /// cancelled dialog changes nothing.
    /// </summary>
    private void OpenPoTerms()
    {
        // The dialog edits the order's own terms (not a template) and hands back the picked
        // template's rows; each row's amount is worked out on the order's total.
        ViewParams["Id"] = null;
        // The items are copied into new models, so edits made in the dialog do not touch Model's
        // settings. Items is null when the order has no term settings.
        ViewParams["InputModel"] = new OMS.Domain.Models.Orders.PaymentTerm.OrderPaymentTermModel
        {
            Name = OrderPaymentTermSettings?.Name,
            OrderTotal = Total,
            CreatedFromTemplateId = OrderPaymentTermSettings?.CreatedFromTemplateId,
            Items = OrderPaymentTermSettings?.Items?.Select(x => new OMS.Domain.Models.Orders.PaymentTerm.OrderPaymentTermItemModel
                { Id = x.Id, Name = x.Name, IsDeposit = x.IsDeposit, PercentAmount = x.PercentAmount }).ToList()
        };
        ViewParams["ViewMode"] = false;
        var paymentTerm = _navigationExplorer.ShowApplyOrderPaymentTerms().GetOutputResult<OMS.Domain.Models.Orders.PaymentTerm.OrderPaymentTermModel>();

        if (paymentTerm == null)
        {
            return;
        }

        // The returned term replaces the order's payment term, and the order is then marked as
        // changed.
        SetOrderPaymentTerm(paymentTerm);
        IsChanged = true;
    }

    public DelegateCommand CollapseAllPaymentTermsOrdersCommand =>
        GetCommand(() => CollapseAllPaymentTermsOrdersCommand, () =>
        {
            // Sets every row's IsExpanded through MoreLinq's ForEach; a null list is skipped.
            RelatedPaymentTermOrders?.ForEach(x => x.IsExpanded = false);
        });

    public DelegateCommand ExpandAllPaymentTermsOrdersCommand =>
        GetCommand(() => ExpandAllPaymentTermsOrdersCommand, () =>
        {
            RelatedPaymentTermOrders?.ForEach(x => x.IsExpanded = true);
        });

    /// <summary>
    /// The row to print is passed in as the command parameter.
    /// </summary>
    public AsyncDelegateCommand<PurchaseOrderPaymentTermOrderViewModel> PrintPaymentTermsOrderReportCommand =>
        GetAsyncCommand<AsyncDelegateCommand<PurchaseOrderPaymentTermOrderViewModel>, PurchaseOrderPaymentTermOrderViewModel>(
            () => PrintPaymentTermsOrderReportCommand, PrintPaymentTermsOrderReport);

    /// <summary>
    /// The row whose report is saved is passed in as the command parameter.
    /// </summary>
    public AsyncDelegateCommand<PurchaseOrderPaymentTermOrderViewModel> SavePaymentTermsOrderReportCommand =>
        GetAsyncCommand<AsyncDelegateCommand<PurchaseOrderPaymentTermOrderViewModel>, PurchaseOrderPaymentTermOrderViewModel>(
            () => SavePaymentTermsOrderReportCommand, SavePaymentTermsOrderReport);

    /// <summary>
    /// What is still owed on the order; recalculated with the totals.
    /// </summary>
    public decimal AmountDue { get => _amountDue; set => SetProperty(ref _amountDue, value); }

    /// <summary>
    /// The amount paid on the order.
    /// </summary>
    public decimal TotalApplied => Model.PaidAmount;

    public decimal DepositAmount => Model.DepositAmount;

    /// <summary>
    /// The setter writes straight through to Model.DepositPercent and raises the change for this
    /// property.
    /// </summary>
    public decimal? DepositPercent
    {
        get => Model.DepositPercent;
        set => SetProperty(() => DepositPercent, () => Model.DepositPercent, Model, value);
    }

    public decimal? WriteOffAmount => Model.WriteOffAmount;

    public OrderPaymentTermSettingsDto OrderPaymentTermSettings => Model.OrderPaymentTermSettings;

    /// <summary>
    /// Zero or a negative balance counts as valid. For example, 0 gives true and 0.01 gives false.
    /// </summary>
    public bool AmountDueIsValid => AmountDue <= decimal.Zero;

    /// <summary>
    /// The amount paid outside the deposit. For example, 1000 paid with a deposit of 300 gives 700.
    /// </summary>
    public decimal PaymentOnBill => TotalApplied - DepositAmount;

    public ObservableRangeCollection<PurchaseOrderPaymentTermOrderViewModel>? RelatedPaymentTermOrders { get => _relatedPaymentTermOrders; set => SetProperty(ref _relatedPaymentTermOrders, value); }

    public OrderPaymentTermInfoModel? PaymentTermInfo { get => _paymentTermInfo; set => SetProperty(ref _paymentTermInfo, value); }

    public string? OrderPaymentTermSettingsName => OrderPaymentTermSettings?.Name;

    /// <summary>
    /// Settings whose name is null or empty count as no payment term settings.
    /// </summary>
    public bool HasPurchaseOrderPaymentTermSettings => !string.IsNullOrEmpty(OrderPaymentTermSettingsName);
}

/*
 * Extends the purchase order editor with payment terms, bill printing and saving, related-order
 * status, tag and attention-reason lookups, and Excel line import. A chosen payment term is copied
 * into Model.OrderPaymentTermSettings and then pushed to the transaction panel and the related
 * payment-term orders before PaymentTermInfo is recalculated. Tag and reason lookups page results
 * into suggestion collections, and their add-new paths open an edit dialog configured through
 * ViewParams. Excel import sends the parsed rows to the item service, builds line view models in
 * batches of eight, and inserts them before the empty line, then renumbers rows and updates the
 * total.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Core;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.DocumentTags;
using OMS.Models.Shared.ExcelModels;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.OrderPaymentTerms;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Helpers;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PurchaseOrder.CreateNewPurchaseOrderItem;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Item;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
    IAddVendorItemsViewModel,
    OMS.Core.Base.IBaseViewModel,
    OMS.Domain.Base.Interfaces.ISyncEntityViewModel,
    OMS.Shared.Common.Models.IIdModel,
    OMS.Domain.Models.Schedule.Common.Interfaces.IContainsMarkerDetailedPanel,
    OMS.ViewModels.Core.Base.Interfaces.IInvoiceDetailedPanelParent,
    OMS.ViewModels.Core.Base.Interfaces.Order.IHandleEscOrder,
    OMS.ViewModels.Core.Base.Interfaces.Order.IAskAndQuickSaveViewModel<PurchaseOrderModel>
{
    /// <summary>
    /// Applies a chosen payment term. Settings are kept only for a term created from a template;
    /// any other term sets them to null, which skips the copy loop below.
    /// </summary>
    private void SetOrderPaymentTerm(OrderPaymentTermModel paymentTerm)
    {
        Model.OrderPaymentTermSettings = paymentTerm.CreatedFromTemplateId.HasValue
            ? new OrderPaymentTermSettingsDto
            {
                Name = paymentTerm.Name,
                CreatedFromTemplateId = paymentTerm.CreatedFromTemplateId,
                Items = new List<OrderPaymentTermSettingItemDto>()
            }
            : null;

        if (paymentTerm.Items != null && Model.OrderPaymentTermSettings != null)
        {
            foreach (var status in paymentTerm.Items)
            {
                // A missing PercentAmount is stored as 0, not null.
                Model.OrderPaymentTermSettings.Items.Add(new OrderPaymentTermSettingItemDto
                {
                    Id = status.Id,
                    Name = status.Name,
                    IsDeposit = status.IsDeposit,
                    PercentAmount = status.PercentAmount ?? 0
                });
            }
        }

        var orderPaymentTermSettings = OrderPaymentTermSettings;
        // Only the first item flagged IsDeposit counts. With none, DepositPercent and every
        // related order's deposit percent become null.
        var paymentTermDepositItem = orderPaymentTermSettings?.Items?.FirstOrDefault(x => x.IsDeposit);
        DepositPercent = paymentTermDepositItem?.PercentAmount;
            
        TransactionPanel?.OrderInfo?.InitOrderPaymentTermSettings(OrderPaymentTermSettings);

        if (TransactionPanel?.TransactionTransactionsInfo != null)
        {
            TransactionPanel.TransactionTransactionsInfo.OrderPaymentTermSettings = OrderPaymentTermSettings;
        }

        // The collection is created when absent, so the loop and CalculateInfo below always
        // receive a non-null list.
        if (RelatedPaymentTermOrders == null)
        {
            RelatedPaymentTermOrders = new ObservableRangeCollection<PurchaseOrderPaymentTermOrderViewModel>();
        }

        foreach (var x in RelatedPaymentTermOrders)
        {
            x.DepositPaymentTermPercent = paymentTermDepositItem?.PercentAmount;
        }

        // This runs after each related order has its new deposit percent, so CalculateInfo
        // receives the updated view models together with the current Total and TotalApplied.
        PaymentTermInfo = OrderPaymentTermHelper.CalculateInfo(RelatedPaymentTermOrders.OfType<IOrderPaymentTermViewModel>().ToList(),
            Total,
            TotalApplied,
            null,
            TransactionPanel?.OrderInfo?.OrderPaymentTermSettings);

        TransactionPanel?.RaisePropertyChanged(() => TransactionPanel.ShowOrderPaymentTermsTotals);

        // PaymentTerm is replaced by a DTO that carries only the name, and the change notices for
        // it and the settings name are raised by hand.
        PaymentTerm = new PaymentTermDto { Name = paymentTerm.Name };
        RaisePropertyChanged(() => PaymentTerm);
        RaisePropertyChanged(() => OrderPaymentTermSettingsName);
    }

    /// <summary>
    /// With a model, prints only that row, and only if it is a Bill; with null, prints every
    /// distinct Bill among the related payment-term orders. Returns false when there is no bill id,
    /// and Wait is reset in finally on every exit.
    /// </summary>
    private async Task<bool> PrintPaymentTermsOrderReport(PurchaseOrderPaymentTermOrderViewModel model)
    {
        try
        {
            Wait(true);

            var orderIds = new List<long>();

            if (model != null)
            {
                if (model.OrderType == BusinessObjectType.Bill)
                {
                    orderIds.Add(model.OrderId);
                }
            }
            else
            {
                // Distinct keeps a bill that appears in several rows from being printed twice.
                orderIds = RelatedPaymentTermOrders.Where(x => x.OrderType == BusinessObjectType.Bill).Select(x => x.OrderId).Distinct().ToList();
            }

            if (orderIds.Count == 0)
            {
                return false;
            }

            await _billPrintService.PrintReport(null, orderIds, false, true);
        }
        finally
        {
            Wait(false);
        }
        return true;
    }
    
    /// <summary>
    /// Unlike printing, a non-Bill model does not return false here. It falls into the else branch
    /// and saves all related bills under the order-number file name.
    /// </summary>
    private async Task<bool> SavePaymentTermsOrderReport(PurchaseOrderPaymentTermOrderViewModel model)
    {
        try
        {
            Wait(true);
                
            var orderIds = new List<long>();

            string savePath;
            if (model != null && 
                model.OrderType == BusinessObjectType.Bill)
            {
                orderIds.Add(model.OrderId);
                    
                // For example, OrderNumber 1042 gives Bill_1042.pdf. The all-bills branch gives a
                // name such as PO-7_Bills.pdf, built from Number.
                savePath = $"Bill_{model.OrderNumber}.pdf";
            }
            else
            {
                orderIds = RelatedPaymentTermOrders.Where(x => x.OrderType == BusinessObjectType.Bill).Select(x => x.OrderId).Distinct().ToList();
                    
                savePath = $"{Number}_Bills.pdf";
            }

            if (orderIds.Count == 0)
            {
                return false;
            }

            await _billPrintService.SaveReport(orderIds, false, true, savePath);
        }
        finally
        {
            Wait(false);
        }
        return true;
    }
    
    /// <summary>
    /// The order is linked to an order of another system.
    /// </summary>
    public bool HasRelatedOrder => RelatedOrderDecisions.NeedsLifecycleExplanation(Model?.RelatedOrderState);

    /// <summary>
    /// The related order blocks processing (in progress or blocked on the other system).
    /// </summary>
    public bool RelatedOrderNeedsAttention => RelatedOrderDecisions.NeedsProcessingWarning(Model?.RelatedOrderState);

    /// <summary>
    /// The other system's name and the related order's state, e.g. "Other system: Blocked"; null
    /// without a related order.
    /// </summary>
    public string RelatedOrderStatusText => HasRelatedOrder
        ? $"{RelatedOrderDecisions.DisplayName(Model.RelatedOrderState)}: {Model.RelatedOrderState.State.GetEnumName()}"
        : null;

    /// <summary>
    /// All three properties derive from Model.RelatedOrderState, so this must be called whenever
    /// that state changes.
    /// </summary>
    private void RaiseRelatedOrderStateChanged()
    {
        RaisePropertyChanged(() => HasRelatedOrder);
        RaisePropertyChanged(() => RelatedOrderNeedsAttention);
        RaisePropertyChanged(() => RelatedOrderStatusText);
    }

    /// <summary>
    /// Searches active purchase-order tags by name. A page with Skip zero replaces the suggestions
    /// and later pages append to them. Returns whether this page held any rows.
    /// </summary>
    private async Task<bool> SearchTagsByName(OMS.Domain.Models.Filter.SearchFilterModel filter)
    {
        var source = await _documentTagService.Search(new DocumentTagFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take,
            ActiveState = ActiveState.Active,
            BusinessObjectType = BusinessObjectType.PurchaseOrder
        });

        if (filter.Skip == 0)
        {
            TagSuggestions = new ObservableRangeCollection<DocumentTagDto>(source);
        }
        else
        {
            // Appending relies on TagSuggestions having been created by an earlier Skip-zero page.
            TagSuggestions.AddRange(source);
        }

        return source.Any();
    }

    /// <summary>
    /// Opens the tag edit dialog prefilled with the typed text. A cancelled dialog yields null and
    /// leaves the suggestions untouched.
    /// </summary>
    private void AddNewTag(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        ViewParams["InputParameter"] = BusinessObjectType.PurchaseOrder;

        var newTag = _navigationExplorer.ShowDocumentTagEditDialog().GetOutputResult<DocumentTagDto>();
        if (newTag == null) return;

        // The new tag goes to the front of the suggestions and becomes the selected tag.
        TagSuggestions ??= new ObservableRangeCollection<DocumentTagDto>();
        TagSuggestions.Insert(0, newTag);

        SelectedTag = newTag;
    }
    /// <summary>
    /// Uses the same paging rule as the tag search, but without an ActiveState filter.
    /// </summary>
    private async Task<bool> SearchAttentionNeededReasonsByName(OMS.Domain.Models.Filter.SearchFilterModel filter)
    {
        var source = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
        {
            Name = filter.Search,
            BusinessObjectType = BusinessObjectType.PurchaseOrder,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
        {
            AttentionNeededReasonSuggestions = new ObservableRangeCollection<AttentionNeededReasonListItemDto>(source);
        }
        else
        {
            AttentionNeededReasonSuggestions.AddRange(source);
        }

        return source.Any();
    }

    private void AddNewAttentionNeededReason(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        ViewParams["InputParameter"] = BusinessObjectType.PurchaseOrder;

        var newReason = _navigationExplorer.ShowAttentionNeededReasonEditDialog().GetOutputResult<AttentionNeededReasonDto>();
        // Both a cancelled dialog and a reason without an Id are ignored, since the list entry
        // needs the Id.
        if (newReason == null || (!newReason.Id.HasValue)) return;

        // The dialog's DTO is copied into the list-item type that the suggestions collection
        // holds.
        var listDto = new AttentionNeededReasonListItemDto
        {
            Id = newReason.Id,
            Name = newReason.Name,
            Description = newReason.Description,
            BusinessObjectType = newReason.BusinessObjectType
        };

        AttentionNeededReasonSuggestions ??= new ObservableRangeCollection<AttentionNeededReasonListItemDto>();
        AttentionNeededReasonSuggestions.Insert(0, listDto);

        SelectedAttentionNeededReason = listDto;
    }

    /// <summary>
    /// Only entries the dialog reports as removed are applied. A null or empty result means nothing
    /// changed.
    /// </summary>
    private async Task OpenAttentionNeededDialog()
    {
        var toRemove = await _tagAttentionController.OpenAttentionNeededDialog(
            BuildAttentionEntries(),
            BusinessObjectType.PurchaseOrder);

        if (toRemove == null || toRemove.Count == 0) return;
        ApplyRemovedAttentionEntries(toRemove);
    }
    
    public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, UploadFile);

    /// <summary>
    /// The order-level reason first, then one entry per line with a reason; lines are numbered by
    /// their position among the filled lines, so the numbers match the grid.
    /// </summary>
    private List<AttentionNeededEntryModel> BuildAttentionEntries()
    {
        var lines = new List<AttentionNeededLineInput>();
        var lineNumber = 0;

        foreach (var item in OrderItems.Where(x => !x.IsEmptyItem))
        {
            lineNumber++;

            // Lines without a reason, and lines not yet saved (no Id), are left out, because each
            // entry refers to a BillItemId.
            if (!item.HasAttentionNeeded || item.Model?.Id == null)
            {
                continue;
            }

            lines.Add(new AttentionNeededLineInput
            {
                BillItemId = item.Model.Id.Value,
                ReasonName = item.AttentionNeededReason?.Name,
                ReasonDescription = item.AttentionNeededReason?.Description,
                LineNumber = lineNumber,
                ItemName = item.SelectedItem?.Name
            });
        }

        return AttentionNeededEntryBuilder.Build(
            hasWholeDocumentAttention: HasAttentionNeededReason,
            documentId: Model.Id,
            reasonName: Model.AttentionNeededReasonName,
            reasonDescription: Model.AttentionNeededReasonDescription,
            createdDate: Model.AttentionNeededCreatedDate,
            userName: Model.AttentionNeededUserName,
            lineInputs: lines,
            documentType: BusinessObjectType.PurchaseOrder,
            lineType: BusinessObjectType.PurchaseOrderItem);
    }

    /// <summary>
    /// Clears what the attention dialog removed: the order-level reason for the whole-order entry,
    /// otherwise the reason of the matching line.
    /// </summary>
    private void ApplyRemovedAttentionEntries(IList<AttentionNeededEntryModel> removed)
    {
        foreach (var entry in removed)
        {
            if (entry.IsWholeBill)
            {
                // The flag is set only while SelectedAttentionNeededReason is cleared, and finally
                // resets it even if the setter throws.
                _suppressAttentionNeededReasonAssign = true;
                try
                {
                    SelectedAttentionNeededReason = null;
                }
                finally
                {
                    _suppressAttentionNeededReasonAssign = false;
                }

                continue;
            }

            // Line entries are matched by model Id. An entry whose line no longer exists is
            // skipped.
            var item = OrderItems.FirstOrDefault(x => x.Model?.Id == entry.EntityId);

            if (item != null)
            {
                // The reason is cleared on the model directly, so the line's change notices must
                // be raised by hand.
                item.Model.AttentionNeededReason = null;
                item.RaisePropertyChanged(() => item.HasAttentionNeeded);
                item.RaisePropertyChanged(() => item.AttentionNeededReason);
            }
        }

        // Once all entries are applied, the count is refreshed and a PurchaseOrderChanged message
        // is sent with this order's Id.
        RaisePropertyChanged(() => AttentionEntriesCount);
        Messenger.Send<long?>(EventMessageTypes.PurchaseOrderChanged, Model.Id);
    }

    /// <summary>
    /// Adds the lines of a chosen Excel file (item, description, quantity, cost, tags) in front of
    /// the empty line; the server matches the rows to items for the order's vendor and warehouse.
    /// </summary>
    private async Task UploadFile()
    {
        var parseResult = await _excelHelper.UploadFile<PurchaseOrderItemInfo>(ExcelUploadObjectType.PurchaseOrder);

        // Nothing happens when parsing returns null or yields no rows.
        if (parseResult?.Result == null || parseResult.Result.Count == 0)
        {
            return;
        }

        try
        {
            Wait();

            var createResult = await _purchaseOrderItemService.CreateByInfo(parseResult.Result, SelectedVendor?.Id, SelectedWarehouse?.Id);
            // Rows the server could not match to an item (Item is null) are dropped before lines
            // are built.
            var newItems = (createResult?.Items ?? new List<NewPurchaseOrderItemModel>())
                .Where(x => x.Item != null)
                .ToList();

            var emptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
            var index = OrderItems.IndexOf(emptyItem);
            var orderItems = new List<PurchaseOrderItemViewModel>();

            await ImportItemsInBatches(newItems, orderItems);

            OrderItems.InsertRange(orderItems, index);
            // Row numbers and the total are refreshed once, after the whole range is inserted.
            UpdateRowNumbers();
            UpdateTotal();
            IsChanged = true;
        }
        finally
        {
            Wait(false);
        }
    }

    private async Task ImportItemsInBatches(IReadOnlyList<NewPurchaseOrderItemModel> items,List<PurchaseOrderItemViewModel> orderItems)
    {
        // Up to eight lines are set up concurrently, and each batch is awaited before the next
        // starts. For example, 20 rows run as batches of 8, 8 and 4.
        const int batchSize = 8;

        for (var i = 0; i < items.Count; i += batchSize)
        {
            var batch = items.Skip(i).Take(batchSize).ToList();
            var tasks = new List<Task>(batch.Count);

            foreach (var newItem in batch)
            {
                // Each view model goes into orderItems before its import starts, so every
                // SetItemAsync call receives the lines created so far.
                var vm = AddNewEmptyOrderItem(false);
                orderItems.Add(vm);
                tasks.Add(ImportItem(vm, newItem, orderItems));
            }

            await Task.WhenAll(tasks);
        }
    }

    private async Task ImportItem(PurchaseOrderItemViewModel vm, NewPurchaseOrderItemModel newItem,IList<PurchaseOrderItemViewModel> orderItems)
    {
        // Property suppression stays on for the whole import and is switched off in finally, even
        // if the import fails.
        vm.ChangeSuppressProperty(true);
        try
        {
            await SetImportItem(vm, newItem, orderItems);
        }
        finally
        {
            vm.ChangeSuppressProperty(false);
        }
    }

    private async Task SetImportItem(PurchaseOrderItemViewModel vm, NewPurchaseOrderItemModel newItem, IList<PurchaseOrderItemViewModel> orderItems)
    {
        // SetItemAsync returns the view model to use from here on, so vm is reassigned before
        // quantity and cost are set on it.
        vm = await vm.SetItemAsync(newItem.Item, orderItems: orderItems);
        vm.Qty = newItem.Qty;
        // A row without a cost falls back to the item's own ItemCost.
        vm.ItemCost = newItem.Cost ?? newItem.Item.ItemCost;

        // The row's tags replace the line's tags only when the row has at least one tag.
        if (newItem.Tags?.Count > 0)
        {
            var newTags = newItem.Tags.Select(x => new TagModel { Text = x }).ToList();
            vm.Tags = new ObservableCollection<TagModel>(newTags);
        }

        TrySetDescription(vm, newItem.Description);
    }

    /// <summary>
    /// Writes the text into the line's default description. When none exists, it creates a
    /// purchasing description flagged ShowAsDefault. Null or empty text changes nothing.
    /// </summary>
    private void TrySetDescription(PurchaseOrderItemViewModel vm,string description)
    {
        if (!string.IsNullOrEmpty(description))
        {
            var descriptions = vm.Descriptions?.FirstOrDefault(x => x.ShowAsDefault);
            if (descriptions == null)
            {
                descriptions = new OrderDescriptionModel
                {
                    ShowAsDefault = true,
                    Type = BusinessObjectType.PurchaseOrder,
                    DescriptionType = DefaultItemDescriptionType.Purchasing
                };
                if (vm.Descriptions == null)
                {
                    vm.Descriptions = new List<OrderDescriptionModel> { descriptions };
                }
                else
                {
                    vm.Descriptions.Add(descriptions);
                }
            }

            descriptions.Text = description;
        }
    }

    /// <summary>
    /// Explicit interface implementation that reads and writes the base Id.
    /// </summary>
    System.Nullable<long> OMS.Shared.Common.Models.IIdModel.Id
    {
        get => base.Id;
        set => base.Id = value;
    }

    #region Routing Zone Context

    /// <summary>
    /// Gathers the vendor, both billing zips and the current shipping zone into one context. Each
    /// field is null when no vendor, address or zone is set.
    /// </summary>
    private VendorRoutingZoneContext BuildRoutingZoneContext() => new()
    {
        IsNew = IsNew,
        VendorId = SelectedVendor?.Id,
        OrderBillingZip = OrderBillingAddress?.Zip,
        VendorBillingZip = SelectedVendor?.BillingAddressZip,
        CurrentShippingZoneId = ShippingZone?.Id
    };

    #endregion

    #region RequestedPickupDate

    private void SetRequestedPickupDate(DateTime? date)
    {
        RequestedPickupDate = date;
    }

    #endregion
}

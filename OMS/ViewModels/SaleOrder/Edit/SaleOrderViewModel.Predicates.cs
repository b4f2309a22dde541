/*
 * Named predicates, selectors and small mappers that the sale order view model passes as delegates
 * to LINQ queries and command checks elsewhere in the class. Each method reads only its argument
 * and keeps no state. Most of them test whether a row is empty, selected or processed, or check
 * its SaleOrderItemStatus. Several methods read a nullable Id with .Value. These expect the caller
 * to have filtered out null Ids first, as the HasValue checks here do.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Modules;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel, ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel, ICalculateOrderTotal,
        IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Passes any selected row, whatever its status and whether or not it is empty.
        /// </summary>
        private bool Cancel(SaleOrderItemViewModel x) => x.Selected;
        /// <summary>
        /// Both flags must be true, so a voidable item whose quantity is locked fails.
        /// CanCancelVoid below uses the same expression.
        /// </summary>
        private bool CanVoid(SaleOrderItemViewModel x) => x.CanVoidItem && x.CanEditQty;
        private bool CanUnVoid(SaleOrderItemViewModel x) => x.Selected;
        private bool CanCancelVoid(SaleOrderItemViewModel x) => x.CanVoidItem && x.CanEditQty;

        /// <summary>
        /// The row must be selected, deletable and have an editable quantity; if any one of these
        /// fails, hold is refused.
        /// </summary>
        private bool CanHold(SaleOrderItemViewModel x) => x.Selected && x.CanDeleteItem && x.CanEditQty;
        /// <summary>
        /// Reads only the linked freight bill flag on the model; selection is not consulted.
        /// </summary>
        private bool CanUnHold(SaleOrderItemViewModel x) => x.Model.HasLinkedFreightBill;
        /// <summary>
        /// The null-forgiving operator only silences the compiler; a null Model.Id still throws
        /// InvalidOperationException from .Value.
        /// </summary>
        private long GetHoldId(SaleOrderItemViewModel x) => x.Model.Id!.Value;

        /// <summary>
        /// Reactivation applies to sub items on Hold, while uncancel below applies to those in
        /// Suspension.
        /// </summary>
        private bool CanReactivate(SaleOrderGroupSubItemViewModel x) => x.Status == SaleOrderItemStatus.Hold;
        private bool CanUnCancel(SaleOrderGroupSubItemViewModel x) => x.Status == SaleOrderItemStatus.Suspension;

        private bool CanMergeOrder(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        private bool CanSetComplete(SaleOrderItemViewModel x) => !x.IsProcessed;

        private bool CanRemoveFromCompleteList(SaleOrderItemViewModel x) => !x.HasPickOrders;

        /// <summary>
        /// Only the two wait-order statuses pass; plain Hold or Suspension rows do not.
        /// </summary>
        private bool CanClearSelection(SaleOrderItemViewModel x) => x.Status == SaleOrderItemStatus.HoldToWaitOrder || x.Status == SaleOrderItemStatus.SuspensionToWaitOrder;

        /// <summary>
        /// Example: a non-empty processed row in Suspension with CanEditQty false and
        /// CanUnReserveProduction true passes; the same row with status Hold fails.
        /// </summary>
        private bool CanDelete(SaleOrderItemViewModel x) => !x.IsEmptyItem && x.IsProcessed && x.Status != SaleOrderItemStatus.Hold && (x.CanEditQty || x.CanUnReserveProduction);

        private bool CanDividePrintProductionOrder(SaleOrderItemViewModel x) => x.Selected && !x.IsEmptyItem;

        private bool IsNotEmptyItemForProduction(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        /// <summary>
        /// Rejects empty rows and five statuses: Hold, CreditMemo and the three Substitute
        /// statuses. Any other status passes.
        /// </summary>
        private bool CanCreateOrder(SaleOrderItemViewModel x) => !x.IsEmptyItem && x.Status != SaleOrderItemStatus.Hold && x.Status != SaleOrderItemStatus.CreditMemo &&
                                                                 x.Status != SaleOrderItemStatus.SubstituteSaleOrder && x.Status != SaleOrderItemStatus.SubstituteDropShip &&
                                                                 x.Status != SaleOrderItemStatus.SubstituteInvoicedvoid;

        /// <summary>
        /// True when the status is NotProcessed even if IsProcessed is set, or when IsProcessed is
        /// false whatever the status. CanEnterQty below uses the same rule.
        /// </summary>
        private bool CanDropShip(SaleOrderItemViewModel x) => x.Status == SaleOrderItemStatus.NotProcessed || !x.IsProcessed;

        private bool CanUndo(SaleOrderItemViewModel x) => x.Selected;

        private bool CanEnterQty(SaleOrderItemViewModel x) => x.Status == SaleOrderItemStatus.NotProcessed || !x.IsProcessed;

        /// <summary>
        /// Checks the same Model.Id that GetPackedId reads, so filtering with this first keeps the
        /// next selector from throwing.
        /// </summary>
        private bool Packed(SaleOrderItemViewModel x) => x.Model.Id.HasValue;

        private long GetPackedId(SaleOrderItemViewModel x) => x.Model.Id!.Value;

        /// <summary>
        /// Needs IsProcessed true and a status other than NotProcessed; a processed row still
        /// marked NotProcessed fails.
        /// </summary>
        private bool CanUnPacked(SaleOrderItemViewModel x) => x.IsProcessed && !(x.Status == SaleOrderItemStatus.NotProcessed);

        private bool NewBin(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        private bool CanVoidBackOrder(SaleOrderItemViewModel x) => x.Selected;

        private SaleOrderItemModel SelectItemModel(SaleOrderItemViewModel x) => x.Model;

        private SaleOrderItemModel GetItemModel(SaleOrderItemViewModel x) => x.Model;

        private bool IsNotEmptyGroupSubItem(SaleOrderGroupSubItemViewModel x) => !x.IsEmptyItem;

        private int GetGroupSubItemIndex(SaleOrderGroupSubItemViewModel x) => x.Model.Index;

        /// <summary>
        /// default(DefaultItemDescriptionType) is the enum value whose underlying number is zero,
        /// whether or not a member is declared for it.
        /// </summary>
        private bool IsDefaultDescriptionType(OMS.Domain.Models.OrderDescription.OrderDescriptionModel x) => x.DescriptionType == default(DefaultItemDescriptionType);

        private bool IsNotEmptyItemForDescription(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        private bool IsSaleOrderContactCard(CustomerContactCardShortModel x) => x.SaleOrder;

        private bool IsSaleOrderContact(CustomerContactCardShortModel x) => x.SaleOrder;

        private bool IsNotEmptySelectedItem(SaleOrderItemViewModel x) => !x.IsEmptyItem && x.Selected;

        private bool IsNotEmptyItemForUom(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        /// <summary>
        /// ItemId is required and throws if the selected item has no Id. UnitOfMeasureId stays null
        /// when no unit is selected, because of the ?. operator.
        /// </summary>
        private ItemUomParamDto ToItemUomParam(SaleOrderItemViewModel x) => new ItemUomParamDto
        {
            ItemId = x.SelectedItemShortModel.Id!.Value,
            UnitOfMeasureId = x.SelectedUnitOfMeasure?.Id
        };

        /// <summary>
        /// Every status other than Completed counts as open.
        /// </summary>
        private bool IsTaskNotCompleted(UserTaskListItemModel t) => !(t.Status == UserTaskStatus.Completed);

        private bool IsEmptyOrderItem(SaleOrderItemViewModel x) => x.IsEmptyItem;

        private bool CanClearLocalInventory(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        private bool CanCreateGroup(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        /// <summary>
        /// Reads the expense template id through the selected item's additional info and throws if
        /// that id is null.
        /// </summary>
        private long RemoveFromProcessId(SaleOrderItemViewModel x) => x.SelectedItemShortModel.AdditionalInfo.ExpenseTemplateId!.Value;

        /// <summary>
        /// Unlike most checks in this file, this one and the next pass only empty expense rows.
        /// </summary>
        private bool CanEditExpenseFromProcess(SaleOrderItemExpenseItemViewModel x) => x.IsEmptyItem;

        private bool CanRemoveExpenseFromProcess(SaleOrderItemExpenseItemViewModel x) => x.IsEmptyItem;

        private bool CanVoidItemProcess(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        private bool CanChangePrice(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        private bool SelectListItem(SaleOrderItemExpenseItemViewModel x) => !x.IsEmptyItem;

        private bool SelectRemoveList(SaleOrderItemExpenseItemViewModel x) => x.Selected;

        /// <summary>
        /// Excludes empty rows, group header rows and group footer rows; rows of any other type
        /// pass.
        /// </summary>
        private bool RelatedItemCodeFilter(SaleOrderItemViewModel item) =>
            !item.IsEmptyItem && item is not SaleOrderGroupItemViewModel && item is not SaleOrderGroupItemFooterViewModel;

        private bool SplitShipDetermine(SaleOrderItemViewModel x) => x.SplitShipQTY.HasValue;

        private long GetItemId(SaleOrderItemViewModel x) => x.Model.Item.Id!.Value;

        private void SetHasChannelTrue(SaleOrderItemViewModel x) => x.HasChannels = true;
        private void SetHasChannelFalse(SaleOrderItemViewModel x) => x.HasChannels = false;

        /// <summary>
        /// Requires both a non-empty row and the include flag, while FilterExpense below checks
        /// only the flag.
        /// </summary>
        private bool IsIncludedExpense(SaleOrderItemExpenseItemViewModel x) => !x.IsEmptyItem && x.IncludeInSOTotal;

        /// <summary>
        /// Turns one group into one total: a group keyed "Freight" holding 10.00 and 5.50 gives
        /// Name "Freight" and Amount 15.50.
        /// </summary>
        private SaleOrderExpensesModel ToExpensesModel(IGrouping<string, SaleOrderItemExpenseItemViewModel> x) =>
            new SaleOrderExpensesModel
            {
                Name = x.Key,
                Amount = x.Sum(y => y.Amount)
            };

        private bool FilterExpense(SaleOrderItemExpenseItemViewModel arg) => arg.IncludeInSOTotal;

        private decimal SummaryPaymentAmount(SaleOrderItemExpenseItemViewModel arg) => arg.Amount;

        private bool NotEmptyExpenseItem(SaleOrderItemExpenseItemViewModel arg) => !arg.IsEmptyItem;

        /// <summary>
        /// Service items allocated FromInventory; IsItemValidForExpense below uses the identical
        /// test.
        /// </summary>
        private bool IsItemTypeExpenseOutside(SaleOrderItemExpenseItemViewModel arg) => arg.SelectedItem.Type == ItemType.Service && arg.AllocationType == AllocationType.FromInventory;

        private SaleOrderItemModel ToExpense(SaleOrderItemExpenseItemViewModel arg) => arg.Model;

        private bool IsItemValidForExpense(SaleOrderItemExpenseItemViewModel arg) => arg.SelectedItem.Type == ItemType.Service && arg.AllocationType == AllocationType.FromInventory;

        private bool CanAddMarkerNestItem(ItemMarkerWizardResultItemModel x) => x.Id.HasValue;

        private long GetItemMarkerNestId(ItemMarkerWizardResultItemModel x) => x.Id!.Value;

        /// <summary>
        /// When RelatedItems is null, ?. yields null and the lifted comparison null &gt; 0 is
        /// false, so a null list and an empty list both return false.
        /// </summary>
        private bool CanImportRelatedItems(ItemMarkerWizardResultItemModel y) => y.RelatedItems?.Count > 0;

        /// <summary>
        /// May return null; CanImportRelatedItems is the check that rules this out.
        /// </summary>
        private IEnumerable<ItemRelatedItemDisplayDto>? SelectRelatedItems(ItemMarkerWizardResultItemModel y) => y.RelatedItems;

        private bool FilterNullRelatedItemId(ItemRelatedItemDisplayDto z) => z.RelatedItemId.HasValue;

        private long SelectRelatedItemId(ItemRelatedItemDisplayDto z) => z.RelatedItemId!.Value;

        private bool CanAddExtraItem(SellingItemModel x) => x.Type == ItemType.Extra;

        private long SelectExtraItemId(SellingItemModel x) => x.Id!.Value;

        /// <summary>
        /// Group sub item rows are skipped for tax changes, and ExecuteQtyChange below does the
        /// same for quantity changes; all other row types pass.
        /// </summary>
        private bool ExecuteTaxChange(SaleOrderItemViewModel x) => x is not SaleOrderGroupSubItemViewModel;
        private bool IsSubTotalChanged(SaleOrderItemViewModel x) => x.IsSubtotal;

        private bool ExecuteQtyChange(SaleOrderItemViewModel x) => x is not SaleOrderGroupSubItemViewModel;

        private bool IsAdditionalInfoTabVisible(ModuleType arg) => arg == ModuleType.SaleOrder;

        /// <summary>
        /// A null invoiced quantity counts the same as zero.
        /// </summary>
        private bool InvoicedQtyIsZero(SaleOrderItemViewModel x) => !x.InvoicedQty.HasValue || x.InvoicedQty == 0;

        /// <summary>
        /// Tests selection and a non-null selected item, not IsEmptyItem.
        /// </summary>
        private bool ItemIsNotEmpty(SaleOrderItemViewModel x) => x.Selected && x.SelectedItemShortModel is not null;
        
        private bool NotEmptyExpense(SaleOrderItemExpenseItemViewModel x) => !x.IsEmptyItem && x.Selected;

        private bool CanClearSelectedExpense(SaleOrderItemExpenseItemViewModel x) => x.CanVoidItem;

        /// <summary>
        /// Price is recalculated only for non-empty rows whose DontOverrideRateOnCustomerChange
        /// flag is off.
        /// </summary>
        private bool UpdatePriceOnItemChange(SaleOrderItemViewModel x) => !x.IsEmptyItem && !x.DontOverrideRateOnCustomerChange;

        #region Mapping methods

        /// <summary>
        /// The quick search Number becomes Name, and the object type is fixed to SaleOrder; the
        /// other fields are copied across unchanged.
        /// </summary>
        private SaleOrderShortDto MapToDto(QuickSearchSaleOrderListItemDto x) => new SaleOrderShortDto
        {
            Id = x.Id,
            Name = x.Number,
            BusinessObjectType = BusinessObjectType.SaleOrder,
            Status = x.SaleOrderStatus,
            SalesOrderDate = x.SalesOrderDate,
            ShipmentDate = x.ShipmentDate,
            IsPartiallyInTransit = x.IsPartiallyInTransit,
        };

        #endregion

        private bool ExcludeEmptyItems(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        private bool ExcludeEmptyItem(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        /// <summary>
        /// Returns true only for representatives whose Id is null.
        /// </summary>
        private bool ExcludeSalePersonNull(SalesRepresentativeDto salesRepresentative) =>
            !salesRepresentative.Id.HasValue;

        private bool IsProductionFeatureAvailable(ModuleType arg) => arg == ModuleType.Manufacturing;

        private bool AreItemsSelected(SaleOrderItemViewModel x) => x.Selected && !x.IsEmptyItem;

        /// <summary>
        /// An unselected row returns false without reading Id; otherwise the result is whether
        /// Model.Id has a value.
        /// </summary>
        private bool AreValidItemsSelected(SaleOrderItemViewModel x) => x.Selected ? x.Model.Id.HasValue : false;

        private long GetValidItemId(SaleOrderItemViewModel x) => x.Model.Id!.Value;

        private bool CanBeRoutedExpense(OMS.Domain.Models.OrderDescription.OrderDescriptionModel x) => x.ShowAsDefault;

        private bool HasForcedTax(SaleOrderItemViewModel x) => x.AllocationType == AllocationType.ForcedTax;

        private bool ExcludeNullShipOrders(ShipOrderDto x) => x.Id.HasValue;

        private long SelectIdFromShipOrder(ShipOrderDto x) => x.Id!.Value;

        /// <summary>
        /// Reads the view model's own Id, not Model.Id as the check above does.
        /// </summary>
        private bool IsItemWithId(SaleOrderItemViewModel x) => x.Id.HasValue;

        private bool HasNotNullId(LabelDto x) => x.Id.HasValue;

        private long SelectIdFromLabel(LabelDto x) => x.Id!.Value;

        /// <summary>
        /// Only rows marked ScanNotProcessed pass.
        /// </summary>
        private bool FilterPointOfSaleActionType(SaleOrderItemViewModel x) => x.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.ScanNotProcessed;

        /// <summary>
        /// IdentifyDeposit2 below is the same test.
        /// </summary>
        private bool IdentifyDeposit(OrderPaymentTermSettingItemDto x) => x.IsDeposit;

        private decimal ExtractAmount(AppliedCreditAmountModel x) => x.Amount;

        private bool IdentifyDeposit2(OrderPaymentTermSettingItemDto x) => x.IsDeposit;

        /// <summary>
        /// Blocks only when the restriction is the print-order money-result type and also flagged
        /// as blocking.
        /// </summary>
        private bool HasBlockingProcessingRestriction(SaleOrderProcessingRestrictionDto x) => x.Type == SaleOrderProcessingRestrictionType.OnPrintOrderMoneyResult && x.IsBlocking;

        private bool HasActionType(SaleOrderItemViewModel x) => x.Selected && !x.IsEmptyItem && !x.IsHeader;

        /// <summary>
        /// Matches grouped sub items; HasAnyOrderItemGroupMode below matches sub items in any other
        /// mode.
        /// </summary>
        private bool HasOrderItemGroupModeAsGrouped(SaleOrderItemViewModel x) => x is SaleOrderGroupSubItemViewModel && x.OrderItemGroupMode == OrderItemGroupMode.Grouped;

        /// <summary>
        /// A row that fails IsValid() passes even with no discount, so invalid rows are handled
        /// like discounted ones.
        /// </summary>
        private bool HasDiscountApplied(SaleOrderItemViewModel x) => x.IsDiscountApplied || !x.IsValid();

        private bool HasSaleOrderItemStatus(SaleOrderItemViewModel x) => x.Status == SaleOrderItemStatus.Hold || x.Status == SaleOrderItemStatus.Suspension;

        /// <summary>
        /// Matches group header rows whose mode is anything but Grouped.
        /// </summary>
        private bool HasGroupedMode(SaleOrderItemViewModel x) => x is SaleOrderGroupItemViewModel && !(x.OrderItemGroupMode == OrderItemGroupMode.Grouped);

        private bool HasSelection(SaleOrderGroupSubItemViewModel x) => x.IsDiscountApplied;

        private bool IsSelectedAndGrouped(SaleOrderGroupSubItemViewModel x) => x.Selected;

        private bool HasAnyOrderItemGroupMode(SaleOrderItemViewModel x) => x is SaleOrderGroupSubItemViewModel && !(x.OrderItemGroupMode == OrderItemGroupMode.Grouped);

        /// <summary>
        /// A null Model gives null through ?., and ?? turns that into false.
        /// </summary>
        private bool CanAddConsignmentFilters(ICustomFieldOrderSelectorViewModel x) => x.Model?.Id.HasValue ?? false;

        /// <summary>
        /// Reads Model without a null check, so it relies on CanAddConsignmentFilters having passed
        /// first.
        /// </summary>
        private long GetConsignmentFilterId(ICustomFieldOrderSelectorViewModel x) => x.Model.Id!.Value;

        private string GetConsignmentFilterValue(ICustomFieldOrderSelectorViewModel x) => x.Value;

        private bool CanSelectExpense(SaleOrderItemExpenseItemViewModel x) => !x.IsEmptyItem;

        /// <summary>
        /// Non-empty expense rows can be cleared unless they are on Hold.
        /// </summary>
        private bool CanClearSelectedItem(SaleOrderItemExpenseItemViewModel x) => !x.IsEmptyItem && !(x.Status == SaleOrderItemStatus.Hold);

        private long GetExpenseId(SaleOrderItemExpenseItemViewModel x) => x.Model.Id!.Value;

        private bool NotEmptyOrderItem(SaleOrderItemViewModel x) => !x.IsEmptyItem;

        /// <summary>
        /// The exact opposite of SplitShipDetermine: only rows with no split ship quantity pass.
        /// </summary>
        private bool FilterAutomaticDiscountItems(SaleOrderItemViewModel x) => !x.SplitShipQTY.HasValue;
    }
}

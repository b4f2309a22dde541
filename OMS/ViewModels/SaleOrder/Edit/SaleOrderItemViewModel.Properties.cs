/*
 * Exposes a sales order line item to the UI, mostly as properties that read and write the
 * underlying Model and raise change notifications through SetProperty. Several flags, such as
 * CanChange, CanChangeQty and CanChangeRate, also take the parent order's contract lock into
 * account. Setting the split-ship quantity recalculates its case count through the carton case
 * manager and refreshes the parent's commands and balance panel. The money methods form a chain:
 * CalculateAmount derives Amount and then calls UpdateTotalAmount, which recalculates tax and asks
 * the parent to re-total. The rest covers validation helpers and building the lot list from
 * allocations and reservations.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Item.InventoryAdjustment;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Base.Order;
using MireDex.Client.ViewModels;
using OMS.Domain.Base;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>, IDiscountableItemModel, ITaxableItemViewModel, ICalculateSubtotalWithDimensionHeader
    {
        #region Properties

        #region Quoting

        public bool VoidedByPurchaseOrderItem => Model.VoidedByPurchaseOrderItem;

        public bool Consignment { get => Model.Consignment; set => Model.Consignment = value; }

        public decimal? Amount
        {
            get => Model.Amount;
            // Goes through SetProperty, so assigning here raises change notification.
            // CalculateAmount writes Model.Amount directly and raises the notification itself.
            set => SetProperty(() => Amount, () => Model.Amount, Model, value);
        }

        /// <summary>
        /// The action rule runs second and is skipped when TotalAmount is null, because
        /// ValidateNullValue is false. A null total is caught only by the required rule.
        /// </summary>
        [RequiredRule("“Amount” field is required", RuleGroup = "Items Tab")]
        [ActionRule(Order = 1, Action = nameof(ValidateDiscountItemAmount), ValidateNullValue = false, ErrorMessageCode = "v_discountItemCantBePositive", RuleGroup = "Items Tab")]
        public decimal? TotalAmount
        {
            get => Model.TotalAmount;
            set => SetProperty(() => TotalAmount, () => Model.TotalAmount, Model, value);
        }

        public bool IsDiscountApplied { get => Model.IsDiscountApplied; set => SetProperty(() => IsDiscountApplied, () => Model.IsDiscountApplied, Model, value); }
        public bool DiscountAppliedToGroup { get => Model.DiscountAppliedToGroup; set => SetProperty(() => DiscountAppliedToGroup, () => Model.DiscountAppliedToGroup, Model, value); }
        /// <summary>
        /// With DiscountRate 10 and Amount 200 this reads "Discount: -10% Original Price: $200",
        /// with the digits as RoundHelper.FormatTotalString renders them.
        /// </summary>
        public string DiscountInfo => $"Discount: -{RoundHelper.FormatTotalString(DiscountRate)}% Original Price: ${RoundHelper.FormatTotalString(Amount)}";
        public decimal? DiscountAmount { get => Model.DiscountAmount; set => SetProperty(() => DiscountAmount, () => Model.DiscountAmount, Model, value); }
        public decimal? DiscountRate { get => Model.DiscountRate; set => SetProperty(() => DiscountRate, () => Model.DiscountRate, Model, value); }
        public bool DiscountTaxable { get => Model.DiscountTaxable; set => SetProperty(() => DiscountTaxable, () => Model.DiscountTaxable, Model, value); }

        public decimal? SubtotalAmount { get => Model.SubtotalAmount; set => SetProperty(() => SubtotalAmount, () => Model.SubtotalAmount, Model, value); }
        public string SubtotalDescription => Model.SubtotalDescription;
        public bool IsSubtotal { get => Model.IsSubtotal; set => SetProperty(() => IsSubtotal, () => Model.IsSubtotal, Model, value); }
        
        /// <summary>
        /// Only voided lines are left out of subtotals.
        /// </summary>
        public bool SkipSubTotal => Status == SaleOrderItemStatus.Void;

        public bool CanShowSubtotalTitle => ParentViewModel.CanShowSubtotalTitle;
        public bool CanShowSubtotalDescription => ParentViewModel.CanShowSubtotalDescription;

        public decimal ShippedQty => Model.ShippedQty;
        public decimal? CancelledQty => Model.CancelledQty;
        /// <summary>
        /// Null Ordered and null CancelledQty count as 0, and the result never goes below 0.
        /// Ordered 10, shipped 4, cancelled 3 gives 3. Ordered 5 with 6 shipped gives 0 instead of
        /// -1.
        /// </summary>
        public decimal BackorderedQty => Math.Max(0, (Ordered ?? 0) - ShippedQty - (Model.CancelledQty ?? 0));
        public decimal PrintedQty => Model.PrintedQty;

        /// <summary>
        /// When the parent flag is true, validation compares against the shipped quantity.
        /// Otherwise, including when there is no parent, it uses InvoicedQty.
        /// </summary>
        public decimal? InvoicedValidationQty =>
            ParentViewModel?.AllowUpdateExistingInTransitShoOnSoQtyChangeAndNotCreateNewShoOnIncrease == true
                ? ShippedQty
                : InvoicedQty;

        public decimal? InvoicedQty => Model.InvoicedQty;

        /// <summary>
        /// Unlike most properties here, the setter writes the model without raising a change
        /// notification.
        /// </summary>
        public AllocationType AllocationType
        {
            get => Model.AllocationType;
            set
            {
                Model.AllocationType = value;
            }
        }

        public NotReserveAllocationSubType NotReserveAllocationSubType
        {
            get => Model.NotReserveAllocationSubType;
            set => Model.NotReserveAllocationSubType = value;
        }

        public IList<InStockReservationModel> InStockReservationInfo
        {
            get => Model.InStockReservationInfo;
            private set => Model.InStockReservationInfo = value;
        }

        /// <summary>
        /// The item is required and must not be inactive; the inactive check is skipped for null.
        /// The setter does not store the value itself. It starts SetItem without awaiting it, so
        /// the getter shows whatever SetItem eventually leaves in Model.Item.
        /// </summary>
        [RequiredRule("“Item” field is required", Order = 0, RuleGroup = "Items Tab")]
        [ActionRule(Order = 1, Action = nameof(ValidateItemIsInactive), ErrorMessage = "Item Is Inactive", ValidateNullValue = false, RuleGroup = "Items Tab")]
        public SellingItemModel SelectedItemShortModel
        {
            get => Model.Item;
            set { SetItem(new SetItemModel { Item = value }).Forget(); }
        }

        public string UniqueSystemIdentificator => Model.UniqueSystemIdentificator;

        /// <summary>
        /// The required rule is turned off while NotNeedUnitOfMeasure is true, that is, while
        /// CanUseUnitsOfMeasure is false. As with the item, the setter starts SetUnitOfMeasure and
        /// does not wait for it.
        /// </summary>
        [RequiredRule("“Unit of Measure” field is required", IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure), RuleGroup = "Items Tab")]
        public UnitOfMeasureDto SelectedUnitOfMeasure
        {
            get => Model.UnitOfMeasure;
            set { SetUnitOfMeasure(value).Forget(); }
        }

        public bool CanUseUnitsOfMeasure { get; set; }

        public bool NotNeedUnitOfMeasure => !CanUseUnitsOfMeasure;

        public bool HasLinkedQuotes => Model.HasLinkedQuotes;
        public bool IsProcessed => Model.IsProcessed;

        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures { get => _unitOfMeasures; set => SetProperty(() => UnitOfMeasures, ref _unitOfMeasures, value); }

        public ObservableRangeCollection<SellingItemModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }

        public bool IsItemVariationSuggested => Model.IsItemVariationSuggested;

        public decimal? OriginalQty { get => Model.OriginalQty; set => SetProperty(() => OriginalQty, () => Model.OriginalQty, Model, value); }
        public ObservableRangeCollection<TaxCodeDto> TaxCodes { get => _taxCodes; set => SetProperty(() => TaxCodes, ref _taxCodes, value); }

        /// <summary>
        /// The setter stores only the model flag, so the getter can still return false after
        /// setting true while the parent contract is locked without edit rights.
        /// </summary>
        public bool CanChange
        {
            get => Model.CanChange && !ParentViewModel.IsContractLockedWithoutEditRight;
            set => SetProperty(() => CanChange, () => Model.CanChange, Model, value);
        }

        public bool CanCreatePoRequest { get => Model.CanCreatePoRequest; set => Model.CanCreatePoRequest = value; }

        #region Area

        public ObservableCollection<NameDescriptionDto> DynamicDictionaryAreas { get => _dynamicDictionaryAreas; set => SetProperty(() => DynamicDictionaryAreas, ref _dynamicDictionaryAreas, value); }

        /// <summary>
        /// The value is written straight to the model, so the notification has to be raised by
        /// hand.
        /// </summary>
        public NameDescriptionDto SelectedArea { get => Model.DynamicDictionaryArea; set { Model.DynamicDictionaryArea = value; RaisePropertyChanged(() => SelectedArea); } }

        #endregion Area

        #region Brand

        public List<BrandDto> SelectedBrands => Model.Brands;

        #endregion Brand

        #region ItemCategory

        public List<NameDescriptionDto> SelectedCategories => Model.Categories;

        #endregion ItemCategory

        #endregion Quoting

        #region QuotingItemModel

        public bool HasUomExtendedSettings { get => _hasUomExtendedSettings; set => SetProperty(() => HasUomExtendedSettings, ref _hasUomExtendedSettings, value); }

        public List<NameModel> LinkedDocuments => Model.LinkedDocuments;

        #endregion QuotingItemModel

        #region Sales Order Page

        /// <summary>
        /// Follows the same rule as CanChange: the model flag is ANDed with the parent's
        /// contract-lock state.
        /// </summary>
        public bool CanChangeQty
        {
            get => Model.CanChangeQty && !ParentViewModel.IsContractLockedWithoutEditRight;
            set => SetProperty(() => CanChangeQty, () => Model.CanChangeQty, Model, value);
        }

        /// <summary>
        /// Same combination as CanChangeQty, applied to the rate.
        /// </summary>
        public bool CanChangeRate
        {
            get => Model.CanChangeRate && !ParentViewModel.IsContractLockedWithoutEditRight;
            set => SetProperty(() => CanChangeRate, () => Model.CanChangeRate, Model, value);
        }

        protected bool IsApprovedRate { get; set; }

        public bool HasExpenses { get => Model.HasExpenses; set => Model.HasExpenses = value; }

        public SaleOrderItemStatus ExpenseStatus { get => Model.ExpenseStatus; set => Model.ExpenseStatus = value; }

        /// <summary>
        /// A null Ordered makes the quantity comparison false, so no notification is shown. A
        /// backordered line with Ordered 5 shows one. Void and RequestToCustomAssemble lines never
        /// show one.
        /// </summary>
        public bool IsNeedToDisplayNotification =>
            (IsInventoryOrCustomAssemblyItem || Status == SaleOrderItemStatus.BackOrder || Status == SaleOrderItemStatus.SoftReserve) &&
            Ordered > 0 &&
            Status != SaleOrderItemStatus.Void &&
            Status != SaleOrderItemStatus.RequestToCustomAssemble;

        public int OpenUserTasksCount => Model.OpenUserTasksCount;

        public PriceLevelType PriceLevelType
        {
            get => Model.PriceLevelType;
            set => Model.PriceLevelType = value;
        }

        public bool IsShowPriceLevelIcon => !IsEmptyItem;

        public ObservableRangeCollection<PriceLevelRateViewModel> PriceLevelRates { get => _priceLevelRates; set => SetProperty(() => PriceLevelRates, ref _priceLevelRates, value); }

        public PriceLevelRateViewModel SelectedPriceLevelRate => _selectedPriceLevelRate;

        /// <summary>
        /// Without cost-viewing rights the getter returns null. The stored message is kept and
        /// reappears if CanViewItemCost becomes true.
        /// </summary>
        public string RateInfoMessage { get => !CanViewItemCost ? null : _rateInfoMessage; set => SetProperty(() => RateInfoMessage, ref _rateInfoMessage, value); }

        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
        public ObservableCollection<TagModel> Tags { get => Model.Tags; set => SetProperty(() => Tags, () => Model.Tags, Model, value); }
        public override List<OrderDescriptionModel> Descriptions { get => Model.Descriptions; set => SetProperty(() => Descriptions, () => Model.Descriptions, Model, value); }

        /// <summary>
        /// Text of the line's item description; null when the line has none.
        /// </summary>
        public string Description => Descriptions?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Item)?.Text;
        public CreateItemAdjustmentShortModel Adjustment => Model.Adjustment;

        public string NewItemName => _newItemName;

        public bool HasChannels { get => _hasChannels; set => SetProperty(() => HasChannels, ref _hasChannels, value); }

        /// <summary>
        /// False when there is no item.
        /// </summary>
        public bool DontOverrideRateOnCustomerChange => Model.Item?.DontOverrideRateOnCustomerChange ?? false;

        /// <summary>
        /// True if the parent allows updates, or the order status is not processed, or the status
        /// is Quote, Estimate, Template or Order. Any one of these is enough.
        /// </summary>
        private bool IsAllowUpdate =>
            (ParentViewModel.IsAllowUpdate || ParentViewModel.SalesOrderStatus?.IsNotProcessed() == true) ||
            (ParentViewModel.SalesOrderStatus is SaleOrderStatus.Quote or SaleOrderStatus.Estimate or SaleOrderStatus.Template or SaleOrderStatus.Order);

        /// <summary>
        /// A line counts as a dimension group header exactly when the model carries a
        /// DimensionsGroup.
        /// </summary>
        public bool IsDimensionGroupHeader => DimensionsGroup is not null;

        public DimensionGroupModel DimensionsGroup => Model.DimensionsGroup;

        public bool IsDimensionGroupItem { get => Model.IsDimensionGroupItem; set => Model.IsDimensionGroupItem = value; }
        
        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        public bool HasAttentionNeeded => AttentionNeededReason is not null;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        public string AttentionNeededUserName => Model.AttentionNeededUserName;

        public bool SplitShipQTYIsNotRoundedUp { get; set; }

        /// <summary>
        /// Rules run in order: not negative, not zero, no more than RemainingShipOrderItemQty, then
        /// the rounded-up check.
        /// </summary>
        [NotNegativeRule(Order = 0)]
        [NotZeroQtyRule(Order = 1)]
        [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = nameof(RemainingShipOrderItemQty))]
        [ActionRule(Action = nameof(ValidateSplitShipQTYRoundedUp), Order = 3, ErrorMessageCode = "e_SplitQtyIsNotRoundedUp")]
        public decimal? SplitShipQTY
        {
            get => Model.SplitShipQTY;
            set
            {
                // Once the main ship order is closed, new values are discarded without
                // notification or validation.
                if (ParentViewModel.Model.MainShipOrderIsClosed) return;

                // The case count is recalculated and the parent refreshed only when SetProperty
                // reports a real change.
                if (SetProperty(() => SplitShipQTY, () => Model.SplitShipQTY, Model, value))
                {
                    if (SplitShipQTY != null)
                    {
                        // Describes the quantity in units together with the item's case packing,
                        // unit of measure, carton CBM rules and weight. The case manager uses it
                        // to convert the quantity into a case count.
                        var cartonCaseModel = new CartonCaseManagerModel
                        {
                            QtyCasePack = Model.QtyCasePack,
                            CasePack = Model.SplitShipQTYByCase,
                            Qty = SplitShipQTY,
                            UnitOfMeasure = SelectedUnitOfMeasure,
                            CartonCbmRule = SelectedCartonCBMRule,
                            CaseUnitOfMeasures = Model.CaseUnitOfMeasures?.Cast<IUnitOfMeasure>().ToList(),
                            ItemWeight = SelectedItemShortModel?.AdditionalInfo?.Weight,
                            AllCartonCbmRules = SelectedItemShortModel?.AdditionalInfo?.SellingCartonCBMRules?.Cast<ICartonCbmRule>().ToList()
                        };

                        CartonCaseManagerResult calculateResult = _cartonCaseManager.CalculateCasesByQty(cartonCaseModel, false);

                        // Only the case count from the result is kept. Model.SplitShipQTYByCase is
                        // also passed in as the current CasePack.
                        Model.SplitShipQTYByCase = calculateResult.CasePack;
                    }
                    else
                    {
                        // Clearing the quantity clears the derived case count too.
                        Model.SplitShipQTYByCase = null;
                    }

                    // SplitShipQTYByCase has no setter, so its notification and validation must be
                    // raised here after the model changes.
                    RaisePropertyChanged(() => SplitShipQTYByCase);
                    Validate(() => SplitShipQTYByCase);

                    // Lets the parent re-evaluate its command states and rebuild the
                    // split-shipping balance for the new quantity.
                    ParentViewModel?.RaiseCanExecuteChanged();
                    ParentViewModel?.SaleOrderSplitShippingBalancePanel?.RefreshData();
                }
            }
        }

        public decimal? SplitShipQTYByCase => Model.SplitShipQTYByCase;

        public decimal ScheduleToShipQty => Model.ScheduledShipOrderItemQty;

        #endregion Sales Order Page
        
        public bool IgnoreDiscount => SelectedItemShortModel?.IgnoreDiscount ?? false;
        
        /// <summary>
        /// Shipped or voided lines have nothing left to ship. Otherwise the model's remaining
        /// quantity is used, then Ordered, then 0. With a null remaining quantity and Ordered 8,
        /// the result is 8.
        /// </summary>
        public decimal RemainingShipOrderItemQty => IsShippedOrVoid ? 0 : Model.RemainingShipOrderItemQty ?? Ordered ?? 0;

        /// <summary>
        /// Any status that IsNotShipped rejects counts, and so does Void.
        /// </summary>
        public bool IsShippedOrVoid => !Status.IsNotShipped() || Status == SaleOrderItemStatus.Void;

        public bool HasOpenInvoices => Model.HasOpenInvoices;
        #endregion Properties

        #region FinancialInfo
        /// <summary>
        /// When no tax item is passed, the tax code's own tax item is used. Tax is recalculated
        /// before SelectedTaxCode is announced, so bound views see the new tax.
        /// </summary>
        public void UpdateTaxCode(TaxCodeDto taxCode, TaxItemDto taxItem)
        {
            Model.TaxCode = taxCode;
            Model.TaxItem = taxItem ?? taxCode?.TaxItem;

            CalculateTax();

            RaisePropertyChanged(() => SelectedTaxCode);
        }

        /// <summary>
        /// Does nothing unless the line is ToBeQuoted. The line reopens as NotReserve on orders and
        /// as Invoicable on estimates.
        /// </summary>
        public void CancelToBeQuote()
        {
            if (Status != SaleOrderItemStatus.ToBeQuoted) return;

            Status = SaleOrderItemStatus.Open;
            if (!ParentViewModel.IsEstimate)
                AllocationType = AllocationType.NotReserve;
            else
                AllocationType = AllocationType.Invoicable;

            // This line's Status has already changed, so it no longer counts. When no ToBeQuoted
            // lines remain, the parent's quoting status returns to Open.
            if (ParentViewModel.OrderItems.Count(x => x.Status == SaleOrderItemStatus.ToBeQuoted) <= 0)
                ParentViewModel.QuotingStatus = SaleOrderQuotingStatus.Open;

            UpdateStatus(false);

            RaisePropertyChanged();
        }

        /// <summary>
        /// The field is assigned first because SelectedPriceLevelRate reads it. The parent is then
        /// marked changed, and ChangeOriginalRate runs without being awaited.
        /// </summary>
        public void SetPriceLevelRate(PriceLevelRateViewModel value)
        {
            this._selectedPriceLevelRate = value;
            PriceLevelType = this.SelectedPriceLevelRate.PriceLevelType;
            Rate = this.SelectedPriceLevelRate.Rate;
            ParentViewModel.IsChanged = true;
            ChangeOriginalRate(false).Forget();
        }

        public override async Task SetRate(decimal rate)
        {
            // Forwards to ChangeRate with fixed flags; their meaning lives in ChangeRate.
            await ChangeRate(rate, false, false, true);
        }

        /// <summary>
        /// No tax code, or a NonTaxable one, gives a Tax of 0. Worked example: Ordered 10 at Rate
        /// 20 is 200. A taxable DiscountRate of 10 reduces it to 180. A parent TaxRate of 8 then
        /// gives Tax 14.4.
        /// </summary>
        public void CalculateTax()
        {
            if (SelectedTaxCode == null || SelectedTaxCode.Type == TaxCodeType.NonTaxable)
            {
                Tax = 0;
                return;
            }

            var taxableSum = (Ordered ?? 0) * (Rate ?? 0);

            if (DiscountRate.HasValue && DiscountTaxable)
            {
                taxableSum *= 1 - (DiscountRate.Value / 100);
            }

            decimal taxRate = ParentViewModel.TaxRate / 100;

            // A line tax item overrides the parent order's rate and also produces a message.
            // Without one, the message is cleared and the parent rate applies.
            if (Model.TaxItem != null)
            {
                taxRate = Model.TaxItem.TaxRate / 100;
                // The dollar figure shows up to six decimal places, with trailing zeros dropped.
                TaxMessage = $"{Model.TaxItem.Name} ({Model.TaxItem.TaxRateRounded} %) = ${taxableSum * taxRate:0.######}";
            }
            else
            {
                TaxMessage = null;
            }

            Tax = taxableSum * taxRate;
        }

        /// <summary>
        /// Null quantity or rate counts as 0. Ordered 3 at Rate 2.5 gives 7.5, rounded by
        /// RoundTotal with midpoints away from zero. Weight, discount, line total, tax and the
        /// parent total are then updated in that order.
        /// </summary>
        public virtual void CalculateAmount()
        {
            Model.Amount = ((Ordered ?? 0) * (Rate ?? 0)).RoundTotal(MidpointRounding.AwayFromZero);
            RaisePropertyChanged(() => Amount);
            Validate(() => Amount);

            CalculateWeight();
            RecalculateDiscount(false);
            UpdateTotalAmount();
            ParentViewModel?.CalculateTotalAmount();
        }

        /// <summary>
        /// When the discount is applied to the group, the line total equals Amount. Otherwise
        /// Amount 200 with DiscountAmount 20 gives 180. A null Amount yields a null total, which
        /// the required rule then flags.
        /// </summary>
        public virtual void UpdateTotalAmount()
        {
            RecalculateDiscount(false);

            Model.TotalAmount =
                DiscountAppliedToGroup ? Amount : Amount - (Model.DiscountAmount ?? 0);

            CalculateTax();

            RaisePropertyChanged(() => TotalAmount);
            Validate(() => TotalAmount);
            RaiseErrorsChanged();
        }
        #endregion FinancialInfo

        #region Methods

        #region Common
        /// <summary>
        /// Unhandled errors fail the check before normal validation errors are consulted.
        /// </summary>
        public bool IsValid()
        {
            if (HasUnhandledErrors)
                return false;

            return !HasErrors;
        }

        public IList<string> GetAllValidationErrors()
        {
            return ValidationManager.GetAllErrors();
        }

        /// <summary>
        /// Runs the overload with true; the flag's meaning lives in that overload.
        /// </summary>
        public void InitValidationManager()
        {
            InitValidationManager(true);
        }

        /// <summary>
        /// Concats all possible lots number and remove duplicates
        /// </summary>
        public void InitLots()
        {
            // For example, allocated lots B and A plus a reservation on lot A give the list A, B.
            // DistinctBy keeps the first entry for each name before sorting.
            var lot = new List<NameDto>();

            if (Model.AllocatedLots != null && Model.AllocatedLots.Count > 0)
                foreach (string lotNumber in Model.AllocatedLots)
                {
                    lot.Add(new NameDto(null, lotNumber));
                }

            if (Model.InStockReservationInfo != null && Model.InStockReservationInfo.Count > 0)
                foreach (InStockReservationModel item in Model.InStockReservationInfo)
                {
                    lot.Add(new NameDto(null, item.LotNumber));
                }

            Lots = lot.DistinctBy(x => x.Name).OrderBy(x => x.Name).ToList();
        }
        #endregion Common
        #endregion Methods
    }
}

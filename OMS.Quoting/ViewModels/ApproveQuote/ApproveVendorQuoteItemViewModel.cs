/*
 * Presents one vendor's quoted line for one requested item on the quote-approval screen, wrapping
 * an ApproveVendorQuoteItemModel and exposing its costs, customer rate, availability and selection
 * to bindings. Map fills the model from the vendor's line (or from the requested item when the
 * vendor has none) and from linked vendor-item data. InitializeInternal then loads the unit of
 * measure and seeds the editable list cost, and LoadCostAndMargins loads margins and derives the
 * customer rate. The item reaches its vendor view model through ParentViewModel and the screen
 * view model through ParentViewModel.ParentViewModel, reading mode flags, requested items and the
 * price display type there and calling back to refresh totals and spread edits. Selection rewrites
 * QuoteRequestInfoModel, adding a placeholder entry with Id -1 for the pending purchase order or
 * vendor quote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MoreLinq;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.VendorItems;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Enums;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.VendorItem;
using OMS.Quoting.Resources;
using OMS.Quoting.ViewModels.ApproveQuote;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Shared.Common.Extensions;
using System.Diagnostics;
using ComparePrices = OMS.Shared.Common.Enums.ComparePrices;
using PurchaseOrder = OMS.Shared.Common.Enums.PurchaseOrder;
using LinkVendorsToItemsModel = OMS.Domain.Models.VendorItems.LinkVendorsToItemsModel;
using LinkedVendorModel = OMS.Domain.Models.VendorItems.LinkedVendorModel;

namespace OMS.Quoting.ViewModels.ApproveQuote
{
    /// <summary>
    /// Shows only the availability flag in the debugger's value column.
    /// </summary>
    [DebuggerDisplay("IsItemAvail:{IsItemAvail}")]
    public class ApproveVendorQuoteItemViewModel : EditViewModel<ApproveVendorQuoteItemModel>
    {
        #region Fields

        private bool _isBestPrice;
        /// <summary>
        /// The list cost being typed in; when a unit of measure is loaded it is per base unit,
        /// divided by Coef in InitializeInternal and multiplied back in ApplyListCostExecute.
        /// </summary>
        private decimal? _tempListCost;
        private bool _listCostEditing;
        /// <summary>
        /// Written through the property setter, but DisableOneVendorCostMustBeChecked clears the
        /// field directly and then notifies.
        /// </summary>
        private bool _oneVendorCostMustBeChecked;
        private string _deliveryDateAndTime;

        private bool _isAllSelectedVisible;
        private bool _isItemLocked;
        /// <summary>
        /// _isMarginMode and _twoDigitsRound are set only in Map and only steer how
        /// RecalculateCustomerRate turns the list cost into a customer rate.
        /// </summary>
        private bool _isMarginMode;
        private bool _twoDigitsRound;

        private readonly VendorItemsService _vendorItemsService;
        private readonly VendorService _vendorService;
        private readonly UnitOfMeasureService _unitOfMeasureService;

        private bool _canEditListCost;
        /// <summary>
        /// Held weakly so this item does not keep its vendor view model alive; DestroyInternal sets
        /// it to null.
        /// </summary>
        private WeakReferenceEx<ApproveVendorQuoteViewModel> _parentViewModel;

        #endregion

        /// <summary>
        /// Only stores the services; Map must run, with ParentViewModel already set, before the
        /// cost and availability properties mean anything.
        /// </summary>
        public ApproveVendorQuoteItemViewModel(
            IValidationManager validationManager, 
            ViewParams viewParams, 
            NavigationManager navigationManager, 
            Messenger messenger,
            VendorItemsService vendorItemsService,
            VendorService vendorService,
            UnitOfMeasureService unitOfMeasureService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorItemsService = vendorItemsService;
            _vendorService = vendorService;
            _unitOfMeasureService = unitOfMeasureService;
        }

        #region Commands

        /// <summary>
        /// Edit mode only flips ListCostEditing; nothing is written to the model until
        /// ApplyListCostCommand runs.
        /// </summary>
        public DelegateCommand EditListCostCommand =>
            GetCommand(
                () => EditListCostCommand,
                () => { ListCostEditing = true; });

        public SimpleAsyncDelegateCommand ApplyListCostCommand =>
            GetAsyncCommand(
                () => ApplyListCostCommand,
                () => ApplyListCostExecute());

        /// <summary>
        /// Links this vendor to this item only; AssignVendorToAllCommand links it to every item of
        /// the vendor view model in one service call.
        /// </summary>
        public SimpleAsyncDelegateCommand AssignVendorToItemCommand
            => GetAsyncCommand(() => AssignVendorToItemCommand, () => AssignVendorToItem());

        public SimpleAsyncDelegateCommand AssignVendorToAllCommand
            => GetAsyncCommand(() => AssignVendorToAllCommand, () => AssignVendorToAll());

        public DelegateCommand ShowVendorItemCommand =>
            GetCommand(
                () => ShowVendorItemCommand,
                ShowVendorItem);

        public DelegateCommand ShowCustomerItemCommand =>
            GetCommand(
                () => ShowCustomerItemCommand,
                ShowCustomerItem);

        /// <summary>
        /// The command parameter chooses whether the related purchase order or the related vendor
        /// quote is opened.
        /// </summary>
        public DelegateCommand OpenRelatedOrderCommand =>
            GetCommand(
                () => OpenRelatedOrderCommand,
                (BusinessObjectType businessObjectType) => OpenRelatedOrder(businessObjectType));
        #endregion

        #region Constants

        /// <summary>
        /// Expense amount and expense margins are read-only pass-throughs of the model, set
        /// elsewhere.
        /// </summary>
        public decimal? ExpenseAmount => Model.ExpenseAmount;

        public IList<ApproveQuoteExpenseMarginInfoDto> ExpenseMargins => Model.ExpenseMargins;

        #endregion

        #region Properties

        /// <summary>
        /// Quantity comes from the screen's requested item with the same ItemId, or 0 when none
        /// matches. VendorTotal gives qty × (ListCost + expense): qty 3, list cost 10, expense 2
        /// gives 36. ListCost and LastCost add the expense to one unit's cost, and a null cost
        /// gives null. None, ExtendedCost and any other type give 0.
        /// </summary>
        public decimal? DisplayPrice
        {
            get
            {
                decimal quantity = ParentViewModel.ParentViewModel.RequestedItems.FirstOrDefault(requestedItem => requestedItem.ItemId == Model.ItemId)?.Qty ?? 0;
                // Reading the price also notifies the tooltip binding, so both refresh together.
                RaisePropertyChanged(() => DisplayPriceTooltip);
                switch (ParentViewModel.ParentViewModel.CustomerPriceShowType)
                {
                    case ComparePrices.CustomerPriceShowType.VendorTotal:
                        decimal qty = quantity;
                        decimal expenses = ExpenseAmount ?? decimal.Zero;
                        decimal? amount = ListCost + expenses;
                        return amount is null ? default(decimal?) : qty * amount.GetValueOrDefault();
                    case ComparePrices.CustomerPriceShowType.ListCost:
                        amount = ListCost;
                        expenses = ExpenseAmount ?? decimal.Zero;
                        return amount is null ? default(decimal?) : amount.GetValueOrDefault() + expenses;
                    case ComparePrices.CustomerPriceShowType.LastCost:
                        amount = LastCost;
                        expenses = ExpenseAmount ?? decimal.Zero;
                        return amount is null ? default(decimal?) : amount.GetValueOrDefault() + expenses;
                    case ComparePrices.CustomerPriceShowType.CustomerRate:
                        return CustomerRate;
                    case ComparePrices.CustomerPriceShowType.None:
                    case ComparePrices.CustomerPriceShowType.ExtendedCost:
                    default:
                        qty = default;
                        return qty;
                }
            }
        }

        /// <summary>
        /// The text follows the screen's display type; when either parent is null, every comparison
        /// is false and the result is an empty string.
        /// </summary>
        public string DisplayPriceTooltip
        {
            get
            {
                string combinedTooltip = string.Empty;
                if (ParentViewModel?.ParentViewModel?.CustomerPriceShowType == ComparePrices.CustomerPriceShowType.CustomerRate)
                {
                    combinedTooltip = "Customer Rate: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat, CustomerRate ?? 0);
                }
                else if (ParentViewModel?.ParentViewModel?.CustomerPriceShowType == ComparePrices.CustomerPriceShowType.LastCost)
                {
                    combinedTooltip = "Last Cost: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat, LastCost ?? 0);
                }
                else if (ComparePrices.CustomerPriceShowType.VendorTotal == ParentViewModel?.ParentViewModel?.CustomerPriceShowType
                         || ComparePrices.CustomerPriceShowType.ListCost == ParentViewModel?.ParentViewModel?.CustomerPriceShowType)
                {
                    combinedTooltip = "List Cost: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat, ListCost ?? 0);
                    // The update date is added only for the list-cost based types, formatted
                    // month/day/year.
                    if (ItemVendorCostUpdateDate != null)
                    {
                        combinedTooltip += " updated at " + ItemVendorCostUpdateDate.Value.ToString("MM/dd/yyyy");
                    }
                }

                // The expense line is appended only for the three cost types and only when the
                // expense is above zero.
                if ((ParentViewModel?.ParentViewModel?.CustomerPriceShowType == ComparePrices.CustomerPriceShowType.VendorTotal
                    || ParentViewModel?.ParentViewModel?.CustomerPriceShowType == ComparePrices.CustomerPriceShowType.ListCost
                    || ParentViewModel?.ParentViewModel?.CustomerPriceShowType == ComparePrices.CustomerPriceShowType.LastCost)
                    && ExpenseAmount != null
                    && ExpenseAmount > decimal.Zero)
                {
                    combinedTooltip += $"\r\nExpense Cost: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat, ExpenseAmount ?? decimal.Zero);
                }

                return combinedTooltip;
            }
        }
        
        /// <summary>
        /// A real change makes the screen view model re-check its commands, since editing a list
        /// cost can affect what they allow.
        /// </summary>
        public bool ListCostEditing
        {
            get => _listCostEditing;
            set
            {
                if (SetProperty(() => ListCostEditing, ref _listCostEditing, value))
                {
                    ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsBestPrice
        {
            get => _isBestPrice;
            set => SetProperty(() => IsBestPrice, ref _isBestPrice, value);
        }

        /// <summary>
        /// This setter and the similar ones below write through to the model by expression and
        /// notify only when the value changes.
        /// </summary>
        public decimal Cost
        {
            get => Model.Cost;
            set => SetProperty(
                () => Cost,
                () => Model.Cost,
                Model,
                value);
        }

        public string DeliveryDateAndTime
        {
            get => _deliveryDateAndTime;
            set => SetProperty(() => DeliveryDateAndTime, ref _deliveryDateAndTime, value);
        }

        public decimal AvailableQty
        {
            get => Model.AvailableQty;
            set => SetProperty(
                () => AvailableQty,
                () => Model.AvailableQty,
                Model,
                value);
        }

        public string UnitOfMeasureAbbreviation
        {
            get => Model.UnitOfMeasureAbbreviation;
            set => SetProperty(
                () => UnitOfMeasureAbbreviation,
                () => Model.UnitOfMeasureAbbreviation,
                Model,
                value);
        }

        public string DefaultUnitOfMeasureAbbreviation
        {
            get => Model.DefaultUnitOfMeasureAbbreviation;
            set => SetProperty(
                () => DefaultUnitOfMeasureAbbreviation,
                () => Model.DefaultUnitOfMeasureAbbreviation,
                Model,
                value);
        }
        
        public decimal? LastCost
        {
            get => Model.LastCost;
            set => SetProperty(
                () => LastCost,
                () => Model.LastCost,
                Model,
                value);
        }

        public bool CanEditListCost
        {
            get => _canEditListCost;
            set => SetProperty(
                () => CanEditListCost,
                ref _canEditListCost,
                value);
        }

        /// <summary>
        /// True while ListCost is null; the RequiredRule on ListCost names it as its disable
        /// switch, and NotNegativeRule carries no such switch.
        /// </summary>
        public bool DisableListCostValidation
        {
            get => !Model.ListCost.HasValue;
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(DisableListCostValidation))]
        [NotNegativeRule(Order = 1)]
        public decimal? ListCost
        {
            get => Model.ListCost;
            set => SetProperty(
                () => ListCost,
                () => Model.ListCost,
                Model,
                value);
        }

        /// <summary>
        /// Applies the discount as a percentage, then adds the expense: list cost 100, discount 10,
        /// expense 5 gives 100 × 0.9 + 5 = 95. With no discount the factor is 1, and a null list
        /// cost gives null.
        /// </summary>
        public decimal? DisplayListCost
        {
            get
            {
                int onePercent = 1;
                if (ListCost == null)
                {
                    return default(decimal?);
                }

                var discountPercent = Discount == null ? onePercent : 1.0m - (Discount / 100.0m);
                var discountAmount = ListCost * discountPercent;
                return discountAmount + (ExpenseAmount ?? decimal.Zero);
            }
        }

        /// <summary>
        /// Unlike DisplayListCost, no discount is applied to the last cost, only the expense is
        /// added.
        /// </summary>
        public decimal? DisplayLastCost
        {
            get
            {
                if (LastCost == null)
                {
                    return default(decimal?);
                }

                return LastCost + (ExpenseAmount ?? decimal.Zero);
            }
        }

        /// <summary>
        /// With a loaded unit of measure the last cost is shown per base unit with the default
        /// abbreviation: a last cost of 24 and Coef 12 show 2 per base unit. Without one, the raw
        /// last cost is shown.
        /// </summary>
        public string DisplayLastCostTooltip
        {
            get
            {
                var displayLastCostTooltip = Model?.UnitOfMeasure is not null
                    ? "Last Cost base UOM: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat,
                                                  Model?.UnitOfMeasure is not null
                                                      ? Model.LastCost / Model.UnitOfMeasure.Coef
                                                      : Model.LastCost) + " " + this.DefaultUnitOfMeasureAbbreviation
                    : "Last Cost: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat, Model?.LastCost);
                if (ExpenseAmount.HasValue && ExpenseAmount > 0)
                {
                    displayLastCostTooltip += $"\r\nExpense Cost: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat, ExpenseAmount ?? decimal.Zero);
                }
                return displayLastCostTooltip;
            }
        }

        /// <summary>
        /// Read-only; Map fills it from the requested item's DiscountAmount or from the linked
        /// vendor item.
        /// </summary>
        public decimal? Discount => Model.Discount;

        public decimal? TempListCost
        {
            get => _tempListCost;
            set => SetProperty(() => TempListCost, ref _tempListCost, value);
        }

        /// <summary>
        /// Same per-base-unit conversion as the last-cost tooltip, followed by the update date when
        /// known and the expense when above zero.
        /// </summary>
        public string DisplayListCostTooltip
        {
            get
            {
                var displayListCostTooltip = Model?.UnitOfMeasure is not null
                    ? "List Cost base UOM: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat,
                                                   Model?.UnitOfMeasure is not null
                                                       ? Model.ListCost / Model.UnitOfMeasure.Coef
                                                       : Model.ListCost) + " " + this.DefaultUnitOfMeasureAbbreviation
                    : "List Cost: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat, Model?.ListCost);

                var combinedTooltip = ItemVendorCostUpdateDate == null ? displayListCostTooltip : displayListCostTooltip + " updated at " + ItemVendorCostUpdateDate.Value.ToString("MM/dd/yyyy");
                if (ExpenseAmount.HasValue && ExpenseAmount > 0)
                {
                    combinedTooltip += $"\r\nExpense Cost: " + string.Format(RoundConstants.RateWithCurrencySymbolStringFormat, ExpenseAmount ?? decimal.Zero);
                }
                return combinedTooltip;
            }
        }

        /// <summary>
        /// Available quantity times the discounted list cost with expense, then RoundTotal:
        /// quantity 4 and DisplayListCost 95 give 380. Null when there is no list cost.
        /// </summary>
        public decimal? Amount
        {
            get
            {
                var qty = AvailableQty;
                var amount = DisplayListCost == null ? default(decimal?) : qty * DisplayListCost.GetValueOrDefault();

                return amount == null ? default(decimal?) : amount.Value.RoundTotal();
            }
        }

        public decimal? CustomerRate
        {
            get => Model.CustomerRate;
            // A real change hands this item to the vendor view model's BulkUpdateCustomerRate;
            // RecalculateCustomerRate with preventOthers writes the model directly to avoid that
            // call.
            set
            {
                if (SetProperty(
                    () => CustomerRate,
                    () => Model.CustomerRate,
                    Model,
                    value
                ))
                {
                    ParentViewModel.BulkUpdateCustomerRate(this);
                }
            }
        }

        /// <summary>
        /// Available quantity times customer rate, rounded with RoundTotal; null when no rate is
        /// set.
        /// </summary>
        public decimal? CustomerAmount
        {
            get
            {
                var qty = AvailableQty;
                var amount = CustomerRate is null ? default(decimal?) : qty * CustomerRate.GetValueOrDefault();
                
                return amount == null ? default(decimal?) : amount.Value.RoundTotal();
            }
        }

        public bool IsItemLocked
        {
            get => _isItemLocked;
            set => SetProperty(() => IsItemLocked, ref _isItemLocked, value);
        }

        public long? Id => Model.Id;

        public long ItemId
        {
            get => Model.ItemId;
            // ItemId and UnitOfMeasureId write straight to the model without change notification.
            set => Model.ItemId = value;
        }

        public long? UnitOfMeasureId
        {
            get => Model.UnitOfMeasureId;
            set => Model.UnitOfMeasureId = value;
        }

        public bool IsItemAvail
        {
            // A null value in the model reads as not available.
            get => Model.IsItemAvail.GetValueOrDefault();
            set
            {
                if (SetProperty(
                    () => IsItemAvail,
                    () => Model.IsItemAvail,
                    Model,
                    value
                ))
                {
                    // On change the vendor view model's parameterless RaisePropertyChanged is
                    // called so its aggregate bindings re-read.
                    ParentViewModel.RaisePropertyChanged();
                }
            }
        }

        public bool IsSelected
        {
            get => Model.IsSelected;
            // The setter runs the full dependent chain; SetIsSelected and Model.IsSelected writes
            // skip it.
            set
            {
                if (SetProperty(
                    () => IsSelected,
                    () => Model.IsSelected,
                    Model,
                    value
                ))
                {
                    RaiseIsSelectedDependentProperties();
                }
            }
        }

        /// <summary>
        /// Deselecting first clears the must-be-checked flag, then the quote request info is
        /// rebuilt and the vendor totals and select-all state refresh. With raiseHeavyChecks true
        /// the screen's vendor list is rebuilt through SetVendors and every vendor re-runs
        /// ValidateRequired; passing false skips this screen-wide part.
        /// </summary>
        public void RaiseIsSelectedDependentProperties(bool raiseHeavyChecks = true)
        {
            if (IsSelected is false)
            {
                DisableOneVendorCostMustBeChecked();
            }
            ChangeQuoteRequestInfo();
            ParentViewModel.RaiseAmounts();
            ParentViewModel.RaiseIsAll();
            if (raiseHeavyChecks)
            {
                ParentViewModel.RaisePropertyChanged();
                ParentViewModel.ParentViewModel.SetVendors();
                ParentViewModel.ParentViewModel.Vendors.ForEach(vendor => vendor.ValidateRequired());
                ParentViewModel.ParentViewModel.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Changes selection and notifies the binding without rebuilding quote request info or
        /// touching any parent.
        /// </summary>
        public void SetIsSelected(bool value)
        {
            Model.IsSelected = value;
            RaisePropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Placeholder entries (Id -1) are removed from both lists first, so a placeholder exists
        /// only while the item stays selected and is re-added below when the mode needs one. Each
        /// branch assigns a new CommonQuoteRequestInfoModel through the property, whose setter
        /// raises the dependent Has... flags when it reports a change.
        /// </summary>
        public void ChangeQuoteRequestInfo()
        {
            var oldPurchaseOrderInfo = QuoteRequestInfoModel?.PurchaseOrderInfos?.FirstOrDefault(c => c.Id == -1);
            var oldVendorQuoteOrderInfo = QuoteRequestInfoModel?.VendorQuoteInfos?.FirstOrDefault(c => c.Id == -1);

            if (oldPurchaseOrderInfo != null)
            {
                QuoteRequestInfoModel?.PurchaseOrderInfos?.Remove(oldPurchaseOrderInfo);
            }

            if (oldVendorQuoteOrderInfo != null)
            {
                QuoteRequestInfoModel?.VendorQuoteInfos?.Remove(oldVendorQuoteOrderInfo);
            }

            if(IsSelected)
            {
                // In purchase-order mode a draft placeholder is added only when no real purchase
                // order exists, that is, the list is null or every Id is null or -1. With a list
                // holding Id 7 the existing list is kept and no placeholder is added.
                if(ParentViewModel.ParentViewModel.IsCreatePo == true)
                {
                    if (QuoteRequestInfoModel?.PurchaseOrderInfos is null || QuoteRequestInfoModel.PurchaseOrderInfos.All(c => c.Id is null || c.Id.Value == -1))
                    {
                        var vendorQuoteInfos = QuoteRequestInfoModel?.VendorQuoteInfos ?? new List<VendorQuoteOrderInfoModel>();
                        QuoteRequestInfoModel = new CommonQuoteRequestInfoModel()
                        {
                            VendorQuoteInfos = vendorQuoteInfos,
                            PurchaseOrderInfos = new List<PurchaseOrderInfoModel>() {new PurchaseOrderInfoModel()
                            {
                                Id = -1,
                                SaleOrderItemId = SaleOrderItemId,
                                Status = PurchaseOrder.PurchaseOrderStatus.Draft,
                                VendorId = ParentViewModel.VendorId
                            }},
                        };
                    }
                    else
                    {
                        var quoteRequestInfo = new CommonQuoteRequestInfoModel()
                        { PurchaseOrderInfos = QuoteRequestInfoModel.PurchaseOrderInfos, VendorQuoteInfos = QuoteRequestInfoModel.VendorQuoteInfos };
                        QuoteRequestInfoModel = quoteRequestInfo;
                    }
                }
                else if (ParentViewModel.ParentViewModel.IsAvailableOrder == true
                         || ParentViewModel.ParentViewModel.IsRateQuote == true)
                {
                    if (QuoteRequestInfoModel?.VendorQuoteInfos is null || QuoteRequestInfoModel.VendorQuoteInfos.All(c => c.Id is null || c.Id.Value == -1))
                    {
                        var purchaseOrderInfos = QuoteRequestInfoModel?.PurchaseOrderInfos ?? new List<PurchaseOrderInfoModel>();
                        QuoteRequestInfoModel = new CommonQuoteRequestInfoModel()
                        {
                            PurchaseOrderInfos = purchaseOrderInfos,
                            VendorQuoteInfos = new List<VendorQuoteOrderInfoModel>() {new VendorQuoteOrderInfoModel()
                            {
                                Id = -1,
                                SaleOrderItemId = SaleOrderItemId,
                                Status = VendorQuoteStatus.Updated,
                                VendorId = ParentViewModel.VendorId,
                                QuoteType = ParentViewModel.ParentViewModel.IsAvailableOrder ? VendorQuoteType.AvailableOrder : VendorQuoteType.RateQuote
                            }},
                        };
                    }
                    else
                    {
                        var quoteRequestInfo = new CommonQuoteRequestInfoModel()
                        { PurchaseOrderInfos = QuoteRequestInfoModel.PurchaseOrderInfos, VendorQuoteInfos = QuoteRequestInfoModel.VendorQuoteInfos };
                        QuoteRequestInfoModel = quoteRequestInfo;
                    }
                }
                else
                {
                    // In any other mode a selected item is marked Skip with both lists kept;
                    // RaiseItemColors reads Skip to reselect items in skip-PO mode.
                    var quoteRequestInfo = new CommonQuoteRequestInfoModel()
                    { PurchaseOrderInfos = QuoteRequestInfoModel.PurchaseOrderInfos, VendorQuoteInfos = QuoteRequestInfoModel.VendorQuoteInfos , Skip = true};
                    QuoteRequestInfoModel = quoteRequestInfo;
                }
            }
            else
            {
                // Deselection keeps both lists minus the removed placeholders and leaves Skip
                // unset.
                var quoteRequestInfo = new CommonQuoteRequestInfoModel()
                { PurchaseOrderInfos = QuoteRequestInfoModel?.PurchaseOrderInfos, VendorQuoteInfos = QuoteRequestInfoModel?.VendorQuoteInfos};
                QuoteRequestInfoModel = quoteRequestInfo;
            }
        }

        public bool OneVendorCostMustBeChecked
        {
            get => _oneVendorCostMustBeChecked;
            set => SetProperty(() => OneVendorCostMustBeChecked, ref _oneVendorCostMustBeChecked, value);
        }

        /// <summary>
        /// Green needs GetTotalDays of the update date between 0 and 30 inclusive; a missing date
        /// counts as 0 and so can qualify. The item must also be available with a list cost above
        /// zero.
        /// </summary>
        public bool IsGreen => (Model.ItemVendorCostUpdateDate.HasValue ? Model.ItemVendorCostUpdateDate.GetValueOrDefault().GetTotalDays() : 0) >= 0 
                               && (Model.ItemVendorCostUpdateDate.HasValue ? Model.ItemVendorCostUpdateDate.GetValueOrDefault().GetTotalDays() : 0) <= 30 
                               && IsItemAvail 
                               && ListCost.HasValue
                               && ListCost.Value > decimal.Zero;
        /// <summary>
        /// Orange needs an update date with GetTotalDays strictly between 30 and 60, so 30 stays
        /// green and 60 matches neither, plus availability and a positive list cost.
        /// </summary>
        public bool IsOrange => Model.ItemVendorCostUpdateDate.HasValue == true 
                                && Model.ItemVendorCostUpdateDate.GetValueOrDefault().GetTotalDays() > 30 
                                && Model.ItemVendorCostUpdateDate.GetValueOrDefault().GetTotalDays() < 60 
                                && IsItemAvail 
                                && ListCost.HasValue
                                && ListCost.Value > decimal.Zero;
        public bool IsBlack => Model.ItemVendorCostUpdateDate.HasValue == true 
                               && Model.ItemVendorCostUpdateDate.GetValueOrDefault().GetTotalDays() > 30 
                               && Model.ItemVendorCostUpdateDate.GetValueOrDefault().GetTotalDays() < 60 
                               && IsItemAvail 
                               && ListCost.HasValue
                               && ListCost.Value > decimal.Zero;
        /// <summary>
        /// Shows 0 days when no update date is known.
        /// </summary>
        public string UpdatedDateCountDays => $"Updated {(Model.ItemVendorCostUpdateDate.HasValue ? Model.ItemVendorCostUpdateDate.GetValueOrDefault().GetTotalDays() : 0)} days ago";

        public DateTime? ItemVendorCostUpdateDate => Model.ItemVendorCostUpdateDate;

        public DateTime? DeliveryDateTime => Model.DeliveryDateTime;

        /// <summary>
        /// Quantity times the stored quoted cost, unrounded, independent of list cost, discount and
        /// expense.
        /// </summary>
        public decimal Total => Model.AvailableQty * Model.Cost;

        public bool RequestedToBeUnassigned => Model.RequestedToBeUnassigned;
        public VendorQuoteItemStatus Status => Model.Status;

        /// <summary>
        /// Reads null once the target is collected or after DestroyInternal; most members
        /// dereference it without a check.
        /// </summary>
        public ApproveVendorQuoteViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<ApproveVendorQuoteViewModel>(value); }

        public bool IsAllSelectedVisible
        {
            get => _isAllSelectedVisible;
            set => SetProperty(() => IsAllSelectedVisible, ref _isAllSelectedVisible, value);
        }

        /// <summary>
        /// Copied from the model at the end of Map; it picks the requested item in GetRequestedItem
        /// and gates LoadMargins.
        /// </summary>
        public long? SaleOrderItemId { get; set; }

        /// <summary>
        /// Blocks interaction when this sale order item is among the screen's existing sale order
        /// items; a null list or a null SaleOrderItemId leaves it interactive.
        /// </summary>
        public bool IsHitTestVisible
        {
            get => ParentViewModel?.ParentViewModel?.ExistingSaleOrderItems is not null
                ? !(SaleOrderItemId is not null && ParentViewModel.ParentViewModel.ExistingSaleOrderItems.Contains(SaleOrderItemId.Value))
                : true;
        }

        public CommonQuoteRequestInfoModel QuoteRequestInfoModel
        {
            get => Model.QuoteRequestInfoModel;
            set
            {
                if (SetProperty(
                    () => QuoteRequestInfoModel,
                    () => Model.QuoteRequestInfoModel,
                    Model,
                    value
                ))
                {
                    RaisePropertyChanged(nameof(HasQuoteRequestInfoModelItemsInAnyState));
                    RaisePropertyChanged(nameof(HasQuoteRequestPurchaseOrderInfosAtNonDraft));
                    RaisePropertyChanged(nameof(HasQuoteRequestPurchaseOrderInfosAtDraft));
                    RaisePropertyChanged(nameof(HasQuoteRequestVendorQuoteInfosAtNonDraft));
                    RaisePropertyChanged(nameof(HasQuoteRequestVendorQuoteInfosAtDraft));
                    RaisePropertyChanged(nameof(IsAllSelectedVisible));
                    RaisePropertyChanged(nameof(PurchaseOrdersCount));
                }
            }
        }

        /// <summary>
        /// True when either list holds any entry, placeholders included.
        /// </summary>
        public bool HasQuoteRequestInfoModelItemsInAnyState 
            => QuoteRequestInfoModel is not null && (
                   QuoteRequestInfoModel.PurchaseOrderInfos?.Count > 0
                   || QuoteRequestInfoModel.VendorQuoteInfos?.Count > 0);

        /// <summary>
        /// A non-draft purchase order has a real Id (not null, not -1) and is not Void; any one
        /// such entry is enough.
        /// </summary>
        public bool HasQuoteRequestPurchaseOrderInfosAtNonDraft => QuoteRequestInfoModel?.PurchaseOrderInfos?.FirstOrDefault(c =>
                c.Id.HasValue 
                && c.Id.GetValueOrDefault() != -1 
                && c.Status != PurchaseOrder.PurchaseOrderStatus.Void)
            is not null;
        /// <summary>
        /// Counts the same real, non-void purchase orders; 0 when the info or its list is null.
        /// </summary>
        public int PurchaseOrdersCount =>
            QuoteRequestInfoModel?.PurchaseOrderInfos?.Where(c =>
                c.Id.HasValue
                && c.Id.GetValueOrDefault() != -1
                && c.Status != PurchaseOrder.PurchaseOrderStatus.Void).Count() ?? 0;
        /// <summary>
        /// True when a placeholder purchase order (Id -1) is present.
        /// </summary>
        public bool HasQuoteRequestPurchaseOrderInfosAtDraft => QuoteRequestInfoModel?.PurchaseOrderInfos?.FirstOrDefault(c => c.Id.HasValue && c.Id.Value == -1) is not null;
        /// <summary>
        /// Unlike the purchase-order check, this needs exactly one real vendor quote outside
        /// NoQuote and DidNotQuote; two such quotes make it false.
        /// </summary>
        public bool HasQuoteRequestVendorQuoteInfosAtNonDraft =>
            QuoteRequestInfoModel?.VendorQuoteInfos?.Count(c =>
                                                               c.Id.HasValue &&
                                                               c.Id.GetValueOrDefault() != -1 &&
                                                               ((VendorQuoteStatus?)c.Status)
                                                               .NotIn(VendorQuoteStatus.NoQuote,
                                                                      VendorQuoteStatus.DidNotQuote)) == 1;
        /// <summary>
        /// Also needs exactly one placeholder vendor quote, not merely any.
        /// </summary>
        public bool HasQuoteRequestVendorQuoteInfosAtDraft => QuoteRequestInfoModel?.VendorQuoteInfos?.Count(c =>
            c.Id.HasValue && c.Id.Value == -1) == 1;

        /// <summary>
        /// Cached margins for this vendor; LoadMargins reuses them and reloads only when the cache
        /// is null or empty.
        /// </summary>
        public IList<VendorRateMarginModel> VendorRateMargins { get; set; }
        #endregion

        #region Methods
        
        /// <summary>
        /// Sets the list cost and refreshes the displays and vendor totals only: no customer-rate
        /// recalculation, no service update and no BulkUpdateListCost, unlike ApplyListCostExecute.
        /// </summary>
        public void SafeUpdateListCost(decimal? cost)
        {
            ListCost = cost;
            RaisePropertyChanged(() => DisplayListCost);
            RaisePropertyChanged(() => DisplayListCostTooltip);
            ParentViewModel.RaiseAmounts();
        }

        /// <summary>
        /// With OverrideVendorMarkup the requested item's selected price-level rate is used as is,
        /// and the method returns before CustomerAmount and the vendor totals are refreshed.
        /// Otherwise a non-zero margin goes through CustomerPriceHelper, as margin or markup by
        /// _isMarginMode, and a zero margin passes the list cost through.
        /// </summary>
        public void RecalculateCustomerRate(bool preventOthers = false)
        {
            decimal? calulatedPrice;
            if (Model.OverrideVendorMarkup)
            {
                var displayedRate = GetRequestedItem().SelectedPriceLevelRate?.Rate;
                if (preventOthers)
                {
                    // preventOthers writes the model and notifies only this binding, keeping
                    // BulkUpdateCustomerRate from firing.
                    Model.CustomerRate = displayedRate;
                    RaisePropertyChanged(() => CustomerRate);
                }
                else
                {
                    CustomerRate = displayedRate;
                }
                return;
            }
            if (Model.Margin != decimal.Zero)
            {
                calulatedPrice = _isMarginMode 
                    ? CustomerPriceHelper.CalculateRateByMargin(ListCost, Model.Margin)
                    : CustomerPriceHelper.CalculateRateByMarkup(ListCost, Model.Margin);
            }
            else
            {
                calulatedPrice = ListCost;
            }
            
            // With two-digit rounding a null price becomes 0 through GetValueOrDefault before
            // RoundTotal; without it null stays null.
            calulatedPrice = _twoDigitsRound ? calulatedPrice.GetValueOrDefault().RoundTotal() : calulatedPrice;
            
            if (preventOthers)
            {
                Model.CustomerRate = calulatedPrice;
                RaisePropertyChanged(() => CustomerRate);
            }
            else
            {
                CustomerRate = calulatedPrice;
            }
            RaisePropertyChanged(nameof(CustomerAmount));
            ParentViewModel.RaiseAmounts();
        }

        /// <summary>
        /// Needs ParentViewModel and its parent set, as it reads the screen status and the vendor
        /// id. A non-null model is this vendor's saved line; null means the vendor has no line for
        /// the requested item, so the fresh model from InitModel is filled from the requested item
        /// and marked unavailable.
        /// </summary>
        public void Map(ApproveVendorQuoteItemModel model, ApproveTenderOrderItemModel quoteRequestItemModel, IList<LinkedVendorItemModel> linkedItems, bool isMarginMode, bool twoDigitsRound)
        {
            InitModel();

            _isMarginMode = isMarginMode;
            _twoDigitsRound = twoDigitsRound;
            if (model is not null)
            {
                Model = model;
                Model.SaleOrderItemId = quoteRequestItemModel.SaleOrderItemId.GetValueOrDefault();
                UnitOfMeasureId = quoteRequestItemModel.UnitOfMeasureId;
                UnitOfMeasureAbbreviation = quoteRequestItemModel.UnitOfMeasureAbbreviation;
                // While managing order items the full original quantity is offered and a missing
                // availability defaults to true.
                if(ParentViewModel.ParentViewModel.Status == TenderOrderStatus.ManageOrderItems)
                {
                    this.IsItemAvail = model.IsItemAvail ?? true;
                    AvailableQty = quoteRequestItemModel.OriginalQty;
                }
                else
                {
                    // A line asked to be unassigned offers nothing; otherwise a saved line (with
                    // an Id) keeps its quantity and an unsaved one offers the original quantity.
                    if (model.RequestedToBeUnassigned == true)
                    {
                        AvailableQty = 0;
                    }
                    else
                    {
                        AvailableQty = model.Id != null ? model.AvailableQty : quoteRequestItemModel.OriginalQty;
                    }
                    // The stored flag wins; when it is null the line counts as available only if
                    // quoted and not asked to be unassigned. Status Quoted with no unassign
                    // request gives true.
                    this.IsItemAvail = model.IsItemAvail ?? model.Status == VendorQuoteItemStatus.Quoted && model.RequestedToBeUnassigned != true;
                }
            }
            else
            {
                AvailableQty = quoteRequestItemModel.OriginalQty;
                ItemId = quoteRequestItemModel.ItemId;
                UnitOfMeasureId = quoteRequestItemModel.UnitOfMeasureId;
                UnitOfMeasureAbbreviation = quoteRequestItemModel.UnitOfMeasureAbbreviation;
                Model.Discount = quoteRequestItemModel.DiscountAmount;
                Model.DiscountRate = quoteRequestItemModel.DiscountRate;
                Model.CustomerRate = quoteRequestItemModel.CustomerRate;
                Model.SaleOrderItemId = quoteRequestItemModel.SaleOrderItemId.GetValueOrDefault();
                IsItemAvail = false;
            }
            // Child lines of a locked parent and header lines are locked.
            IsItemLocked = quoteRequestItemModel.IsParentLockedItem || quoteRequestItemModel.IsHeader;
            SaleOrderItemId = Model.SaleOrderItemId;

            // An exact link matches item, vendor and unit of measure, has an Id and belongs to
            // this saved quote line (VendorQuoteItemId equals the model Id).
            var linkedDataItem = linkedItems.FirstOrDefault(c =>
                c.ItemId == quoteRequestItemModel.ItemId
                && c.VendorId == ParentViewModel.VendorId
                && c.UnitOfMeasureId == quoteRequestItemModel.UnitOfMeasureId
                && c.Id != null && c.VendorQuoteItemId == Model.Id);

            if (linkedDataItem is not null)
            {
                IsItemAvail = true;
                Model.Discount = linkedDataItem.Discount;
                // A saved line with a non-zero cost keeps that cost as list cost; otherwise the
                // linked list cost is used.
                ListCost = model is not null && model.Id != null && model.Cost != decimal.Zero ? model.Cost : linkedDataItem.ListCost;
                LastCost = linkedDataItem.LastCost;
                // The list cost is editable unless the link says not to update cost automatically
                // and the line is unsaved.
                CanEditListCost = !linkedDataItem.DontUpdateCostAutomatically || Model.Id != null;
            }
            else
            {
                // Without an exact match a looser match on item, vendor and unit only decides
                // editability; no link at all leaves it editable.
                linkedDataItem = linkedItems.FirstOrDefault(c =>
                    c.ItemId == quoteRequestItemModel.ItemId
                    && c.VendorId == ParentViewModel.VendorId
                    && c.UnitOfMeasureId == quoteRequestItemModel.UnitOfMeasureId);

                CanEditListCost = !(linkedDataItem?.DontUpdateCostAutomatically ?? false) || Model.Id != null;
            }
        }

        /// <summary>
        /// Preloaded margins can be passed so each item skips its own load. The rate is then
        /// recomputed with preventOthers, so BulkUpdateCustomerRate is not triggered.
        /// </summary>
        public async Task<bool> LoadCostAndMargins(IList<VendorRateMarginModel> vendorRateMargins = null)
        {
            await LoadMargins(this, vendorRateMargins);
            RecalculateCustomerRate(preventOthers: true);
            ParentViewModel.RaiseAmounts();
            return true;
        }

        /// <summary>
        /// Matches by sale order item when known, otherwise by item and unit of measure; the result
        /// can be null.
        /// </summary>
        public ApproveQuoteRequestItemViewModel GetRequestedItem()
        {
            return SaleOrderItemId is not null
                ? ParentViewModel.ParentViewModel.RequestedItems?.FirstOrDefault(x => x.SaleOrderItemId == SaleOrderItemId)
                : ParentViewModel.ParentViewModel.RequestedItems.FirstOrDefault(x => x.ItemId == this.ItemId && x.UnitOfMeasureId == this.UnitOfMeasureId);
        }

        /// <summary>
        /// Falls back to the custom price level when no requested item matches.
        /// </summary>
        public PriceLevelType GetPriceLevel()
        {
            return GetRequestedItem()?.PriceLevelType ?? PriceLevelType.PriceLevelCustom;
        }

        /// <summary>
        /// As async void this returns to the caller at the 100 ms delay, so the caller continues
        /// before the updates below run. Selection is then restored on the model directly, without
        /// the dependent chain, from what the quote request info already holds for the active mode.
        /// </summary>
        public async void RaiseItemColors()
        {
            await Task.Delay(100);

            RaisePropertyChanged(nameof(IsGreen));
            RaisePropertyChanged(nameof(IsOrange));
            RaisePropertyChanged(nameof(IsBlack));
            RaisePropertyChanged(nameof(HasQuoteRequestInfoModelItemsInAnyState));

            // In purchase-order mode only a draft placeholder keeps the item selected; a real
            // purchase order or none leaves it deselected.
            if(ParentViewModel.ParentViewModel.IsCreatePo == true)
            {
                if (HasQuoteRequestPurchaseOrderInfosAtDraft)
                {
                    Model.IsSelected = true;
                }
                else if (HasQuoteRequestPurchaseOrderInfosAtNonDraft)
                {
                    Model.IsSelected = false;
                }
                else
                {
                    Model.IsSelected = false;
                }
            }
            else if(ParentViewModel.ParentViewModel.IsRateQuote == true
                    || ParentViewModel.ParentViewModel.IsAvailableOrder == true)
            {
                if (HasQuoteRequestVendorQuoteInfosAtDraft)
                {
                    Model.IsSelected = true;
                }
                else if (HasQuoteRequestVendorQuoteInfosAtNonDraft)
                {
                    Model.IsSelected = false;
                }
                else
                {
                    Model.IsSelected = false;
                }
            }
            else if (ParentViewModel.ParentViewModel.IsSkipPo == true)
            {
                if (QuoteRequestInfoModel?.Skip == true)
                {
                    Model.IsSelected = true;
                }
                else
                {
                    Model.IsSelected = false;
                }
            }
            else
            {
                Model.IsSelected = false;
            }

            IsAllSelectedVisible = true;

            RaisePropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Changes only the model; callers raise the binding later through RaiseDeselect.
        /// </summary>
        public void Deselect()
        {
            Model.IsSelected = false;
        }

        public void RaiseDeselect()
        {
            RaisePropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Refreshes Margin and OverrideVendorMarkup without recalculating the customer rate.
        /// </summary>
        public async Task UpdateCurrentMargin()
        {
            await LoadMargins(this);
        }
        #endregion

        #region 'Private' methods

        /// <summary>
        /// Sets the field directly so no change check runs, then notifies the binding.
        /// </summary>
        internal void DisableOneVendorCostMustBeChecked()
        {
            _oneVendorCostMustBeChecked = false;
            RaisePropertyChanged(nameof(OneVendorCostMustBeChecked));
        }

        #endregion

        #region Overrides

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Builds the delivery text from the date and its from/to range, with the NoDate
            // resource when the helper returns null.
            DeliveryDateAndTime =
                DateFromToHelper.GetShortDateAndTime(Model.DeliveryDateTime, Model.DeliveryDateTimeFrom, Model.DeliveryDateTimeTo) ??
                Dictionary.NoDate;

            // The unit of measure and its default abbreviation are loaded only when not yet
            // present and an id is known.
            if (Model.UnitOfMeasure is null && Model.UnitOfMeasureId.HasValue)
            {
                Model.UnitOfMeasure = await _unitOfMeasureService.LoadById(Model.UnitOfMeasureId.Value);
                DefaultUnitOfMeasureAbbreviation = await _unitOfMeasureService.GetDefaultAbbreviationByMeasureSetIdAsync(Model.UnitOfMeasureId.Value);
            }

            // Seeds the editor per base unit: list cost 24 with Coef 12 gives 2.
            TempListCost = Model?.UnitOfMeasure is not null
                ? Model.ListCost / Model.UnitOfMeasure.Coef
                : Model.ListCost;

            return true;
        }

        protected override void DestroyInternal()
        {
            // The parent reference is dropped before base teardown.
            ParentViewModel = null;

            base.DestroyInternal();
        }

        #endregion

        #region 'Private' methods

        /// <summary>
        /// Leaves edit mode first, then converts the typed value back to the line's unit: 2 with
        /// Coef 12 gives 24, and an empty editor gives 0. An unchanged value stops here with no
        /// service call.
        /// </summary>
        private async Task ApplyListCostExecute()
        {
            ListCostEditing = false;

            var newListCost = TempListCost is not null
                ? Model?.UnitOfMeasure is not null
                    ? TempListCost * Model.UnitOfMeasure.Coef
                    : TempListCost
                : 0;

            if (ListCost == newListCost)
            {
                return;
            }

            ListCost = newListCost;

            RaisePropertyChanged(() => DisplayListCost);
            RaisePropertyChanged(() => DisplayListCostTooltip);
            RaisePropertyChanged(() => Amount);
            // Recalculated without preventOthers, so a changed customer rate also reaches
            // BulkUpdateCustomerRate.
            RecalculateCustomerRate();

            IsBestPrice = true;

            // The service receives TempListCost as typed, the per-base-unit figure, not the
            // converted ListCost.
            await PushListCostUpdate(TempListCost);
            Model.ItemVendorCostUpdateDate = DateTime.Now;
            // Update date and availability are written to the model directly, so they raise no
            // notifications here.
            Model.IsItemAvail = true;

            ParentViewModel.BulkUpdateListCost(this);            
        }

        /// <summary>
        /// Sends one item price for this vendor, with a null cost sent as 0 and the quote line id
        /// taken from the first vendor quote info that has one, or null.
        /// </summary>
        private async Task<bool> PushListCostUpdate(decimal? cost)
        {
            return await _vendorItemsService.UpdatePricesAsync(new UpdateVendorItemsPriceModel
            {
                VendorId = ParentViewModel.VendorId,
                ItemPrices = new []
                {
                    new ItemPriceModel
                    {
                        ItemId = Model.ItemId,
                        VendorCost = cost ?? 0,
                        VendorQuoteItemId = this.Model.QuoteRequestInfoModel?.VendorQuoteInfos?.FirstOrDefault(x => x.VendorQuoteItemId != null)?.VendorQuoteItemId
                    },
                }
            });
        }

        /// <summary>
        /// Only a successful link marks the item available; null costs become 0 while existing ones
        /// are kept, then margins and customer rate are refreshed and the screen re-sorts its
        /// vendors.
        /// </summary>
        private async Task AssignVendorToItem()
        {
            if (await LinkVendorsToItemsAsync(new List<long> { ItemId }))
            {
                IsItemAvail = true;
                LastCost ??= 0;
                ListCost ??= 0;

                await LoadMargins(this);
                RecalculateCustomerRate();
                ParentViewModel.ParentViewModel.SortVendors(true);
            }
        }
        
        /// <summary>
        /// Builds a request linking this one vendor to the given items.
        /// </summary>
        private async Task<bool> LinkVendorsToItemsAsync(List<long> itemIds)
        {
            var model = new LinkVendorsToItemsModel()
            {
                ItemIds = itemIds,
                Vendors = new List<LinkedVendorModel>()
                {
                    new LinkedVendorModel()
                    {
                        VendorId = ParentViewModel.VendorId
                    }
                }
            };

            return await _vendorItemsService.LinkVendorsToItemsAsync(model);
        }

        /// <summary>
        /// One service call links every item of the vendor view model. Updates run between
        /// ChangeSuppressProperty(true) and (false), and each item then raises IsItemAvail,
        /// LastCost and ListCost once.
        /// </summary>
        private async Task AssignVendorToAll()
        {
            var itemIds = ParentViewModel.VendorItems.Select(c => c.ItemId).ToList();

            if (await LinkVendorsToItemsAsync(itemIds))
            {
                ParentViewModel.VendorItems.ForEach(vendorItem => vendorItem.ChangeSuppressProperty(true));

                foreach (var vm in ParentViewModel.VendorItems)
                {
                    vm.IsItemAvail = true;
                    vm.LastCost ??= 0;
                    vm.ListCost ??= 0;

                    // LoadMargins uses this item's SaleOrderItemId, cache and requested item, but
                    // writes the result into vm's model.
                    await LoadMargins(vm);
                }

                ParentViewModel.VendorItems.ForEach(vendorItem =>
                {
                    vendorItem.ChangeSuppressProperty(false);

                    vendorItem.RaisePropertyChanged(() => vendorItem.IsItemAvail);
                    vendorItem.RaisePropertyChanged(() => vendorItem.LastCost);
                    vendorItem.RaisePropertyChanged(() => vendorItem.ListCost);
                });
            }
        }
        
        /// <summary>
        /// Returns at once, leaving the margin unchanged, when this item has no sale order item. A
        /// supplied list is filtered to this vendor; otherwise the service is called only when the
        /// cache is empty.
        /// </summary>
        private async Task LoadMargins(ApproveVendorQuoteItemViewModel vm, IList<VendorRateMarginModel> vendorRateMargins = null)
        {
            if (SaleOrderItemId is null)
            {
                return;
            }

            if (vendorRateMargins is not null && vendorRateMargins.Any())
            {
                VendorRateMargins = vendorRateMargins.Where(c => c.VendorId == ParentViewModel.VendorId).ToList();
            }
            else if (VendorRateMargins == null || !VendorRateMargins.Any())
            {
                VendorRateMargins = await _vendorService.LoadMargins(ParentViewModel.VendorId, SaleOrderItemId);
            }
            var priceLevel = GetRequestedItem();
            // The margin is the percent for the requested item's price level, or 0 when none
            // matches; override is on when any entry for the vendor asks for it.
            vm.Model.Margin = VendorRateMargins?.FirstOrDefault(x => x.PriceLevelType == priceLevel?.PriceLevelType)?.Percent ?? 0;
            vm.Model.OverrideVendorMarkup = VendorRateMargins?.Any(x => x.OverrideVendorMarkup) ?? false;
        }
        
        void ShowVendorItem()
        {
            // In customer-rate display the customer's item is shown instead of the vendor's.
            if (ParentViewModel.ParentViewModel.CustomerPriceShowType == ComparePrices.CustomerPriceShowType.CustomerRate)
            {
                ShowCustomerItem();
                return;
            }

            Messenger.Send(EventMessageTypes.OpenVendorItemDetails, new OMS.Domain.Navigation.Vendor.ShowVendorModel
            {
                Id = ParentViewModel.VendorId,
                ItemName = GetRequestedItem()?.ItemName
            });
        }

        void ShowCustomerItem()
        {
            Messenger.Send(EventMessageTypes.OpenCustomerItemDetails, new OMS.Domain.Navigation.Customer.ShowCustomerModel
            {
                Id = ParentViewModel.ParentViewModel.CustomerId,
                ItemName = GetRequestedItem()?.ItemName
            });
        }
        
        /// <summary>
        /// Does nothing without quote request info or when both its lists are null.
        /// </summary>
        void OpenRelatedOrder(BusinessObjectType businessObjectType)
        {
            if(QuoteRequestInfoModel == null)
            {
                return;
            }

            if (QuoteRequestInfoModel.VendorQuoteInfos == null && QuoteRequestInfoModel.PurchaseOrderInfos == null)
            {
                return;
            }

            // A purchase order opens only when exactly one entry has a positive Id, which leaves
            // out the -1 placeholder; the first entry in the list is opened.
            if (QuoteRequestInfoModel.PurchaseOrderInfos?.Count(x => x.Id > 0) == 1 && businessObjectType == BusinessObjectType.PurchaseOrder)
            {
                var purchaseOrder = QuoteRequestInfoModel.PurchaseOrderInfos.FirstOrDefault();
                ParentViewModel.OpenRelatedOrder(purchaseOrder.Id, BusinessObjectType.PurchaseOrder);
            }
            else if (QuoteRequestInfoModel.VendorQuoteInfos?.Any() == true && businessObjectType == BusinessObjectType.VendorQuote)
            {
                var vendorQuote = QuoteRequestInfoModel.VendorQuoteInfos.FirstOrDefault();
                ParentViewModel.OpenRelatedOrder(vendorQuote.Id, BusinessObjectType.VendorQuote);
            }
        }

        #endregion
    }
}

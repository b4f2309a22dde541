/*
 * Handles the discount, loading, cost-warning, status and teardown logic of a sale order item view
 * model. SetDiscount and OpenDiscount both either clear the discount fields or pass the requested
 * rate and amount into ApplyDiscount. ApplyDiscount gets the discount from DiscountManager, caps
 * it, stores it, then has the parent order recompute its totals, its has-discount flag and its
 * payment term amounts. Map loads a SaleOrderItemModel and builds the item's derived UI and
 * validation state from it. It assigns Model before anything reads it and needs ParentViewModel
 * already set. DestroyInternal releases the price-level rows and event subscriptions the item
 * holds.
 */
#nullable enable
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.SaleOrder.Edit.Converters;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>, IDiscountableItemModel, ITaxableItemViewModel, ICalculateSubtotalWithDimensionHeader
    {
        /// <summary>
        /// Applies a discount result supplied from outside the dialog; the delete branch here only
        /// clears fields and calls CalculateAmount, without the group-item and parent
        /// recalculations made by OpenDiscount's delete branch.
        /// </summary>
        public void SetDiscount(DiscountPriceResult discountResult)
        {
            if (discountResult.Delete)
            {
                IsDiscountApplied = false;
                DiscountRate = null;
                DiscountAmount = null;
                DiscountTaxable = false;
                CalculateAmount();
                return;
            }

            // A copy of the requested amount is passed by ref so ApplyDiscount can cap the
            // computed amount at it; a missing rate is passed as 0.
            var original = discountResult.DiscountAmount;
            this.ApplyDiscount(discountResult.DiscountRate ?? 0, ref original, discountResult.DiscountTaxable, discountResult.DiscountAmount);
        }

        public virtual void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null)
        {
            // A null line Amount is treated as 0 when the manager computes the discount.
            var discountResult = this.DiscountManager.ApplyDiscount(new ApplyDiscountModel
            {
                Rate = rate,
                OriginalAmount = this.Amount ?? 0,
                Amount = discountAmount
            }, false);
            var amount = discountResult.DiscountAmount;

            // Caps the discount at the requested amount, e.g. original 10 and computed 12 gives
            // original -2, excess 2, so original ends at 0 and amount at 10; a smaller computed
            // amount passes through unchanged.
            if (original != null)
            {
                original -= amount;
                if (original < 0)
                {
                    var excess = Math.Abs(original.Value);
                    original += excess;
                    amount -= excess;
                }
            }

            this.DiscountRate = rate;
            this.DiscountAmount = amount;
            this.DiscountTaxable = taxable;

            this.IsDiscountApplied = true;

            // The item's own total is updated before the parent recalculates order totals,
            // discount flags and payment term amounts.
            this.UpdateTotalAmount();

            this.ParentViewModel.CalculateTotalAmount();
            this.RaisePropertiesChanged();
            this.ParentViewModel.CheckItemsHasDiscount();
            this.ParentViewModel.ChangePaymentTermAmounts(false, this);
        }

        /// <summary>
        /// Requires ParentViewModel to be set, because it is dereferenced whenever the model has an
        /// Item.
        /// </summary>
        public virtual void Map(SaleOrderItemModel model)
        {
            // Model is assigned first because every later step reads from it; OriginalQty and
            // OriginalRate keep the loaded values.
            Model = model;
            OriginalQty = model.Qty;
            OriginalRate = Model.Rate;

            // set as discount
            if (model.DiscountAmount.HasValue)
            {
                // The flag is only ever set here, never cleared, so a model without a discount
                // amount leaves the current value as it is.
                IsDiscountApplied = true;
            }

            if (model.Item != null)
            {
                // Not awaited, so Map carries on while the price levels are mapped.
                _ = MapPriceLevels(model.Item.AdditionalInfo);

                IsEmptyItem = false;

                ParentViewModel.UpdateCounts();

                IsHeader = model.Item.IsHeader;
            }

            // Any null in the chain yields false.
            HasUomExtendedSettings = Model.Item?.AdditionalInfo?.HasUomExtendedSettings == true;

            // Builds a three-line message from item cost, average cost and list cost.
            this.RateInfoMessage = string.Format(Resources.Dictionary.m_saleOrderItemRateInfoMessage,
                                                 RoundHelper.FormatRateString(Model.ItemCost), Environment.NewLine,
                                                 RoundHelper.FormatRateString(Model?.Item?.AdditionalInfo?.AvgCost),
                                                 Environment.NewLine,
                                                 RoundHelper.FormatRateString(Model?.Item?.AdditionalInfo?.ListCost));

            // With no carton CBM rule selected, PiecesPerUnit becomes null and HasPiecePerUnitRule
            // false.
            this.PiecesPerUnit = this.SelectedCartonCBMRule?.PiecesPerUnit;
            this.HasPiecePerUnitRule = this.PiecesPerUnit.HasValue;
            CalculateWeight();
            UpdateTotalAmount();

            InitValidationManager(true);

            // Units of measure are usable when the item has a base unit, or when an already saved
            // line (one with an Id) carries its own unit.
            CanUseUnitsOfMeasure = model.Item?.AdditionalInfo?.UnitOfMeasure != null || (model.Id.HasValue && model.UnitOfMeasure != null);
            IsInventoryOrCustomAssemblyItem = SelectedItemShortModel != null && SelectedItemShortModel.Type.IsInventoryOrAssembly();

            UpdateDamaged();
            UpdateAvailableQty(false, false);
            this.TryCreateNotes(true);
            this.TryCreateDescriptions();

            Tags ??= [];

            RaisePropertyChanged(() => CanUseUnitsOfMeasure, false, true);
            this.Validate(() => this.SelectedUnitOfMeasure);
            this.UpdateFields();
            this.UpdateIsCasedUom();

            // Prefers the description marked ShowAsDefault, else the first one; the empty property
            // name subscribes the handler to changes of every property.
            var defaultDescription = this.Descriptions?.FirstOrDefault(x => x.ShowAsDefault) ?? this.Descriptions?.FirstOrDefault();
            if (defaultDescription != null)
            {
                PropertyChangedEventManager.AddHandler(defaultDescription, this.DefaultDescription_PropertyChanged, string.Empty);
            }
        }

        /// <summary>
        /// Settings are editable only for a non-empty item with a selected item, on an order that
        /// is not ECommerce.
        /// </summary>
        public virtual void UpdateCanEditSettings() => this.CanEditSettings = !IsEmptyItem && this.SelectedItemShortModel != null && this.ParentViewModel?.SaleOrderType != SaleOrderType.ECommerce;

        /// <summary>
        /// Warns once when the rate is below or equal to the item's average cost, converted to the
        /// selected unit of measure.
        /// </summary>
        public async Task ValidateAvgCost()
        {
            // A null parent or a shipped order both make IsShipped differ from false, so no
            // warning is shown.
            if (SelectedItemShortModel == null || !this.Rate.HasValue || this.ParentViewModel?.IsShipped != false)
            {
                this.IsCostWarning = false;
                return;
            }

            var avgCost = SelectedItemShortModel?.AdditionalInfo?.AvgCost;
            if (avgCost == null)
            {
                IsCostWarning = false;
                return;
            }

            if (this.Rate == 0 && avgCost == 0)
            {
                IsCostWarning = false;
                return;
            }

            // Converts the average cost only when the selected unit differs from the item's base
            // unit; the same unit needs no recalculation.
            if (SelectedItemShortModel?.AdditionalInfo?.UnitOfMeasure != null
                && this.SelectedUnitOfMeasure != null
                && this.SelectedUnitOfMeasure.Id != SelectedItemShortModel.AdditionalInfo.UnitOfMeasure.Id // equal to base UOM without recalculation
               )
            {
                avgCost = await _unitOfMeasureManager.RecalculateItemCost(avgCost, SelectedItemShortModel.AdditionalInfo.UnitOfMeasure, this.SelectedUnitOfMeasure);
            }

            // Setting IsApprovedRate means the next call falls to the else branch, e.g. rate 5
            // against cost 6 warns once, and a later call clears the warning.
            if (this.Rate.Value < avgCost && !this.IsApprovedRate)
            {
                this.CostWarningMessage = String.Format(Resources.Dictionary.m_saleOrderItemRatelessThanAvg, RoundHelper.FormatRateString(avgCost));
                this.IsCostWarning = true;
                this.IsApprovedRate = true;
            }
            else if (this.Rate.Value == avgCost && !this.IsApprovedRate)
            {
                this.CostWarningMessage = String.Format(Resources.Dictionary.m_saleOrderItemRateEqualToAvg, RoundHelper.FormatRateString(avgCost));
                this.IsCostWarning = true;
                this.IsApprovedRate = true;
            }
            else
            {
                this.IsCostWarning = false;
                this.CostWarningMessage = null;
            }
        }

        /// <summary>
        /// Recomputes the amount from the stored rate against the current Amount; unlike
        /// ApplyDiscount it applies no cap and does not notify the parent order.
        /// </summary>
        public virtual void RecalculateDiscount(bool useSavedAmount = true)
        {
            if (this.IsDiscountApplied)
            {
                var result = this.DiscountManager.ApplyDiscount(new ApplyDiscountModel
                {
                    OriginalAmount = this.Amount ?? 0,
                    Rate = this.DiscountRate
                }, false);
                this.DiscountAmount = result.DiscountAmount;
                this.RaisePropertiesChanged();
            }
        }

        public virtual void OpenDiscount()
        {
            // Users without the add-discount role need the order to allow admin override and an
            // admin to pass the verification dialog.
            if (!this._securityManager.CurrentUser.Roles.Contains(UserRoles.AdminVerAddDiscount))
            {
                if (!this.ParentViewModel.AllowAddDiscountWithAdminOverride)
                {
                    return;
                }

                this.ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;
                this.ViewParams["Permissions"] = new[] { UserRoles.AdminVerAddDiscount };

                // Waits synchronously for the dialog; both a false and a null result abort.
                var adminResult = _navigationExplorer.ShowAdminVerificationDialog().Result;
                if (adminResult != true)
                {
                    return;
                }
            }

            // The dialog opens read-only when quantity can't change or the line is fulfilled,
            // unless it is advance billing with an editable rate.
            var isView = !this.CanChangeQty || this.Status == SaleOrderItemStatus.Fulfilled;
            if (isView && IsAdvanceBilling && CanChangeRate)
            {
                isView = false;
            }

            this.ViewParams["DiscountPriceInitParam"] =
                new DiscountPriceInitParam
                {
                    IsView = isView,
                    CanDelete = !isView && this.DiscountRate != null,
                    Amount = this.Amount,
                    DiscountRate = this.DiscountRate,
                    DiscountAmount = this.DiscountAmount,
                    BusinessObjectType = BusinessObjectType.SaleOrder,
                    DiscountTaxable = this.DiscountTaxable,
                };

            var dialogResult = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.SaleOrder);
            // Cancel, or a confirmation without a DiscountPriceResult, leaves the discount
            // untouched.
            if (dialogResult.Result != true || !dialogResult.HasOutputResult<DiscountPriceResult>())
            {
                //no changes, user didn't confirm add discount
                return;
            }

            DiscountPriceResult discount = dialogResult.GetOutputResult<DiscountPriceResult>();

            if (discount.Delete)
            {
                this.DiscountRate = null;
                this.DiscountAmount = null;
                this.DiscountTaxable = false;
                this.IsDiscountApplied = false;
                this.CalculateAmount();

                // Each group item refreshes its header and footer amounts after the discount is
                // removed.
                foreach (SaleOrderGroupItemViewModel? groupItem in this.ParentViewModel.OrderItems.Where(x => x is SaleOrderGroupItemViewModel).OfType<SaleOrderGroupItemViewModel>().ToList())
                {
                    groupItem.UpdateFooterAndHeaderAmount();
                }

                this.ParentViewModel.CalculateTotalAmount();
                this.ParentViewModel.CheckItemsHasDiscount();
                this.ParentViewModel.ChangePaymentTermAmounts(false, this);
                return;
            }

            var original = discount.DiscountAmount;

            this.ApplyDiscount(discount.DiscountRate ?? 0, ref original, discount.DiscountTaxable, discount.DiscountAmount);
        }

        public ITaxableOrderItem Taxable() => new TaxableSaleOrderItem(this);

        /// <summary>
        /// Discount editing on the line is blocked while an order-level discount exists.
        /// </summary>
        private bool CanOpenDiscount() => !this._hasOrderDiscount;

        private void UpdateFields()
        {
            // All three fields are required unless the selected item is marked empty; with no
            // selected item they stay required.
            NeedQty = SelectedItemShortModel?.IsEmpty != true;
            NeedAmount = SelectedItemShortModel?.IsEmpty != true;
            NeedRate = SelectedItemShortModel?.IsEmpty != true;
        }

        public void UpdateStatus(bool forceUpdateStatus = false)
        {
            // Status is recomputed only when quantity is editable or the line has an assembly
            // order item; otherwise it keeps its value.
            if (this.CanChangeQty || this.Model.HasAssemblyOrderItem)
            {
                Status = SaleOrderItemStatusConverter.Convert(Model, ParentViewModel.SalesOrderStatus, ParentViewModel.SaleOrderType, forceUpdateStatus);
            }
        }

        /// <summary>
        /// Invoke destructor for any inherited classes
        /// </summary>
        protected override void DestroyInternal()
        {
            // Each price-level rate row is destroyed before the handlers are removed and the base
            // teardown runs last.
            if (this.PriceLevelRates != null)
            {
                foreach (var priceLevelRateViewModel in this.PriceLevelRates)
                {
                    priceLevelRateViewModel.Destroy();
                }
            }

            this._archiveItemManager?.AddSearchResultFromArchive.Remove(AddSearchResultFromArchiveEventHandler);
            ValidationManager?.GroupHasErrorsStateChanged.Remove(this.GroupValidationStateChanged);
            base.DestroyInternal();
        }
    }
}

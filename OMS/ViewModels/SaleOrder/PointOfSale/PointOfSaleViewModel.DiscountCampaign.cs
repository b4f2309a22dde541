/*
 * Runs the discount campaign flow for a point-of-sale order, along with helpers for rounding lines
 * up to cases, store checks and saving open lines. A campaign is chosen through a selection view
 * model: either in a modal dialog, or, when presetSingle is set and exactly one campaign is
 * offered, by validating that campaign's coupon directly. On success the chosen campaign is stored
 * and UpdateByDiscountCampaign rebuilds every discount. That rebuild clears earlier discounts and
 * asks the campaign service what applies. It then spreads any order-level discount over the lines
 * that take discounts, applies per-line discounts (splitting a line when only part of its quantity
 * qualifies) and recomputes totals.
 */
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Controls.Helpers;
using OMS.Core.Models;
using OMS.Domain;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.TransferOrder;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Measurements.Services;
using OMS.Models;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Models.Shared.DiscountCampaign.Applicable;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting.Helpers;
using OMS.Quoting.Models;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers;
using OMS.View.Core.Controls;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Item;
using OMS.ViewModels.Managers;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Managers.PointOfSale;
using Flurl.Util;
using OMS.Server.ApiResponse.Shared;
using OMS.Core.Managers;
using OMS.Remote.Services;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel,
        PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ISaleOrderViewModel,
        IQuickSaveOrderViewModel, ICalculateOrderTotal
    {
        private readonly PointOfSaleDialogService _dialogService;

        /// <summary>
        /// True only when cases are in use and the form builder settings show the number-of-cases
        /// field only at point of sale; a null anywhere along the settings chain gives false.
        /// </summary>
        private bool ShowNumOfCasesColumn()
        {
            var showNumOfCasesColumn = _formBuilderSettingsManager?.FormBuilderSettingsViewModel?.Item?.NumOfCases
                ?.DisplayOnUiSelectorSelectedOptions?.Any(x =>
                    x.Type == DisplaySelectorType.OnlyForPos);

            return UseCases && (showNumOfCasesColumn ?? false);
        }
        
        /// <summary>
        /// The open transaction a line is kept under: the line with its order, customer and store.
        /// </summary>
        private SaleOrderOpenTransactionModel SaleOrderModelForTransaction(PointOfSaleItemViewModel item)
        {
            // TransactionId is null for a line that has not been saved yet; SaveOpenSaleOrder
            // fills it in from the service reply.
            return new SaleOrderOpenTransactionModel
            {
                TransactionId = item.Model.TransactionId,
                SaleOrderId = Model.Id,
                CustomerId = SelectedCustomer?.Id,
                WarehouseId = Warehouse?.Id,
                Item = item.Model
            };
        }

        private async Task SaveOpenSaleOrder()
        {
            // Empty placeholder lines are never saved. A line without a TransactionId gets one
            // from its first save, so later saves of the same line send that id back.
            foreach (var element in OrderItems.Where(x => !(x.IsEmptyItem)))
            {
                var item = element.Model;
                if(item.TransactionId == null)
                {
                    var dgtorder = await _saleOrderService.SaveOpenTransaction(SaleOrderModelForTransaction(element));
                    item.TransactionId = dgtorder.TransactionId;
                }
                else
                {
                    await _saleOrderService.SaveOpenTransaction(SaleOrderModelForTransaction(element));
                }
            }
        }

        private void BulkRoundUp()
        {
            // Rounding up applies only when the order is kept in cases; otherwise no line changes.
            if (!UseCases)
            {
                return;
            }

            // The loop runs over a snapshot of the lines, so it is unaffected if the collection
            // changes during Roundup.
            foreach (var item in OrderItems.Where(x => !x.IsEmptyItem).ToList())
            {
                item.Roundup();
            }
        }

        /// <summary>
        /// The "Round up item" button: rounds the chosen line as the bulk round up rounds each line.
        /// </summary>
        private void RoundUpSelectedItem(PointOfSaleItemViewModel item)
        {
            if (UseCases && item is { IsEmptyItem: false })
            {
                item.Roundup();
            }
        }

        private async Task<bool> RoundUpItem(PointOfSaleItemViewModel item)
        {
            // Returns false without rounding when the helper rejects this lost-focus event, so the
            // caller can tell the round-up was skipped; otherwise it returns true whether or not
            // rounding ran.
            if (LostFocusHelper.IsNotCorrectTextEditLostFocus())
            {
                return false;
            }
            
            if (UseCases && AutomaticallyRoundUpQty && !item.IsEmptyItem)
            {
                // Automatic round-up waits one second before rounding the line, and runs only when
                // cases are used, automatic round-up is on and the line is not empty.
                await Task.Delay(1000);
                item.Roundup();
            }

            return true;
        }
        
        private bool ValidateInactiveStore()
        {
            // Passes when no store is chosen and fails only for a chosen store that is marked
            // inactive.
            if (Warehouse == null)
            {
                return true;
            }

            return !Warehouse.IsInactive;
        }

        private bool ValidateAllocationStore()
        {
            // Fails only when an allocation store and a store id are both set and they match; for
            // example, both with id 7 gives false, and a missing allocation store gives true.
            if (AllocationWarehouse == null || Warehouse?.Id == null)
            {
                return true;
            }

            return !(AllocationWarehouse.Id == Warehouse.Id);
        }
        
        /// <summary>
        /// Enabled only when a customer is selected and the order total is positive.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenDiscountCampaignDialogCommand => GetAsyncCommand(() => OpenDiscountCampaignDialogCommand, OpenDiscountCampaign, () => SelectedCustomer != null && Total > 0);

        public bool DiscountCampaignSkipped { get; set; }
        
        public DiscountCampaignShortModel DiscountCampaign { get => _discountCampaign; set => SetProperty(() => DiscountCampaign, ref _discountCampaign, value); }

        public bool OpenDiscountCampaignPopUpAutomatically { get; set; }

        private bool NeedShowDiscountCampaignSelection
        {
            get
            {
                // True only when auto-open is on, a customer is selected and the campaign was not
                // skipped, and also either no campaign is chosen yet or some non-empty line lacks
                // the campaign flag.
                if (OpenDiscountCampaignPopUpAutomatically && SelectedCustomer != null)
                {
                    if (DiscountCampaign == null ||
                        OrderItems.Where(x => !x.IsEmptyItem).Any(x => !x.IsDiscountCampaignApplied))
                    {
                        return !DiscountCampaignSkipped;
                    }
                }

                return false;
            }
        }
        
        private Task<bool> OpenDiscountCampaign() => OpenDiscountCampaignInternal();

        private async Task<bool> OpenDiscountCampaignInternal(bool presetSingle = false)
        {
            // The selection view model receives the customer, the current campaign, the total, the
            // summed ordered quantity and the non-empty lines.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<SelectDiscountCampaignOrderViewModel>();

            vm.Customer = SelectedCustomer;
            vm.DiscountCampaign = DiscountCampaign;
            vm.Total = Total;
            vm.Qty = OrderItems.Sum(x => x.Ordered) ?? 0;
            vm.OrderItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();

            int res;

            // With presetSingle and exactly one available campaign, no dialog is shown: that
            // campaign is selected and its coupon validated, giving 1 on success and 0 on failure.
            // Otherwise the modal dialog's result decides.
            if (vm.DiscountCampaigns.Count == 1 && presetSingle)
            {
                vm.SelectedDiscountCampaign = vm.DiscountCampaigns.First();
                var isValidCode = await vm.ValidateCoupon();

                if (isValidCode)
                {
                    res = 1;
                }
                else
                {
                    res = 0;
                }
            }
            else
            {
                res = _dialogService.ShowViewModalResult(vm);
            }

            // Any positive result accepts the choice. The campaign is written to the backing
            // field, so the DiscountCampaign setter's notification is not raised here, and then
            // the discounts are rebuilt. A dismissed dialog or a failed coupon returns false and
            // leaves the discounts as they were.
            if (res > 0)
            {
                _discountCampaign = vm.DiscountCampaign;

                await UpdateByDiscountCampaign();

                return true;
            }

            return false;
        }

        private async Task UpdateByDiscountCampaign()
        {
            // Every earlier manual or campaign discount is removed and the order-level discount is
            // reset, so each rebuild starts from undiscounted lines.
            foreach (var item in OrderItems.Where(x => x.IsDiscountApplied || x.IsDiscountCampaignApplied))
            {
                item.DeleteDiscount();
                item.IsDiscountCampaignApplied = false;
            }

            DiscountAmount = null;
            DiscountRate = null;
            DiscountTaxable = false;
            
            // Clearing the campaign only recomputes the totals, with no discounts left.
            if (DiscountCampaign == null)
            {
                CalculateTotalAmount();
                
                return;
            }

            // The service receives the whole order, with each line keyed by InternalUniqueId so
            // the per-line results can be matched back to the lines.
            var result = await _discountCampaignService.GetApplicableInfo(new DiscountCampaignApplicableOrder
            {
                CustomerId = SelectedCustomer?.Id,
                CouponNumber =  DiscountCampaign.CouponNumber,
                Total = Total,
                Qty = OrderItems.Sum(x => x.Ordered),
                DiscountCampaignId = DiscountCampaign.Id,
                Items = OrderItems
                    .Select(x => new DiscountCampaignApplicableItem
                    {
                        InternalUniqueId = x.Model.InternalUniqueId,
                        ItemId = x.ShortModel.Id,
                        Qty = x.Ordered,
                        Amount = x.Amount
                    })
                    .ToList()
            });

            if (result.ResultDiscount != null)
            {
                // An order-level result becomes either a rate or an amount against SubTotal,
                // depending on the result type. It is set on the lines that do not ignore
                // discounts, and then every non-empty line is flagged as campaign-applied.
                var discountResult = _discountManager.ApplyDiscount(
                    new ApplyDiscountModel
                    {
                        OriginalAmount = SubTotal,
                        Rate = result.ResultDiscountType == DiscountType.Percentage ? result.ResultDiscount : null,
                        Amount = result.ResultDiscountType == DiscountType.Value ? result.ResultDiscount : null
                    });

                if (discountResult != null)
                {
                    if (OrderItems.Any(x => x.IgnoreDiscount == false))
                    {
                        var discountableItems = OrderItems.Where(x => !x.IgnoreDiscount).ToList();
                        SetDiscountOnOrder(discountableItems, new DiscountPriceResult()
                        {
                            DiscountAmount = discountResult.DiscountAmount,
                            DiscountRate = discountResult.DiscountRate,
                            DiscountTaxable = true
                        }); // If campaign had items for exclusion, they need to base their calculations on the original price else item amount will get messy
                    }
                }

                foreach (var item in OrderItems.Where(x => !x.IsEmptyItem))
                {
                    item.IsDiscountCampaignApplied = true;
                }
            }

            // If any line result is a fixed-value discount on a positive split quantity, no
            // per-line discounts are applied and only the totals are recomputed.
            if (result.Items.Any(x => x.ResultSplitQty.HasValue && x.ResultSplitQty.Value > 0 && x.ResultDiscountType == DiscountType.Value))
            {
                CalculateTotalAmount();

                return;
            }

            foreach(var item in result.Items)
            {
                // Results are matched to lines by InternalUniqueId. Unmatched results and lines
                // that ignore discounts are skipped, but a matched line is flagged even when it
                // gets no discount.
                var orderItem = OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == item.InternalUniqueId);

                if (orderItem != null && !orderItem.IgnoreDiscount)
                {
                    orderItem.IsDiscountCampaignApplied = true;

                    if (item.ResultDiscount != null)
                    {
                        // A positive split quantity moves that many units to a new line placed
                        // right after the original, and only the new line is discounted. For
                        // example, 10 ordered with a split of 4 leaves 6 undiscounted and 4
                        // discounted. A null split discounts the whole line, while a split of zero
                        // or less leaves it undiscounted.
                        if (item.ResultSplitQty != null)
                        {
                            if (item.ResultSplitQty > 0)
                            {
                                var resultItemVm = orderItem;

                                resultItemVm = await SplitItem(orderItem, item.ResultSplitQty.Value);

                                orderItem.Ordered = orderItem.Ordered - resultItemVm.Ordered;

                                ApplyDiscountToItem(item, resultItemVm);
                            }
                        }
                        else
                        {
                            ApplyDiscountToItem(item, orderItem);
                        }
                    }
                }
            }
            
            CalculateTotalAmount();
        }

        private void ApplyDiscountToItem(DiscountCampaignApplicableItem item, PointOfSaleItemViewModel orderItem)
        {
            decimal? taxAmount = null; //8/14/19 we can't calculate taxes for campaign discounts unless we want to order an individual item

            // A fixed-value discount is also expressed as a percentage of the line amount: 5 off a
            // line of 50 gives rate 10 with amount 5. A percentage result passes its rate and no
            // amount.
            var rate = item.ResultDiscountType == DiscountType.Percentage ? item.ResultDiscount : (item.ResultDiscount / orderItem.Amount * 100);
            var amount = item.ResultDiscountType == DiscountType.Value ? item.ResultDiscount : null;
            orderItem.IsDiscountCampaignApplied = true;

            orderItem.ApplyDiscount(rate.Value, ref taxAmount, true, amount);
        }

        private async Task<PointOfSaleItemViewModel> SplitItem(PointOfSaleItemViewModel orderItem, decimal qty)
        {
            // The copy loses its Id and gets a new InternalUniqueId, so it is stored and matched
            // as a separate line; its Qty is set to the split quantity.
            var item = orderItem.Model.Copy();
            item.Id = null;

            var vm = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleItemViewModel>();

            vm.ParentViewModel = this;

            item.InternalUniqueId = Guid.NewGuid();
            item.Qty = qty;

            // Initialize runs before the model is assigned. Status and amount are then computed
            // from the copied model before the line is inserted after its source and its
            // notifications are raised.
            await vm.Initialize();

            vm.Model = item;

            vm.UpdateStatus();

            vm.CalculateAmount();

            OrderItems.Insert(OrderItems.IndexOf(orderItem) + 1, vm);

            vm.RaisePropertiesChanged();
            await vm.RaiseErrorsChangedDelayed();

            return vm;
        }
    }
}

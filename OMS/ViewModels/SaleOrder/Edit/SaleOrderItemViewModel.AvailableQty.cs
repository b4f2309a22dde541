/*
 * Works out how much of a sale order line's ordered quantity is available and chooses its
 * allocation type and not-reserve subtype from the item type, the line's flags, the parent order's
 * settings and the existing purchase orders it could join. UpdateAvailableQty reads
 * SelectedItemShortModel, Model and ParentViewModel, writes AvailableQty, NonAvailableQty,
 * AllocationType, NotReserveAllocationSubType and Model.AddIntoExistingPurchaseOrder, and ends by
 * notifying AllQtyIsAvailable and refreshing edit settings. CalculateItemPrice works the unit rate
 * back from the total amount, then updates tax, discount, cost checks, price level, rate per piece
 * and the parent's totals, in that order. The remaining members hand selection, item setting, tax
 * code lookup and pricing-conflict checks to the parent view model, helpers or services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.Shared.Common.Managers.SaleOrder.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.PriceLevels;
using PriceLevelType = OMS.Shared.Common.Enums.PriceLevelType;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>, IDiscountableItemModel
    {
        /// <summary>
        /// raiseAllocationType decides whether the allocation type is chosen again, and
        /// forceRecalculateAllocationType skips the manager's check that the current type is still
        /// valid, so a new type is always picked.
        /// </summary>
        public void UpdateAvailableQty(bool raiseAllocationType = true, bool forceRecalculateAllocationType = false)
        {
            // With no item or no parent nothing is recalculated, and no change notification is
            // raised either.
            if (SelectedItemShortModel == null || ParentViewModel == null)
            {
                return;
            }

            // Assembly children do not choose their own allocation type unless the caller forces
            // it.
            if (IsAssemblyItemChild)
            {
                raiseAllocationType = false;
            }

            // The point-of-sale action is cleared only for unprocessed lines when raising was
            // requested and the line is not an assembly child, so a forced call alone does not
            // clear it.
            if (!IsProcessed && raiseAllocationType)
            {
                Model.PointOfSaleProcessingActionType = PointOfSaleProcessingActionType.None;
            }

            // Forcing is applied after the point-of-sale reset, so it turns raising back on even
            // for assembly children.
            if (forceRecalculateAllocationType)
            {
                raiseAllocationType = true;
            }

            // Only purchase orders with the same drop-ship flag as this line are candidates; a
            // null collection on the parent gives an empty list.
            var canAddIntoExistingPOModels = ParentViewModel.Model.CanAddIntoExistingPOFromSOModels
                ?.Where(x => x.IsDropShip == Model.IsDropShip)
                ?.ToList() ?? [];

            // && binds tighter than ||, so a line counts as service-like when its item has a
            // service type or its type is None; with a null item both parts are false.
            var isServiceItem = Model.Item != null && Model.Item.Type.IsServiceType() || Model.Item?.Type == ItemType.None;
            var isITorAssembly = Model.Item != null && Model.Item.Type.IsInventoryOrAssembly();
            
            // Processed lines keep their earlier quantities, and NonAvailableQty from before is
            // reused by the Regular/None choice further down.
            if (!IsProcessed)
            {
                // Example: Ordered 10 and RealAvailableQty 4 give AvailableQty 4 and
                // NonAvailableQty 6; with Ordered null the comparison is false and both become 0.
                if (Ordered > RealAvailableQty)
                {
                    AvailableQty = RealAvailableQty;
                    NonAvailableQty = Math.Abs(AvailableQty - Ordered!.Value);
                }
                else
                {
                    AvailableQty = Ordered ?? 0m;
                    NonAvailableQty = 0;
                }
            }

            // Warehouse allocations are never replaced here.
            if (raiseAllocationType && AllocationType != AllocationType.Warehouse)
            {
                // Recalculation goes ahead while the order or this line is unprocessed, and for
                // transfer orders even when both are processed.
                if ((ParentViewModel.Model.Status.IsNotProcessed() || !IsProcessed) || ParentViewModel.Model.SaleOrderType == SaleOrderType.Transfer)
                {
                    var canAvailableAllocation = false;
                    // When forced, canAvailableAllocation stays false, so the current type is
                    // never kept and one of the branches below always runs.
                    if (!forceRecalculateAllocationType)
                    {
                        // Turns the type, subtype and item type into the single value the manager
                        // checks.
                        var currentAllocationType = _saleOrderAllocationTypeManager.ConvertAllocationType(AllocationType, NotReserveAllocationSubType, SelectedItemShortModel.Type);
                        var saleOrderItemAvailAllocationModel = new SaleOrderItemAvailAllocationModel
                        {
                            CurrentAllocationType = currentAllocationType,
                            PointOfSaleProcessingActionType = PointOfSaleProcessingActionType,
                            IsProcessed = IsProcessed,
                            IsDropShip = IsDropShip,
                            CanCreatePoRequest = CanCreatePoRequest,
                            ItemType = SelectedItemShortModel.Type,
                            SaleOrderType = ParentViewModel.SaleOrderType,
                            CanAddInfoExistingPO = ParentViewModel.Model.CanAddIntoExistingPOFromSOModels != null &&
                                                   canAddIntoExistingPOModels.Count > 0 && (!isServiceItem || CanCreatePoRequest),
                            IsRaiseAllocationType = true,
                            QuantityOnSaleOrder = Ordered ?? 0m,
                            InStockQty = SelectedItemShortModel.InStock,
                            IncomingPoQty = SelectedItemShortModel.AdditionalInfo?.IncomingPoQty ?? 0,
                            OtherInStockQty = SelectedItemShortModel.OtherStoreInStock,
                            DontAllowPurchases = SelectedItemShortModel.AdditionalInfo?.DontAllowPurchases ?? false,
                            IncreasedQty = null,
                            CanUnreserveOnIncrease = false,
                            SaleOrderSkipAllocation = ParentViewModel.CanSkipAllocation,
                            SaleOrderSupportBackOrder = ParentViewModel.SupportBackOrder
                        };

                        // The manager judges from stock, incoming PO quantity, the line's flags
                        // and the order settings whether the current type can stay.
                        canAvailableAllocation = _saleOrderAllocationTypeManager.IsAvailableAllocationType(saleOrderItemAvailAllocationModel);
                    }

                    // Branches below change this local copy, and only the skip-allocation path
                    // writes it back to the property.
                    var notReserveAllocationSubType = NotReserveAllocationSubType;

                    // When the current type is still valid, the method returns early but raises
                    // the same notification and refresh as its normal end.
                    if (canAvailableAllocation)
                    {
                        RaisePropertyChanged(() => AllQtyIsAvailable);
                        UpdateCanEditSettings();
                        return;
                    }
                    else if (isITorAssembly &&
                             Model.Item?.AdditionalInfo?.DontReserveItemAutomatically == true)
                    {
                        // Inventory or assembly items marked not to reserve automatically go to
                        // Skip with the item's default not-reserve subtype.
                        AllocationType = AllocationType.Skip;
                        NotReserveAllocationSubType = SelectedItemShortModel.AdditionalInfo.DefaultNotReserveType;
                    }
                    else if (ParentViewModel.Model.CanAddIntoExistingPOFromSOModels != null &&
                             canAddIntoExistingPOModels.Count > 0 &&
                             (ParentViewModel.AutoAddItemToExistingPO || ParentViewModel.AutoAddItemToExistingPOAndMergeQty) &&
                             (!isServiceItem || CanCreatePoRequest))
                    {
                        // When both auto-add settings are on, plain AddIntoExistingPO takes
                        // precedence over the merge variant.
                        if (ParentViewModel.AutoAddItemToExistingPO)
                        {
                            AllocationType = AllocationType.AddIntoExistingPO;
                        }
                        else
                        {
                            AllocationType = AllocationType.AddIntoExistingPOAndMergeQty;
                        }

                        // A purchase order already chosen is kept; otherwise the one that already
                        // holds this line's Id is preferred, then the first candidate.
                        if (Model.AddIntoExistingPurchaseOrder == null)
                        {
                            if (Model.Id != null)
                            {
                                Model.AddIntoExistingPurchaseOrder =
                                    canAddIntoExistingPOModels.FirstOrDefault(x => x.SaleOrderItemIds.Contains(Model.Id.Value));
                            }

                            if (Model.AddIntoExistingPurchaseOrder == null)
                            {
                                Model.AddIntoExistingPurchaseOrder = canAddIntoExistingPOModels.FirstOrDefault();
                            }
                        }
                    }
                    else
                    {
                        // None of the earlier rules applied, so the type is chosen from drop-ship,
                        // the order's skip setting and the item.
                        if (IsDropShip)
                        {
                            AllocationType = AllocationType.CreateNewPO;
                            NotReserveAllocationSubType = NotReserveAllocationSubType.None;
                        }
                        else if (ParentViewModel.CanSkipAllocation)
                        {
                            // Skip is the default; with Ordered null nothing below is assigned and
                            // the line keeps its current type and subtype.
                            var allocationType = AllocationType.Skip;

                            if (Ordered != null)
                            {
                                // Items that are not inventory or assembly, or have no additional
                                // info, keep Skip unless the service rule below replaces it.
                                if (SelectedItemShortModel?.AdditionalInfo != null && SelectedItemShortModel?.Type.IsInventoryOrAssembly() == true)
                                {
                                    var availableQty = RealAvailableQty;
                                    // Under the PO-when-needed policy incoming PO stock counts as
                                    // available; a negative balance is replaced, not added to,
                                    // e.g. -3 with 5 incoming gives 5, while 2 with 5 incoming
                                    // gives 7.
                                    if (ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.PoWhenNeeded)
                                    {
                                        if (availableQty < 0)
                                        {
                                            availableQty = SelectedItemShortModel.AdditionalInfo.IncomingPoQty;
                                        }
                                        else
                                        {
                                            availableQty += SelectedItemShortModel.AdditionalInfo.IncomingPoQty;
                                        }
                                    }

                                    // Reserve menu option state
                                    if (!ParentViewModel.IsAvailToAllocateByShipDateSettings())
                                    {
                                        // When ship-date settings do not allow allocating from
                                        // available stock, the line is treated as having none.
                                        availableQty = 0;
                                    }

                                    // A shortage, or no default policy at all, sends the line down
                                    // the not-reserve path; otherwise it is reserved in full or in
                                    // part.
                                    if (availableQty < Ordered || ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.None)
                                    {
                                        var isStockItem = SelectedItemShortModel?.AdditionalInfo?.StockItem ?? false;

                                        // Non-orderable items get CheckStock or DontAllowPurchases
                                        // as subtype, depending on the order's display setting.
                                        if (!SelectedItemShortModel.AdditionalInfo.Orderable)
                                        {
                                            if (ParentViewModel.SaleOrderDisplayCheckStockStatusForNonOrderableItems)
                                            {
                                                notReserveAllocationSubType = NotReserveAllocationSubType.CheckStock;
                                            }
                                            else
                                            {
                                                notReserveAllocationSubType = NotReserveAllocationSubType.DontAllowPurchases;
                                            }
                                        }
                                        else if (ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.PurchaseRequest)
                                        {
                                            notReserveAllocationSubType = NotReserveAllocationSubType.PurchaseRequest;
                                        }
                                        else if (ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.RequestPo)
                                        {
                                            notReserveAllocationSubType = NotReserveAllocationSubType.RequestPo;
                                        }
                                        else
                                        {
                                            // Non-stock assemblies either keep Skip with a
                                            // CheckStock subtype or become CheckStock outright,
                                            // depending on the order setting.
                                            if (!isStockItem && SelectedItemShortModel?.Type == ItemType.AssemblyItem)
                                            {
                                                if (ParentViewModel.AssemblyItemsToBeCheckStockIfNoStock)
                                                {
                                                    notReserveAllocationSubType = NotReserveAllocationSubType.CheckStock;
                                                }
                                                else
                                                {
                                                    allocationType = AllocationType.CheckStock;
                                                }
                                            }
                                            else if (!isStockItem || ParentViewModel.DefaultAllocationType == CompanySettingsAllocationType.None)
                                            {
                                                // Stock items under policies other than None keep
                                                // Skip here.
                                                allocationType = AllocationType.CreateNewPO;
                                            }
                                        }

                                        // This tests the line's current subtype, not the local
                                        // value chosen above, and for stock items it replaces that
                                        // local value with CheckStock.
                                        if (NotReserveAllocationSubType != NotReserveAllocationSubType.DontAllowPurchases && isStockItem)
                                        {
                                            notReserveAllocationSubType = NotReserveAllocationSubType.CheckStock;
                                        }
                                    }
                                    else
                                    {
                                        // Example with Ordered 10: RealAvailableQty 10 gives
                                        // Regular, 0 or below gives Backorder, 4 gives Reserve;
                                        // this compares real stock, not the total with incoming
                                        // POs used above.
                                        if (RealAvailableQty >= Ordered)
                                        {
                                            allocationType = AllocationType.Regular;
                                        }
                                        else if (RealAvailableQty <= 0)
                                        {
                                            allocationType = AllocationType.Backorder;
                                        }
                                        else
                                        {
                                            allocationType = AllocationType.Reserve;
                                        }
                                    }

                                    // This runs after the policy choice above, so for inventory
                                    // items that can create a PO request, every result except
                                    // Regular becomes CreateNewPO.
                                    if (Model.Item?.Type == ItemType.InventoryItem &&
                                        SelectedItemShortModel.AdditionalInfo.CanCreatePoRequest && allocationType != AllocationType.Regular)
                                    {
                                        // When policy is PR, the context menu does not give the user an option to change the value to PO,
                                        // so the only option if their value was changed accidentally is to delete and add the line again.
                                        // This makes for a very time-consuming operation once you've already filled in data.
                                        // To make things more intuitive, we should allow PR policy items (Inventory) to be turned into PO (i.e., "Request PO").
                                        allocationType = AllocationType.CreateNewPO;
                                    }
                                    
                                    // 3PL Pick Up Items does not support Skip Reserve
                                    if (allocationType == AllocationType.Skip && IsPickUpItem)
                                    {
                                        // A pick-up item that would end as Skip is switched to
                                        // CreateNewPO.
                                        allocationType = AllocationType.CreateNewPO;
                                    }

                                    // Skip need check stock
                                    if (allocationType == AllocationType.Skip &&
                                        Model.Item?.Type == ItemType.AssemblyItem && 
                                        !IsAssemblyItemChild)
                                    {
                                        // Top-level assemblies left at Skip get a CheckStock
                                        // subtype when the order asks for it; otherwise only group
                                        // items become CheckStock.
                                        if (ParentViewModel.AssemblyItemsToBeCheckStockIfNoStock)
                                        {
                                            notReserveAllocationSubType = NotReserveAllocationSubType.CheckStock;
                                        }
                                        else if (this is SaleOrderGroupItemViewModel)
                                        {
                                            // In some countries (e.g., France) the user needs to avoid negative stock.

                                            // The reason we can't do this for other kinds of assemblies is that the child of the assembly might have
                                            // qty available, yet there isn't anything stopping the assembly itself from coming out with negative stock,
                                            // since it's just a number on the assembly.
                                            // For Express and Standard assemblies, there is also no aggregation based on the stock of their children,
                                            // so I don't see how we can solve this problem as of now.
                                            allocationType = AllocationType.CheckStock;
                                        }
                                    }
                                }

                                // Service-like items end as CreateNewPO or None whatever the
                                // branches above chose, depending on CanCreatePoRequest.
                                if (SelectedItemShortModel != null && (SelectedItemShortModel.Type.IsServiceType() || SelectedItemShortModel.Type == ItemType.None))
                                {
                                    // Don't change the allocation type for service items if we cannot create purchase request from the items
                                    allocationType = CanCreatePoRequest ? AllocationType.CreateNewPO : AllocationType.None;
                                }

                                // Type and subtype are written together, and only when Ordered has
                                // a value.
                                AllocationType = allocationType;
                                NotReserveAllocationSubType = notReserveAllocationSubType;
                            }
                        }
                        else
                        {
                            // For non-service items this first guess is CreateNewPO for drop-ship
                            // or PO-requestable items and None otherwise; with Ordered set, the
                            // block below replaces it.
                            if (SelectedItemShortModel != null && !SelectedItemShortModel.Type.IsServiceType() && SelectedItemShortModel.Type != ItemType.None)
                            {
                                if (IsDropShip)
                                {
                                    AllocationType = AllocationType.CreateNewPO;
                                }
                                else if (SelectedItemShortModel.AdditionalInfo.CanCreatePoRequest)
                                {
                                    AllocationType = AllocationType.CreateNewPO;
                                }
                                else
                                {
                                    AllocationType = AllocationType.None;
                                }
                            }
                            // Service-like items end as CreateNewPO or None here too, depending on
                            // CanCreatePoRequest.
                            if (SelectedItemShortModel != null && (SelectedItemShortModel.Type.IsServiceType() || SelectedItemShortModel.Type == ItemType.None))
                            {
                                AllocationType = CanCreatePoRequest ? AllocationType.CreateNewPO : AllocationType.None;
                            }
                            else if (Ordered != null)
                            {
                                if (IsDropShip)
                                {
                                    AllocationType = AllocationType.CreateNewPO;
                                }
                                else if (SelectedItemShortModel is { Type: ItemType.AssemblyItem } && !IsAssemblyItemChild)
                                {
                                    // Top-level assemblies are set to CheckStock when allocation
                                    // can't be skipped.
                                    AllocationType = AllocationType.CheckStock;
                                }
                                else if (
                                    (
                                        SelectedItemShortModel is ({ Type: not ItemType.AssemblyItem}) ||
                                        IsAssemblyItemChild
                                    )
                                ) 
                                {
                                    // Service-like items are already handled above, so unlike the
                                    // earlier existing-PO branch no service check is needed here.
                                    if (ParentViewModel.Model.CanAddIntoExistingPOFromSOModels != null &&
                                        canAddIntoExistingPOModels.Count > 0 &&
                                        (ParentViewModel.AutoAddItemToExistingPO || ParentViewModel.AutoAddItemToExistingPOAndMergeQty))
                                    {
                                        if (ParentViewModel.AutoAddItemToExistingPO)
                                        {
                                            AllocationType = AllocationType.AddIntoExistingPO;
                                        }
                                        else
                                        {
                                            AllocationType = AllocationType.AddIntoExistingPOAndMergeQty;
                                        }

                                        if (Model.AddIntoExistingPurchaseOrder == null)
                                        {
                                            if (Model.Id != null)
                                            {
                                                Model.AddIntoExistingPurchaseOrder =
                                                    canAddIntoExistingPOModels.FirstOrDefault(x => x.SaleOrderItemIds.Contains(Model.Id.Value));
                                            }

                                            if (Model.AddIntoExistingPurchaseOrder == null)
                                            {
                                                Model.AddIntoExistingPurchaseOrder = canAddIntoExistingPOModels.FirstOrDefault();
                                            }
                                        }
                                    }
                                    else if (ParentViewModel.DefaultAllocationType != CompanySettingsAllocationType.None)
                                    {
                                        // With a default policy, a line whose ordered quantity is
                                        // fully available is Regular; any shortfall leaves it as
                                        // None.
                                        AllocationType = NonAvailableQty == 0
                                            ? AllocationType.Regular
                                            : AllocationType.None;
                                    }
                                    else
                                    {
                                        // Without a default policy the line goes to a new purchase
                                        // order.
                                        AllocationType = AllocationType.CreateNewPO;
                                    }
                                }

                                // On transfer orders, non-service lines with an ordered quantity
                                // always end as Regular, replacing any choice above.
                                if (ParentViewModel.Model.SaleOrderType == SaleOrderType.Transfer)
                                {
                                    AllocationType = AllocationType.Regular;
                                }
                            }
                        }
                    }
                }
            }

            // Runs after every path that does not return early, including paths where no
            // recalculation took place.
            RaisePropertyChanged(() => AllQtyIsAvailable);
            UpdateCanEditSettings();
        }

        /// <summary>
        /// The short selling-item model serves as the selected item for the base class.
        /// </summary>
        protected override SellingItemModel GetSelectedItemModel()
        {
            return SelectedItemShortModel;
        }

        /// <summary>
        /// Works the unit rate back from the total. Example: TotalAmount 90, Ordered 2 and
        /// DiscountRate 10 give 90*100/(2*90) = 50, and Amount becomes 2*50 = 100 before discount;
        /// a null Ordered divides by 1.
        /// </summary>
        protected virtual async Task CalculateItemPrice()
        {
            // A discount applied to the whole group is left out of the per-line rate.
            var discountRate = !DiscountAppliedToGroup ? DiscountRate : null;

            var rate = (TotalAmount.GetValueOrDefault() * 100) / (Ordered.GetValueOrDefault(1) * (100 - discountRate.GetValueOrDefault()));

            Model.Rate = RoundHelper.RoundRate(rate, MidpointRounding.AwayFromZero);
            RaisePropertyChanged(() => Rate);
            Validate(() => Rate);

            // Amount is built from the rounded Rate, so it can differ slightly from the total that
            // was entered.
            Model.Amount = RoundHelper.RoundTotal(Ordered.GetValueOrDefault() * Rate.GetValueOrDefault(), MidpointRounding.AwayFromZero);
            RaisePropertyChanged(() => Amount);
            Validate(() => Amount);

            // Tax, discount and the average-cost check follow the new Rate and Amount, so they run
            // only after both are stored.
            CalculateTax();
            RecalculateDiscount(false);
            IsApprovedRate = false;
            await ValidateAvgCost();
            // The price level is the first price level whose rate exactly matches the new Rate, or
            // Pending when none does.
            PriceLevelType = PriceLevelRates?.FirstOrDefault(x => x.Rate == Rate)?.PriceLevelType ?? PriceLevelType.Pending;
            ParentViewModel.IsChanged = true;

            // The rate per piece is only replaced when the carton manager returns a value;
            // otherwise the earlier value stays.
            var ratePerPiece = _cartonCaseManager.CalculateRatePerPiece(new CartonCaseManagerModel
            {
                Rate = Rate,
                PiecesPerUnit = PiecesPerUnit
            });
            if (ratePerPiece.HasValue)
            {
                Model.RatePerPiece = ratePerPiece;
                RaisePropertyChanged(() => RatePerPiece);
            }

            // Parent totals and payment-term amounts are refreshed last, once every line value is
            // final.
            ParentViewModel.CalculateTotalAmount();
            ParentViewModel.ChangePaymentTermAmounts(false, this);
        }

        /// <summary>
        /// Refreshes edit settings and status after the allocation type changes; derived classes
        /// can extend it.
        /// </summary>
        protected virtual void AfterChangeAllocationType()
        {
            UpdateCanEditSettings();
            UpdateStatus(false);
        }

        /// <summary>
        /// Tells the parent that the selection changed so it can update its has-selected state and
        /// handle the change.
        /// </summary>
        protected override void SelectedInternal()
        {
            ParentViewModel.UpdateHasSelected();
            ParentViewModel.SelectionChanged();
        }

        public override async Task SetItem(SetItemModel item)
        {
            // Unwraps the model and passes its item and skip flags to SetItemAsync.
            await SetItemAsync(item.Item, item.SkipPriceLevelInfoUpdate, item.SkipDuplicates);
        }

        public void SetTaxCode()
        {
            // Resolves the tax code from the customer's code and the item's code; any missing link
            // in either chain passes null to the helper.
            SelectedTaxCode = (TaxCodeDto)TaxCodeHelper.GetTaxCode(ParentViewModel?.SelectedCustomer?.AdditionalInfo?.TaxCode, SelectedItemShortModel?.AdditionalInfo?.TaxCode);
        }

        /// <summary>
        /// Asks the item service whether pricing for this item and customer is still unresolved.
        /// </summary>
        private async Task<bool> HasPricingConflict(long itemId, long customerId)
        {
            return await _itemService.IsCustomerPricingUnresolved(itemId, customerId);
        }
    }
}

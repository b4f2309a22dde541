/*
 * Works out which allocation choices a sale order line may offer, and maps stored allocation
 * settings onto those same choices. GetAvailableAllocations starts from an empty list and adds or
 * removes options through TryAddAllocation and TryRemoveAllocation, which keep the list free of
 * duplicates. Its choices depend on the item type, the processing state and the quantities in
 * stock, on incoming POs and at other locations. It also writes back to the model: it clamps
 * negative stock to zero and may reset the current type, CanCreatePoRequest or IsDropShip. On most
 * paths CheckAllocation then puts the current choice back into the list.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.Shared.Common.Managers.SaleOrder.Models;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;

namespace OMS.Shared.Common.Managers.SaleOrder
{
    /// <summary>
    /// Has no fields: everything it works from lives on the SaleOrderItemAvailAllocationModel
    /// passed in. The methods both read that model and change some of its properties, so callers
    /// should expect the model to differ after a call.
    /// </summary>
    public class SaleOrderAllocationTypeManager : ISaleOrderAllocationTypeManager
    {
        /// <summary>
        /// Returns true when the line's current allocation type is among the options
        /// GetAvailableAllocations works out for it.
        /// </summary>
        public bool IsAvailableAllocationType(SaleOrderItemAvailAllocationModel model)
        {
            //Get available types
            var availableTypes = this.GetAvailableAllocations(model);

            // CurrentAllocationType is read only after GetAvailableAllocations has run, and that
            // call can overwrite it. For example, it becomes None or CreateNewPO at zero quantity,
            // or NewAssemblyOrder for an assembly line with no choice yet, so the check uses the
            // updated value rather than the one the caller set.
            return availableTypes.Contains(model.CurrentAllocationType);
        }

        /// <summary>
        /// Builds the option list in stages. Service and group items are settled first and
        /// returned; other items then pass through the zero-quantity case, the steps for
        /// ItemType.None and assembly items, and the stock and incoming-PO checks for inventory or
        /// assembly items. Several branches return early, so an option added in a later stage never
        /// appears on a path that has already returned. The list keeps the order in which options
        /// were first added.
        /// </summary>
        public IList<SaleOrderAllocationManagementAllocationType> GetAvailableAllocations(SaleOrderItemAvailAllocationModel model)
        {            
            // A fresh list is built on every call, so nothing carries over between calls, even for
            // the same model.
            var availableAllocationTypes = new List<SaleOrderAllocationManagementAllocationType>();

            // A line waiting on a quoting PO keeps that option. Nothing later in the method adds
            // it, and CheckAllocation has no case for it, so this is the only place it enters the
            // list.
            if (model.CurrentAllocationType == SaleOrderAllocationManagementAllocationType.WaitingPoFromQuoting)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.WaitingPoFromQuoting);
            }

            // Negative stock figures are clamped to zero on the model itself, and the change stays
            // after the call. The comparisons below then treat them as no stock: with InStockQty
            // -4, the test InStockQty > 0 fails, and InStockQty >= finalQyt passes only when
            // finalQyt is not above zero.
            if (model.InStockQty < 0)
            {
                model.InStockQty = 0;
            }

            if (model.OtherInStockQty < 0)
            {
                model.OtherInStockQty = 0;
            }

            // This is the quantity that stock and POs must cover: only the increase when
            // IncreasedQty is set, otherwise the whole line. With IncreasedQty 5 and
            // QuantityOnSaleOrder 20 the checks below compare against 5; with IncreasedQty null
            // they compare against 20.
            var finalQyt = model.IncreasedQty ?? model.QuantityOnSaleOrder;

            //Non-inventory, service
            if (model.ItemType.IsServiceType())
            {
                // Unprocessed service lines get CreateNewPO here. UpdateForNonInventoryAndService
                // may remove it again when CanCreatePoRequest is false and the current type is not
                // a skip-style one.
                if (!model.IsProcessed)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                }

                // The method returns right after this, so service lines never reach the stock,
                // transfer or incoming-PO checks below.
                this.UpdateForNonInventoryAndService(availableAllocationTypes, model);

                return availableAllocationTypes;
            }
            else if(model.ItemType == ItemType.Group)
            {
                // A processed group line offers only what CheckAllocation puts back for its
                // current type, plus WaitingPoFromQuoting if that was current.
                // IsRaiseAllocationType is not consulted on this path.
                if (model.IsProcessed)
                {
                    this.CheckAllocation(model.CurrentAllocationType, availableAllocationTypes, model);
                }
                else
                {
                    // Unprocessed group lines get NotReserved and CreateNewPO regardless of stock.
                    // CanCreatePoRequest is set to true on the model and stays set after the call.
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotReserved);
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                    model.CanCreatePoRequest = true;
                }

                return availableAllocationTypes;
            }

            //In processing
            var processingOrder = model.IncreasedQty != null || (!model.IsProcessed || (model.SaleOrderItemStatus == SaleOrderItemStatus.PendingPO && model.IsDropShip == false));

            // From here on the line is neither a service nor a group item. The existing-PO pair is
            // offered whenever CanAddInfoExistingPO is set, independent of stock or processing
            // state. The removals make sure the pair is absent otherwise, though CheckAllocation
            // may still put one back if it is the current type.
            if (model.CanAddInfoExistingPO)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPO);
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPOAndMergeQty);
            }
            else
            {
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPO);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPOAndMergeQty);
            }

            // processingOrder is true when the quantity is increased, when the line is not yet
            // processed, or when it is a non-drop-ship line still pending a PO. It is false only
            // for processed lines with no increase that are not in that pending state. This block
            // handles processing lines whose quantity is zero, and it always returns.
            if (model.QuantityOnSaleOrder == 0 && processingOrder)
            {
                // A current type outside the skip family is reset, so a zero-quantity line cannot
                // keep a stock or PO based choice. Drop-ship lines move to CreateNewPO unless
                // already on AddIntoExistingPO, and other lines go back to None. For example, a
                // non-drop-ship line on AutoAllocate becomes None, and a drop-ship line on
                // ReservePO becomes CreateNewPO.
                if (model.CurrentAllocationType != SaleOrderAllocationManagementAllocationType.NotReserved
                    && model.CurrentAllocationType != SaleOrderAllocationManagementAllocationType.OutOfStock
                    && model.CurrentAllocationType != SaleOrderAllocationManagementAllocationType.CheckStock
                        && model.CurrentAllocationType != SaleOrderAllocationManagementAllocationType.BackOrder)
                {
                    // AddIntoExistingPO is the only non-skip type a drop-ship line keeps at zero
                    // quantity.
                    if (model.IsDropShip)
                    {
                        if(model.CurrentAllocationType != SaleOrderAllocationManagementAllocationType.AddIntoExistingPO)
                        {
                            model.CurrentAllocationType = SaleOrderAllocationManagementAllocationType.CreateNewPO; 
                        }
                    }
                    else
                    {
                        model.CurrentAllocationType = SaleOrderAllocationManagementAllocationType.None;
                    }
                }

                // CreateNewPO is the one purchase option a zero-quantity line can still gain here,
                // and only when the model allows PO requests.
                if (model.CanCreatePoRequest)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                }

                // Every option that reserves or transfers stock, uses an incoming PO or builds an
                // assembly is dropped, since there is no quantity to cover. The reset above runs
                // first, so the CheckAllocation call below cannot re-add one of these through the
                // current type.
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocate);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndBackOrder);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndCheckStock);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndNotReserve);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateTransferRequest);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.ReservePO);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NewAssemblyOrder);
                TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewAssemblyOrder);

                // Skip-style options are offered only before processing and only when
                // SaleOrderSkipAllocation is set. OutOfStock and CheckStock also need an inventory
                // or assembly item, and BackOrder needs SaleOrderSupportBackOrder as well.
                if (!model.IsProcessed && model.SaleOrderSkipAllocation)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotReserved);

                    if (model.ItemType.IsInventoryOrAssembly())
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.OutOfStock);

                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CheckStock);

                        if (model.SaleOrderSupportBackOrder)
                        {
                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.BackOrder);
                        }
                    }
                }

                // Unless IsRaiseAllocationType is set, the current type, possibly just reset
                // above, is put back together with its companions from CheckAllocation. Without
                // that step the result may lack the current type, and IsAvailableAllocationType
                // would then return false.
                if (!model.IsRaiseAllocationType)
                {
                    this.CheckAllocation(model.CurrentAllocationType, availableAllocationTypes, model);
                }

                return availableAllocationTypes;
            }

            // This block covers lines with a non-zero quantity that are still being processed.
            // Processed lines without an increase skip it entirely and end with only
            // WaitingPoFromQuoting, the existing-PO pair and what the final CheckAllocation adds.
            if (processingOrder)
            {
                // ItemType.None lines are finished by the same helper as service lines and return
                // without any stock checks.
                if (model.ItemType == ItemType.None)
                {
                    this.UpdateForNonInventoryAndService(availableAllocationTypes, model);

                    return availableAllocationTypes;
                }
                else if (model.ItemType == ItemType.AssemblyItem)
                {
                    // Assembly lines can always be built to order here. A line with no choice yet
                    // defaults to NewAssemblyOrder on the model, and CheckAllocation and
                    // IsAvailableAllocationType later see that new value.
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NewAssemblyOrder);

                    if (model.CurrentAllocationType == SaleOrderAllocationManagementAllocationType.None)
                    {
                        model.CurrentAllocationType = SaleOrderAllocationManagementAllocationType.NewAssemblyOrder;
                    }

                    // Unlike the zero-quantity case, these skip-style options do not require the
                    // line to be unprocessed.
                    if (model.SaleOrderSkipAllocation)
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotReserved);

                        if (model.ItemType.IsInventoryOrAssembly())
                        {
                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.OutOfStock);

                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CheckStock);

                            if (model.SaleOrderSupportBackOrder)
                            {
                                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.BackOrder);
                            }
                        }
                    }

                    // Full stock gives AutoAllocate; partial stock gives the combined
                    // auto-allocate options only when skipping allocation is allowed. With
                    // InStockQty 3 and finalQyt 8, AutoAllocate is not added, but
                    // AutoAllocateAndNotReserve and AutoAllocateAndCheckStock are when
                    // SaleOrderSkipAllocation is set. With InStockQty 0 neither branch adds
                    // anything.
                    if (model.InStockQty >= finalQyt)
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocate);
                    }
                    else if (model.InStockQty > 0 && model.SaleOrderSkipAllocation)
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndNotReserve);

                        if (model.SaleOrderSupportBackOrder)
                        {
                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndBackOrder);
                        }

                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndCheckStock);
                    }

                    // When purchases are not allowed, the assembly line stops here. It never gets
                    // CreateNewPO, ReservePO or transfer requests, and the drop-ship removals
                    // below do not run, so AutoAllocate stays even on a drop-ship line. Otherwise
                    // it falls through to the shared inventory logic.
                    if (model.DontAllowPurchases)
                    {
                        if (!model.IsRaiseAllocationType)
                        {
                            this.CheckAllocation(model.CurrentAllocationType, availableAllocationTypes, model);
                        }           

                        return availableAllocationTypes;
                    }
                }

                // Assembly lines that allow purchases and processing lines of any other remaining
                // item type reach this point. Item types for which IsInventoryOrAssembly is false
                // skip the next block, so for them this is the only option added here.
                if (model.CanCreatePoRequest)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                }

                if (model.ItemType.IsInventoryOrAssembly())
                {
                    // Compares on-hand stock with the needed quantity. For example, InStockQty 10
                    // against finalQyt 6 is true, and against 12 it is false.
                    var isAvailableInStock = model.InStockQty >= finalQyt;

                    // On a quantity increase that may stay unreserved, the skip-style options are
                    // offered even when SaleOrderSkipAllocation is off. Otherwise they need
                    // SaleOrderSkipAllocation.
                    if (model.IncreasedQty != null && model.CanUnreserveOnIncrease)
					{
						TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotReserved);

						if (model.ItemType.IsInventoryOrAssembly())
						{
							TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.OutOfStock);

							TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CheckStock);

							if (model.SaleOrderSupportBackOrder)
							{
								TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.BackOrder);
							}
						}
					}
					else if (model.SaleOrderSkipAllocation)
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotReserved);

                        if (model.ItemType.IsInventoryOrAssembly())
                        {
                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.OutOfStock);

                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CheckStock);

                            if (model.SaleOrderSupportBackOrder)
                            {
                                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.BackOrder);
                            }
                        }
                    }

                    // Stock and incoming-PO options apply only to lines that are not drop-shipped;
                    // drop-ship lines have them removed in the else branch.
                    if (!model.IsDropShip)
                    {
                        // Each source is tested against finalQyt on its own, so several can be
                        // offered at once. With InStockQty 3, IncomingPoQty 4 and finalQyt 6,
                        // ReservePO is not added (4 < 6), but AllocateAvailableAndReservePO is
                        // (both positive and 3 + 4 = 7 ≥ 6). The combined option needs both
                        // sources above zero, so with no stock only ReservePO can appear.
                        if(model.IncomingPoQty >= finalQyt)
                        {
                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.ReservePO);
                        }

                        if (model.InStockQty > 0 && model.IncomingPoQty > 0 && (model.InStockQty + model.IncomingPoQty) >= finalQyt)
                        {
                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO);
                        }

                        // A transfer request is offered only when other locations can cover the
                        // entire needed quantity.
                        if (model.OtherInStockQty >= finalQyt)
                        {
                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateTransferRequest);
                        }

                        // When on-hand stock covers the need, the method returns here after
                        // AutoAllocate and CheckAllocation. AllocateAvailableAndCreateNewPO and
                        // the partial auto-allocate options are therefore never offered in that
                        // case.
                        if (isAvailableInStock)
                        {
                            TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocate);

                            if (!model.IsRaiseAllocationType)
                            {
                                this.CheckAllocation(model.CurrentAllocationType, availableAllocationTypes, model);
                            }

                            return availableAllocationTypes;
                        }
                        else
                        {
                            // CanCreatePoRequest on the model is set to true if CreateNewPO is
                            // already in the list. That flag then decides whether
                            // AllocateAvailableAndCreateNewPO is offered just below.
                            if (availableAllocationTypes.Contains(SaleOrderAllocationManagementAllocationType.CreateNewPO))
                            {
                                model.CanCreatePoRequest = true;
                            }

                            // Partial options need some stock on hand. With InStockQty 0 the line
                            // relies only on the purchase, transfer or skip options added above.
                            if (model.InStockQty > 0)
                            {
                                if (model.CanCreatePoRequest)
                                {
                                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO);
                                }

                                // Whichever inner branch runs, the line gets
                                // AutoAllocateAndNotReserve and AutoAllocateAndCheckStock, plus
                                // AutoAllocateAndBackOrder when back orders are supported.
                                if (model.SaleOrderSkipAllocation)
                                {
									if (model.IncreasedQty != null && model.CanUnreserveOnIncrease)
									{
										TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndNotReserve);

										TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndCheckStock);

										if (model.SaleOrderSupportBackOrder)
										{
											TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndBackOrder);
										}
									}
									else
                                    {
										TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndNotReserve);

										TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndCheckStock);

										if (model.SaleOrderSupportBackOrder)
										{
											TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndBackOrder);
										}
									}
								}
                            }
                        }
                    }
                    else
                    {
                        // For drop-ship lines, every option that draws on local stock or incoming
                        // POs is removed, including AutoAllocate and any partial options an
                        // assembly line gained above. Options such as CreateNewPO,
                        // NewAssemblyOrder, the existing-PO pair and the skip-style options
                        // remain.
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO);
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocate);
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndNotReserve);
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndBackOrder);
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndCheckStock);
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO);
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.ReservePO);
                    }
                }
            }

            // This is the final step for every path that did not return earlier. Unless
            // IsRaiseAllocationType is set, the current type is put back, so an existing choice
            // stays selectable even when the checks above would not offer it.
            if (!model.IsRaiseAllocationType)
            {
                this.CheckAllocation(model.CurrentAllocationType, availableAllocationTypes, model);
            }            

            return availableAllocationTypes;
        }

        /// <summary>
        /// Translates a stored AllocationType into the option enum that GetAvailableAllocations
        /// uses. Most values map by name. None and AutoAllocate become NotCreatePORequest for
        /// ItemType.None or service items, and Skip is resolved through the not-reserve sub-type,
        /// which no other case reads. Any AllocationType without a case here returns None.
        /// </summary>
        public SaleOrderAllocationManagementAllocationType ConvertAllocationType(AllocationType allocationType, NotReserveAllocationSubType notReserveAllocationSubType, ItemType itemType)
        {
            // This starting value is returned for unlisted allocation types and for a Skip whose
            // sub-type matches none of the checks below.
            SaleOrderAllocationManagementAllocationType newAllocationType = SaleOrderAllocationManagementAllocationType.None;

            switch (allocationType)
            {
                case AllocationType.None:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.None;

                        //Override when non inventory, service
                        if (itemType == ItemType.None || itemType.IsServiceType())
                        {
                            newAllocationType = SaleOrderAllocationManagementAllocationType.NotCreatePORequest;
                        }

                        break;
                    }
                case AllocationType.AutoAllocate:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.AutoAllocate;

                        //Override when non inventory, service
                        if (itemType == ItemType.None || itemType.IsServiceType())
                        {
                            newAllocationType = SaleOrderAllocationManagementAllocationType.NotCreatePORequest;
                        }

                        break;
                    }
                case AllocationType.AutoAllocateAndNotReserve:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.AutoAllocateAndNotReserve;
                        break;
                    }
                case AllocationType.AutoAllocateAndBackOrder:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.AutoAllocateAndBackOrder;
                        break;
                    }
                case AllocationType.AutoAllocateAndCheckStock:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.AutoAllocateAndCheckStock;
                        break;
                    }
                case AllocationType.AllocateAvailableAndReservePO:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO;
                        break;
                    }
                case AllocationType.AllocateAvailableAndCreateNewPO:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO;
                        break;
                    }
                case AllocationType.CreateNewPO:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.CreateNewPO;
                        break;
                    }
                case AllocationType.ReservePO:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.ReservePO;
                        break;
                    }
                case AllocationType.NewAssemblyOrder:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.NewAssemblyOrder;
                        break;
                    }
                case AllocationType.AllocateAvailableAndCreateNewAssemblyOrder:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewAssemblyOrder;
                        break;
                    }
                case AllocationType.Skip:
                    {
                        // The sub-types None and NotReserve both give NotReserved, while
                        // BackOrder, OutOfStock and CheckStock map to their own options. For
                        // example, Skip with BackOrder gives BackOrder whatever the item type.
                        if (notReserveAllocationSubType == NotReserveAllocationSubType.None)
                        {
                            newAllocationType = SaleOrderAllocationManagementAllocationType.NotReserved;
                        }
                        else if (notReserveAllocationSubType == NotReserveAllocationSubType.NotReserve)
                        {
                            newAllocationType = SaleOrderAllocationManagementAllocationType.NotReserved;
                        }
                        else if (notReserveAllocationSubType == NotReserveAllocationSubType.BackOrder)
                        {
                            newAllocationType = SaleOrderAllocationManagementAllocationType.BackOrder;
                        }
                        else if (notReserveAllocationSubType == NotReserveAllocationSubType.OutOfStock)
                        {
                            newAllocationType = SaleOrderAllocationManagementAllocationType.OutOfStock;
                        }
                        else if (notReserveAllocationSubType == NotReserveAllocationSubType.CheckStock)
                        {
                            newAllocationType = SaleOrderAllocationManagementAllocationType.CheckStock;
                        }

                        break;
                    }
                case AllocationType.WaitingPoFromQuoting:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.WaitingPoFromQuoting;
                        break;
                    }
                case AllocationType.AddIntoExistingPO:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.AddIntoExistingPO;
                        break;
                    }
                case AllocationType.AddIntoExistingPOAndMergeQty:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.AddIntoExistingPOAndMergeQty;
                        break;
                    }
                case AllocationType.CreateTransferRequest:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.CreateTransferRequest;
                        break;
                    }
                case AllocationType.ReserveFromExistingProductionLineRequest:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.ReserveFromExistingProductionLineRequest;
                        break;
                    }
                case AllocationType.UseInStockAndReserveFromExistingProductionLineRequest:
                    {
                        newAllocationType = SaleOrderAllocationManagementAllocationType.UseInStockAndReserveFromExistingProductionLineRequest;
                        break;
                    }
            }

            return newAllocationType;
        }

        /// <summary>
        /// Finishes the option list for service and ItemType.None lines, and does nothing for other
        /// item types. Processed lines get CheckAllocation first, and extra choices only on a
        /// quantity increase. Unprocessed lines get purchase-related choices set by the drop-ship,
        /// skip and PO-request flags, and may have IsDropShip cleared on the model.
        /// </summary>
        private void UpdateForNonInventoryAndService(IList<SaleOrderAllocationManagementAllocationType> availableAllocationTypes, SaleOrderItemAvailAllocationModel model)
        {
            if (!model.ItemType.IsServiceType() && model.ItemType != ItemType.None)
            {
                return;
            }

            // Transfer requests are removed before anything else. On processed lines,
            // CheckAllocation below can still put one back if it is the current type.
            this.TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateTransferRequest);

            // On processed lines, CheckAllocation runs before the increase-specific additions. A
            // processed line with no increase therefore ends with only what CheckAllocation puts
            // back, plus anything added before this call.
            if (model.IsProcessed)
            {
                if (!model.IsRaiseAllocationType)
                {
                    this.CheckAllocation(model.CurrentAllocationType, availableAllocationTypes, model);
                }

                // A processed line gains extra choices only when its quantity is being increased.
                // It gets NotReserved if the increase may stay unreserved, CreateNewPO if PO
                // requests are allowed, and the existing-PO pair according to
                // CanAddInfoExistingPO.
                if (model.IncreasedQty != null)
                {
                    if (model.CanUnreserveOnIncrease)
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotReserved);
                    }

                    if (model.CanCreatePoRequest)
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                    }

                    // On an increase, drop-ship lines lose NotCreatePORequest and other lines gain
                    // it, even when CheckAllocation has just added it as the current type.
                    if (model.IsDropShip)
                    {
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotCreatePORequest);
                    }
                    else
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotCreatePORequest);
                    }

                    if (model.CanAddInfoExistingPO)
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPO);
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPOAndMergeQty);
                    }
                    else
                    {
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPO);
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPOAndMergeQty);
                    }
                }
            }
            else
            {
                // Unprocessed lines never call CheckAllocation here, and the caller returns right
                // after, so the current type is in the result only if one of the steps below adds
                // it.
                if (model.CanAddInfoExistingPO)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPO);
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPOAndMergeQty);
                }
                else
                {
                    TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPO);
                    TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPOAndMergeQty);
                }

                // NotCreatePORequest is added, then removed again for drop-ship lines. The block
                // further down can re-add it after clearing IsDropShip.
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotCreatePORequest);

                if (model.IsDropShip)
                {
                    TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotCreatePORequest);
                }

                // SaleOrderSkipAllocation lets an unprocessed line of this kind stay unreserved.
                if (model.SaleOrderSkipAllocation)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotReserved);
                }

                if (model.CanCreatePoRequest)//If also service --> remain service
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                }

                // This block runs only when the current type is not Skip, NotReserved, BackOrder,
                // CheckStock, OutOfStock or WaitingPoFromQuoting. It settles whether the line gets
                // a PO or not.
                if (!(model.CurrentAllocationType == SaleOrderAllocationManagementAllocationType.Skip
                    || model.CurrentAllocationType == SaleOrderAllocationManagementAllocationType.NotReserved
                    || model.CurrentAllocationType == SaleOrderAllocationManagementAllocationType.BackOrder
                    || model.CurrentAllocationType == SaleOrderAllocationManagementAllocationType.CheckStock
                    || model.CurrentAllocationType == SaleOrderAllocationManagementAllocationType.OutOfStock
                    || model.CurrentAllocationType == SaleOrderAllocationManagementAllocationType.WaitingPoFromQuoting))
                {
                    // Without permission to create a PO request, the line is no longer treated as
                    // drop-ship, and this change is written to the caller's model. It then gets
                    // NotCreatePORequest and loses CreateNewPO, including the one
                    // GetAvailableAllocations adds to unprocessed service lines. For example, an
                    // unprocessed drop-ship service line on None with CanCreatePoRequest false
                    // ends with IsDropShip false and a list holding only NotCreatePORequest, if no
                    // skip or existing-PO flags are set.
                    if (!model.CanCreatePoRequest)
                    {
                        model.IsDropShip = false;
                    }

                    if (model.CanCreatePoRequest || (model.ItemType == ItemType.None && model.IsDropShip))
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                    }
                    else
                    {
                        TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotCreatePORequest);
                        TryRemoveAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the given current type back into the list when it is one of the types it handles,
        /// so a choice already made stays selectable. The first three checks are separate ifs and
        /// the rest form one else-if chain, but as the type is a single value at most one matches.
        /// NotReserved, BackOrder, OutOfStock and CheckStock also bring CreateNewPO when
        /// CanCreatePoRequest is set. OutOfStock and CheckStock each bring the other, while None,
        /// Skip and WaitingPoFromQuoting add nothing.
        /// </summary>
        private void CheckAllocation(SaleOrderAllocationManagementAllocationType allocationType, IList<SaleOrderAllocationManagementAllocationType> availableAllocationTypes, SaleOrderItemAvailAllocationModel model)
        {
            if (allocationType == SaleOrderAllocationManagementAllocationType.AutoAllocate)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocate);
            }

            if (allocationType == SaleOrderAllocationManagementAllocationType.AutoAllocateAndNotReserve)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndNotReserve);
            }

            if (allocationType == SaleOrderAllocationManagementAllocationType.AutoAllocateAndBackOrder)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndBackOrder);
            }

            if (allocationType == SaleOrderAllocationManagementAllocationType.AutoAllocateAndCheckStock)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AutoAllocateAndCheckStock);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.AddIntoExistingPO)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPO);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.AddIntoExistingPOAndMergeQty)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AddIntoExistingPOAndMergeQty);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.CreateNewPO)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.NotCreatePORequest)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotCreatePORequest);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.ReservePO)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.ReservePO);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.NewAssemblyOrder)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NewAssemblyOrder);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewAssemblyOrder)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewAssemblyOrder);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.CreateTransferRequest)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateTransferRequest);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.ReserveFromExistingProductionLineRequest)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.ReserveFromExistingProductionLineRequest);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.UseInStockAndReserveFromExistingProductionLineRequest)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.UseInStockAndReserveFromExistingProductionLineRequest);
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.NotReserved)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.NotReserved);

                if (model.CanCreatePoRequest)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                }
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.BackOrder)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.BackOrder);

                if (model.CanCreatePoRequest)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                }
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.OutOfStock)
            {
                // OutOfStock and CheckStock add the same pair, so a line on either can switch to
                // the other.
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.OutOfStock);

                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CheckStock);

                if (model.CanCreatePoRequest)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                }
            }
            else if (allocationType == SaleOrderAllocationManagementAllocationType.CheckStock)
            {
                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.OutOfStock);

                TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CheckStock);

                if (model.CanCreatePoRequest)
                {
                    TryAddAllocation(availableAllocationTypes, SaleOrderAllocationManagementAllocationType.CreateNewPO);
                }
            }
        }

        /// <summary>
        /// Adds an option only if it is not already present, so each option appears at most once
        /// and keeps the position of its first addition. Repeated adds across the branches of
        /// GetAvailableAllocations therefore do not grow the list.
        /// </summary>
        private void TryAddAllocation(IList<SaleOrderAllocationManagementAllocationType> availableAllocationTypes, SaleOrderAllocationManagementAllocationType allocationType)
        {
            if (availableAllocationTypes == null)
            {
                availableAllocationTypes = new List<SaleOrderAllocationManagementAllocationType>();
            }

            if (!availableAllocationTypes.Contains(allocationType))
            {
                availableAllocationTypes.Add(allocationType);
            }
        }

        /// <summary>
        /// Removes an option if present. Options enter the list only through TryAddAllocation,
        /// which never inserts duplicates, so a single Remove clears it entirely. Removing an
        /// absent option changes nothing.
        /// </summary>
        private void TryRemoveAllocation(IList<SaleOrderAllocationManagementAllocationType> availableAllocationTypes, SaleOrderAllocationManagementAllocationType allocationType)
        {
            if (availableAllocationTypes == null)
            {
                availableAllocationTypes = new List<SaleOrderAllocationManagementAllocationType>();
            }

            if (availableAllocationTypes.Contains(allocationType))
            {
                availableAllocationTypes.Remove(allocationType);
            }
        }
    }
}

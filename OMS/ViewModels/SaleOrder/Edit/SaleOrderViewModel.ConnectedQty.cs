/*
 * Opens an additional-info panel for sale order lines. It gathers the order's non-empty lines and
 * picks the ones to show: the line passed in, else every ticked line, else the focused line if an
 * item is chosen on it. It packs these with the customer, warehouse, order status and type, price
 * level and update permission into one input model. When exactly one group line is chosen, its
 * non-empty components, sorted by index, are added as bill-of-material rows with quantities and
 * availability. Nothing is shown when no order is loaded or no line qualifies.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Models.Shared.Item.VendorItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Managers;
using OMS.ViewModels.SaleOrder.Base;
using Rectangle = System.Drawing.Rectangle;
using Timer = System.Threading.Timer;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel,
                                          SaleOrderItemViewModel>,
                                      ICustomerPaymentBasedViewModel,
                                      ISaleOrderViewModel,
                                      ICustomerHoldOrder,
                                      IHandleEscOrder,
                                      IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Opens the additional-info panel for the chosen lines (on a new order too: the panel reads
        /// neither the order's id nor its status); returns without showing anything when no line is
        /// chosen and none is focused.
        /// </summary>
        internal async Task ConnectedQtyCommit(SaleOrderItemViewModel pickedItem = null)
        {
            // With no order loaded there is no id, status or type to pass, so the method stops
            // before touching any lines.
            if (Model is null)
            {
                return;
            }

            // Empty placeholder rows are dropped here, so neither the full list nor the ticked
            // selection sent to the panel contains them.
            var items = OrderItems.Where(x => !x.IsEmptyItem).ToList();
            // A line just picked is checked by itself, whatever else is ticked.
            var selectedItems = pickedItem != null ? new List<SaleOrderItemViewModel> { pickedItem } : items.Where(x => x.Selected).ToList();

            if (selectedItems.Count == 0)
            {
                // The focused line is used only if an item has been chosen on it; a focused blank
                // row adds nothing.
                if (SelectedOrderItem?.SelectedItemShortModel != null)
                {
                    selectedItems.Add(SelectedOrderItem);
                }
            }

            // Still empty means no line is ticked and the focused line has no item, so the panel
            // stays closed.
            if (selectedItems.Count == 0)
            {
                return;
            }

            // A new order with no id sends 0, a missing status sends the enum default, and
            // PriceLevelType stays null when the customer or its additional info is absent.
            var inputModel = new SaleOrderAdditionalInfoInputModel()
            {
                OrderId = Model.Id ?? 0,
                Customer = SelectedCustomer,
                Warehouse = Warehouse,
                SaleOrderStatus = Model.Status.GetValueOrDefault(),
                SaleOrderType = Model.SaleOrderType,
                PriceLevelType = SelectedCustomer?.AdditionalInfo?.PriceLevelType,
                IsAllowUpdateOrder = IsAllowUpdate,
                OrderItems = items.Select(x => x.Model).ToList(),
                SelectedOrderItems = selectedItems.Select(x => x.Model).ToList()
            };

            if (!CheckOtherStores)
            {
                inputModel.Warehouse = Warehouse;
            }

            // Component rows are built only for a single chosen line; with two or more lines
            // chosen, BillOfMaterialItems stays unset.
            if (selectedItems.Count == 1)
            {
                var i = selectedItems.First();

                if (i.SelectedItemShortModel?.Type == ItemType.Group)
                {
                    // A line typed as Group that is not a group view model leaves the component
                    // list unset.
                    var group = i as SaleOrderGroupItemViewModel;

                    if (group != null)
                    {
                        inputModel.BillOfMaterialItems = new List<BillOfMaterialItemInfoDto>();
                        // Ordering by Model.Index lists components by their position, e.g. indexes
                        // 3, 1, 2 become 1, 2, 3.
                        foreach (var grItem in group.GroupItems.Where(x => !x.IsEmptyItem).OrderBy(x => x.Model.Index)
                            .ToList())
                        {
                            // Description is the text of the first Primary description, or null if
                            // there is none; Qty is 0 when Ordered is unset.
                            var bomI = new BillOfMaterialItemInfoDto()
                            {
                                Id = grItem.Model.Id,
                                Name = grItem.SelectedItemShortModel?.Name,
                                Description =
                                    grItem.Descriptions
                                        ?.Where(x => x.DescriptionType == DefaultItemDescriptionType.Primary)
                                        ?.FirstOrDefault()
                                        ?.Text,
                                Qty = grItem.Ordered ?? 0,
                                UnitOfMeasureAbbreviation = grItem.SelectedUnitOfMeasure
                                    ?.Abbreviation,
                                AvailableQty = grItem.AvailableQty,
                                NotAvailableQty = grItem.NonAvailableQty,
                                AllQtyAvailable = grItem.AllQtyIsAvailable
                            };

                            inputModel.BillOfMaterialItems.Add(bomI);
                        }
                    }
                }
            }

            // If no panel is attached, the model is built but nothing is shown.
            ItemAdditionInfo?.Show(inputModel);
        }
    }
}

/*
 * Keeps sale order lines in step with three kinds of change: a new warehouse, a new customer and a
 * new shipping address. Stock refresh makes two passes over OrderItems. The first builds one
 * request entry per distinct item, unit of measure and warehouse. The second matches each line
 * back to the returned rows by the same key and pushes the quantities into the line. Repricing
 * reloads each eligible line's selling info and converts its rate when units differ. Address
 * changes update the zone, attention name and formatted address, then mark the order changed.
 */
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder,
        IContainsMarkerDetailedPanel, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        public async Task OnSelectedItemWarehouseChanged()
        {
            // Nothing is refreshed without an order-level warehouse, even when lines carry their
            // own.
            if (Warehouse != null)
            {
                var companySettings = await _companySettingsProvider.Get();
                var param = new LoadItemAvailableQtyStoreParam
                {
                    ExcludeStorageLocations = companySettings.DontAutomaticallyAllocateFromStorageLocation
                };
                foreach (var itemViewModel in OrderItems)
                {
                    if (itemViewModel.SelectedItemShortModel?.Id != null)
                    {
                        long itemId = itemViewModel.SelectedItemShortModel.Id.Value;
                        long? unitOfMeasureId = itemViewModel.SelectedUnitOfMeasure?.Id;
                        // The line's own warehouse wins, then AllocationWarehouse, then Warehouse;
                        // for example, no line warehouse, allocation 7 and order warehouse 3 give
                        // 7.
                        long? warehouseId = itemViewModel.Model.Warehouse?.Id ?? (AllocationWarehouse?.Id ?? Warehouse?.Id);
                        // Lines sharing the same item, unit and warehouse add only one entry, so
                        // the service sees each key once.
                        if (param.Items.Count(x => x.ItemId == itemId && x.UnitOfMeasureId == unitOfMeasureId && x.WarehouseId == warehouseId) <= 0)
                        {
                            param.Items.Add(new LoadItemAvailableQtyStoreParamItem
                            {
                                ItemId = itemId,
                                UnitOfMeasureId = unitOfMeasureId,
                                WarehouseId = warehouseId,
                            });
                        }
                    }
                }
                // The service is called only when at least one line has a selected item.
                if (param.Items.Count > 0)
                {
                    var stockQtyModels = await _itemService.LoadItemsAvailableQtyByStores(param);
                    foreach (var itemViewModel in OrderItems)
                    {
                        if (itemViewModel.SelectedItemShortModel?.Id != null)
                        {
                            long itemId = itemViewModel.SelectedItemShortModel.Id.Value;
                            long? unitOfMeasureId = itemViewModel.SelectedUnitOfMeasure?.Id;
                            // This key must be built exactly as in the first pass, or the lookup
                            // below finds no row.
                            long? warehouseId = itemViewModel.Model.Warehouse?.Id ?? (AllocationWarehouse?.Id ?? Warehouse?.Id);
                            var stockQtyModel = stockQtyModels.FirstOrDefault(x => x.ItemId == itemId && x.UnitOfMeasureId == unitOfMeasureId && x.WarehouseId == warehouseId);
                            // With no matching row, available and in-stock quantities fall to 0;
                            // the damaged flag is set only when DamagedQty is above zero.
                            itemViewModel.Model.RealAvailableQty = stockQtyModel?.AvailInStockQty ?? 0;
                            itemViewModel.SelectedItemShortModel.InStock = stockQtyModel?.AvailInStockQty ?? 0;
                            itemViewModel.SelectedItemShortModel.AdditionalInfo.Damaged = stockQtyModel != null && stockQtyModel.DamagedQty > 0;
                            // The line refresh methods run after the values above are written, so
                            // they read the new quantities.
                            itemViewModel.UpdateByItem();
                            itemViewModel.UpdateAvailableQty(true);
                            itemViewModel.UpdateDamaged();
                        }
                    }
                }
            }
        }

        public async Task UpdatePriceLevelInfo(CustomerShortDto? customer)
        {
            if (customer == null)
            {
                return;
            }

            // ToList snapshots the filtered lines before the awaits. Empty lines and lines marked
            // DontOverrideRateOnCustomerChange keep their current rate.
            foreach (var itemDetailModel in OrderItems.Where(x => !x.IsEmptyItem && !x.DontOverrideRateOnCustomerChange).ToList())
            {
                if (itemDetailModel.SelectedItemShortModel != null)
                {
                    // The reloaded info supplies the item's unit of measure that the check below
                    // compares against.
                    await itemDetailModel.LoadSellingItemAdditionalInfo(true);

                    // The rate is converted only when the item's unit differs from the line's
                    // selected unit.
                    if (itemDetailModel.SelectedItemShortModel?.AdditionalInfo?.UnitOfMeasure?.Id != itemDetailModel.SelectedUnitOfMeasure?.Id)
                    {
                        var recalculated = await _unitOfMeasureManager.RecalculateItemRate(
                            rate: itemDetailModel.Rate,
                            oldMeasure: itemDetailModel.SelectedItemShortModel?.AdditionalInfo?.UnitOfMeasure,
                            newMeasure: itemDetailModel.SelectedUnitOfMeasure);
                        itemDetailModel.Rate = recalculated.Rate;
                    }

                    // Every reloaded line gets its amount recalculated, converted or not, and its
                    // price level icon re-evaluated.
                    itemDetailModel.CalculateAmount();
                    itemDetailModel.RaisePropertyChanged(() => itemDetailModel.IsShowPriceLevelIcon);
                }
            }
        }

        public async Task SetShippingAddressAsync(CustomerAddressDto? value, bool updateOrderAddress, bool updateCustomerAddress)
        {
            // When SetProperty reports no change, the zone, address and IsChanged flag are left as
            // they were.
            if (!SetProperty(() => SelectedShippingAddress, () => Model.AddressModel, Model, value))
            {
                return;
            }

            if (!DontChangeShippingZoneAfterShippingAddressChangingOnSoSho)
            {
                // A null address clears the zone.
                ShippingZone = value?.Zone;
            }

            // The attention name is the buyer name, else the customer name. It is replaced by the
            // address text when TakeCustomerNameFromShipTo is on and customer names are not
            // hidden.
            var newAttention = !string.IsNullOrEmpty(BuyerName) ? BuyerName : Model.Customer?.Name;

            if(TakeCustomerNameFromShipTo && !HideCustomerNameOnShipToAddress)
            {
                if (!string.IsNullOrEmpty(value?.Address))
                {
                    newAttention = value.Address;
                }
            }

            if (updateOrderAddress)
            {
                OrderShippingAddress = _addressMapper.Map(value, value?.Phone, value?.Phone2, newAttention, AddressType.ShippingAddress);
                OrderShippingAddress.AddressType = OrderShippingAddress.AddressType;
                OrderShippingAddress.EntityId = OrderShippingAddress.EntityId;
                OrderShippingAddress.EntityType = OrderShippingAddress.EntityType;
                // One formatted string is stored both on the address and in
                // FormattedShippingAddress.
                FormattedShippingAddress = OrderShippingAddress.FormattedAddress = AddressHelper.FormatOrderAddressEx(OrderShippingAddress, HideCustomerNameOnShipToAddress);
            }

            // The contact card reloads whether or not the order address was rebuilt.
            await LoadShippingAddressDefaultContactCard();

            IsChanged = true;
        }
    }
}

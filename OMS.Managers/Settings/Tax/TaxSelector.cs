/*
 * Assigns tax codes to order items and a tax item to the whole order. The tax code settings come
 * from a search by the order's warehouse and shipping zip and are filtered again locally. Both
 * methods read the warehouse, shipping address and customer from the shared order total object.
 * Only the item-level pass recalculates the totals afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models;
using OMS.Domain.Models.Tax;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Managers.Tax.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.Managers.Settings.Tax
{
    public class TaxSelector : ITaxSelector
    {
        private readonly ICalculateOrderTotal _orderTotal;
        private readonly TaxCodeSettingService _settings;

        public TaxSelector(
            ICalculateOrderTotal orderTotal,
            TaxCodeSettingService settings
        )
        {
            _orderTotal = orderTotal;
            _settings = settings;
        }

        public async Task RecalculateItemLevel(IEnumerable<ITaxableOrderItem> items)
        {
            IList<TaxCodeSetting> settings = await _settings.Search(
                new TaxCodeSettingsFilter
                {
                    Type = TaxSettingType.ItemLevel,
                    WarehouseId = _orderTotal.Warehouse?.Id,
                    ZipCode = _orderTotal.OrderShippingAddress?.Zip,
                });

            // Settings that have a zip code sort before settings without one, so the per-item
            // FirstOrDefault below picks a zip-specific setting over a general one.
            // OrderByDescending is stable, so the search order is kept within each group.
            IList<TaxCodeSetting> matched = settings
                .Where(x => x.MatchStore(_orderTotal.Warehouse?.Id) && x.MatchZipCode(_orderTotal.OrderShippingAddress))
                .OrderByDescending(x => x.HasZipCode())
                .ToList();

            foreach (ITaxableOrderItem item in items)
            {
                TaxCodeSetting taxItemSetting = matched.FirstOrDefault(item.Match);
                // Items that match no setting are left untouched.
                if (taxItemSetting != null)
                {
                    item.UpdateTax(taxItemSetting.TaxCode, taxItemSetting.TaxItem);
                }
            }

            _orderTotal.CalculateTotalAmount();
        }

        public async Task RecalculateOrderLevel()
        {
            // The order-level lookup runs only when the customer or the warehouse uses variable
            // tax and a shipping zip is present. Otherwise the order's tax item is not changed.
            if (
                (_orderTotal.SelectedCustomer?.AdditionalInfo.VariableTax == true ||
                 _orderTotal.Warehouse?.VariableTax == true) &&
                !string.IsNullOrEmpty(_orderTotal.OrderShippingAddress?.Zip))
            {
                IList<TaxCodeSetting> shipping = await _settings.Search(
                    new TaxCodeSettingsFilter
                    {
                        Type = TaxSettingType.OrderLevel,
                        WarehouseId = _orderTotal.Warehouse?.Id,
                        ZipCode = _orderTotal.OrderShippingAddress?.Zip,
                    });

                // Unlike the item pass, this pass gives no preference to zip-specific settings:
                // the first matching setting in search order wins.
                TaxCodeSetting taxCodeSetting = shipping
                    .FirstOrDefault(x => x.MatchStore(_orderTotal.Warehouse?.Id) && x.MatchZipCode(_orderTotal.OrderShippingAddress));

                if (taxCodeSetting != null)
                {
                    _orderTotal.UpdateTaxItem(taxCodeSetting.TaxItem);
                }
            }
        }
    }
}

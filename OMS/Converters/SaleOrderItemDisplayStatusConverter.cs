/*
 * Builds the status text for a sale order line from its item status, item type, non-inventory flag
 * and allocation type, each found by type in the bound values. Non-inventory lines read "Void
 * N/A", and several statuses are blanked for service items.
 */
using System;
using System.Globalization;
using System.Linq;

using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;

namespace OMS.Converters;

public class SaleOrderItemDisplayStatusConverter : System.Windows.Data.IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var saleOrderItemStatus = (SaleOrderItemStatus?)values.FirstOrDefault(x => x is SaleOrderItemStatus);

        var itemType = (ItemType?)values.FirstOrDefault(x => x is ItemType);

        // The first bool among the values is taken as the non-inventory flag, so no other bool may
        // come before it in the binding.
        var isNonInventory = (bool?)values?.FirstOrDefault(x => x is bool);

        var defaultAllocationType = (AllocationType?)values?.FirstOrDefault(x => x is AllocationType);

        if (saleOrderItemStatus == null || itemType == null)
            return null;

        if (isNonInventory == true)
            return "Void N/A";

        // A missing allocation type also counts as not OnDemand, so a service item without one has
        // these statuses replaced by an empty string.
        if (itemType.IsServiceType() && defaultAllocationType != AllocationType.OnDemand)
        {
            switch (saleOrderItemStatus)
            {
                case SaleOrderItemStatus.Void:
                case SaleOrderItemStatus.NA:
                case SaleOrderItemStatus.PartiallyVoid:
                case SaleOrderItemStatus.Sent:
                case SaleOrderItemStatus.PONotSent:
                case SaleOrderItemStatus.POSent:
                    return string.Empty;
            }
        }

        return saleOrderItemStatus.GetEnumDescription();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

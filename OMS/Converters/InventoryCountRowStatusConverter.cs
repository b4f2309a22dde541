/*
 * Produces the status pill text for a cycle count preview row. The text is either the localized
 * needs-location label or the name of the row's stock kind.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Resources;
using OMS.Shared.Common.Extensions;

namespace OMS.Converters;

/// <summary>
/// Пилюля по <see cref="CycleCountPreviewRowDto"/>: «Needs Location» (без расположений) или название вида запаса.
/// </summary>
public class InventoryCountRowStatusConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Anything other than a preview row yields no text, and that includes null.
        if (value is not CycleCountPreviewRowDto dto)
        {
            return null;
        }

        // Both conditions must hold. A row with a zero count but a non-empty location summary
        // falls through to the stock kind test.
        if (dto.LocationCount == 0 && string.IsNullOrEmpty(dto.LocationSummary))
        {
            return Dictionary.l_inventoryCountRowStatusNeedsLocation;
        }

        if (dto.StockKind != Shared.Common.Enums.InventoryCount.InventoryCountStockKind.NotLocated)
        {
            return dto.StockKind.GetEnumName();
        }

        // Rows whose stock kind is NotLocated show the same needs-location text.
        return Dictionary.l_inventoryCountRowStatusNeedsLocation;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}

/*
 * Picks one of nine drawing brushes, supplied by the caller, to show an assembly order item's
 * availability. The values are pulled from the multi-binding by type and then checked in a fixed
 * order. An allocated order is judged only by its allocation type and goods reception. Any other
 * order is judged first by the quantity still to be delivered together with item status, then by
 * item status alone, then by reception state. The first matching rule wins, so reordering the
 * checks changes the icon shown.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace OMS.Converters;

/// <summary>
/// Chooses an availability icon from a multi-binding. Values are found by type, not position, so
/// the bindings must hold exactly one bool, one item status, allocation type, order status and
/// decimal; if one is missing, no icon is chosen and the binding's fallback is used.
/// </summary>
public class AssemblyOrderQtyAvaliableMultiConverter : IMultiValueConverter
{
    /// <summary>
    /// Each brush is assigned where the converter is declared. If one is left unset, Convert
    /// returns null for every case that uses it.
    /// </summary>
    public DrawingBrush NoInventory { get; set; }
    public DrawingBrush PartiallyShipped { get; set; }
    public DrawingBrush PoCreated { get; set; }
    public DrawingBrush PoRequestCreated { get; set; }
    public DrawingBrush RequestToCreatePo { get; set; }
    public DrawingBrush Shipped { get; set; }
    public DrawingBrush PartiallyInStock { get; set; }
    public DrawingBrush PartOfGoodPendingPO { get; set; }
    public DrawingBrush AllocatedAndPOInProgress { get; set; }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // If several values share a type, the lookups below use only the first of each.
        if (!values.Any(x => x is bool) || !values.Any(x => x is AssemblyOrderItemStatus) ||
            !values.Any(x => x is AllocationType) || !values.Any(x => x is AssemblyOrderStatus) ||
            !values.Any(x => x is decimal))
        {
            return DependencyProperty.UnsetValue;
        }

        bool isGoodReceptionCompleted = (bool)values.First(x => x is bool);

        var itemStatus = (AssemblyOrderItemStatus)values.First(x => x is AssemblyOrderItemStatus);
        var allocationType = (AllocationType)values.First(x => x is AllocationType);
        
        var orderState = (AssemblyOrderStatus)values.First(x => x is AssemblyOrderStatus);
        decimal qtyToBeDeliveredToFactory = (decimal)values.First(x => x is decimal);
        
        // Allocated orders never reach the item-status rules below. For example, Merchandise with
        // 2 still to deliver gives PartiallyInStock, while Merchandise with 0 to deliver and
        // reception incomplete gives NoInventory.
        if (orderState == AssemblyOrderStatus.Allocated)
        {
            if (allocationType == AllocationType.Merchandise && qtyToBeDeliveredToFactory > 0)
            {
                return PartiallyInStock;
            }

            if (allocationType == AllocationType.InventoryAndPurchasing)
            {
                return RequestToCreatePo;
            }
            
            if (isGoodReceptionCompleted == false)
            {
                return NoInventory;
            }

            return Shipped;

        }

        // This check must come before the plain PoRequestCreated rule. PoRequestCreated with 5
        // still to deliver gives PartOfGoodPendingPO, and with 0 it gives PoRequestCreated.
        if (qtyToBeDeliveredToFactory > 0 && itemStatus == AssemblyOrderItemStatus.PoRequestCreated)
        {
            return PartOfGoodPendingPO;
        }

        if (qtyToBeDeliveredToFactory > 0 && 
            (itemStatus == AssemblyOrderItemStatus.ReadyToShip || 
             itemStatus == AssemblyOrderItemStatus.PartiallyShippedOut))
        {
            return AllocatedAndPOInProgress;
        }

        if (itemStatus == AssemblyOrderItemStatus.PoRequestCreated)
        {
            return PoRequestCreated;
        }

        if (itemStatus == AssemblyOrderItemStatus.PartiallyShippedOut)
        {
            return PartiallyShipped;
        }

        if (isGoodReceptionCompleted || 
            itemStatus == AssemblyOrderItemStatus.Cancelled || 
            itemStatus == AssemblyOrderItemStatus.Returned)
        {
            return Shipped;
        }

        // Reached only when reception is incomplete and no earlier status matched. Any non-zero
        // quantity counts here, including a negative one.
        if (qtyToBeDeliveredToFactory != 0)
        {
            return PartiallyShipped;
        }

        return PoCreated;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

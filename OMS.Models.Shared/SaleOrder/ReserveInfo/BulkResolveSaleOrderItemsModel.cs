using OMS.Shared.Common.Enums.SaleOrder;

using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.ReserveInfo;

/// <summary>
/// The model for bulk resolve sale order items.
/// </summary>
public class BulkResolveSaleOrderItemsModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BulkResolveSaleOrderItemsModel"/> class.
    /// </summary>
    /// <param name="actionIdentifier">The action identifier.</param>
    public BulkResolveSaleOrderItemsModel(Guid actionIdentifier)
    {
        // Fixed at construction because the property has only a getter, so one bulk run keeps one
        // identifier.
        ActionIdentifier = actionIdentifier;
    }

    /// <summary>
    /// Gets the action identifier.
    /// </summary>
    public Guid ActionIdentifier { get; }

    /// <summary>
    /// Gets or sets a value indicating whether to auto ship orders.
    /// </summary>
    public bool AutoShipOrders { get; set; }

    /// <summary>
    /// Gets or sets the ids of orders to resolve.
    /// </summary>
    public IList<long> OrderIds { get; set; }


    /// <summary>
    /// Gets or sets the bulk process sale order items action.
    /// </summary>
    public BulkProcessSaleOrderItemsAction BulkProcessSaleOrderItemsAction { get; set; }


    /// <summary>
    /// Gets or sets the total info for not reserved sale orders.
    /// </summary>
    public NotReservedSaleOrdersTotalInfo TotalInfo { get; set; }

}

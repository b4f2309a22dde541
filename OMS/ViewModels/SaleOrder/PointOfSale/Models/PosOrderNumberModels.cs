using System.Collections.Generic;
using OMS.Models.Shared.Customer;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

/// <summary>
/// Numbers generated for point-of-sale orders.
/// </summary>
public class OrderNumbersModel
{
    public IList<OrderNumberModel> Nums { get; set; } = new List<OrderNumberModel>();
}

/// <summary>
/// One generated order number and the sequence it was taken from.
/// </summary>
public class OrderNumberModel
{
    public string Number { get; set; }

    public long? SequenceId { get; set; }

    /// <summary>
    /// The number as it is given to the order.
    /// </summary>
    public string Return() => Number;

    /// <summary>
    /// The id of the sequence the number was taken from.
    /// </summary>
    public long? GetTrimmedId() => SequenceId;
}

/// <summary>
/// A sale order queued for printing: its labels to print, and whether only the customer's hold-on
/// information is wanted.
/// </summary>
public class AddSaleOrderToPrint
{
    public long? Id { get; set; }

    public string Name { get; set; }

    public int? PrintCount { get; set; }

    public CustomerListAdditionalInfoDto AdditionalInfo { get; set; }

    public bool OnlyHoldOnInfo { get; set; }
}

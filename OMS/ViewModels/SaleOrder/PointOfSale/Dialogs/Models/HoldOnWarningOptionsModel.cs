namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

/// <summary>
/// Why a point-of-sale order would be put on hold: which of the shipping zone, the line PO numbers
/// and the customer PO number are missing or not unique, and what the company calls the PO number.
/// </summary>
public class HoldOnWarningOptionsModel
{
    public bool ShippingZoneRequired { get; set; }

    public bool ItemsPoNumberCanBeExported { get; set; }

    public bool CustomerPoRequired { get; set; }

    public bool CustomerPoNumberIsNotUnique { get; set; }

    public string CoNumberTitle { get; set; }
}

namespace OMS.Shared.Common.Managers.Barcode.Models;

/// <summary>
/// The inventory location a looked-up product was matched to.
/// </summary>
public class ProductItemLocation
{
    public long Id { get; set; }

    public string Name { get; set; }
}

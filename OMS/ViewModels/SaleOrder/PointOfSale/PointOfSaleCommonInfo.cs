namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// What the point of sale keeps across its orders: the preset chosen for new orders.
/// </summary>
public class PointOfSaleCommonInfo
{
    public PointOfSalePreset SelectedPreset { get; set; }
}

/// <summary>
/// A preset new point-of-sale orders are taken with.
/// </summary>
public class PointOfSalePreset
{
    public uint Id { get; set; }

    public string Name { get; set; }
}

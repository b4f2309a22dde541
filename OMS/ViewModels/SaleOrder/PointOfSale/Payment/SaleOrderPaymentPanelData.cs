namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// What a payment panel is built for: the order (a copy of it) and whether it was asked for
/// explicitly even when the settings do not show the panel.
/// </summary>
public class SaleOrderPaymentPanelData<TModel>
{
    public SaleOrderPaymentPanelData(TModel model, bool forceOpen)
    {
        Model = model;
        ForceOpen = forceOpen;
    }

    public TModel Model { get; }

    public bool ForceOpen { get; }
}

/*
 * Carries an optional numeric identifier and a description as settable input values.
 */
namespace OMS.ViewModels.SaleOrder.Params;

public class ItemVariationInputParams
{
    public long? Id { get; set; }
    public string Description { get; set; }
}

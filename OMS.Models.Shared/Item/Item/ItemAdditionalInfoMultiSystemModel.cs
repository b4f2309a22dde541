/*
 * Carries a list of barcode Guids, which is null unless assigned.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemAdditionalInfoMultiSystemModel
{
    public IList<Guid> BarcodeUids { get; set; }
}

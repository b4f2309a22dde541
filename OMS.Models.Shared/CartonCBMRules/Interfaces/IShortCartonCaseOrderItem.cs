/*
 * Minimal order line view for case math: id, case pack, cases per pallet, and a get-only ItemId.
 */
namespace OMS.Models.Shared.CartonCBMRules.Interfaces;

public interface IShortCartonCaseOrderItem
{
    long? Id { get; set; }

    decimal? QtyCasePack { get; set; }

    decimal? CasePerPallet { get; set; }

    long? ItemId { get; }
}

/*
 * Carton and case data a scan rule exposes: case pack quantity, pieces per unit, dimensions and
 * weight, all nullable.
 */
namespace OMS.Models.Shared.CartonCBMRules.Interfaces;

public interface IScanCartonCaseRule
{
    long? ItemId { get; set; }

    decimal? QtyCasePack { get; set; }

    decimal? PiecesPerUnit { get; set; }

    decimal? Length { get; set; }

    decimal? Width { get; set; }

    decimal? Height { get; set; }

    decimal? ItemWeight { get; set; }
}

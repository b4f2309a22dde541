/*
 * Payment term shape: id, name, optional day count, a driven-date flag and GrasePeriodInDays.
 */
namespace OMS.Shared.Common.Helpers.Interfaces;

public interface IPaymentTermModel
{
    long? Id { get; set; }
    string Name { get; set; }
    int? Days { get; set; }
    bool IsDrivenDate { get; set; }
    int? GrasePeriodInDays { get; set; }
}

/*
 * Whether a returned product came back damaged or in good condition.
 */
namespace OMS.Domain.Enums.Credit;

public enum ReturnReason
{
    DamagedProduct,
    GoodProduct,
}

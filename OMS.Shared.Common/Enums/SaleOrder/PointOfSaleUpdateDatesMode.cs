/*
 * How a point of sale updates order dates; None (0) is the unset value.
 */
namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum PointOfSaleUpdateDatesMode
    {
        None = 0,
        UpdateAllDatesByOrderDate = 1,
        UpdateOnlyPaymentDateToToday = 2,
        UpdateAllDatesToToday = 3
    }
}

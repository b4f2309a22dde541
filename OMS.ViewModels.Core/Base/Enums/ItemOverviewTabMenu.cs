/*
 * InStock through SalesInsight are 0 to 13 by declaration order; ItemDraftPo is fixed at 16, so no
 * member has 14 or 15.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum ItemOverviewTabMenu
    {
        InStock,
        Received,
        Sold,
        Allocated,
        Available,
        Slt,
        IncomingPo,
        NotReserved,
        SoDraftQty,
        TransactionHistory,
        LocationsInfo,
        Cost,
        InTransit,
        SalesInsight,

        ItemDraftPo = 16,
    }
}

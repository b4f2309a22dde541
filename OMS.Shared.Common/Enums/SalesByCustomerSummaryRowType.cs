/*
 * Row types for a sales-by-customer summary; the first five run 0 to 4 implicitly, then 5 to 7
 * explicitly.
 */
namespace OMS.Shared.Common.Enums
{
    public enum SalesByCustomerSummaryRowType
    {
        SalesRep,
        Customer,
        Channel,
        GroupedChannel,
        Wholesale,

        ChannelItem = 5,
        ChannelOrderType = 6,
        ChannelCustomer = 7
    }
}

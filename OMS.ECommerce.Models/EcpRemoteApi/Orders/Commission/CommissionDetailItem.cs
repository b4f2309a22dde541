/*
 * One named commission entry: a typed amount, plus order and group indexes that are nullable so
 * either can be left unset.
 */
using OMS.ECommerce.Models.Enums;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission
{
    public class CommissionDetailItem
    {
        public string Name { get; set; }
        public ECommerceChannelCommissionType CommissionType { get; set; }
        public decimal Value { get; set; }
        public int? OrderIndex { get; set; }
        public long? GroupIndex { get; set; }
    }
}

/*
 * Rate class of an order address: none, residential or commercial.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders
{
    public enum EcpOrderAddressRateClass
    {
        None = 0,
        Residential = 1,
        Commercial = 2
    }
}

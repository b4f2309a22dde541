/*
 * Holds one channel's synchronization settings: the channel and its type, a Jolt order status, and
 * a separate last-run time for each sync job. The jobs cover incoming orders, order statuses,
 * products and returns, and outgoing shipments, invoices and acknowledgements.
 */
using OMS.ECommerce.Models.Enums;
using OMS.ECommerce.Models.JoltRemoteApi.Order;

namespace OMS.ECommerce.Models;

public class ECommerceSyncSettingsDto
{
    public long? ECommerceChannelId { get; set; }
    
    public string? ECommerceChannelName { get; set; }

    public ECommerceChannelType ChannelType { get; set; }
    
    public JoltOrderStatus OrderStatus { get; set; }

    public DateTime? LastOrdersSyncDate { get; set; }

    public DateTime? LastOrdersStatusSyncDate { get; set; }

    public DateTime? LastProductsSyncDate { get; set; }

    public DateTime? LastSendShipmentsSyncDate { get; set; }

    public DateTime? LastSendInvoicesSyncDate { get; set; }

    public DateTime? LastSendAcknowledgedOrdersSyncDate { get; set; }

    public DateTime? LastReturnOrdersSyncDate { get; set; }
}

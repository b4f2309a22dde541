/*
 * Records how a tracking number was reported for a channel: the sent date, or the date and text of
 * an error.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Shipment
{
    public class EcpShipmentAcknowledgmentDto
    {
        /// <summary>
        /// Every property is virtual, so a subclass or a runtime proxy can override any of them.
        /// </summary>
        public virtual long ChannelId { get; set; }
        public virtual string TrackingNumber { get; set; }
        /// <summary>
        /// Both dates are nullable, so either one can be left unset.
        /// </summary>
        public virtual DateTime? SentTrackingDate { get; set; }
        public virtual DateTime? TrackingErrorMessageDate { get; set; }
        public virtual string TrackingErrorMessage { get; set; }
    }
}

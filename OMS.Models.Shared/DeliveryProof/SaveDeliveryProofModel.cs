/*
 * Input for saving a delivery proof. It has the same entity, signer, date and notes fields as
 * DeliveryProofDto, plus optional route ids and no signature flag.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.DeliveryProof
{
    public class SaveDeliveryProofModel
    {
        public long EntityId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public string SignedBy { get; set; }
        public DateTime? SignDate { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Both route ids are nullable, so a save request can carry neither of them.
        /// </summary>
        public long? ShippingRouteId { get; set; }
        public long? ShippingRouteOrderId { get; set; }
    }
}

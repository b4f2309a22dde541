/*
 * Describes a delivery proof for one entity, named by id and BusinessObjectType: who signed, when,
 * notes, and a flag for whether a signature exists.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.DeliveryProof
{
    public class DeliveryProofDto
    {
        public long EntityId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public string SignedBy { get; set; }
        public DateTime? SignDate { get; set; }
        public string Notes { get; set; }

        /// <summary>
        /// This flag is the only trace of the signature, since no signature data travels in this
        /// type.
        /// </summary>
        public bool HasSignature { get; set; }
    }
}

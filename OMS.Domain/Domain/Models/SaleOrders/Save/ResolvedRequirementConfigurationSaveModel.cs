using System.Collections.Generic;

namespace OMS.Domain.Models.SaleOrders.Save
{
    /// <summary>
    /// Choices made while resolving an item set configuration, saved against an order.
    /// </summary>
    public class ResolvedRequirementConfigurationSaveModel
    {
        /// <summary>
        /// Nullable so that configurations saved without a customer are allowed.
        /// </summary>
        public long? CustomerId { get; set; }

        public long OrderId { get; set; }

        public long ItemSetId { get; set; }

        public long? ItemConfigurationId { get; set; }

        public IList<long> RequirementIds { get; set; }
        
        public IList<ResolvedRequirementConfigurationStepSaveModel> Steps { get; set; }

        /// <summary>
        /// Set to skip building a bill of materials for this configuration.
        /// </summary>
        public bool SkipBom { get; set; }

        /// <summary>
        /// Whether the order's documents print with the watermark.
        /// </summary>
        public bool IsWaterMarkEnabled { get; set; }

        /// <summary>
        /// Set to only save the order, without e-mailing the payment link.
        /// </summary>
        public bool SkipEmailPayment { get; set; }

        /// <summary>
        /// The payment link to e-mail to the customer; null when none is to be sent.
        /// </summary>
        public string EmailPaymentLink { get; set; }

        /// <summary>
        /// Set to reload the order's payments after the save.
        /// </summary>
        public bool RefreshPayment { get; set; }
    }
}

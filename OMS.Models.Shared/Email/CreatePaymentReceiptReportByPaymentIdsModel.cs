/*
 * Input for a receipt report that covers several received payments. It carries display data (name,
 * billing address, payment date), company settings, an untyped template-order object and two flags
 * that hide envelope buttons and the e-mail template.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Email
{
    public class CreatePaymentReceiptReportByPaymentIdsModel
    {
        public IList<long> ReceivePaymentIds { get; set; }
        public string BillingAddress { get; set; }
        public string Name { get; set; }
        public DateTime? PaymentDate { get; set; }
        public CompanySettingsDto Settings { get; set; }
        public long? OwnerId { get; set; }
        public object TemplateOrder { get; set; }
        
        public bool HideEnvelopeButtons { get; set; }
        
        public bool HideEmailTemplate { get; set; }
        
        /// <summary>
        /// Stays System unless the caller sets it.
        /// </summary>
        public UserType UserType { get; set; } = UserType.System;
    }
}

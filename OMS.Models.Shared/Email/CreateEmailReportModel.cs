/*
 * Request data for building an e-mailed report from a payment: the payment contract, an optional
 * customer id, attachment content as open streams, named documents and an optional business object
 * type.
 */
using System.Collections.Generic;
using System.IO;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Save;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Email
{
    public class CreateEmailReportModel
    {
        public PaymentContract Model { get; set; }
        public long? CustomerId { get; set; }
        public IList<Stream> FileIds { get; set; }
        public IList<NameDto> Documents { get; set; }
        public BusinessObjectType? SelectedBusinessObjectType { get; set; }
    }
}

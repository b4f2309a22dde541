using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Models.Shared.Files;
using System.Collections.Generic;
using System.IO;

namespace OMS.Models.Shared.Email
{
    /// <summary>
    /// Request for one outgoing email. The nullable ids let the same contract serve orders, vendors
    /// and customers; none of them is required by this type.
    /// </summary>
    public class SendEmailContract
    {
       
        public long? OrderId { get; set; } 

        public long? VendorId { get; set; } // for email templates

        public long? CustomerId { get; set; } // for email templates

        /// <summary>
        /// The caller supplies these streams as attachments. This contract does not open or dispose
        /// them.
        /// </summary>
        public IList<Stream> FileStreams { get; set; }
        /// <summary>
        /// An array, so one send can address several recipients. Null or empty is not guarded here.
        /// </summary>
        public string[] Email { get; set; }
        
        public BusinessObjectType BusinessObjectType { get; set; }

        public EmailTemplateActionType EmailTemplateActionType { get; set; } 
        // This field specifies the action being performed on the order.
        // It allows different email templates to be selected based on the specific action (e.g., confirmation, shipping, etc.).
        public LinkedAttachmentSourceModel[] LinkedAttachmentSources { get; set; }

        /// <summary>
        /// Typed as object, so any shape can be passed for template rendering. Newtonsoft
        /// serializes it by its runtime type.
        /// </summary>
        public object TemplateOrder { get; set; }

        public bool HideEnvelopeButtons { get; set; }

        public bool HideEmailTemplate { get; set; }
    
    }
}

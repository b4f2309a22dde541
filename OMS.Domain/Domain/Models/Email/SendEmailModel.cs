using System.Collections.Generic;
using OMS.Domain.Enums;

using OMS.Models.Shared.Files;
using OMS.Shared.Common.Enums.EmailTemplate;


namespace OMS.Domain.Models.Email
{
    /// <summary>
    /// Options for opening the send e-mail screen for an order, vendor or customer.
    /// </summary>
    public class SendEmailModel
    {
        public long? OrderId { get; set; }

        public long? VendorId { get; set; }

        public long? CustomerId { get; set; }

        public string[] FilePaths { get; set; }

        /// <summary>
        /// Defaults to true, so HTML is encoded unless a caller turns it off.
        /// </summary>
        public bool NeedToEncodeHtml { get; set; } = true;

        /// <summary>
        /// Recipient addresses; more than one may be given.
        /// </summary>
        public string[] Email { get; set; }

        /// <summary>
        /// Page the e-mail is sent from.
        /// </summary>
        public PageType PageType { get; set; }

        /// <summary>
        /// Gets or sets the email template action type.
        /// </summary>
        public EmailTemplateActionType EmailTemplateActionType { get; set; }

        /// <summary>
        /// Paths to predefined reports (ssrs reports etc) ordered by shortcut;
        /// used to override the template's report paths
        /// </summary>
        public IDictionary<EmailShortcutType, IList<string>> ReportPaths { get; set; } = new Dictionary<EmailShortcutType, IList<string>>();


        /// <summary>
        /// Gets or sets visible shortcuts in order to show/hide link attachments context menu items
        /// </summary>
        public IList<EmailShortcutType> VisibleShortcuts { get; set; }

        /// <summary>
        /// Gets or sets source entities for multiple attachment exports
        /// </summary>
        public LinkedAttachmentSourceModel[] LinkedAttachmentSources { get; set; }

        /// <summary>
        /// Gets or sets data that should be used by email to fill placeholders, overriding other order properties, in advanced email templates.
        /// </summary>
        public object TemplateOrder { get; set; }

        /// <summary>
        /// Do not show envelope buttons on email screen.
        /// </summary>
        public bool HideEnvelopeButtons { get; set; }

        /// <summary>
        /// Do not show the email template on email screen.
        /// </summary>
        public bool HideEmailTemplate { get; set; }
    }
}

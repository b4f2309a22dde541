/*
 * Bundles HTML item rows with the mail attachments that go with them for a CRM items email.
 */
using System.Collections.Generic;
using System.Net.Mail;

namespace OMS.Reports.DataSources.CrmItems
{
    public class CrmEmailItemsDataGridModel
    {
        public IList<CrmInventoryItemHtmlDataSource> Items { get; set; }
        public IList<Attachment> Attachments { get; set; }
    }
}

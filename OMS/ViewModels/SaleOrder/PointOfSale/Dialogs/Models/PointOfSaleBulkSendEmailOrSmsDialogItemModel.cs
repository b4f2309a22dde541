/*
 * One recipient row for bulk email or SMS sending: contact name, phone and email, the order it
 * refers to, and an email template.
 */
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models
{
    public class PointOfSaleBulkSendEmailOrSmsDialogItemModel
    {
        public string Name { get; set; }

        /// <summary>
        /// Nullable, so a row may carry no order id.
        /// </summary>
        public long? OrderId { get; set; }

        public string OrderNumber { get; set; }

        public BusinessObjectType OrderType { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public EmailTemplateDto Template { get; set; }
    }
}

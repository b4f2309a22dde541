/*
 * Holds one recipient row for the bulk dialog: the customer, an optional order with its number and
 * type, the contact phone and email, and a template.
 */
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Email.Dialogs.Models;

public class BulkSendEmailOrSmsDialogItemModel
{
    public long CustomerId { get; set; }
    public string Name { get; set; }
    public long? OrderId { get; set; }
    public string OrderNumber { get; set; }
    public BusinessObjectType OrderType { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public EmailTemplateDto Template { get; set; }
}

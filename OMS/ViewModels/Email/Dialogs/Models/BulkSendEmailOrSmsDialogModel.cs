/*
 * Carries the dialog input under the "InputModel" key. IsSms picks the channel, Items holds the
 * rows, and GroupByEntityId is forwarded to the email save.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using System.Collections.Generic;

namespace OMS.ViewModels.Email.Dialogs.Models;

public class BulkSendEmailOrSmsDialogModel
{
    public BusinessObjectType Type { get; set; }
    
    public EmailTemplateActionType TemplateType { get; set; }
    
    public bool IsSms { get; set; }
    
    public IList<BulkSendEmailOrSmsDialogItemModel> Items { get; set; }

    public bool GroupByEntityId { get; set; }
}

/*
 * Two plain models: one pairs an owner id with an email address, the other pairs an owner with its
 * short order entries.
 */
namespace OMS.View.Email.Models
{
    public class MultiRecipientEmailContactModel
    {
        public long OwnerId { get; set; }
        public string Email { get; set; } 
    }

    public class MultiRecipientEmailOwnerContactsModel
    {
        public OMS.Models.Shared.Base.NameDto Owner { get; set; }
        
        public System.Collections.Generic.IEnumerable<BulkSendEmailShortOrderModel> Orders { get; set; } 

    }

}

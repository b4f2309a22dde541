/*
 * Holds one resolution for a customer: either the customer-linked item id to keep, or the inherit
 * flag that Reselect matches instead of the id.
 */
namespace OMS.ViewModels.Item.Dialogs.Models; 

public class PricingChoice {

        public PricingChoice( long? customerLinkedItemId, bool isInherit ) {
            CustomerLinkedItemId = customerLinkedItemId;
            IsInherit = isInherit;
        }
        
        public long? CustomerLinkedItemId { get; }
        
        public bool IsInherit { get; }
    }

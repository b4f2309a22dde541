/*
 * Holds a customer from the pricing conflict dialog together with the pricing choice made for it
 * and the error text recorded for that choice.
 */
namespace OMS.ViewModels.Item.Dialogs.Models;

public class FailedChoice {

        public FailedChoice( PricingConflictCustomerViewModel customer, PricingChoice choice, string error ) {
            Customer = customer;
            Choice = choice;
            Error = error;
        }
        
        public PricingConflictCustomerViewModel Customer { get; }
        
        public PricingChoice Choice { get; }
        
        public string Error { get; }
    }

using System.Collections.Generic;

namespace OMS.ViewModels.Payments
{
    /// <summary>
    /// Month and year are strings chosen from the Months and Years lists, not dates.
    /// </summary>
    public interface ICreditCardViewModel
    {
        /// <summary>
        /// Card Number
        /// </summary>
        string CreditCardNumber { get; set; }

        /// <summary>
        /// Name on the Card
        /// </summary>
        string NameOnCard { get; set; }

        /// <summary>
        /// Month   
        /// </summary>
        string CreditCardMonth { get; set; }

        /// <summary>
        /// Read-only option lists. The selected month and year are stored as strings in the
        /// properties beside them.
        /// </summary>
        IList<string> Months { get; }

        /// <summary>
        /// Year
        /// </summary>
        string CreditCardYear { get; set; }

        IList<string> Years { get; }
    }
}

using System;
using OMS.Domain.Models.Customer.ContactCards;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts.Models
{
    /// <summary>
    /// Defines the <see cref="NewContactCardEventArg" />.
    /// </summary>
    public class NewContactCardEventArg : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewContactCardEventArg"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public NewContactCardEventArg(CustomerContactCardModel data)
        {
            Data = data;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public CustomerContactCardModel Data { get; }
    }
}

using System;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts.Models
{
    /// <summary>
    /// Defines the <see cref="CustomerContactCardModelEventArg" />.
    /// </summary>
    public class CustomerContactCardModelEventArg : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerContactCardModelEventArg"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public CustomerContactCardModelEventArg(ContactCardItemViewModel data)
        {
            Data = data;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public ContactCardItemViewModel Data { get; }
    }
}

using System;

using OMS.Models.Shared;
using OMS.Models.Shared.Customer;


namespace OMS.Domain.Models.Customer
{

    /// <summary>
    /// Bundles an ACH account with callbacks the caller runs after update or delete.
    /// </summary>
    public class CustomerAchAccountParamModel
    {
        public long? CustomerId { get; set; }

        public CustomerAchAccountModel Model { get; set; }

        /// <summary>
        /// Callbacks may be left null; a caller must check before invoking them.
        /// </summary>
        public Action<CustomerAchAccountModel> UpdateAction { get; set; }
        public Action<CustomerAchAccountModel> DeleteAction { get; set; }

        /// <summary>
        /// What the edit panel did with the account (Delete when the user removed it).
        /// </summary>
        public EditPanelState State { get; set; }
    }
}

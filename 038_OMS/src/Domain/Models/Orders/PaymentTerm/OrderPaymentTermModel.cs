using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Orders.PaymentTerm
{
    /// <summary>
    /// Payment term of an order, either a reusable template or a copy made from one.
    /// </summary>
    public class OrderPaymentTermModel : IdModel, IBaseListItemModel
    {
        #region Properties

        public string Name { get; set; }
        public decimal OrderTotal { get; set; }
        public bool IsTemplate { get; set; }
        /// <summary>
        /// Set only on copies and points to the source template.
        /// </summary>
        public long? CreatedFromTemplateId { get; set; }
        public IList<OrderPaymentTermItemModel> Items { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns string representation of model
        /// </summary>
        /// <returns>Model Name</returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}

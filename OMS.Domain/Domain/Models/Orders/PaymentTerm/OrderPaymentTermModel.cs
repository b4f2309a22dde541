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

        #region Methods

        /// <summary>
        /// The term's rows as separate row models for editing, so the term's own rows stay as they
        /// are until the edit is saved; a percent row of a term with an order total gets its amount
        /// on that total (30 % of 1000 is 300).
        /// </summary>
        public IList<OrderPaymentTermItemModel> BuildTermTemplateItems()
        {
            return (Items ?? new List<OrderPaymentTermItemModel>()).Select(x => new OrderPaymentTermItemModel
            {
                Id = x.Id,
                Name = x.Name,
                IsDeposit = x.IsDeposit,
                PercentAmount = x.PercentAmount,
                TermAmount = x.PercentAmount.HasValue && OrderTotal != 0 ? OrderTotal * x.PercentAmount.Value / 100 : x.TermAmount
            }).ToList();
        }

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

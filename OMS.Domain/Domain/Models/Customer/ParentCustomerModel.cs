/*
 * Describes a customer as a node in a hierarchy: level, root and parent ids, billing address and
 * phone, credit limit, tax details, a list of ids and flags.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Domain.Base;
using OMS.Models.Shared.Taxes;

namespace OMS.Domain.Models.Customer
{
    public class ParentCustomerModel : NameModel
    {
        public string BillingAddress { get; set; }
        public string MainPhone { get; set; }
        public int Level { get; set; }
        public long? RootId { get; set; } 
        public long? ParentId { get; set; }
        public string DisplayName { get; set; }

        public decimal? CreditLimit { get; set; }

        public List<long> Ids { get; set; }

        public bool IsParent { get; set; }

        public TaxItemDto TaxItem { get; set; }
        public TaxCodeDto TaxCode { get; set; }
        public string TaxId { get; set; }

        /// <summary>
        /// Typed as a string, not a bool, so readers must interpret its text.
        /// </summary>
        public string IsInactive { get; set; }

        /// <summary>
        /// Returns DisplayName, which is null if it was never set.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}

/*
 * Selects recent transactions for one id, together with a list of business object types.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.RecentTransaction {
    public class RecentTransactionFilter {
        /// <summary>
        /// Chains to the other constructor with a new empty list, so EntityTypes starts out
        /// non-null.
        /// </summary>
        public RecentTransactionFilter(long id) : this(id, new List<BusinessObjectType>()) {
            Id = id;
        }

        public RecentTransactionFilter(long id, IList<BusinessObjectType> entityTypes) {
            Id = id;
            EntityTypes = entityTypes;
        }

        public long Id { get; set; }

        public IList<BusinessObjectType> EntityTypes { get; set; }
    }
}

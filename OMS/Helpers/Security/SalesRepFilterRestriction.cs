/*
 * Holds the current user's own sales rep and flags for locking the main and alternate rep filters.
 * A lock takes effect only when its flag is set and OwnSalesRep is not null. The Enforced methods
 * then return a one-item list, or a single rep, that the filter must use; otherwise they return
 * null.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Helpers.Security
{
    public class SalesRepFilterRestriction
    {
        public bool RestrictMainSalesRep { get; set; }

        public bool RestrictAltSalesRep { get; set; }

        public Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto OwnSalesRep { get; set; }

        private bool HasOwnSalesRep => OwnSalesRep != null;

        /// <summary>
        /// False only when the main filter is restricted and the user has a rep of their own.
        /// </summary>
        public bool CanChangeMainSalesRep => !RestrictMainSalesRep || !HasOwnSalesRep;

        public bool CanChangeAltSalesRep => !RestrictAltSalesRep || !HasOwnSalesRep;

        public IList<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> EnforcedMainSelection(
            IEnumerable<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> available)
        {
            if (!RestrictMainSalesRep || !HasOwnSalesRep)
            {
                // Null means no enforcement, which is different from an empty list.
                return null;
            }

            return Enforced(available);
        }

        public IList<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> EnforcedAltSelection(
            IEnumerable<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> available)
        {
            if (!RestrictAltSalesRep || !HasOwnSalesRep)
            {
                return null;
            }

            return Enforced(available);
        }

        public Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto EnforcedMainSingle(
            IEnumerable<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> available)
        {
            if (!RestrictMainSalesRep || !HasOwnSalesRep)
            {
                return null;
            }

            // Never null when enforcement applies, because Enforced returns one item in that case.
            return Enforced(available).FirstOrDefault();
        }

        private IList<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> Enforced(
            IEnumerable<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> available)
        {
            if (OwnSalesRep == null)
            {
                return new List<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto>();
            }

            // When Ids match, the rep object from the caller's list is returned. Otherwise
            // OwnSalesRep itself is used, even if it is not in the list.
            var match = available != null
                ? available.FirstOrDefault(x => x.Id == OwnSalesRep.Id)
                : null;

            return new List<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> { match ?? OwnSalesRep };
        }
    }
}

namespace OMS.ViewModels.SaleOrder.ContractLock.Helpers
{
    using System.Collections.Generic;
    using OMS.Models.Shared.SaleOrder.ContractLock;
    using OMS.Shared.Common.Enums;

    /// <summary>
    /// Builds and interprets contract-lock grant rows so UI editors do not need to know the wire DTO shape.
    /// </summary>
    public class ContractLockGrantsHelper : IContractLockGrantsHelper
    {
        /// <summary>
        /// Merges the view, edit and remove selections into one row per principal with combined flags.
        /// </summary>
        public IList<ContractLockGrantDto> BuildGrants(
            long saleOrderId,
            IEnumerable<long> viewRoleGroupIds,
            IEnumerable<long> viewUserIds,
            IEnumerable<long> editRoleGroupIds,
            IEnumerable<long> editUserIds,
            IEnumerable<long> removeRoleGroupIds,
            IEnumerable<long> removeUserIds)
        {
            var roleGroupGrants = new Dictionary<long, ContractLockRights>();
            var userGrants = new Dictionary<long, ContractLockRights>();

            // The tiers are OR-ed into one flag set per id, so an id in both the view and edit
            // lists yields a single row with both flags.
            Add(roleGroupGrants, viewRoleGroupIds, ContractLockRights.View);
            Add(roleGroupGrants, editRoleGroupIds, ContractLockRights.Edit);
            Add(roleGroupGrants, removeRoleGroupIds, ContractLockRights.RemoveLock);

            Add(userGrants, viewUserIds, ContractLockRights.View);
            Add(userGrants, editUserIds, ContractLockRights.Edit);
            Add(userGrants, removeUserIds, ContractLockRights.RemoveLock);

            var grants = new List<ContractLockGrantDto>();

            // Role-group rows come first, then user rows. Each row sets only one of RoleGroupId or
            // UserId.
            grants.AddRange(roleGroupGrants.Select(pair => new ContractLockGrantDto
            {
                SaleOrderId = saleOrderId,
                RoleGroupId = pair.Key,
                Rights = this.EnsureEditImpliesView(pair.Value)
            }));

            grants.AddRange(userGrants.Select(pair => new ContractLockGrantDto
            {
                SaleOrderId = saleOrderId,
                UserId = pair.Key,
                Rights = this.EnsureEditImpliesView(pair.Value)
            }));

            return grants;
        }

        /// <summary>
        /// Adds view rights when edit rights are present, because edit implies view access.
        /// </summary>
        public ContractLockRights EnsureEditImpliesView(ContractLockRights rights)
        {
            // Only the presence of Edit is checked. Remove does not imply View.
            if ((rights & ContractLockRights.Edit) != ContractLockRights.Edit)
            {
                return rights;
            }

            return rights | ContractLockRights.View;
        }

        /// <summary>
        /// Collects role-group ids from ACL rows that include every requested flag.
        /// </summary>
        public IList<long> SelectRoleGroupIds(IEnumerable<ContractLockGrantDto> grants, ContractLockRights right)
        {
            return this.Select(grants, right, grant => grant.RoleGroupId);
        }

        /// <summary>
        /// Collects user ids from ACL rows that include every requested flag.
        /// </summary>
        public IList<long> SelectUserIds(IEnumerable<ContractLockGrantDto> grants, ContractLockRights right)
        {
            return this.Select(grants, right, grant => grant.UserId);
        }

        /// <summary>
        /// Merges a set of principal ids for one access tier into the existing flags.
        /// </summary>
        private void Add(IDictionary<long, ContractLockRights> map, IEnumerable<long> ids, ContractLockRights right)
        {
            if (ids == null)
            {
                return;
            }

            foreach (var id in ids)
            {
                // An id repeated in the same list just re-applies the same flag, so duplicates are
                // harmless.
                map[id] = map.TryGetValue(id, out var current) ? current | right : right;
            }
        }

        /// <summary>
        /// Filters and projects matching ACL rows for one right and principal selector.
        /// </summary>
        private IList<long> Select(IEnumerable<ContractLockGrantDto> grants, ContractLockRights right, Func<ContractLockGrantDto, long?> principal)
        {
            if (grants == null)
            {
                return new List<long>();
            }

            // Every requested flag must be present, so asking for View|Edit matches only rows that
            // have both. Rows for the other principal kind have a null id and are dropped.
            return grants.Where(grant => (grant.Rights & right) == right)
                .Select(principal)
                .Where(id => id.HasValue)
                .Select(id => id.Value)
                .Distinct()
                .ToList();
        }
    }
}

/*
 * Groups recent transaction items under an id, a name and a business object type, with flags for
 * whether the group is selected and whether its header is shown.
 */
namespace OMS.Domain.Models.RecentTransaction
{
    using System.Collections.Generic;

    using OMS.Shared.Common.Enums;


    public class RecentTransactionGroupModel
    {
        /// <summary>
        /// Leaves every property at its default, so Items stays null until assigned.
        /// </summary>
        public RecentTransactionGroupModel()
        {
        }

        public RecentTransactionGroupModel(long? id, string name, BusinessObjectType type)
        {
            GroupId = id;
            GroupName = name;
            Type = type;
        }

        /// <summary>
        /// Read-only alias of GroupId with no setter; change GroupId to change it.
        /// </summary>
        public long? Id => GroupId;

        /// <summary>
        /// Whether the group's transactions are shown in the filtered list.
        /// </summary>
        public bool Selected { get; set; }

        public long? GroupId { get; set; }

        public string GroupName { get; set; }

        public bool ShowGroupHeader { get; set; }

        public BusinessObjectType Type { get; set; }

        public IList<RecentTransactionItemModel> Items { get; set; }
    }
}

/*
 * Group header contracts: the plain one hides or shows its items, and the generic one also lists
 * its sub-items.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.Core.Groups
{
    public interface IGroupHeaderItem<TGroupItem> : IGroupHeaderItem where TGroupItem : IGroupSubItem
    {
        IList<TGroupItem> GroupItems { get; set; }
    }

    public interface IGroupHeaderItem
    {
        bool IsItemsHidden { get; set; }
    }
}

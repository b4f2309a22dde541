/*
 * Numbers the rows of an order from 1, skipping empty items, header items and group footers.
 */
using System.Collections.Generic;
using System.Linq;

using OMS.Shared.Common.Models.Order;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Groups;

namespace OMS.Helpers
{
    public class UpdateOrderItemRowNumberHelper: IUpdateOrderItemRowNumberHelper
    {
        public void Recalculate(IList<IOrderItemRowNumber> itemsList)
        {
            var currentNumber = 1;
            foreach (var item in itemsList.Where(x => !x.IsEmptyItem).ToList())
            {
                if (item is IGroupFooterItem || item.IsHeader)
                {
                    continue;
                }
                // For a group header, the group end number is the row number of the last sub item
                // that directly follows it, or the header's own row number if none follow. This
                // works because groupItems is filtered the same way as the rows being numbered, so
                // index + 1 equals the row number. Example: A, group header, S1, S2, B gives
                // header row 2 and group end 4.
                if (item is IGroupHeaderItem)
                {
                    var groupItems = itemsList.Where(x => !(x is IGroupFooterItem) && !x.IsEmptyItem && !x.IsHeader).ToList();
                    for (int i = groupItems.IndexOf(item); i < groupItems.Count; i++)
                    {
                        if(i + 1 == groupItems.Count || !(groupItems[i+1] is IGroupSubItem))
                        {
                            item.RowOrderNumberGroupEndNumber = i + 1;
                            break;
                        }
                    }
                }
                item.RowOrderNumber = currentNumber;
                currentNumber++;
            }
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// Picks the receipt lines box labels are printed for: the selected lines that hold an item,
    /// or every line that holds an item when none is selected.
    /// </summary>
    public static class BoxLabelSourceLineSelector
    {
        public static IList<ItemReceiptItemViewModel> SelectLines(ItemReceiptViewModel receipt)
        {
            var lines = (receipt?.Items ?? Enumerable.Empty<ItemReceiptItemViewModel>())
                .Where(x => !x.IsEmptyItem && x.SelectedItem != null
                            && x is not ItemReceiptGroupItemViewModel
                            && x is not ItemReceiptGroupFooterItemViewModel)
                .ToList();

            var selected = lines.Where(x => x.Selected).ToList();

            return selected.Count > 0 ? selected : lines;
        }
    }
}

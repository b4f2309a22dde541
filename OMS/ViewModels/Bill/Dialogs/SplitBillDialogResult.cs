/*
 * Holds the split-bill dialog's outcome as a list of SplitBillItemDto entries.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Bill;

namespace OMS.ViewModels.Bill.Dialogs;

public class SplitBillDialogResult
{
    public IList<SplitBillItemDto> Items { get; set; }
}

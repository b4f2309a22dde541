/*
 * Plain data carriers for the split-bill dialog's input: the source bill number, its paid amount,
 * and the bill items offered for splitting.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.Bill.Dialogs;

public class SplitBillDialogInputModel
{
    public string SourceBillNumber { get; set; }

    public decimal PaidAmount { get; set; }

    public IList<SplitBillDialogItemInput> Items { get; set; }
}

public class SplitBillDialogItemInput
{
    public long BillItemId { get; set; }

    public string ItemName { get; set; }

    public decimal MaxQty { get; set; }

    public decimal ItemCost { get; set; }
}

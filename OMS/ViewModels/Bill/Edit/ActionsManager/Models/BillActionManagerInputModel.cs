/*
 * Input for the bill actions manager: the action type, title and bill id; drop-ship and linked
 * freight or commission flags; allocated and shipped inventory totals; the item lists; and the
 * next and output actions.
 */
using OMS.Domain.Models.Bill;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using System.Collections.Generic;

namespace OMS.ViewModels.Bill.Edit.ActionsManager.Models;

public class BillActionManagerInputModel
{
    /// <summary>
    /// The constructor creates all three item lists empty, so callers can add items without
    /// checking for null.
    /// </summary>
    public BillActionManagerInputModel()
    {
        AllBillItems = new List<BillItemModel>();
        DeletedItems = new List<BillItemModel>();
        DecreasedItems = new List<BillItemModel>();
    }

    public bool IsDropShip { get; set; }

    public bool HasLinkedFreightSaleOrderItems { get; set; }

    public bool HasLinkedCommissions { get; set; }

    public ActionType ActionType { get; set; }

    public string Title { get; set; }

    public long BillId { get; set; }

    /// <summary>
    /// These two totals are quantities summed over inventories, not item counts.
    /// </summary>
    public decimal TotalAllocatedInventoriesQty { get; set; }

    public decimal TotalShippedInventoriesQty { get; set; }

    public IList<BillItemModel> AllBillItems { get; set; }

    public IList<BillItemModel> DeletedItems { get; set; }

    public IList<BillItemModel> DecreasedItems { get; set; }

    public ActionsManagerNextAction NextAction { get; set; }

    public ActionsManagerNextActionOutput OutputAction { get; set; }

    public bool SkipClose { get; set; }
}

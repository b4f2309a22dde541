/*
 * Converts purchase order expenses between the transfer object, the shared model and the save
 * contract by copying fields one to one. Bills only passes from the transfer object into the
 * model, and MapList applies the contract mapping to a whole list.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.Save;

namespace OMS.Remote.Mappers.PurchaseOrder;

public class PurchaseOrderExpenseMapper
{
    public PurchaseOrderExpenseModel MapExpense(PurchaseOrderExpenseDto dto)
    {
        return new PurchaseOrderExpenseModel
        {
            Id = dto.Id,
            PurchaseOrderId = dto.PurchaseOrderId,
            ChartOfAccount = dto.ChartOfAccount,
            Amount = dto.Amount,
            Memo = dto.Memo,
            CreateLandedCost = dto.CreateLandedCost,
            Bills = dto.Bills,
            ShowOnPdf = dto.ShowOnPdf
        };
    }

    /// <summary>
    /// Bills is not copied back. ChartOfAccountId is read from the nested account and stays null
    /// when no account is set.
    /// </summary>
    public PurchaseOrderExpenseDto MapExpense(PurchaseOrderExpenseModel model)
    {
        return new PurchaseOrderExpenseDto
        {
            Id = model.Id,
            PurchaseOrderId = model.PurchaseOrderId,
            ChartOfAccount = model.ChartOfAccount,
            ChartOfAccountId = model.ChartOfAccount?.Id,
            Amount = model.Amount,
            Memo = model.Memo,
            CreateLandedCost = model.CreateLandedCost,
            ShowOnPdf = model.ShowOnPdf
        };
    }

    /// <summary>
    /// A missing Amount becomes 0, so the contract always holds a number; a model with Amount null
    /// is sent with 0.0.
    /// </summary>
    public PurchaseOrderExpenseContract MapExpenseContract(PurchaseOrderExpenseModel model)
    {
        return new PurchaseOrderExpenseContract
        {
            Id = model.Id,
            PurchaseOrderId = model.PurchaseOrderId,
            ChartOfAccountId = model.ChartOfAccount?.Id,
            Amount = model.Amount ?? 0.0m,
            Memo = model.Memo,
            CreateLandedCost = model.CreateLandedCost,
            ShowOnPdf = model.ShowOnPdf
        };
    }

    /// <summary>
    /// Keeps the input order and returns a new list; an empty input gives an empty list.
    /// </summary>
    public IList<PurchaseOrderExpenseContract> MapList(IList<PurchaseOrderExpenseModel> models)
    {
        return models.Select(MapExpenseContract).ToList();
    }
}

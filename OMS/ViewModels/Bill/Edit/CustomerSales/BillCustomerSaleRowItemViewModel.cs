/*
 * Wraps one row DTO of an expanded group, exposing its customer, sale order, quantity and average
 * price read-only; the group list opens the sale order from a row only when SaleOrderId is
 * nonzero.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Bill.RelatedDocuments;

namespace OMS.ViewModels.Bill.Edit.CustomerSales;

public class BillCustomerSaleRowItemViewModel : NotificationObject<BillInventorySourcedCustomerSaleItemRowDto>
{
    #region Properties

    public long BillItemId => Model.BillItemId;

    public long? CustomerId => Model.CustomerId;

    public string CustomerName => Model.CustomerName;

    public long SaleOrderId => Model.SaleOrderId;

    public string SaleOrderNumber => Model.SaleOrderNumber;

    public DateTime? SaleOrderDate => Model.SaleOrderDate;

    public decimal QuantitySoldFromThisBill => Model.QuantitySoldFromThisBill;

    public decimal? AverageSalePricePerPiece => Model.AverageSalePricePerPiece;

    #endregion
}

/*
 * Converts deposits and their line items between the shared deposit objects and the domain deposit
 * and list-item models. Header mappers rename fields between layers (Amount and TotalAmount,
 * DepositDate and Date), and the two item mappers are called by the header mappers to convert the
 * Items lists. None of the methods guard against null input, and a null Items list throws inside
 * Select.
 */
using OMS.Domain.Models.Deposit;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Deposit;


namespace OMS.Remote.Mappers;

public class DepositMapper
{
    /// <summary>
    /// Builds a list row from the header fields only. Items, IsDeleted and ReceivePaymentId are not
    /// carried into the row.
    /// </summary>
    public DepositListItemModel Map(DepositDto dto)
    {
        return new DepositListItemModel
        {
            Id = dto.Id,
            Number = dto.Number,
            TotalAmount = dto.Amount,
            Date = dto.DepositDate,
            SourceId = dto.SourceId,
            ToChartOfAccount = dto.ToChartOfAccount
        };
    }

    /// <summary>
    /// Sets both the chart-of-account object and its id. A deposit with no target account gives
    /// ToChartOfAccountId = null instead of throwing.
    /// </summary>
    public DepositDto MapToDto(DepositModel dto)
    {
        return new DepositDto
        {
            Id = dto.Id,
            Number = dto.Number,
            Amount = dto.TotalAmount,
            ToChartOfAccount = dto.ToChartOfAccount,
            ToChartOfAccountId = dto.ToChartOfAccount?.Id,
            DepositDate = dto.DepositDate,
            Items = MapToItemDto(dto.Items)
        };
    }

    public DepositModel MapModel(DepositDto dto)
    {
        return new DepositModel
        {
            Id = dto.Id,
            Number = dto.Number,
            DepositDate = dto.DepositDate,
            TotalAmount = dto.Amount,
            ToChartOfAccount = dto.ToChartOfAccount,
            IsDeleted = dto.IsDeleted,
            ReceivePaymentId = dto.ReceivePaymentId,
            Items = MapToItemModel(dto.Items)
        };
    }

    /// <summary>
    /// A missing item date becomes the default value of its type through GetValueOrDefault, not
    /// null.
    /// </summary>
    public IList<DepositItemModel> MapToItemModel(IList<DepositItemDto> dtoList)
    {
        return dtoList.Select(dto => new DepositItemModel
        {
            Id = dto.Id,
            Date = dto.Date.GetValueOrDefault(),
            VendorId = dto.VendorId,
            VendorName = dto.VendorName,
            CustomerId = dto.CustomerId,
            CustomerName = dto.CustomerName,
            Amount = dto.Amount,
            ChartOfAccountFromName = dto.ChartOfAccountFromName,
            DocumentName = dto.DocumentName,
        }).ToList();
    }

    /// <summary>
    /// Only the id, names, amount and source account name are carried back. Dates, vendor and
    /// customer ids and the document name are dropped. A null Amount becomes 0.
    /// </summary>
    public IList<DepositItemDto> MapToItemDto(IList<DepositItemModel> dtoList)
    {
        return dtoList.Select(dto => new DepositItemDto
        {
            Id = dto.Id,
            VendorName = dto.VendorName,
            CustomerName = dto.CustomerName,
            Amount = dto.Amount.GetValueOrDefault(),
            ChartOfAccountFromName = dto.ChartOfAccountFromName
        }).ToList();
    }
}

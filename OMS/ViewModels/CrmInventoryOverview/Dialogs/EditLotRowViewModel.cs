/*
 * Holds one editable lot row: quantity, lot number, expiration date and an error text for the row.
 * Each property raises change notification through SetProperty.
 */
using System;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class EditLotRowViewModel : NotificationObject
{
    private decimal? _qty;

    private string _lotNumber;

    private DateTime? _expirationDate;

    private string _error;

    /// <summary>
    /// Nullable, so an unset quantity stays distinct from 0.
    /// </summary>
    public decimal? Qty { get => _qty; set => SetProperty(() => Qty, ref _qty, value); }

    public string LotNumber { get => _lotNumber; set => SetProperty(() => LotNumber, ref _lotNumber, value); }

    public DateTime? ExpirationDate { get => _expirationDate; set => SetProperty(() => ExpirationDate, ref _expirationDate, value); }

    public string Error { get => _error; set => SetProperty(() => Error, ref _error, value); }
}

using MireDex.Client.ViewModels;
using OMS.Models.Shared.CustomerCredit.InvoiceReturn;
using System;

namespace OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice;

/// <summary>
/// Display view model for an invoice candidate returned by the server search for invoice returns.
/// </summary>
public class InvoiceReturnCandidateItemViewModel : NotificationObject<InvoiceReturnCandidateDto>
{
    /// <summary>
    /// Starts as true so a candidate can be chosen before any restriction decision is applied;
    /// ApplySelectionRestrictions sets it after every search.
    /// </summary>
    private bool _isSelectable = true;
    private string _disabledReason;

    /// <summary>
    /// Gets the invoice identifier.
    /// </summary>
    public long InvoiceId
    {
        get
        {
            // A missing model gives 0, which ShowForInvoiceAsync would not match against a real
            // invoice id.
            return Model?.InvoiceId ?? 0;
        }
    }

    /// <summary>
    /// Gets the invoice number.
    /// </summary>
    public string Number
    {
        get
        {
            return Model?.Number;
        }
    }

    /// <summary>
    /// Gets the invoice date.
    /// </summary>
    public DateTime? InvoiceDate
    {
        get
        {
            return Model?.InvoiceDate;
        }
    }

    /// <summary>
    /// Gets the customer PO of the invoice.
    /// </summary>
    public string CustomerPO
    {
        get
        {
            return Model?.CustomerPO;
        }
    }

    /// <summary>
    /// Gets the direct shipment numbers involved in this invoice.
    /// </summary>
    public string ShipOrderNumbersDisplay
    {
        get
        {
            if (Model?.ShipOrderNumbers == null)
            {
                return null;
            }

            // Shipment numbers are joined with ", "; an empty list gives an empty string, and a
            // null list gives null.
            return string.Join(", ", Model.ShipOrderNumbers);
        }
    }

    /// <summary>
    /// Gets the invoice amount copied from the shared search DTO.
    /// </summary>
    public decimal Amount
    {
        get
        {
            return Model?.Amount ?? decimal.Zero;
        }
    }

    /// <summary>
    /// Gets the server-provided count of returnable child records.
    /// </summary>
    public int ReturnableItemCount
    {
        get
        {
            return Model?.ReturnableItemCount ?? 0;
        }
    }

    /// <summary>
    /// Gets whether the server recommends this invoice for the target credit.
    /// </summary>
    public bool IsRecommended
    {
        get
        {
            return Model?.IsRecommended ?? false;
        }
    }

    /// <summary>
    /// Gets the server-provided recommendation label.
    /// </summary>
    public string RecommendationLabel
    {
        get
        {
            return Model?.RecommendationLabel;
        }
    }

    /// <summary>
    /// Gets whether this invoice can be selected for loading returnable items.
    /// </summary>
    public bool IsSelectable
    {
        get
        {
            return _isSelectable;
        }
        set
        {
            RaiseAndSetIfChanged(ref _isSelectable, value, () => IsSelectable);
        }
    }

    /// <summary>
    /// Gets the reason this invoice is disabled, when it cannot be selected.
    /// </summary>
    public string DisabledReason
    {
        get
        {
            return _disabledReason;
        }
        // Set together with IsSelectable from the same restriction decision; the two should be
        // kept in step.
        set
        {
            RaiseAndSetIfChanged(ref _disabledReason, value, () => DisabledReason);
        }
    }
}

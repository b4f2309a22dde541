/*
 * Carries one vendor credit's header fields, item lines and order notes to a report layout, with
 * HighlightedMember marking what the designer can bind. Apart from the fixed ObjectType, only
 * CurrencySymbol computes anything: it stores whatever is set and substitutes "$" on read when the
 * stored value is null, empty or whitespace.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using System;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.VendorCredit;

[HighlightedClass]
public class VendorCreditDataSourceRow : BaseReportRow, IRouteDataSource
{
    /// <summary>
    /// Raw stored symbol; layouts should read CurrencySymbol so the fallback applies.
    /// </summary>
    private string _currencySymbol;

    [HighlightedMember]
    public string Barcode { get; set; }

    [HighlightedMember]
    public string VendorCreditNumber { get; set; }

    [HighlightedMember]
    public string VendorName { get; set; }

    [HighlightedMember]
    public DateTime? ReturnDate { get; set; }

    [HighlightedMember]
    public string ShippingAddress { get; set; }

    [HighlightedMember]
    public string Brands { get; set; }

    [HighlightedMember]
    public string ReferenceNumber { get; set; }

    [HighlightedMember]
    public string Store { get; set; }

    [HighlightedMember]
    public VendorCreditDataSourceItemRow[] Items { get; set; }

    /// <summary>
    /// Non-nullable, so an unset total prints as 0 rather than blank, unlike the nullable Amount on
    /// each item line.
    /// </summary>
    [HighlightedMember]
    public decimal Total { get; set; }

    [HighlightedMember]
    public string TermsAndConditions { get; set; }

    [HighlightedMember]
    public OrderNoteReportRow[] OrderNotes { get; set; }

    [HighlightedMember]
    public ItemNameDisplayMode ItemNameDisplayMode { get; set; }

    [HighlightedMember]
    public string CurrencySymbol
    {
        get
        {
            // A null, empty or whitespace-only symbol falls back to "$", so the printed currency
            // is never blank.
            if (!string.IsNullOrWhiteSpace(_currencySymbol))
            {
                return _currencySymbol;
            }
            // For example, a stored "  " reads back as "$", while a stored "€" is returned as is.
            return "$";
        }
        // Stores the value unchanged, null included, so the fallback is decided only when the
        // symbol is read.
        set =>
            _currencySymbol = value;
    }
    [HighlightedMember]
    public bool NotTrackableInventoryOrder { get; set; }

    [HighlightedMember]
    public IList<NameDto> CustomColumns { get; set; }

    /// <summary>
    /// Stop, StopLabel and StopSequence carry route placement for IRouteDataSource consumers.
    /// </summary>
    [HighlightedMember]
    public decimal? Stop { get; set; }

    [HighlightedMember]
    public string StopLabel { get; set; }

    /// <summary>
    /// Non-nullable, so a row with no route placement reads 0 here while Stop stays null.
    /// </summary>
    [HighlightedMember]
    public int StopSequence { get; set; }

    [HighlightedMember]
    public ItemPackagingFormBuilderDataSourceRow FormBuilderFields { get; set; }

    /// <summary>
    /// Fixed type tag used to identify this row as a vendor credit.
    /// </summary>
    public BusinessObjectType ObjectType => BusinessObjectType.VendorCredit;
}

/*
 * Declares the data rows a DevExpress report binds to for an item shipping document:
 * ItemShippingDataSourceRow holds the order header, addresses, money totals and display switches,
 * and its Items list holds one ItemShippingDataSourceItemRow per line. Both types only carry
 * properties, tagged HighlightedClass and HighlightedMember for the DevExpress data source wizard,
 * so every amount, including totals and dues, is computed by the code that fills them.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ItemShipping;

#region Item Shipping

[HighlightedClass]
public class ItemShippingDataSourceItemRow
{
  [HighlightedMember]
  public long? Id { get; set; }

  [HighlightedMember]
  public string ItemName { get; set; }

  [HighlightedMember]
  public string ItemDescription { get; set; }

  /// <summary>
  /// Qty and ShipQty are kept side by side on each line; both are nullable, so an unset quantity is
  /// distinct from 0.
  /// </summary>
  [HighlightedMember]
  public decimal? Qty { get; set; }

  [HighlightedMember]
  public decimal? ShipQty { get; set; }

  [HighlightedMember]
  public string UnitOfMeasureAbbreviation { get; set; }

  [HighlightedMember]
  public decimal? ItemPrice { get; set; }

  /// <summary>
  /// TotalPrice is stored, not derived from ItemPrice and a quantity, so it stays whatever the
  /// filling code sets.
  /// </summary>
  [HighlightedMember]
  public decimal? TotalPrice { get; set; }
}

[HighlightedClass]
public class ItemShippingDataSourceRow: BaseReportRow
{
  [HighlightedMember]
  public string Barcode { get; set; }

  [HighlightedMember]
  public string ItemShippingNumber { get; set; }

  [HighlightedMember]
  public string CustomerName { get; set; }

  [HighlightedMember]
  public string ShippingInstructions { get; set; }

  [HighlightedMember]
  public string BillTo { get; set; }

  [HighlightedMember]
  public string ShipTo { get; set; }

  [HighlightedMember]
  public string SaleOrderNumber { get; set; }

  [HighlightedMember]
  public System.DateTime? SaleOrderDate { get; set; }

  [HighlightedMember]
  public System.DateTime? ActualShipDate { get; set; }

  [HighlightedMember]
  public string PaymentTerm { get; set; }

  [HighlightedMember]
  public string CustomerPo { get; set; }

  [HighlightedMember]
  public string Brand { get; set; }

  [HighlightedMember]
  public string Category { get; set; }

  [HighlightedMember]
  public string TrackingNumber { get; set; }

  [HighlightedMember]
  public string Carrier { get; set; }

  [HighlightedMember]
  public string Memo { get; set; }

  [HighlightedMember]
  public OrderNoteReportRow[] OrderNotes { get; set; }

  /// <summary>
  /// Items is a List, not an array as on the receipt rows, so lines can be added after the row is
  /// built.
  /// </summary>
  [HighlightedMember]
  public List<ItemShippingDataSourceItemRow> Items { get; set; }

  [HighlightedMember]
  public decimal? TotalPrice { get; set; }

  [HighlightedMember]
  public string TermsAndConditions { get; set; }

  /// <summary>
  /// These flags have no effect on any other property here; they are values the report can test.
  /// </summary>
  [HighlightedMember]
  public bool HideItemNameOnPdf { get; set; }

  [HighlightedMember]
  public bool ShowRateAmount { get; set; }

  [HighlightedMember]
  public bool ShowOrderTotalOnWebAndPdf { get; set; }

  [HighlightedMember]
  public bool ShowDepositInfo { get; set; }

  [HighlightedMember]
  public string CurrencyISO { get; set; }

  [HighlightedMember]
  public string CurrencySymbol { get; set; }

  [HighlightedMember]
  public decimal? ItemsSubtotal { get; set; }

  [HighlightedMember]
  public decimal? TaxRate { get; set; }

  [HighlightedMember]
  public decimal? TaxAmount { get; set; }

  /// <summary>
  /// Subtotal, tax and order total are separate stored values; nothing here adds ItemsSubtotal and
  /// TaxAmount, so keeping OrderTotal consistent is up to the filling code.
  /// </summary>
  [HighlightedMember]
  public decimal? OrderTotal { get; set; }

  /// <summary>
  /// Deposit figures come in two parallel sets, sale order and shipping, each with percent, amount,
  /// payment and due, all nullable.
  /// </summary>
  [HighlightedMember]
  public decimal? SaleOrderDepositPercent { get; set; }

  [HighlightedMember]
  public decimal? SaleOrderDepositAmount { get; set; }

  [HighlightedMember]
  public decimal? SaleOrderDepositPayment { get; set; }

  [HighlightedMember]
  public decimal? SaleOrderDepositDue { get; set; }

  [HighlightedMember]
  public decimal? ShippingDepositPercent { get; set; }

  [HighlightedMember]
  public decimal? ShippingDepositAmount { get; set; }

  [HighlightedMember]
  public decimal? ShippingDepositPayment { get; set; }

  [HighlightedMember]
  public decimal? ShippingDepositDue { get; set; }

  [HighlightedMember]
  public decimal? TotalDue { get; set; }

  [HighlightedMember]
  public bool ShowAsPackingSlip { get; set; }
}
#endregion

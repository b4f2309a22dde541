/*
 * Holds the values that a ship order report binds to for one ship order, for use through a
 * DevExpress object data source. The HighlightedClass and HighlightedMember attributes mark the
 * type and its members so the DevExpress data source wizard highlights them; ObjectType and
 * ExternalPackingSlipId carry no such mark. The child collections (Items, OrderNotes,
 * CustomColumns) and the nested FormBuilderFields row feed the detail parts of the layout, and the
 * Show and Hide flags let the layout switch sections on or off. The class computes nothing itself,
 * so the code that builds it must set every total, flag and label consistently.
 */
using System.Collections.Generic;
using System;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Settings;
using OMS.Reports.DataSources.ShipOrderReport;
using OMS.Shared.Common.Enums;
using System.IO;

namespace OMS.Reports.DataSources
{
    [HighlightedClass]
    public class ShipOrderDataSourceRow : BaseReportRow, IRouteDataSource
    {
        [HighlightedMember]
        public DateTime? ShipmentDate { get; set; }
        [HighlightedMember]
        public DateTime? Date { get; set; }
        [HighlightedMember]
        public DateTime? PickupDate { get; set; }
        [HighlightedMember]
        public string SONumber { get; set; }
        [HighlightedMember]
        public string ShipOrderNumber { get; set; }
        [HighlightedMember]
        public string FullShipOrderNumber { get; set; }
        [HighlightedMember]
        public string CustomerPO { get; set; }
        [HighlightedMember]
        public string Carrier { get; set; }
        [HighlightedMember]
        public string BillingCustomerName { get; set; }
        [HighlightedMember]
        public string BillingCustomerPhone { get; set; }
        [HighlightedMember]
        public string BillingAddress { get; set; }
        [HighlightedMember]
        public string BillingEmail { get; set; }
        [HighlightedMember]
        public string ShippingCustomerName { get; set; }
        [HighlightedMember]
        public string CustomerType { get; set; }
        [HighlightedMember]
        public string ShippingCustomerPhone { get; set; }
        [HighlightedMember]
        public string ShippingAddress { get; set; }
        /// <summary>
        /// Held as text rather than a number, so the report prints whatever text it is given and
        /// cannot sum it.
        /// </summary>
        [HighlightedMember]
        public string AmountToCollect { get; set; }
        [HighlightedMember]
        public string ShippingEmail { get; set; }
        [HighlightedMember]
        public string ShipVia { get; set; }
        /// <summary>
        /// These totals are non-nullable, so an unset total binds as 0 rather than blank. Nothing
        /// here derives Total, FreightTotal or SaleOrderTotal from Items or from each other.
        /// </summary>
        [HighlightedMember]
        public decimal Total { get; set; }
        [HighlightedMember]
        public decimal FreightTotal { get; set; }
        [HighlightedMember]
        public decimal SaleOrderTotal { get; set; }
        [HighlightedMember]
        public string Barcode { get; set; }
        [HighlightedMember]
        public ItemNameDisplayMode ItemNameDisplayMode { get; set; }
        [HighlightedMember]
        public string Brands { get; set; }
        [HighlightedMember]
        public string Categories { get; set; }
        [HighlightedMember]
        public string SalesRepresentative { get; set; }
        /// <summary>
        /// Nullable, so "not known" (null) stays distinct from zero cases.
        /// </summary>
        [HighlightedMember]
        public int? TotalCases { get; set; }
        [HighlightedMember]
        public string PackingInfo { get; set; }
        [HighlightedMember]
        public decimal TotalWeight { get; set; }
        /// <summary>
        /// Holds the unit text shown beside TotalWeight. The two values are set independently, and
        /// no conversion happens here.
        /// </summary>
        [HighlightedMember]
        public string WeightUnitOfMeasureAbbreviation { get; set; }
        [HighlightedMember]
        public string TermsAndConditions { get; set; }
        [HighlightedMember]
        public string CustomDictionaries { get; set; }
        [HighlightedMember]
        public string CustomFields { get; set; }
        [HighlightedMember]
        public bool ShowPaymentTerms { get; set; }
        [HighlightedMember]
        public string SignedBy { get; set; }
        [HighlightedMember]
        public DateTime? SignDate { get; set; }
        /// <summary>
        /// Each file id and the stream that follows it are separate properties. Nothing in this
        /// class loads SignatureStream or ProofOfDeliveryStream from an id, and it neither opens
        /// nor disposes either stream, so the code that fills the row owns their lifetime.
        /// </summary>
        [HighlightedMember]
        public long? SignatureImageFileId { get; set; }
        [HighlightedMember]
        public Stream SignatureStream { get; set; }
        [HighlightedMember]
        public long? ProofOfDeliveryImageFileId { get; set; }
        [HighlightedMember]
        public Stream ProofOfDeliveryStream { get; set; }
        [HighlightedMember]
        public string ScacCode { get; set; }
        [HighlightedMember]
        public string PartnerPersonPlaceId { get; set; }
        [HighlightedMember]
        public string SoldToName { get; set; }
        [HighlightedMember]
        public string SoldToPhone { get; set; }
        /// <summary>
        /// These are two independent flags with no rule tying them together, so both can be true or
        /// both false.
        /// </summary>
        [HighlightedMember]
        public bool IsResidentialAddress { get; set; }
        [HighlightedMember]
        public bool IsCommercialAddress { get; set; }
        [HighlightedMember]
        public string CustomerOrderNumber { get; set; }
        [HighlightedMember]
        public bool RequireSingleShipment { get; set; }
        [HighlightedMember]
        public decimal? LtlNumOfPallets { get; set; }
        [HighlightedMember]
        public string Memo { get; set; }
        /// <summary>
        /// Both arrays may be left null, because the class does not replace null with an empty
        /// array.
        /// </summary>
        [HighlightedMember]
        public OrderNoteReportRow[] OrderNotes { get; set; }
        [HighlightedMember]
        public ShipOrderDataSourceItemRow[] Items { get; set; }
        [HighlightedMember]
        public string User { get; set; }

        [HighlightedMember]
        public ShipOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }
        [HighlightedMember]
        public string TruckType { get; set; }
        [HighlightedMember]
        public string ShippingZone { get; set; }
        [HighlightedMember]
        public string Picker { get; set; }
        [HighlightedMember]
        public bool ShowTruckType { get; set; }
        [HighlightedMember]
        public bool ShowUser { get; set; }
        /// <summary>
        /// The two titles and the CustomColumns list are set separately, and nothing limits the
        /// list to two entries.
        /// </summary>
        [HighlightedMember]
        public string FirstCustomColumnTitle { get; set; }
        [HighlightedMember]
        public string SecondCustomColumnTitle { get; set; }
        [HighlightedMember]
        public IList<NameDto> CustomColumns { get; set; }
        [HighlightedMember]
        public decimal? TotalCBM { get; set; }
        [HighlightedMember]
        public decimal? TotalOrderedQty { get; set; }
        [HighlightedMember]
        public decimal? TotalShippedQty { get; set; }
        /// <summary>
        /// These are display switches only. The values they govern, such as TotalCBM, stay set
        /// whatever the flag says.
        /// </summary>
        [HighlightedMember]
        public bool ShowTotalCBM { get; set; }
        [HighlightedMember]
        public bool HideItemNameOnPdf { get; set; }
        [HighlightedMember]
        public bool HideItemImageOnPdf { get; set; }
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
        
        #region Deposit Info
        
        /// <summary>
        /// The deposit figures are nullable and filled independently. Nothing here checks that
        /// TotalDue matches the due amounts or that a percent matches its amount, and
        /// ShowDepositInfo is a separate switch.
        /// </summary>
        [HighlightedMember]
        public decimal? ItemsSubtotal { get; set; }
        [HighlightedMember]
        public decimal? TaxRate { get; set; }
        [HighlightedMember]
        public decimal? TaxAmount { get; set; }
        [HighlightedMember]
        public decimal? OrderTotal { get; set; }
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
        public string PaymentTerms { get; set; }        
        #endregion
        /// <summary>
        /// Stop, StopLabel and StopSequence are set independently. StopSequence is a non-nullable
        /// int, so it stays 0 when not assigned.
        /// </summary>
        [HighlightedMember]
        public decimal? Stop { get; set; }
        [HighlightedMember]
        public string StopLabel { get; set; }
        [HighlightedMember]
        public int StopSequence { get; set; }
        [HighlightedMember]
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// ShowPaidWatermark and ShowPaidStamp are separate from IsFullyPaid, because the class
        /// does not derive either flag from the payment state.
        /// </summary>
        [HighlightedMember]
        public bool IsFullyPaid { get; set; }
        [HighlightedMember]
        public bool ShowPaidWatermark { get; set; }
        [HighlightedMember]
        public bool ShowPaidStamp { get; set; }

        /// <summary>
        /// Returns the short ShipOrderNumber, not FullShipOrderNumber, and returns null when it was
        /// never set.
        /// </summary>
        public override string ToString()
        {
            return ShipOrderNumber;
        }

        /// <summary>
        /// Fixed to ShipOrder for every instance, and has no setter.
        /// </summary>
        public BusinessObjectType ObjectType => BusinessObjectType.ShipOrder;
        public long? ExternalPackingSlipId { get; set; }
        
        /// <summary>
        /// Nullable, so a row without a print time binds as blank.
        /// </summary>
        [HighlightedMember]
        public DateTime? PrintTime { get; set; }
        
        [HighlightedMember]
        public string PrintedByName { get; set; }
    }
}

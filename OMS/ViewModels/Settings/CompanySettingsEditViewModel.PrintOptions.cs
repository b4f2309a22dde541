/*
 * Exposes the company settings DTO held in Model to the settings edit screen as bindable
 * properties. Most members are getter-only and read Model on every access, so the view shows
 * whatever Model holds at that moment. A few settable members write back through SetProperty and
 * carry validation attributes: a symbol-only regex, a 50-character length limit, and required
 * rules whose checks are tied to another flag by name. One enum setter assigns Model directly and
 * raises PropertyChanged itself. Every getter dereferences Model, so Model must be assigned before
 * any binding reads these properties, or the read throws a NullReferenceException.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels;

namespace OMS.ViewModels.Settings
{
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        #region UI Model

        /// <summary>
        /// Each getter-only property from here on has no backing field and no cache. It evaluates
        /// Model on every read, so a binding sees the current Model value whenever it refreshes.
        /// None of these properties can be written through the view model.
        /// </summary>
        public bool SendToPickShowPickOrderBeforePrint => Model.SendToPickShowPickOrderBeforePrint;

        /// <summary>
        /// The percent and amount discount flags are separate Model fields, so a PDF setting can
        /// have both, either or neither of them on.
        /// </summary>
        public bool ShowDiscountPercentOnPdf => Model.ShowDiscountPercentOnPdf;

        public bool ShowDiscountAmountOnPdf => Model.ShowDiscountAmountOnPdf;

        public bool ShowItemDiscountsUnderOrderDiscountOnPdf => Model.ShowItemDiscountsUnderOrderDiscountOnPdf;

        public bool CopyQtyAndUomForItem => Model.CopyQtyAndUomForItem;

        /// <summary>
        /// The markup and margin selling-price flags are read independently, and this class does
        /// not make them exclusive, so both can read true at once.
        /// </summary>
        public bool UseMarkupForSellingPrice => Model.UseMarkupForSellingPrice;

        public bool UseMarginForSellingPrice => Model.UseMarginForSellingPrice;

        /// <summary>
        /// Like the selling-price pair, the markup and margin commission flags come from two
        /// separate Model fields with no link between them here.
        /// </summary>
        public bool UseMarkupForCommissions => Model.UseMarkupForCommissions;

        public bool UseMarginForCommissions => Model.UseMarginForCommissions;

        public bool CommissionsShowZeroAmountOnReport => Model.CommissionsShowZeroAmountOnReport;

        public bool EnableCommissionApprovalWorkflow => Model.EnableCommissionApprovalWorkflow;

        public bool RequireApprovalBeforeBillingCommissions => Model.RequireApprovalBeforeBillingCommissions;

        /// <summary>
        /// The enum is returned exactly as Model stores it. No default or mapping is applied in
        /// this view model.
        /// </summary>
        public ItemDimensionsNameGenerationMode ItemDimensionsNameGenerationMode => Model.ItemDimensionsNameGenerationMode;

        public bool DimensionAllowFullEdit => Model.DimensionAllowFullEdit;

        /// <summary>
        /// The pattern accepts zero to three groups. Each group is either one character that is
        /// neither a digit nor in the ASCII range A to z, or a run of one or more of ` % ^ _ [ ] \.
        /// The second branch is needed because the A-z range also covers [ \ ] ^ _ and the
        /// backtick, which the first branch therefore rejects. For example, " - " passes as three
        /// single-character groups, while "-a" fails on the letter and reports the
        /// v_onlySpecialSymbolsAllowed code.
        /// </summary>
        [RegularExpressionRule("^([^A-z0-9]|[`%^_\\[\\]\\\\]+){0,3}$", ErrorMessageCode = "v_onlySpecialSymbolsAllowed")]
        public string ItemDimensionNameSeparator { get => Model.ItemDimensionNameSeparator; set => SetProperty(() => ItemDimensionNameSeparator, () => Model.ItemDimensionNameSeparator, Model, value); }

        /// <summary>
        /// This uses the same pattern and error code as the name separator. The three separator
        /// rules are separate literal copies, so a change to the allowed symbols must be repeated
        /// on each one.
        /// </summary>
        [RegularExpressionRule("^([^A-z0-9]|[`%^_\\[\\]\\\\]+){0,3}$", ErrorMessageCode = "v_onlySpecialSymbolsAllowed")]
        public string ItemDimensionDescriptionSeparator { get => Model.ItemDimensionDescriptionSeparator; set => SetProperty(() => ItemDimensionDescriptionSeparator, () => Model.ItemDimensionDescriptionSeparator, Model, value); }

        /// <summary>
        /// This is the third copy of the separator rule. Its value is stored in
        /// Model.ItemDimensionManufacturerPartNumberSeparator through the same SetProperty path.
        /// </summary>
        [RegularExpressionRule("^([^A-z0-9]|[`%^_\\[\\]\\\\]+){0,3}$", ErrorMessageCode = "v_onlySpecialSymbolsAllowed")]
        public string ItemDimensionManufacturerPartNumberSeparator { get => Model.ItemDimensionManufacturerPartNumberSeparator; set => SetProperty(() => ItemDimensionManufacturerPartNumberSeparator, () => Model.ItemDimensionManufacturerPartNumberSeparator, Model, value); }

        public bool AutoUpdateCustomerRateOnComparison => Model.AutoUpdateCustomerRateOnComparison;

        public bool DoNotCreatePickOrderOnPickAndGenerateLabel => Model.DoNotCreatePickOrderOnPickAndGenerateLabel;

        public bool PickAndGenerateLabelDoNotPrintLabels => Model.PickAndGenerateLabelDoNotPrintLabels;

        public bool PickAndGenerateLabelDoNotPrintLabelsForMultiItemQtyOrder => Model.PickAndGenerateLabelDoNotPrintLabelsForMultiItemQtyOrder;

        public bool GenerateLabelDoNotPassDeclaredValue => Model.GenerateLabelDoNotPassDeclaredValue;

        /// <summary>
        /// This is nullable, so null is a state separate from 0 and is passed through unchanged.
        /// Readers of this property must handle both.
        /// </summary>
        public decimal? GenerateLabelMaxDeclaredValue => Model.GenerateLabelMaxDeclaredValue;

        public bool PickAndGenerateLabelDoNotPrintPackingSlip => Model.PickAndGenerateLabelDoNotPrintPackingSlip;

        public bool PickAndGenerateLabelShowAllItemsOnPackingSlip => Model.PickAndGenerateLabelShowAllItemsOnPackingSlip;

        public bool ShipOrderScacCodeIsRequired => Model.ShipOrderScacCodeIsRequired;

        public bool ShipOrderSignatureIsRequiredOnMobile => Model.ShipOrderSignatureIsRequiredOnMobile;

        public bool ShipOrderPhotoOfDeliveryIsRequiredOnMobile => Model.ShipOrderPhotoOfDeliveryIsRequiredOnMobile;

        public bool PhotoOfThePackingSlipIsRequiredOnMobile => Model.PhotoOfThePackingSlipIsRequiredOnMobile;

        public bool PickOrderShowPickOrderBeforePrint => Model.PickOrderShowPickOrderBeforePrint;

        /// <summary>
        /// The POS default label type is an enum pass-through and is not editable through this view
        /// model.
        /// </summary>
        public LabelPrintType DefaultItemLabelTypeOnPOS => Model.DefaultItemLabelTypeOnPOS;

        public bool ComparisonRoundUpToTwoDigits => Model.ComparisonRoundUpToTwoDigits;

        public bool UseManufacturingSkuNumberOnItemSearch => Model.UseManufacturingSkuNumberOnItemSearch;

        public bool ItemReplaceOnSyncIsRequired => Model.ItemReplaceOnSyncIsRequired;

        public bool ViewItemsInHierarchicalMode => Model.ViewItemsInHierarchicalMode;
        
        #region Qty Management

        /// <summary>
        /// This single qty-management flag is read straight from Model.
        /// </summary>
        public bool EnableCasesForShipOrder => Model.EnableCasesForShipOrder;

        #endregion

        #region ShippingSchedule

        public bool ShippingScheduleShowAttentionBucket => Model.ShippingScheduleShowAttentionBucket;

        public bool AutoShipOrderReadyToShipFromAttentionBucket => Model.AutoShipOrderReadyToShipFromAttentionBucket;

        /// <summary>
        /// The calendar view flag and the show-time flag below are independent reads. This class
        /// does not require the first to be on for the second to be true.
        /// </summary>
        public bool ShowCalendarViewOnShippingSchedule => Model.ShowCalendarViewOnShippingSchedule;

        public bool ShowTimeOnCalendarViewOnShippingSchedule => Model.ShowTimeOnCalendarViewOnShippingSchedule;
        
        public bool ShippingScheduleHideCreateInvoiceButton => Model.ShippingScheduleHideCreateInvoiceButton;
        
        /// <summary>
        /// The till-today and till-tomorrow defaults are separate Model flags. Nothing in this view
        /// model prevents both from reading true.
        /// </summary>
        public bool FilterShippingScheduleTillTodayByDefault => Model.FilterShippingScheduleTillTodayByDefault;
        
        public bool FilterShippingScheduleTillTomorrowByDefault => Model.FilterShippingScheduleTillTomorrowByDefault;

        /// <summary>
        /// The scheduled-tab variants read their own Model fields. They do not fall back to the
        /// general till-today and till-tomorrow flags above.
        /// </summary>
        public bool FilterShippingScheduleTillTodayByDefaultOnScheduledTab => Model.FilterShippingScheduleTillTodayByDefaultOnScheduledTab;
        
        public bool FilterShippingScheduleTillTomorrowByDefaultOnScheduledTab => Model.FilterShippingScheduleTillTomorrowByDefaultOnScheduledTab;


        #endregion



        /// <summary>
        /// Unlike the validated setters, this one assigns Model directly and then raises
        /// PropertyChanged. No validation attribute applies, and the notification fires on every
        /// set, even when the value is unchanged. Because the assignment comes first, listeners
        /// that handle the notification already read the new enum value.
        /// </summary>
        public DefaultShipButtonAction DefaultDefaultShipButtonHeaderAction { get => Model.DefaultDefaultShipButtonHeaderAction; set { Model.DefaultDefaultShipButtonHeaderAction = value; RaisePropertyChanged(() => DefaultDefaultShipButtonHeaderAction); } }

        public bool OpenPickOrderQuickViewByClickingOnPickOrderStatus => Model.OpenPickOrderQuickViewByClickingOnPickOrderStatus;

        public bool RouteToActivePickOrderFromShippingSchedule => Model.RouteToActivePickOrderFromShippingSchedule;

        /// <summary>
        /// Moves ship order Freight panel into a popup window
        /// </summary>
        public bool EnableShipOrderFreightPanel => Model.EnableShipOrderFreightPanel;

        /// <summary>
        /// Moves Invoice Freight panel into a popup window
        /// </summary>
        public bool EnableInvoiceFreightPanel => Model.EnableInvoiceFreightPanel;

        /// <summary>
        /// The packing slip PDF flags here are plain pass-throughs. They are read again each time
        /// the screen asks, with nothing stored on the view model.
        /// </summary>
        public bool DoNotHideEmptyColumnsOnPackingSlipPdf => Model.DoNotHideEmptyColumnsOnPackingSlipPdf;

        public bool ShowServiceItemOnPackingSlipPdfAndFreight => Model.ShowServiceItemOnPackingSlipPdfAndFreight;

        public bool PrintTwoInvoicesAndPackingSlips => Model.PrintTwoInvoicesAndPackingSlips;

        #region Bills Management

        /// <summary>
        /// These bills-management flags come straight from Model.
        /// </summary>
        public bool ShowBucketsAsTabs => Model.ShowBucketsAsTabs;
        public bool ShowUpdateSORatePopupFromBills => Model.ShowUpdateSORatePopupFromBills;
        
        #endregion

        #region Sales Lines Tracker

        /// <summary>
        /// The Sales Lines Tracker auto-fill and the two PDF-hiding flags are independent Model
        /// fields.
        /// </summary>
        public bool SltAutoFillShipQty => Model.SltAutoFillShipQty;

        public bool HideVendorsFromSltPdf => Model.HideVendorsFromSltPdf;

        public bool HideTotalFromSltPdf => Model.HideTotalFromSltPdf;

        #endregion

        #region SaleOrder

        public bool ShowLabelsForOrder => Model.ShowLabelsForOrder;

        public bool ShowLabelNextToSoStatus => Model.ShowLabelNextToSoStatus;

        /// <summary>
        /// The support flag and the force flag for the vendor pickup flow are read separately. This
        /// class does not derive one from the other.
        /// </summary>
        public bool SaleOrderSupportVendorPickupFlow => Model.SaleOrderSupportVendorPickupFlow;

        public bool SaleOrderForceVendorPickupFlow => Model.SaleOrderForceVendorPickupFlow;

        public bool SaleOrderForceCheckOtherStores => Model.SaleOrderForceCheckOtherStores;

        public bool SaleOrderForceAdvanceBillingInvoice => Model.SaleOrderForceAdvanceBillingInvoice;

        /// <summary>
        /// The enum is returned as stored in Model, with no default substituted when it is read.
        /// </summary>
        public CloseAdvanceBillingSaleOrderDefaultAction CloseAdvanceBillingSaleOrderDefaultAction => Model.CloseAdvanceBillingSaleOrderDefaultAction;

        public bool AllowUpdateExistingInTransitShoOnSoQtyChangeAndNotCreateNewShoOnIncrease => Model.AllowUpdateExistingInTransitShoOnSoQtyChangeAndNotCreateNewShoOnIncrease;

        /// <summary>
        /// This enum pass-through follows the same rule as the other enums here: there is no
        /// conversion in this view model.
        /// </summary>
        public SaleOrderFocusAfterFillingItemName SaleOrderFocusAfterFillingItemName => Model.SaleOrderFocusAfterFillingItemName;

        /// <summary>
        /// The dropship and bulk-allocation permissions are split into freight-item and header-item
        /// flags, four separate Model fields in all.
        /// </summary>
        public bool SOAllowDropshipForFreightItem => Model.SOAllowDropshipForFreightItem;

        public bool SOAllowDropshipForHeaderItem => Model.SOAllowDropshipForHeaderItem;

        public bool SOAllowBulkAllocationForFreightItem => Model.SOAllowBulkAllocationForFreightItem;

        public bool SOAllowBulkAllocationForHeaderItem => Model.SOAllowBulkAllocationForHeaderItem;

        public bool UseItemSelector => Model.UseItemSelector;

        public bool AutoOpenProductionScheduleAfterProcessSaleOrder => Model.AutoOpenProductionScheduleAfterProcessSaleOrder;

        /// <summary>
        /// Following Setting will auto approval the POS permanent invoices in case you have inventory counting
        /// </summary>
        public bool AutoApprovePosInvoicesOnceInventoryCounted => Model.AutoApprovePosInvoicesOnceInventoryCounted;

        #endregion

        #region General

        /// <summary>
        /// The duplicate-item warnings are kept per document type (sale order, customer credit,
        /// purchase order), each with its own Model field.
        /// </summary>
        public bool WarningDuplicatedItemOnSO => Model.WarningDuplicatedItemOnSO;

        public bool WarningDuplicatedItemOnCustomerCredit => Model.WarningDuplicatedItemOnCustomerCredit;

        public bool WarningDuplicatedItemOnPO => Model.WarningDuplicatedItemOnPO;

        #endregion

        #region PO

        /// <summary>
        /// The two reference-number flags are read as stored. This view model does not reconcile
        /// them with each other.
        /// </summary>
        public bool PurchaseOrderDoNotTrackRefNumber => Model.PurchaseOrderDoNotTrackRefNumber;

        public bool PurchaseOrderReferenceNumberRequired => Model.PurchaseOrderReferenceNumberRequired;

        public bool EmptyItemQtyByDefaultOnPO => Model.EmptyItemQtyByDefaultOnPO;

        public bool AskAboutAutoSaveBeforeEmailAndPrintPurchaseOrder => Model.AskAboutAutoSaveBeforeEmailAndPrintPurchaseOrder;

        /// <summary>
        /// Will prompt an alert asking if they want to overwrite the address defaults on any open PO drafts
        /// </summary>
        public bool POAskAboutChangeAddressOnPOVendorChange => Model.POAskAboutChangeAddressOnPOVendorChange;

        /// <summary>
        /// Override when generating from either PO request or a Purchase Order add
        /// </summary>
        public bool AlwaysTakeTheDescriptionFromItemOnPoAdnPoRequest => Model.AlwaysTakeTheDescriptionFromItemOnPoAdnPoRequest;

        public bool ShowUpdateVendorListCostPopupOnPurchaseOrder => Model.ShowUpdateVendorListCostPopupOnPurchaseOrder;

        public bool ShowUseVendorPricingPopup => Model.ShowUseVendorPricingPopup;

        /// <summary>
        /// These purchase order options and the PDF display flags below are all read-only
        /// pass-throughs.
        /// </summary>
        public bool InsertHeaderLineOnPurchaseOrder => Model.InsertHeaderLineOnPurchaseOrder;

        public bool POOpenPORequestPanelForFreightVendorOnProcessing => Model.POOpenPORequestPanelForFreightVendorOnProcessing;

        public bool DisplayItemManufacturingSkuNumberOnPoPdf => Model.DisplayItemManufacturingSkuNumberOnPoPdf;

        public bool ShowUserOnPurchaseOrderPdf => Model.ShowUserOnPurchaseOrderPdf;

        public bool ShowOrderTotalOnPurchaseOrderPdf => Model.ShowOrderTotalOnPurchaseOrderPdf;

        public bool ShowItemAmountOnPurchaseOrderPdf => Model.ShowItemAmountOnPurchaseOrderPdf;

        #endregion

        #region Point Of Sale

        public bool ShowRateAndQtyPopupPOS => Model.ShowRateAndQtyPopupPOS;

        public bool ShowTagAndDescriptionOnSaleOrderQtyRatePopup => Model.ShowTagAndDescriptionOnSaleOrderQtyRatePopup;

        public bool CannotSellOnPosWithZeroPrice => Model.CannotSellOnPosWithZeroPrice;

        public bool ShowPointOfSale => Model.ShowPointOfSale;

        /// <summary>
        /// This is a string pass-through, so it can be null or empty exactly as Model holds it.
        /// </summary>
        public string PosMirrorScreenCompanyName => Model.PosMirrorScreenCompanyName;

        /// <summary>
        /// Each POS payment cap is a nullable decimal, one per tender type (cash, check, credit
        /// card, gift card, voucher). Null is returned as is and is not turned into zero here.
        /// </summary>
        public decimal? PosMaxCashPayment => Model.PosMaxCashPayment;

        public decimal? PosMaxCheckPayment => Model.PosMaxCheckPayment;

        public decimal? PosMaxCreditCardPayment => Model.PosMaxCreditCardPayment;

        public decimal? PosMaxGiftCardPayment => Model.PosMaxGiftCardPayment;

        public decimal? PosMaxVoucherPayment => Model.PosMaxVoucherPayment;







        #endregion

        #region Peoformed Sale

        /// <summary>
        /// The estimates and request-orders visibility flags come straight from Model.
        /// </summary>
        public bool ShowEstimates => Model.ShowEstimates;

        public bool ShowRequestOrders => Model.ShowRequestOrders;

        /// <summary>
        /// This rename flag is read independently of ShowEstimates above. The view model does not
        /// tie the two together.
        /// </summary>
        public bool RenameDraftBucketToEstimates => Model.RenameDraftBucketToEstimates;

        public bool HideConvertToSoButtonFromPos => Model.HideConvertToSoButtonFromPos;

        public bool CollapsePosHeaderByDefault => Model.CollapsePosHeaderByDefault;

        public bool HideCreditHoldButtonFromPos => Model.HideCreditHoldButtonFromPos;

        public bool HideSaveButtonFromPos => Model.HideSaveButtonFromPos;

        /// <summary>
        /// The auto-print and print-message flags are separate reads. Both can be true as far as
        /// this class goes.
        /// </summary>
        public bool AutoPrintReceiptOnPos => Model.AutoPrintReceiptOnPos;

        public bool POSShowPrintMessageAfterSaveDraft => Model.POSShowPrintMessageAfterSaveDraft;

        public bool POSIncreaseQTYForSameItemsAfterSearchOrScan => Model.POSIncreaseQTYForSameItemsAfterSearchOrScan;

        #endregion

        #region PDF

        /// <summary>
        /// The sale order PDF flags in this region are read-only pass-throughs from Model.
        /// </summary>
        public bool PrintSoPdfWithoutRep => Model.PrintSoPdfWithoutRep;

        public bool CombineAllInvoicesIntoOneReport => Model.CombineAllInvoicesIntoOneReport;

        public bool HideSaleOrderTermFromPdf => Model.HideSaleOrderTermFromPdf;

        public bool UponReceiveTermsOnSOReflectPackingSlip => Model.UponReceiveTermsOnSOReflectPackingSlip;

        public bool DisplayVendorReferencePoNumberOnSoPdf => Model.DisplayVendorReferencePoNumberOnSoPdf;

        public bool ShowUserOnTheSaleOrderPdf => Model.ShowUserOnTheSaleOrderPdf;

        public bool ShowQtyColumnAfterItemNameSaleOrder => Model.ShowQtyColumnAfterItemNameSaleOrder;

        public bool HidePendingEstimateWatermarkOnSaleOrderPdf => Model.HidePendingEstimateWatermarkOnSaleOrderPdf;

        public bool ShowPaymentDetailsOnSaleOrderPdf => Model.ShowPaymentDetailsOnSaleOrderPdf;

        /// <summary>
        /// This Setting will print the Customer’s Preset Date and Time instead of the requested date in pdf. If your Customer is set to be a delivery customer that requires the pallets later then you can print a message instead on the SO Pdf.
        /// </summary>
        public bool ShowPresetDateTimeMessageForRequestedDateOnPdf => Model.ShowPresetDateTimeMessageForRequestedDateOnPdf;

        /// <summary>
        /// StringLengthRule(50) limits the title to 50 characters. The value is written through
        /// SetProperty into Model.SaleOrderPdfTitle, the same way as the separator properties.
        /// </summary>
        [StringLengthRule(50)]
        public string SaleOrderPdfTitle { get => Model.SaleOrderPdfTitle; set => SetProperty(() => SaleOrderPdfTitle, () => Model.SaleOrderPdfTitle, Model, value); }

        /// <summary>
        /// The processed-order title has its own independent 50-character limit. Setting one title
        /// does not affect the other.
        /// </summary>
        [StringLengthRule(50)]
        public string ProcessedSaleOrderPdfTitle { get => Model.ProcessedSaleOrderPdfTitle; set => SetProperty(() => ProcessedSaleOrderPdfTitle, () => Model.ProcessedSaleOrderPdfTitle, Model, value); }

        /// <summary>
        /// This is read-only here even though it is a free-text string, so it cannot be edited
        /// through this property.
        /// </summary>
        public string ReceiptSpecialInstructions => Model.ReceiptSpecialInstructions;

        #endregion

        #region Validate Address Settings 

        /// <summary>
        /// These address rule members are auto-properties, not reads through Model. They hold their
        /// own view model objects, and assigning them raises no change notification from this
        /// class.
        /// </summary>
        public AddressValidationSettingsRuleViewModel SaleOrderAddressRuleSettings { get; set; }

        public AddressValidationSettingsRuleViewModel InvoiceAddressRuleSettings { get; set; }

        public AddressValidationSettingsRuleViewModel PurchaseOrderAddressRuleSettings { get; set; }

        public AddressValidationSettingsRuleViewModel CustomerCreditAddressRuleSettings { get; set; }

        public AddressValidationSettingsRuleViewModel VendorCreditAddressRuleSettings { get; set; }

        public AddressValidationSettingsRuleViewModel ItemReceiptAddressRuleSettings { get; set; }

        #endregion

        #region Item Receipt

        /// <summary>
        /// The item receipt flags are plain reads. The two approval-on-save flags (bill and
        /// invoice) are separate Model fields.
        /// </summary>
        public bool ShowShipOrderList => Model.ShowShipOrderList;

        public bool CanReceiveWithInvoiceFromPurchaseOrder => Model.CanReceiveWithInvoiceFromPurchaseOrder;

        public bool AutomaticApprovalBillOnItemReceiptSave => Model.AutomaticApprovalBillOnItemReceiptSave;

        public bool AutomaticApprovalInvoiceOnItemReceiptSave => Model.AutomaticApprovalInvoiceOnItemReceiptSave;

        #endregion

        #region  Item Price Checker & Item Selector
        
        /// <summary>
        /// This is the inverse of MakeItemInactive, and the RequiredRule on MakeItemInactiveDays
        /// names it as a string. For example, MakeItemInactive true gives false here. The reference
        /// is a literal string rather than nameof, so renaming this property will not update the
        /// attribute.
        /// </summary>
        public bool NotMakeItemInactive => !MakeItemInactive;

        public bool MakeItemInactive => Model.MakeItemInactive;

        public bool ViewAvailableInStockOnCheckPrice => Model.ViewAvailableInStockOnCheckPrice;

        public bool SellItemParent => Model.SellItemParent;

        /// <summary>
        /// This is a plain pass-through despite the negated name: true here means
        /// Model.NotRecalculatePriceLevels is true.
        /// </summary>
        public bool NotRecalculatePriceLevels=> Model.NotRecalculatePriceLevels;

        public bool ShowDefaultLocationOnItemPriceChecker=> Model.ShowDefaultLocationOnItemPriceChecker;

        public bool ShowMoveItemsPanelOnSave=> Model.ShowMoveItemsPanelOnSave;

        public bool ForceUpperCaseOnItemSelectorManualStyle => Model.ForceUpperCaseOnItemSelectorManualStyle;

        #endregion

        #region Item Details
        
        /// <summary>
        /// This is a nullable long, so null is passed through as its own state, not as zero.
        /// </summary>
        public long? ReplenishmentQty=> Model.ReplenishmentQty;
        
        /// <summary>
        /// The wizard panel size is an enum pass-through.
        /// </summary>
        public ItemMarkerWizardPanelSize ItemMarkerWizardPanelSize => Model.ItemMarkerWizardPanelSize;

        public bool ShowAvailableOnlyItemsOnMovement => Model.ShowAvailableOnlyItemsOnMovement;

        public bool OpenItemMarkerWizardAfterCustomerFillingOnTheSOEditForWeb=> Model.OpenItemMarkerWizardAfterCustomerFillingOnTheSOEditForWeb;

        /// <summary>
        /// The lot-number flags and the serial-number flags below are each separate Model fields.
        /// In particular, the "some items" and "all items" serial flags can both read true here.
        /// </summary>
        public bool EnableLotNumberForSomeInventoryItems=> Model.EnableLotNumberForSomeInventoryItems;

        public bool CheckLotNumberedItemByDefault=> Model.CheckLotNumberedItemByDefault;

        public bool EnableExpirationDateForLotNumberedItems=> Model.EnableExpirationDateForLotNumberedItems;

        public bool EnableSerializedNumberForSomeInventoryItems=> Model.EnableSerializedNumberForSomeInventoryItems;

        public bool EnableSerializedNumberForAllInventoryItems=> Model.EnableSerializedNumberForAllInventoryItems;

        /// <summary>
        /// The RequiredRule disables its check based on NotMakeItemInactive, the inverse of
        /// MakeItemInactive. The value is written through SetProperty into
        /// Model.MakeItemInactiveDays and is a nullable int, so an empty field maps to null.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = "NotMakeItemInactive")]
        public int? MakeItemInactiveDays { get => Model.MakeItemInactiveDays; set => SetProperty(() => MakeItemInactiveDays, () => Model.MakeItemInactiveDays, Model, value); }
        
        public bool SyncSalesRepWithOrders => Model.SyncSalesRepWithOrders;
        
        #endregion

        #region Shipping

        /// <summary>
        /// The copy-count flags for ship orders and bills of lading are separate booleans. Two-copy
        /// and three-copy bills of lading are independent reads.
        /// </summary>
        public bool PrintTwoShipOrders => Model.PrintTwoShipOrders;

        public bool PrintTwoBillOfLadings => Model.PrintTwoBillOfLadings;

        public bool PrintThreeBillOfLadings => Model.PrintThreeBillOfLadings;

        public bool DisplayBillOfLadingBasedOnPallet => Model.DisplayBillOfLadingBasedOnPallet;

        public bool HideCustomerBillToAddressOnPackingSlipPdf => Model.HideCustomerBillToAddressOnPackingSlipPdf;

        /// <summary>
        /// Show Sales Rep Number and Name next to the sales type in Packing Slip and Manifest (not RouteSheet) Pdfs.
        /// </summary>
        public bool ShowSalesRepOnPackingSlipAndRoutePdf => Model.ShowSalesRepOnPackingSlipAndRoutePdf;

        /// <summary>
        /// Show paid watermark on packing slip.
        /// </summary>
        public bool ShowPaidWatermarkOnPackingSlipPdf => Model.ShowPaidWatermarkOnPackingSlipPdf;

        /// <summary>
        /// Show paid stamp on packing slip.
        /// </summary>
        public bool ShowPaidStampOnPackingSlipPdf => Model.ShowPaidStampOnPackingSlipPdf;

        public bool HidePalletsFromShippingInstructionsOnPackingSlipPdf => Model.HidePalletsFromShippingInstructionsOnPackingSlipPdf;

        #endregion

        #region eCommerce

        /// <summary>
        /// This eCommerce schedule filter is read straight from Model.
        /// </summary>
        public bool ECommerceShippingScheduleShowOnlyChannelOrders => Model.ECommerceShippingScheduleShowOnlyChannelOrders;
        
        /// <summary>
        /// Hides weight info in the totals panel
        /// </summary>
        public bool HidePackageInfoOnShipOrderTotal => Model.HidePackageInfoOnShipOrderTotal;

        #endregion

        #region CustomerCredit

        /// <summary>
        /// Turning this on causes a popup to occur when changing the status on a customer credit, asking if the user wants to create a new sales order as a replacement
        /// </summary>
        public bool CustomerCreditShowCreateReplacementOrderPopup => Model.CustomerCreditShowCreateReplacementOrderPopup;

        /// <summary>
        /// When a sales order is created from a customer credit, share the same number. REQUIRES Create replacement order popup option on
        /// </summary>
        public bool CustomerCreditUseLinkedReplacementNumbering => Model.CustomerCreditUseLinkedReplacementNumbering;

        /// <summary>
        /// This damage flag belongs to item receipt but is read from Model like the customer credit
        /// settings around it.
        /// </summary>
        public bool ItemReceiptDamageAlwaysCreateReplacementPoDraft => Model.ItemReceiptDamageAlwaysCreateReplacementPoDraft;

        /// <summary>
        /// This is a string pass-through, so null or empty note text reaches the view unchanged.
        /// </summary>
        public string CustomerCreditReplacementOrderNoteText => Model.CustomerCreditReplacementOrderNoteText;

        #endregion

        #region Quote Request

        /// <summary>
        /// This is a nullable int, so null is returned as is rather than as zero days.
        /// </summary>
        public int? HowManyNextShippingDaysShowOnQuoteRequestsByDefault => Model.HowManyNextShippingDaysShowOnQuoteRequestsByDefault;

        #endregion

        #region Bulk Purchasing Sale Order

        /// <summary>
        /// This is a nullable date read straight from Model, with no default or conversion applied.
        /// </summary>
        public DateTime? CommissionReportStartDate => Model.CommissionReportStartDate;

        /// <summary>
        /// This is the flag that the RequiredRule on BulkSoPurchasingReScheduleDayPeriod names as
        /// its disable property. Unlike the MakeItemInactiveDays rule, it names the flag itself
        /// rather than an inverse.
        /// </summary>
        public bool BulkSoPurchasingShowReschedulePopupAfterChangeQty => Model.BulkSoPurchasingShowReschedulePopupAfterChangeQty;

        /// <summary>
        /// This nullable day count is written through SetProperty into
        /// Model.BulkSoPurchasingReScheduleDayPeriod. The rule refers to the flag by a literal
        /// string, so renaming the flag will not update it.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = "BulkSoPurchasingShowReschedulePopupAfterChangeQty")]
        public int? BulkSoPurchasingReScheduleDayPeriod { get => Model.BulkSoPurchasingReScheduleDayPeriod; set => SetProperty(() => BulkSoPurchasingReScheduleDayPeriod, () => Model.BulkSoPurchasingReScheduleDayPeriod, Model, value); }

        #endregion

        /// <summary>
        /// The manifest PDF enum and the print type enum are separate pass-throughs.
        /// </summary>
        public DefaultManifestPdf DefaultManifestPdf => Model.DefaultManifestPdf;

        public PrintShippingManifestType PrintShippingManifestType => Model.PrintShippingManifestType;



        public bool CustomerCreditAutoApplyOnAccount => Model.CustomerCreditAutoApplyOnAccount;

        /// <summary>
        /// These copy counts are non-nullable ints, so they always yield a number. No range rule is
        /// attached to them in this view model.
        /// </summary>
        public int PrintCopiesForRoutePaperwork => Model.PrintCopiesForRoutePaperwork;

        public int PrintCopiesForReverseManifest => Model.PrintCopiesForReverseManifest;

        /// <summary>
        /// These route printing and scheduling flags are independent reads from Model.
        /// </summary>
        public bool PrintInvoiceInsteadOfPackingSlipAtRoute => Model.PrintInvoiceInsteadOfPackingSlipAtRoute;

        public bool AutoCreateRouteOnShippingScheduled => Model.AutoCreateRouteOnShippingScheduled;

        public bool UnscheduleShipOrdersAfterDeletingRoute => Model.UnscheduleShipOrdersAfterDeletingRoute;

        /// <summary>
        /// The ship order panel prefill flag is separate from the shipping schedule filter defaults
        /// above and is read from its own field.
        /// </summary>
        public bool PrefillFilterOnShipOrderPanelTillTomorrowDate => Model.PrefillFilterOnShipOrderPanelTillTomorrowDate;

        public bool SetRouteAsEndPointByDefault => Model.SetRouteAsEndPointByDefault;

        /// <summary>
        /// This route prompt flag is the last plain pass-through before the documented route and
        /// manifest options.
        /// </summary>
        public bool AskUserForMissingTruckAndOrDriverOnRoute => Model.AskUserForMissingTruckAndOrDriverOnRoute;

        /// <summary>
        /// Sets deilvery date on the PrintedOn field (default).
        /// </summary>
        public DefaultDeliveryDate DefaultDeliveryDateForRoutesOnApp => Model.DefaultDeliveryDateForRoutesOnApp;

        /// <summary>
        /// Sets delivery date to always be Tomorrow.
        /// </summary>
        public bool ScheduleRouteForTomorrow => Model.ScheduleRouteForTomorrow;

        /// <summary>
        /// On 1-3 print out of the manifest, do not add different stop numbers for the same addresses
        /// </summary>
        public bool AddDifferentStopNumberForSameAddresses => Model.AddDifferentStopNumberForSameAddresses;

        /// <summary>
        /// On 1-3 print out of the manifest, group customer credits with delived stops
        /// </summary>
        public bool GroupCustomerCreditsWithDeliveryStop => Model.GroupCustomerCreditsWithDeliveryStop;

        /// <summary>
        /// On 1-3 print out of the manifest, same address stops grouped into one.
        /// </summary>
        public bool GroupShipOrdersWithSameAddressStop => Model.GroupShipOrdersWithSameAddressStop;

        #endregion
    }
}

/*
 * Exposes the order, purchasing, sync, POS and mobile options of the company settings to the edit
 * view, with each Model-backed member reading from or writing to the shared Model, a
 * CompanySettingsDto. Most members are get-only pass-throughs; of the Model-backed ones with
 * setters, all go through SetProperty except WorkspaceNotAllowedPhones and DefaultPaymentTerm,
 * which assign Model directly and raise their own change notice. Validation is declared by
 * attribute: each RequiredRule is switched on by the bool property named in
 * IsEnableValidationProperty, each ActionRule names its check method with nameof, and
 * NumericRangeRule bounds a value. The SyncItemCostBetweenSystems setter re-validates
 * SyncItemCostPriceLevel, because that level's rule depends on it. The number-generation settings,
 * ItemTypes and AddCustomerSettingsViewModel are auto-properties held on the view-model itself,
 * not on Model.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.Client.Data;
using OMS.Models.Shared.Base;
using OMS.ViewModels;

namespace OMS.ViewModels.Settings
{
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        /// <summary>
        /// The rule names ValidateLimitInStockQty through nameof, so renaming that method keeps the
        /// attribute in step or fails the build. A failed check reports the
        /// ValueShouldBeGreaterThanZero message code. The property is a nullable decimal, so the
        /// limit can be left blank.
        /// </summary>
        [ActionRule(Order = 0, Action = nameof(ValidateLimitInStockQty), ValidateNullValue = false, ErrorMessageCode = "ValueShouldBeGreaterThanZero")]
        public decimal? LimitInStockQty { get => Model.LimitInStockQty; set => SetProperty(() => LimitInStockQty, () => Model.LimitInStockQty, Model, value); }

        /// <summary>
        /// Get-only pass-throughs like this read Model on every access and keep no copy. With no
        /// setter, a binding through them cannot change the value, and this file raises no change
        /// notice for them.
        /// </summary>
        public bool CustomerCreditShowBackToVendor => Model.CustomerCreditShowBackToVendor;

        public bool CustomerCreditSalesRepIsMandatory => Model.CustomerCreditSalesRepIsMandatory;


        public bool CustomerCreditDoNotPromptMakeRefund => Model.CustomerCreditDoNotPromptMakeRefund;

        public bool CustomerCreditDeleteReasonRequired => Model.CustomerCreditDeleteReasonRequired;

        public bool CanCreateReceiptFromVendorCredit => Model.CanCreateReceiptFromVendorCredit;

        public bool ReturnDateIsEmptyByDefaultOnVendorCredit => Model.ReturnDateIsEmptyByDefaultOnVendorCredit;



        /// <summary>
        /// ToList builds a new list on every read, so adding or removing entries in the returned
        /// list does not change Model.DefaultVendorCreditTags. A null source is passed on as null
        /// rather than as an empty list, so callers must check for null.
        /// </summary>
        public List<LabelDto> DefaultVendorCreditTags => Model.DefaultVendorCreditTags == null ? null : Model.DefaultVendorCreditTags.ToList();

        public bool VendorCreditReduceStockOnDrafts => Model.VendorCreditReduceStockOnDrafts;

        public bool ShowTransferRequestsPanelOnSave => Model.ShowTransferRequestsPanelOnSave;

        public bool ShowTransferRequestCombinePopupForSameRequestItems => Model.ShowTransferRequestCombinePopupForSameRequestItems;


        /// <summary>
        /// The draft and process transfer buttons each have their own default action value of the
        /// same enum type. Changing one does not affect the other.
        /// </summary>
        public DefaultTransferHeaderButtonAction DefaultDraftTransferHeaderButtonAction => Model.DefaultDraftTransferHeaderButtonAction;


        public DefaultTransferHeaderButtonAction DefaultProcessTransferHeaderButtonAction => Model.DefaultProcessTransferHeaderButtonAction;

        public bool ProjectPhoneIsRequired => Model.ProjectPhoneIsRequired;

        /// <summary>
        /// Unlike the SetProperty-based setters, this one assigns Model straight away and raises
        /// the change notice itself. The string takes any value, including null, with no validation
        /// rule attached.
        /// </summary>
        public string WorkspaceNotAllowedPhones { get => Model.WorkspaceNotAllowedPhones; set { Model.WorkspaceNotAllowedPhones = value; RaisePropertyChanged(() => WorkspaceNotAllowedPhones); } }

        public bool GroupJournalEntryByChartOfAccount => Model.GroupJournalEntryByChartOfAccount;

        public bool EnableWorkOrderQuickAssembly => Model.EnableWorkOrderQuickAssembly;

        public WorkOrderAutoCreatePalletType AutocreatePalletType => Model.AutocreatePalletType;

        public WorkOrderTicketLabelDescriptionType WorkOrderTicketLabelDescriptionType => Model.WorkOrderTicketLabelDescriptionType;

        public bool AutoAllocateAndIncreaseSaleOrderQtyOnOverproductionProductionLine => Model.AutoAllocateAndIncreaseSaleOrderQtyOnOverproductionProductionLine;


        public bool DontAllowOverreceiveProductionLine => Model.DontAllowOverreceiveProductionLine;

        public bool AllowSavingImagesToTheLocalStorageOnMobile => Model.AllowSavingImagesToTheLocalStorageOnMobile;
       
        public bool ShowItemImageOnPdfExcel => Model.ShowItemImageOnPdfExcel;

        public bool ShowAddressCapsOnPDF => Model.ShowAddressCapsOnPDF;

        public bool RecalculateRateBasedOnQtyPerCase => Model.RecalculateRateBasedOnQtyPerCase;

        public bool AfterSplitSOShowAsBackorderPendingPOAndPOInProcessItemsOnPackingSlipAndInvoicePdfReport => Model.AfterSplitSOShowAsBackorderPendingPOAndPOInProcessItemsOnPackingSlipAndInvoicePdfReport;

        public bool ShowAsBackorderAnyPendingPOAndPOInProcessItemsOnPackingSlipAndInvoicePdfReport => Model.ShowAsBackorderAnyPendingPOAndPOInProcessItemsOnPackingSlipAndInvoicePdfReport;

        public bool ReplaceSalesRepByUserOnInvoiceAndSoPdf => Model.ReplaceSalesRepByUserOnInvoiceAndSoPdf;

        public bool GroupItemsByAreaOnOrderPdf => Model.GroupItemsByAreaOnOrderPdf;

        public bool RequiredCustomerOnUserTask => Model.RequiredCustomerOnUserTask;

        public bool ShowCalendarViewOnUserTasks => Model.ShowCalendarViewOnUserTasks;

        public bool ShowOverpaymentOptionsForCashOnPOS => Model.ShowOverpaymentOptionsForCashOnPOS;

        public bool ShowItemImageOnSltPdf => Model.ShowItemImageOnSltPdf;

        public bool ShowItemImageOnBillPdf => Model.ShowItemImageOnBillPdf;

        public bool ShowItemImageOnInventoryCountPdf => Model.ShowItemImageOnInventoryCountPdf;

        public bool ShowItemImageOnVendorCreditPdf => Model.ShowItemImageOnVendorCreditPdf;

        public bool GroupPurchaseOrderRequestsByItem => Model.GroupPurchaseOrderRequestsByItem;

        /// <summary>
        /// This is an auto-property, not a Model pass-through, so whatever is assigned here is held
        /// only by this view-model.
        /// </summary>
        public AddCustomerSettingsViewModel AddCustomerSettingsViewModel { get; set; }

        public bool UseSeparateNumberSequenceForEachVendor => Model.UseSeparateNumberSequenceForEachVendor;

        /// <summary>
        /// The per-vendor number settings are held as view-model objects on this class, not read
        /// from Model. UseSeparateNumberSequenceForEachVendor, just above, is a separate read-only
        /// flag, and nothing in this file ties the two together.
        /// </summary>
        public IList<NumberGenerationSettingViewModel> VendorNumberGenerationSettings { get; set; }

        public bool UseSeparateNumberSequenceForEachCustomer => Model.UseSeparateNumberSequenceForEachCustomer;

        public bool DoNotTrackOverCreditLimitOrder => Model.DoNotTrackOverCreditLimitOrder;

        public bool DoNotTrackManualHoldOrder => Model.DoNotTrackManualHoldOrder;

        public bool DoNotTrackPastDueOrder => Model.DoNotTrackPastDueOrder;

        public bool DisplayCustomerPastDueStatus => Model.DisplayCustomerPastDueStatus;

        public bool CarrierIsRequiredOnSo => Model.CarrierIsRequiredOnSo;

        public bool CalculateBalanceOnCustomersList => Model.CalculateBalanceOnCustomersList;


        public CustomerTypeDto DefaultCustomerType => Model.DefaultCustomerType;


        /// <summary>
        /// The setter keeps the object and its key in step by writing both Model.DefaultPaymentTerm
        /// and Model.DefaultPaymentTermId. For example, assigning a term whose Id is 5 stores 5 as
        /// the id, while assigning null stores null for both through the ?. operator. It bypasses
        /// SetProperty, so no validation runs on this assignment.
        /// </summary>
        public PaymentTermDto DefaultPaymentTerm { get => Model.DefaultPaymentTerm; set { Model.DefaultPaymentTerm = value; Model.DefaultPaymentTermId = value?.Id; RaisePropertyChanged(() => DefaultPaymentTerm); } }

        public bool IncludeProformaInvoicesInCustomerBalance => Model.IncludeProformaInvoicesInCustomerBalance;

        public bool IncludeInReviewInvoicesInCustomerBalance => Model.IncludeInReviewInvoicesInCustomerBalance;

        /// <summary>
        /// The view-model name ends in "Paymentform" while the Model member ends in "PaymentForm",
        /// so view bindings must use this class's spelling.
        /// </summary>
        public bool SaveCreditCardByDefaultOnChargePaymentform => Model.SaveCreditCardByDefaultOnChargePaymentForm;

        public bool ExcludeDraftSaleOrderOnPaymentsForm => Model.ExcludeDraftSaleOrderOnPaymentsForm;

        /// <summary>
        /// Hours and minutes are two separate nullable ints. Either one can be null on its own, and
        /// nothing here combines them into one duration.
        /// </summary>
        public int? CustomerPaymentLinkExpHours => Model.CustomerPaymentLinkExpHours;

        public int? CustomerPaymentLinkExpMinutes => Model.CustomerPaymentLinkExpMinutes;

        public IList<NumberGenerationSettingViewModel> CustomerNumberGenerationSettings { get; set; }

        /// <summary>
        /// Each single numbering setting here is its own view-model object rather than a list,
        /// unlike the per-vendor and per-customer collections.
        /// </summary>
        public NumberGenerationSettingViewModel ItemBarcodeNumberGenerationSetting { get; set; }

        public NumberGenerationSettingViewModel PalletNumberGenerationSetting { get; set; }

        public NumberGenerationSettingViewModel BoxNumberGenerationSetting { get; set; }

        public NumberGenerationSettingViewModel InventoryAdjustmentNumberGenerationSetting { get; set; }

        public NumberGenerationSettingViewModel ItemReceiptUniqueIdNumberGenerationSetting { get; set; }

        public bool SupportItemAutoNumbering => Model.SupportItemAutoNumbering;

        /// <summary>
        /// SupportItemAutoNumbering, just above, is a read-only flag, and this numbering setting is
        /// held separately. Neither property reads or changes the other.
        /// </summary>
        public NumberGenerationSettingViewModel ItemAutoNumberingSetting { get; set; }

        public bool AutoProcessDropShip => Model.AutoProcessDropShip;

        public bool SupportDropshipOnPos => Model.SupportDropshipOnPos;

        /// <summary>
        /// ItemTypes is a plain list property with no link to Model.
        /// </summary>
        public List<ItemType> ItemTypes { get; set; }






        public bool BillAskUpdateCost => Model.BillAskUpdateCost;

        public bool AutoApproveBillAfterReceipt => Model.AutoApproveBillAfterReceipt;

        public bool MergePurchaseOrderRequestsToPurchaseOrder => Model.MergePurchaseOrderRequestsToPurchaseOrder;

        public bool ForceSaleOrderDropshipMode => Model.ForceSaleOrderDropshipMode;

        public bool AutoApproveInvoiceFromECommerce => Model.AutoApproveInvoiceFromECommerce;

        public bool AutoApproveRmaVendorCredit => Model.AutoApproveRmaVendorCredit;

        public bool AutoApproveVendorCredit => Model.AutoApproveVendorCredit;

        public bool AutoApproveCustomerCredit => Model.AutoApproveCustomerCredit;

        public bool PresetDateOnInvoice => Model.PresetDateOnInvoice;

        public bool PresetDateOnItemReceipt => Model.PresetDateOnItemReceipt;

        public bool PresetDateOnBill => Model.PresetDateOnBill;

        public bool PresetActualBillAndInvoiceDate => Model.PresetActualBillAndInvoiceDate;

        public bool SyncItemsInBaseUom => Model.SyncItemsInBaseUom;

        public bool DoNotSyncItemPricesFromQbToOms => Model.DoNotSyncItemPricesFromQbToOms;

        public bool SyncItemVendorBetweenSystems => Model.SyncItemVendorBetweenSystems;

        public bool SyncItemItemClassesBetweenSystems => Model.SyncItemItemClassesBetweenSystems;

        public bool SyncItemCategoriesBetweenSystems => Model.SyncItemCategoriesBetweenSystems;

        public bool SyncItemBrandsBetweenSystems => Model.SyncItemBrandsBetweenSystems;

        /// <summary>
        /// The tick switches the price level's rule, so the level is validated again.
        /// </summary>
        public bool SyncItemCostBetweenSystems
        {
            get => Model.SyncItemCostBetweenSystems;
            set
            {
                // Validate runs only when SetProperty returns true. Setting the flag to the value
                // it already holds skips the re-check, while a real change brings the price
                // level's required state up to date at once.
                if (SetProperty(() => SyncItemCostBetweenSystems, () => Model.SyncItemCostBetweenSystems, Model, value))
                    Validate(() => SyncItemCostPriceLevel);
            }
        }

        /// <summary>
        /// The rule is enabled by SyncItemCostBetweenSystems. While that flag is off, a null level
        /// passes; once it is on, null fails. The nullable enum lets "no level chosen" be held as
        /// null.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(SyncItemCostBetweenSystems))]
        public SyncBetweenSystemsPriceLevelType? SyncItemCostPriceLevel { get => Model.SyncItemCostPriceLevel; set => SetProperty(() => SyncItemCostPriceLevel, () => Model.SyncItemCostPriceLevel, Model, value); }

        public bool SellerPriceIsAuthoritativeForSystemToSystemOrders => Model.SellerPriceIsAuthoritativeForSystemToSystemOrders;

        public bool UpdateAutomaticallyCostByActualItemPriceInSaleOrder => Model.UpdateAutomaticallyCostByActualItemPriceInSaleOrder;

        /// <summary>
        /// The error pattern's {0} and {1} take the rule's MinValue and MaxValue, giving a message
        /// such as "Percent should be in the range of 0 to 100.". No IsEnableValidationProperty is
        /// set, so the range check applies whatever
        /// UpdateAutomaticallyCostByActualItemPriceInSaleOrder holds.
        /// </summary>
        [NumericRangeRule(MinValue = 0d, MaxValue = 100d, ErrorMessagePattern = "Percent should be in the range of {0} to {1}.")]
        public decimal? UpdateAutomaticallyCostByActualItemPriceInSaleOrderMargin { get => Model.UpdateAutomaticallyCostByActualItemPriceInSaleOrderMargin; set => SetProperty(() => UpdateAutomaticallyCostByActualItemPriceInSaleOrderMargin, () => Model.UpdateAutomaticallyCostByActualItemPriceInSaleOrderMargin, Model, value); }

        public bool SyncItemsWithoutUom => Model.SyncItemsWithoutUom;

        public bool SyncAssemblyAsNonInventory => Model.SyncAssemblyAsNonInventory;

        public bool SyncInventoryAsNonInventory => Model.SyncInventoryAsNonInventory;

        public bool ItemUomRoundConvertMoneyUpTwoDigit => Model.ItemUomRoundConvertMoneyUpTwoDigit;

        public bool AutoLinkPriceToCustomerOnSaleOrder => Model.AutoLinkPriceToCustomerOnSaleOrder;

        public bool SaleOrderOpenRequirementsPage => Model.SaleOrderOpenRequirementsPage;

        public bool TagsShouldBeDisplayedAsCaps => Model.TagsShouldBeDisplayedAsCaps;

        public bool ProcessPOSWithoutPayment => Model.ProcessPOSWithoutPayment;

        public bool EmptyRequiredSalesRepOnPOS => Model.EmptyRequiredSalesRepOnPOS;

        public bool SaleOrderAssemblyItemsToBeCheckStockIfNoStock => Model.SaleOrderAssemblyItemsToBeCheckStockIfNoStock;

        public bool AutomaticallyAllocateFromTheSameLot => Model.AutomaticallyAllocateFromTheSameLot;

        /// <summary>
        /// The period count is a nullable decimal, and null means no count has been entered.
        /// </summary>
        public decimal? AutomaticallyAllocateFromTheSameLotPeriodCount => Model.AutomaticallyAllocateFromTheSameLotPeriodCount;

        /// <summary>
        /// True only when a period count is present and the same-lot option is on. For example,
        /// option on with count 3 gives true; option on with a null count gives false; option off
        /// with count 3 gives false. It reads the count through the view-model property, which
        /// returns the same Model value.
        /// </summary>
        public bool AutomaticallyAllocateFromTheSameLotPeriodCountRequired => AutomaticallyAllocateFromTheSameLotPeriodCount.HasValue && AutomaticallyAllocateFromTheSameLot;

        /// <summary>
        /// The period type is required only while the derived flag above is true, so a null type is
        /// accepted whenever the option is off or no count is set.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(AutomaticallyAllocateFromTheSameLotPeriodCountRequired))]
        public CompanySettingLotAllocationPeriodType? AutomaticallyAllocateFromTheSameLotPeriodType { get => Model.AutomaticallyAllocateFromTheSameLotPeriodType; set => SetProperty(() => AutomaticallyAllocateFromTheSameLotPeriodType, () => Model.AutomaticallyAllocateFromTheSameLotPeriodType, Model, value); }

        public bool DontAutomaticallyAllocateFromStorageLocation => Model.DontAutomaticallyAllocateFromStorageLocation;

        public bool SaleOrderAutomaticallyReserveItemsQtyIfStockWasIncreased => Model.SaleOrderAutomaticallyReserveItemsQtyIfStockWasIncreased;

        public bool SaleOrderDoNotReserveAfterHours => Model.SaleOrderDoNotReserveAfterHours;

        /// <summary>
        /// The hours value is a nullable int kept apart from the SaleOrderDoNotReserveAfterHours
        /// flag above. This file checks neither against the other.
        /// </summary>
        public int? SaleOrderDoNotReserveAfterHoursValue => Model.SaleOrderDoNotReserveAfterHoursValue;

        public bool SaleOrderDisplayCheckStockStatusForNonOrderableItems => Model.SaleOrderDisplayCheckStockStatusForNonOrderableItems;

        public CompanySettingBasedAllocationLogicType CompanySettingBasedAllocationLogicType => Model.CompanySettingBasedAllocationLogicType;

        public bool GiftCardCanOnlyBeUsedIsEmptyByDefault => Model.GiftCardCanOnlyBeUsedIsEmptyByDefault;

        public bool ShowDoYouWantToUpdateItemValuesBasedOnNewItemMessage => Model.ShowDoYouWantToUpdateItemValuesBasedOnNewItemMessage;

        public bool GiftCardIncreaseQtyOnScan => Model.GiftCardIncreaseQtyOnScan;
        public bool AskAboutAutoSaveBeforeEmailAndPrintSalesOrder => Model.AskAboutAutoSaveBeforeEmailAndPrintSalesOrder;

        public bool RequestEmailOrderAfterSaveOnMobile => Model.RequestEmailOrderAfterSaveOnMobile;

        public bool CustomerPoRequiredOnSaleOrderMobile => Model.CustomerPoRequiredOnSaleOrderMobile;

        public bool ShipToRequiredOnSaleOrderMobile => Model.ShipToRequiredOnSaleOrderMobile;

        public bool CarrierRequiredOnSaleOrderMobile => Model.CarrierRequiredOnSaleOrderMobile;

        public bool SalesRepresentativeRequiredOnSaleOrderMobile => Model.SalesRepresentativeRequiredOnSaleOrderMobile;

        public bool PaymentTermsIsRequiredOnMobile => Model.PaymentTermsIsRequiredOnMobile;

        public bool AssignedToRequiredOnSaleOrderMobile => Model.AssignedToRequiredOnSaleOrderMobile;

        /// <summary>
        /// This flag and the next-day flag below are independent read-only values, and nothing here
        /// stops both from being true.
        /// </summary>
        public bool ShipDateIsEqualToOrderDateOnSaleOrderMobile => Model.ShipDateIsEqualToOrderDateOnSaleOrderMobile;

        public bool ShipDateIsEqualToOrderNextDateOnSaleOrderMobile => Model.ShipDateIsEqualToOrderNextDateOnSaleOrderMobile;

        public bool AutoOpenPopularItemsOnMobile => Model.AutoOpenPopularItemsOnMobile;

        public bool AllowEditSaleOrderWithRoutesOnMobile => Model.AllowEditSaleOrderWithRoutesOnMobile;

        public bool RestrictProcessingToNotReadyToShipItemsOnMobile => Model.RestrictProcessingToNotReadyToShipItemsOnMobile;

        public bool RequireSignatureDuringOrderProcessing => Model.RequireSignatureDuringOrderProcessing;

        public bool DisplayLastThreeDatesInPopularItems => Model.DisplayLastThreeDatesInPopularItems;


        public bool SupportPartialAllocationOnMobile => Model.SupportPartialAllocationOnMobile;


        /// <summary>
        /// The view-model name differs from Model's MobileSaleOrderPartialAllocationType. The enum
        /// is not nullable, so whether a value counts as missing is decided by
        /// ValidatePartialAllocationTypeOnMobile, and a failure reports the v_RequiredMessage code.
        /// </summary>
        [ActionRule(ErrorMessageCode = "v_RequiredMessage", Action = nameof(ValidatePartialAllocationTypeOnMobile))]
        public MobileSaleOrderPartialAllocationType SelectedMobileSaleOrderPartialAllocationType { get => Model.MobileSaleOrderPartialAllocationType; set => SetProperty(() => SelectedMobileSaleOrderPartialAllocationType, () => Model.MobileSaleOrderPartialAllocationType, Model, value); }

        public bool InsertHeaderLineOnSaleOrder => Model.InsertHeaderLineOnSaleOrder;

        public bool RestrictEnterNotRoundUpSplitShippingQty => Model.RestrictEnterNotRoundUpSplitShippingQty;

        public bool UseSalesOrderSplitHierarchy => Model.UseSalesOrderSplitHierarchy;

        public bool AllowEditSoIfDocumentsPrintOnTheShippingSchedule => Model.AllowEditSoIfDocumentsPrintOnTheShippingSchedule;

        public bool AllowEditSoIfDocumentsPrintOnRoutes => Model.AllowEditSoIfDocumentsPrintOnRoutes;

        public bool AllowDecreasePurchaseOrderFromSaleOrder => Model.AllowDecreasePurchaseOrderFromSaleOrder;
        /// <summary>
        /// This no-confirmation flag is read independently of
        /// AllowDecreasePurchaseOrderFromSaleOrder above, and this file does not make one depend on
        /// the other.
        /// </summary>
        public bool AllowDecreasePurchaseOrderFromSaleOrderWithoutConfirmation => Model.AllowDecreasePurchaseOrderFromSaleOrderWithoutConfirmation;

        public bool FreightIsRequiredOnPOS => Model.FreightIsRequiredOnPOS;

        public bool ShowShipToInsteadOfBillToOnPos => Model.ShowShipToInsteadOfBillToOnPos;

        public bool POSShowPrintReceipt => Model.POSShowPrintReceipt;

        public bool POSShowPrintReceiptPDF => Model.POSShowPrintReceiptPDF;

        public bool POSShowPrintGiftReceipt => Model.POSShowPrintGiftReceipt;

        public bool POSShowPrintPickList => Model.POSShowPrintPickList;

        public bool POSShowPrintPackingSlip => Model.POSShowPrintPackingSlip;

        public bool POSShowPrintInvoice => Model.POSShowPrintInvoice;

        public bool POSViewActionStatus => Model.POSViewActionStatus;

        public bool SaleOrderSupportBackOrder => Model.SaleOrderSupportBackOrder;


        /// <summary>
        /// This flag is what the not-reserve type check below reads to decide whether a type must
        /// be chosen.
        /// </summary>
        public bool DontReserveItemAutomatically => Model.DontReserveItemAutomatically;

        /// <summary>
        /// This rule carries a literal ErrorMessage instead of a message code, unlike the other
        /// ActionRule uses in this class. The view-model name CompanyDefaultNotReserveType maps to
        /// Model.DefaultNotReserveType.
        /// </summary>
        [ActionRule(Action = nameof(ValidateCompanyDefaultNotReserveType), ErrorMessage = "Default not reserve type is required.")]
        public NotReserveAllocationSubType CompanyDefaultNotReserveType { get => Model.DefaultNotReserveType; set => SetProperty(() => CompanyDefaultNotReserveType, () => Model.DefaultNotReserveType, Model, value); }

        /// <summary>
        /// Returns true when the value is acceptable. If automatic reserving is not switched off,
        /// any type passes. If it is switched off, the type must not be None. For example,
        /// DontReserveItemAutomatically false with None gives true, true with None gives false and
        /// shows the error, and true with any other subtype gives true.
        /// </summary>
        private bool ValidateCompanyDefaultNotReserveType()
        {
            return !DontReserveItemAutomatically || CompanyDefaultNotReserveType != NotReserveAllocationSubType.None;
        }

        public bool ManagePiecePerUnitOnSaleOrder => Model.ManagePiecePerUnitOnSaleOrder;

        public bool FocusCustomerByDefaultOnPOS => Model.FocusCustomerByDefaultOnPOS;

        public bool FocusItemSearchByDefaultOnPOS => Model.FocusItemSearchByDefaultOnPOS;

        public bool SaleOrderAssignItemsCategoriesToOrder => Model.SaleOrderAssignItemsCategoriesToOrder;

        public bool SaleOrderAssignItemsBrandsToOrder => Model.SaleOrderAssignItemsBrandsToOrder;

        public bool SaleOrderSetTodayDateOnProcessing => Model.SaleOrderSetTodayDateOnProcessing;

        public bool SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTime => Model.SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTime;


        public bool DoNotPreFillDefaultShippingAddress => Model.DoNotPreFillDefaultShippingAddress;

        public bool SaleOrderViewItemsNotAutoFillOrderNumber => Model.SaleOrderViewItemsNotAutoFillOrderNumber;

        public bool EnableLocationTagsOnOrderFlow => Model.EnableLocationTagsOnOrderFlow;

        /// <summary>
        /// The payment-term, deposit and split-term requirements on these lines are separate
        /// read-only flags, and none of them is checked against another in this file.
        /// </summary>
        public bool SaleOrderRequiredPaymentTerm => Model.SaleOrderRequiredPaymentTerm;
        public bool RequireDepositPaymentBeforeProcessingSaleOrders => Model.RequireDepositPaymentBeforeProcessingSaleOrders;
        public bool RequireSplitTermPaymentsBeforeShipping => Model.RequireSplitTermPaymentsBeforeShipping;

        /// <summary>
        /// Read on its own; nothing here links it to the deposit requirement above it.
        /// </summary>
        public bool KeepPastDueRestrictionsWhenDepositPaid => Model.KeepPastDueRestrictionsWhenDepositPaid;

        public bool SaleOrderRequiredEmail => Model.SaleOrderRequiredEmail;

        public bool SaleOrderCustomerPoRequired => Model.SaleOrderCustomerPoRequired;

        public bool EnableContractLockedOrders => Model.EnableContractLockedOrders;

        public bool SaleOrderCustomPoUnique => Model.SaleOrderCustomPoUnique;

        public bool DoNotBringEcommerceOrdersBeforeListingMapDate => Model.DoNotBringEcommerceOrdersBeforeListingMapDate;

        /// <summary>
        /// This flag and SortItemByDescription at the end of the class are independent read-only
        /// values, and this file does not decide which applies if both are true.
        /// </summary>
        public bool SortItemByNumericName => Model.SortItemByNumericName;

        public bool ShowMSRPDiscountPercent => Model.ShowMSRPDiscountPercent;

        /// <summary>
        /// The barcode prefix is passed through as-is and may be null or empty, since it has no
        /// rule or default here.
        /// </summary>
        public string CustomScanningBarcodePrefix => Model.CustomScanningBarcodePrefix;

        public bool IgnoreDefaultUserStore => Model.IgnoreDefaultUserStore;

        /// <summary>
        /// Read-only here; changing whether negative inventory is allowed has to go through Model,
        /// not this property.
        /// </summary>
        public bool SupportNegativeInventory => Model.SupportNegativeInventory;

        public bool UseMarkerDimensionForAssemblyItemsByDefault => Model.UseMarkerDimensionForAssemblyItemsByDefault;

        public bool DisplayAssemblyItemTab => Model.DisplayAssemblyItemTab;

        public bool DisplayExtendedItemsTabsList => Model.DisplayExtendedItemsTabsList;

        /// <summary>
        /// A read-only pass-through like the rest; see SortItemByNumericName for the related
        /// ordering flag.
        /// </summary>
        public bool SortItemByDescription => Model.SortItemByDescription;
    }
}

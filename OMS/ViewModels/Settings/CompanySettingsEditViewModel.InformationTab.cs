/*
 * Exposes the company settings in the edit view model's CompanySettingsDto Model as bindable
 * properties, grouped into regions for the information, shipping, payment and warehouse areas of
 * the settings editor. Most properties are expression-bodied getters that read a Model member on
 * every access. They keep no state of their own and have no setter. The editable ones either pass
 * the property, its Model member and the new value to SetProperty under validation attributes for
 * length, requiredness or numeric range, or assign Model directly and then call
 * RaisePropertyChanged. The preset time and day collections are the exception: they are kept in
 * fields of the class, not in Model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Providers.Smtp;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using DateTime = System.DateTime;
using SaleOrderEnums = OMS.Shared.Common.Enums.SaleOrder;
using LabelSizeEnums = OMS.Models.Shared.Enums.LabelSize;
using ItemReceiptEnums = OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.PresetSettings;
using OMS.ViewModels;

namespace OMS.ViewModels.Settings
{
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        #region Properties

        #region Information Tab

        #region Common

        /// <summary>
        /// The rule caps the server name at 256 characters, so a 300-character entry fails
        /// validation. The setter hands SetProperty the property, the Model member and the value
        /// instead of assigning Model directly, which keeps this edit in the base class's change
        /// path.
        /// </summary>
        [StringLengthRule(256)]
        public string SmtpServer { get => Model.SmtpServer; set => SetProperty(() => SmtpServer, () => Model.SmtpServer, Model, value); }

        /// <summary>
        /// Getter-only and nullable. A Model without a port yields null here, and nothing in this
        /// view model can set it, so bindings must accept a missing port and any change has to
        /// arrive through Model.
        /// </summary>
        public int? SmtpPort => Model.SmtpPort;

        /// <summary>
        /// Follows the same 256-character rule and SetProperty pattern as SmtpServer. The two are
        /// validated independently, so one can be valid while the other is not.
        /// </summary>
        [StringLengthRule(256)]
        public string SmtpUsername { get => Model.SmtpUsername; set => SetProperty(() => SmtpUsername, () => Model.SmtpUsername, Model, value); }

        /// <summary>
        /// For import emails
        /// </summary>
        [StringLengthRule(256)]
        public string ImapServer { get => Model.ImapServer; set => SetProperty(() => ImapServer, () => Model.ImapServer, Model, value); }

        /// <summary>
        /// For import emails
        /// </summary>
        public int? ImapPort => Model.ImapPort;

        /// <summary>
        /// The password uses the same 256-character limit and is read and written as a string on
        /// Model with no transformation in this view model.
        /// </summary>
        [StringLengthRule(256)]
        public string SmtpPassword { get => Model.SmtpPassword; set => SetProperty(() => SmtpPassword, () => Model.SmtpPassword, Model, value); }

        /// <summary>
        /// Read-only here, like the port, so the SSL choice cannot be toggled through this
        /// property.
        /// </summary>
        public bool SmtpUseSsl => Model.SmtpUseSsl;

        /// <summary>
        /// The Google and Microsoft identifiers are read-only strings and can be null or empty
        /// exactly as Model holds them; no length rule applies to them here.
        /// </summary>
        public string GoogleClientId => Model.GoogleClientId;

        public string GoogleClientSecret => Model.GoogleClientSecret;

        /// <summary>
        /// The Web pair maps to Model members separate from GoogleClientId and GoogleClientSecret,
        /// so the two pairs can differ.
        /// </summary>
        public string WebGoogleClientId => Model.WebGoogleClientId;

        public string WebGoogleClientSecret => Model.WebGoogleClientSecret;

        /// <summary>
        /// The Microsoft tenant and client ids are separate Model members with no check here that
        /// both are set together.
        /// </summary>
        public string MicrosoftClientId => Model.MicrosoftClientId;

        public string MicrosoftTenantId => Model.MicrosoftTenantId;

        /// <summary>
        /// Enum pass-through; a Model never assigned this value reports the enum's zero value.
        /// </summary>
        public SmtpAuthorizationMode SmtpAuthorizationMode => Model.SmtpAuthorizationMode;

        /// <summary>
        /// Each bool from here down to the Invoice region reads Model live, so the view reflects
        /// whatever Model holds at the moment of the get.
        /// </summary>
        public bool SupportTax => Model.SupportTax;

        public bool ShowManufacturingDescription => Model.ShowManufacturingDescription;

        /// <summary>
        /// A plain flag; nothing in this view model links it to any restocking-fee value on items.
        /// </summary>
        public bool DefaultRestockingFeeOnItem => Model.DefaultRestockingFeeOnItem;

        /// <summary>
        /// The slogan uses the same 256-character cap and SetProperty path as the SMTP strings.
        /// </summary>
        [StringLengthRule(256)]
        public string Slogan { get => Model.Slogan; set => SetProperty(() => Slogan, () => Model.Slogan, Model, value); }

        /// <summary>
        /// The drop-ship flag is read-only here; AutoApproveDropshipInvoices further down is a
        /// separate Model member with no dependency enforced between them.
        /// </summary>
        public bool DropShip => Model.DropShip;

        public bool VendorUsePallets => Model.VendorUsePallets;

        public bool CustomerUsePallets => Model.CustomerUsePallets;

        /// <summary>
        /// OpenAdditionalItemsOnSo and the auto-open flags below are separate Model members; the
        /// view model enforces no relation among them.
        /// </summary>
        public bool OpenAdditionalItemsOnSo => Model.OpenAdditionalItemsOnSo;

        public bool AutoOpenRelatedItemsIfItemsInStock => Model.AutoOpenRelatedItemsIfItemsInStock;

        /// <summary>
        /// AutoOpenSubstitutedItems and its IfItemsInStock variant are stored separately, so the
        /// stock-conditioned flag can be true while the base flag is false.
        /// </summary>
        public bool AutoOpenSubstitutedItems => Model.AutoOpenSubstitutedItems;

        public bool AutoOpenSubstitutedItemsIfItemsInStock => Model.AutoOpenSubstitutedItemsIfItemsInStock;

        /// <summary>
        /// The sold-count and date-range option for the popular items panel are enum pass-throughs
        /// with no validation of their own.
        /// </summary>
        public SoldCount PopularItemsPanelDefaultSoldCount => Model.PopularItemsPanelDefaultSoldCount;

        public PopularItemsPanelDateRangeOptions PopularItemsPanelDefaultDateRangeOption => Model.PopularItemsPanelDefaultDateRangeOption;

        /// <summary>
        /// The four wizard panel flags that follow are read-only Model values with no ordering or
        /// dependency between them.
        /// </summary>
        public bool HideHeaderSubtotalForItemFromWizardPanel => Model.HideHeaderSubtotalForItemFromWizardPanel;

        public bool OpenItemListTabByDefaultOnWizardPanel => Model.OpenItemListTabByDefaultOnWizardPanel;

        public bool AutoOpenWizardPanelAndPrefillItemSetFromSaleOrder => Model.AutoOpenWizardPanelAndPrefillItemSetFromSaleOrder;

        public bool ShowRelatedItemsOnWizardPanel => Model.ShowRelatedItemsOnWizardPanel;

        /// <summary>
        /// The consignment, cases and cartons flags are split by customer and vendor side, each its
        /// own Model member.
        /// </summary>
        public bool CustomerConsignment => Model.CustomerConsignment;

        public bool CustomerUseCases => Model.CustomerUseCases;

        public bool VendorConsignment => Model.VendorConsignment;

        public bool VendorUseCartons => Model.VendorUseCartons;

        /// <summary>
        /// The general round-up flag and the POS variant are independent, so POS rounding can
        /// differ from rounding elsewhere.
        /// </summary>
        public bool AutomaticallyRoundUpQty => Model.AutomaticallyRoundUpQty;

        public bool AutomaticallyRoundUpQtyOnPos => Model.AutomaticallyRoundUpQtyOnPos;

        #endregion

        #region Invoice

        /// <summary>
        /// Enum preset for the sales dashboard filter, passed through unchanged.
        /// </summary>
        public DateRangePreset DefaultFilterDateForSalesDashboard => Model.DefaultFilterDateForSalesDashboard;

        public bool HideExcludeItemsByDefault => Model.HideExcludeItemsByDefault;

        /// <summary>
        /// General
        /// </summary>
        public bool AutomateShippingProcessAndInvoice => Model.AutomateShippingProcessAndInvoice;

        /// <summary>
        /// General
        /// </summary>
        public bool AutoOpenBillAfterItemReceiptCreate => Model.AutoOpenBillAfterItemReceiptCreate;

        /// <summary>
        /// General
        /// </summary>
        public bool AutomateShippingProcessAfterBillApprove => Model.AutomateShippingProcessAfterBillApprove;

        /// <summary>
        /// Supports available order
        /// </summary>
        public bool SupportAvailableOrder => Model.SupportAvailableOrder;

        /// <summary>
        /// General
        /// </summary>
        public bool RestrictProcessSaleOrderWithoutComparePricing => Model.RestrictProcessSaleOrderWithoutComparePricing;

        /// <summary>
        /// General
        /// </summary>
        public bool SupportAutoCheckComparisonBeforeAcknowledgementOnSalesOrder => Model.SupportAutoCheckComparisonBeforeAcknowledgementOnSalesOrder;

        /// <summary>
        /// General
        /// </summary>
        public bool HideInvoiceDueDateFromPdf => Model.HideInvoiceDueDateFromPdf;

        /// <summary>
        /// General
        /// </summary>
        public bool HideInvoiceTermFromPdf => Model.HideInvoiceTermFromPdf;

        /// <summary>
        /// General
        /// </summary>
        public bool PrintTwoInvoices => Model.PrintTwoInvoices;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowQtyColumnAfterItemNameOnInvoicePdf => Model.ShowQtyColumnAfterItemNameOnInvoicePdf;

        /// <summary>
        /// pdf
        /// </summary>
        public InvoiceItemSortField InvoiceItemsSortField => Model.InvoiceItemsSortField;

        /// <summary>
        /// pdf
        /// </summary>
        public bool DisplayVendorReferencePoOnInvoicePdf => Model.DisplayVendorReferencePoOnInvoicePdf;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowUserOnInvoicePdf => Model.ShowUserOnInvoicePdf;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowPaidWatermarkOnInvoicePdf => Model.ShowPaidWatermarkOnInvoicePdf;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowPaidStampOnInvoicePdf => Model.ShowPaidStampOnInvoicePdf;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowSignatureOnInvoicePdf => Model.ShowSignatureOnInvoicePdf;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowInvoiceOrderTotalOnWebAndPdf => Model.ShowInvoiceOrderTotalOnWebAndPdf;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowInvoiceItemAmountTotalOnWebAndPdf => Model.ShowInvoiceItemAmountTotalOnWebAndPdf;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowPaymentDetailsOnInvoicePdf => Model.ShowPaymentDetailsOnInvoicePdf;

        /// <summary>
        /// General
        /// </summary>
        public bool UseInvoiceJournalEntry => Model.UseInvoiceJournalEntry;



        /// <summary>
        /// Invoice Journals start from date
        /// </summary>
        public DateTime? InvoiceJournalStartDate => Model.InvoiceJournalStartDate;



        /// <summary>
        /// Pdf
        /// </summary>
        public bool ShowInternalNoteOnInvoicePdf => Model.ShowInternalNoteOnInvoicePdf;

        /// <summary>
        /// General
        /// </summary>
        public bool GenerateInvoiceDateBasedOnSalesOrderDate => Model.GenerateInvoiceDateBasedOnSalesOrderDate;

        /// <summary>
        /// General
        /// </summary>
        public bool GenerateInvoiceDateBasedOnSODateForFBAListing => Model.GenerateInvoiceDateBasedOnSODateForFBAListing;

        /// <summary>
        /// General
        /// </summary>
        public bool InvoiceShowActionsManagerOnSave => Model.InvoiceShowActionsManagerOnSave;

        /// <summary>
        /// General
        /// </summary>
        public bool UseShipDateAsInvoiceCreatedDate => Model.UseShipDateAsInvoiceCreatedDate;

        /// <summary>
        /// General
        /// </summary>
        public bool AutoApproveInvoiceAfterShip => Model.AutoApproveInvoiceAfterShip;

        /// <summary>
        /// General: 
        /// true: send email automatically
        /// false: show email dialog after approve invoice -> user need to clik yes/No
        /// </summary>
        public bool DoNotShowInvoiceSendEmailDialog => Model.DoNotShowInvoiceSendEmailDialog;

        /// <summary>
        /// General
        /// </summary>
        public bool AutoApproveDropshipInvoices => Model.AutoApproveDropshipInvoices;

        /// <summary>
        /// The required check is tied through IsEnableValidationProperty to
        /// AutoApproveDropshipInvoices, so the template is validated together with that flag. Using
        /// nameof keeps the link correct if the flag property is renamed. The setter goes through
        /// SetProperty like the other editable properties.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(AutoApproveDropshipInvoices))]
        public EmailTemplateDto AutoApproveDropshipInvoicesEmailTemplate { get => Model.AutoApproveDropshipInvoicesEmailTemplate; set => SetProperty(() => AutoApproveDropshipInvoicesEmailTemplate, () => Model.AutoApproveDropshipInvoicesEmailTemplate, Model, value); }


        /// <summary>
        /// General
        /// </summary>
        public bool CreateInvoiceWhenSHOIsInTransit => Model.CreateInvoiceWhenSHOIsInTransit;

        /// <summary>
        /// The cut-off time is a separate TimeViewModel held in a field, not a Model value; the save
        /// copies it back to Model (MapSaveModelTimes).
        /// </summary>

        /// <summary>
        /// General
        /// </summary>
        public bool DontAllowToBulkApproveSendEmailForInvoicesThatHasNoPrice => Model.DontAllowToBulkApproveSendEmailForInvoicesThatHasNoPrice;

        /// <summary>
        /// General
        /// </summary>
        public bool PromptBeforeEmailingInvoiceWithZeroPriceItems => Model.PromptBeforeEmailingInvoiceWithZeroPriceItems;

        /// <summary>
        /// General
        /// </summary>
        public bool CheckDontCreateShipOrderForDifferenceByDefaultDuringDeleting => Model.CheckDontCreateShipOrderForDifferenceByDefaultDuringDeleting;

        /// <summary>
        /// General
        /// </summary>
        public bool UseCompanyEmailOnTheBulkEmailPanel => Model.UseCompanyEmailOnTheBulkEmailPanel;

        /// <summary>
        /// Based Cost
        /// </summary>
        public bool CreateInventoryAdjustmentOnSaleOrder => Model.CreateInventoryAdjustmentOnSaleOrder;

        /// <summary>
        /// Automatically add item to the PO that has been created by FBA order from the same vendor
        /// </summary>
        public bool AutoAddItemToExistingPO => Model.AutoAddItemToExistingPO;

        /// <summary>
        /// Independent of AutoAddItemToExistingPO above. Nothing here requires the add-to-PO flag
        /// before the merge flag can be true.
        /// </summary>
        public bool AutoAddItemToExistingPOAndMergeQty => Model.AutoAddItemToExistingPOAndMergeQty;

        /// <summary>
        /// create expense order instead of purchase order if FBA order is from customer flow (Amazone, Walmart, etc.).
        /// </summary>
        public bool UseExpensesForCustomerFlowOrders => Model.UseExpensesForCustomerFlowOrders;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowSoAndInvoiceItemAmountOnWebAndPdf => Model.ShowSoAndInvoiceItemAmountOnWebAndPdf;

        /// <summary>
        /// pdf
        /// </summary>
        public bool ShowSoAndInvoiceOrderTotalOnWebAndPdf => Model.ShowSoAndInvoiceOrderTotalOnWebAndPdf;

        /// <summary>
        /// Payment
        /// </summary>
        public bool AutomaticallyApplyPaymentFromAccountToOpenInvoices => Model.AutomaticallyApplyPaymentFromAccountToOpenInvoices;

        /// <summary>
        /// Payment
        /// </summary>
        public bool AutoApplyOpenPaymentsToInvoicesOnPOS => Model.AutoApplyOpenPaymentsToInvoicesOnPOS;

        /// <summary>
        /// Payment
        /// </summary>
        public bool AllowCashPayment => Model.AllowCashPayment;

        /// <summary>
        /// Payment
        /// </summary>
        public bool AllowCreditCardPayment => Model.AllowCreditCardPayment;

        /// <summary>
        /// Payment
        /// </summary>
        public bool AllowCheckPayment => Model.AllowCheckPayment;

        /// <summary>
        /// Payment
        /// </summary>
        public bool AllowCreditPayment => Model.AllowCreditPayment;

        /// <summary>
        /// Payment
        /// </summary>
        public bool AllowGiftCardPayment => Model.AllowGiftCardPayment;

        /// <summary>
        /// Payment
        /// </summary>
        public bool AllowVoucherpayment => Model.AllowVoucherpayment;

        /// <summary>
        /// Payment
        /// </summary>
        public bool AllowPaymentOnAccount => Model.AllowPaymentOnAccount;
        #endregion

        #region Sale Order & Purchase Order

        /// <summary>
        /// sale order / pos
        /// </summary>
        public bool PointOfSaleSkipDefaultAction => Model.PointOfSaleSkipDefaultAction;

        /// <summary>
        /// sale order / pos
        /// </summary>
        public SaleOrderEnums.PointOfSaleProcessingActionType DefaultActionTypeOnPointOfSale => Model.DefaultActionTypeOnPointOfSale;

        /// <summary>
        /// sale order
        /// </summary>
        public bool SaleOrderSkipAllocation => Model.SaleOrderSkipAllocation;

        /// <summary>
        /// sale order
        /// </summary>
        public bool SaleOrderAllowCreateFromPurchaseOrder => Model.SaleOrderAllowCreateFromPurchaseOrder;

        /// <summary>
        /// sale order
        /// </summary>
        public bool SaleOrderSplitByAvailableOnProcess => Model.SaleOrderSplitByAvailableOnProcess;

        /// <summary>
        /// sale order
        /// </summary>
        public bool CustomerUseCategories => Model.CustomerUseCategories;

        /// <summary>
        /// sale order
        /// </summary>
        public bool CustomerUseBrands => Model.CustomerUseBrands;

        /// <summary>
        /// sale order
        /// </summary>
        public bool CustomerInfoShouldBeDisplayedAsCaps => Model.CustomerInfoShouldBeDisplayedAsCaps;

        /// <summary>
        /// sale order
        /// </summary>
        public bool CopyCustomerAccountNumberToMainPhone => Model.CopyCustomerAccountNumberToMainPhone;

        /// <summary>
        /// purchase order
        /// </summary>
        public bool VendorUseBrands => Model.VendorUseBrands;

        /// <summary>
        /// purchase order
        /// </summary>
        public bool VendorUseCategories => Model.VendorUseCategories;

        /// <summary>
        /// purchase order
        /// </summary>
        public bool VendorUseDutyAndTariffs => Model.VendorUseDutyAndTariffs;

        /// <summary>
        /// item
        /// </summary>
        public bool SellingRawMaterials => Model.SellingRawMaterials;

        /// <summary>
        /// item
        /// </summary>
        public bool UseUnitsOfMeasure { get => Model.UseUnitsOfMeasure; set { Model.UseUnitsOfMeasure = value; RaisePropertyChanged(() => UseUnitsOfMeasure); } }

        /// <summary>
        /// Item List & Select Items Strategy
        /// </summary>
        public bool OnItemListShowUomBasedOnSaleOrderSetting => Model.OnItemListShowUomBasedOnSaleOrderSetting;

        /// <summary>
        /// PO
        /// </summary>
        public bool ThreadAssemblyItemAsInventoryIfHasStock => Model.ThreadAssemblyItemAsInventoryIfHasStock;

        /// <summary>
        /// BarCode: To help to split Item Id right
        /// </summary>
        public bool GenerateBarcodeWithItemName => Model.GenerateBarcodeByItemName;

        /// <summary>
        /// Has Preset time
        /// </summary>
        public ObservableCollection<PresetTimeSettingViewModel> PresetTimes { get => _presetTimes; set => SetProperty(ref _presetTimes, value); }

        /// <summary>
        /// Has Preset date
        /// </summary>
        public ObservableCollection<PresetDaySettingDto> PresetDays { get => _presetDays; set => SetProperty(ref _presetDays, value); }

        /// <summary>
        /// Has Shipping method
        /// </summary>


        #endregion

        #region Sales Receipt

        /// <summary>
        /// General
        /// </summary>
        public bool ShowPrintDialogSOSaveAndProccess => Model.ShowPrintDialogSOSaveAndProccess;

        /// <summary>
        /// General
        /// </summary>
        public bool HideAccountBalanceOnReceipt => Model.HideAccountBalanceOnReceipt;

        /// <summary>
        /// General
        /// </summary>
        public bool ShowCustomerNameOnSalesReceipt => Model.ShowCustomerNameOnSalesReceipt;

        /// <summary>
        /// General
        /// </summary>
        public bool ShowCustomerFullAddressOnSalesReceipt => Model.ShowCustomerFullAddressOnSalesReceipt;

        /// <summary>
        /// General
        /// </summary>
        public bool ShowCustomerPhoneOnSalesReceipt => Model.ShowCustomerPhoneOnSalesReceipt;

        /// <summary>
        /// General
        /// </summary>
        public bool ShowUserOnSalesReceipt => Model.ShowUserOnSalesReceipt;

        /// <summary>
        /// General
        /// </summary>
        public bool ShowRegisterOnSalesReceipt => Model.ShowRegisterOnSalesReceipt;

        /// <summary>
        /// General
        /// </summary>
        public bool ShowSalesRepOnSalesReceipt => Model.ShowSalesRepOnSalesReceipt;

        /// <summary>
        /// General
        /// </summary>
        public bool ShowPrintingDialogAfterPicking => Model.ShowPrintingDialogAfterPicking;

        /// <summary>
        /// General
        /// </summary>
        public bool HideCasesLabelsOnShipOrder => Model.HideCasesLabelsOnShipOrder;        
        
        /// <summary>
        /// General
        /// </summary>
        public string ItemLabelAlternateCompanyName => Model.ItemLabelAlternateCompanyName;



        #endregion

        #region Miscellaneous

        /// <summary>
        /// UseSKUForItems and AutoGenerateSKUNumber are separate Model flags, so auto-generation
        /// can be on while SKU use is off.
        /// </summary>
        public bool UseSKUForItems => Model.UseSKUForItems;

        /// <summary>
        /// Read-only. Any rule that relates this flag to UseSKUForItems is not enforced in this
        /// view model.
        /// </summary>
        public bool AutoGenerateSKUNumber => Model.AutoGenerateSKUNumber;

        /// <summary>
        /// DefaultBankChartOfAccount's RequiredRule names this property through
        /// IsEnableValidationProperty, so the bank account requirement follows this flag.
        /// </summary>
        public bool SupportCashRegister => Model.SupportCashRegister;

        /// <summary>
        /// Bank Account (Has used only for cash register)
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(SupportCashRegister))]
        public ChartOfAccountShortInfoDto DefaultBankChartOfAccount { get => Model.DefaultBankChartOfAccount; set => SetProperty(() => DefaultBankChartOfAccount, () => Model.DefaultBankChartOfAccount, Model, value); }

        /// <summary>
        /// Address
        /// Specifies whether google address search is enabled for customer, vendor and location addresses
        /// </summary>
        public bool EnableGoogleAddressSearch => Model.EnableGoogleAddressSearch;

        /// <summary>
        /// Address
        /// Specifies whether to pre-fill the rest of address values(city, state, country)
        /// matching the entered zip code if possible.
        /// </summary>
        public bool AutoPrefillAddressByZipCode => Model.AutoPrefillAddressByZipCode;

        /// <summary>
        /// Covers sale orders and ship orders. Pickup documents have their own flag on the next
        /// property, so the two kinds of document can behave differently.
        /// </summary>
        public bool DontChangeShippingZoneAfterShippingAddressChangingOnSoSho => Model.DontChangeShippingZoneAfterShippingAddressChangingOnSoSho;

        /// <summary>
        /// The pickup-document counterpart of the flag above, stored as a separate Model member.
        /// </summary>
        public bool DontChangeShippingZoneAfterAddressChangingOnPickupDocuments => Model.DontChangeShippingZoneAfterAddressChangingOnPickupDocuments;

        /// <summary>
        /// Read-only flag. Any casing of addresses happens outside this view model.
        /// </summary>
        public bool MakeAddressCAPSed => Model.MakeAddressCAPSed;

        /// <summary>
        /// Has PromptShippingTime
        /// </summary>
        public bool DateSelector => Model.DateSelector;

        /// <summary>
        /// Has PromptShippingTime
        /// </summary>
        public bool PromptForShippingTime => Model.PromptForShippingTime;

        /// <summary>
        /// Has PromptShippingTime
        /// </summary>
        public bool EnableShippingTime => Model.EnableShippingTime;

        /// <summary>
        /// Has AllocationTypes
        /// </summary>

        /// <summary>
        /// Has AllocationTypes
        /// </summary>

        public CompanySettingsAllocationType DefaultAllocationType { get => Model.DefaultAllocationType; set { Model.DefaultAllocationType = value; RaisePropertyChanged(() => DefaultAllocationType); } }

        /// <summary>
        /// Nullable decimal with both bounds inclusive in meaning by their names: 1 and 100 are the
        /// limits. For example, 0.5 falls under the minimum and 150 over the maximum, while 25 sits
        /// inside. The value reaches Model through SetProperty.
        /// </summary>
        [NumericMinValueRule(MinValue = 1)]
        [NumericMaxValueRule(MaxValue = 100)]
        public decimal? MaximumDiscount { get => Model.MaximumDiscount; set => SetProperty(() => MaximumDiscount, () => Model.MaximumDiscount, Model, value); }

        /// <summary>
        /// Read-only. Whether a discount above MaximumDiscount may be overridden is decided outside
        /// this view model.
        /// </summary>
        public bool SOAllowAddDiscountWithAdminOverride => Model.SOAllowAddDiscountWithAdminOverride;

        /// <summary>
        /// The hold label is capped at 20 characters. Order = 1 places this rule after any Order =
        /// 0 rule in the validator's sequence.
        /// </summary>
        [StringLengthRule(20, Order = 1)]
        public string HoldName { get => Model.HoldName; set => SetProperty(() => HoldName, () => Model.HoldName, Model, value); }

        /// <summary>
        /// Same 20-character cap and order as HoldName, so a 21-character label fails here too. The
        /// two names are validated separately.
        /// </summary>
        [StringLengthRule(20, Order = 1)]
        public string UnholdName { get => Model.UnholdName; set => SetProperty(() => UnholdName, () => Model.UnholdName, Model, value); }

        /// <summary>
        /// Read-only. HoldName and UnholdName above carry no requirement tied to this flag.
        /// </summary>
        public bool HoldByDefaultOnSo => Model.HoldByDefaultOnSo;

        /// <summary>
        /// Tighter cap than the hold labels: 10 characters, so an 11-character request label fails.
        /// </summary>
        [StringLengthRule(10)]
        public string RequestName { get => Model.RequestName; set => SetProperty(() => RequestName, () => Model.RequestName, Model, value); }
        /// <summary>
        /// Getter-only template text with no length rule, passed from Model as is.
        /// </summary>
        public string SalesTermsAndConditionsTemplate => Model.SalesTermsAndConditionsTemplate;
        /// <summary>
        /// The proforma and in-review inclusion flags are independent Model members.
        /// </summary>
        public bool IncludeProformaBillsInVendorCenter => Model.IncludeProformaBillsInVendorCenter;
        public bool IncludeInReviewBillsInVendorCenter => Model.IncludeInReviewBillsInVendorCenter;
        /// <summary>
        /// Enum default for the cost basis of inventory adjustments, paired with the message flag
        /// on the next line but not linked to it in code.
        /// </summary>
        public InventoryAdjustmentBasedCostType InventoryAdjustmentBasedCostDefaultType => Model.InventoryAdjustmentBasedCostDefaultType;
        public bool ShowInventoryAdjustmentBasedCostDefaultTypeMessage => Model.ShowInventoryAdjustmentBasedCostDefaultTypeMessage;
        /// <summary>
        /// The four vendor-linking flags are separate Model members. No precedence between the
        /// manual, prompted and automatic forms is enforced here.
        /// </summary>
        public bool LinkItemDescriptionToVendor => Model.LinkItemDescriptionToVendor;
        public bool AutomateLinkingItemDescriptionToVendor => Model.AutomateLinkingItemDescriptionToVendor;
        public bool ShowMessageToLinkItemsToVendor => Model.ShowMessageToLinkItemsToVendor;
        public bool AutomaticallyLinkItemsToVendor => Model.AutomaticallyLinkItemsToVendor;

        /// <summary>
        /// The purchase-side counterpart of SalesTermsAndConditionsTemplate, also getter-only with
        /// no validation.
        /// </summary>
        public string PurchasesTermsAndConditionsTemplate => Model.PurchasesTermsAndConditionsTemplate;

        /// <summary>
        /// If true, Item markup for Vendor can override value from CompanySettings
        /// </summary>
        public bool OverrideByVendorMarkup => Model.OverrideByVendorMarkup;

        /// <summary>
        /// Read-only. It is unrelated in this view model to OverrideByVendorMarkup above.
        /// </summary>
        public bool UpdateListCostAtVendorSubmission => Model.UpdateListCostAtVendorSubmission;




        #endregion

        #endregion

        #region Shipping Options & Settings Tab

        /// <summary>
        /// Required truck type of SO
        /// Like dropdown Required SHO Shipping Date and Time
        /// </summary>
        public bool RequiredTruckType => Model.RequiredTruckType;

        /// <summary>
        /// Required shipping date and time of SO
        /// </summary>
        public bool RequiredShippingDateTime => Model.RequiredShippingDateTime;

        /// <summary>
        /// Required attach files on web of SO
        /// </summary>
        public bool RequiredAttachFilesOnWeb => Model.RequiredAttachFilesOnWeb;

        /// <summary>
        /// Shipping right panel
        /// </summary>
        public bool ShippingZoneRequired => Model.ShippingZoneRequired;

        #endregion

        #region Payment Information Tab

        /// <summary>
        /// The shipping-field toggles from here to ContactName are plain bools read from Model.
        /// They are separate from the PresetTimes and PresetDays collections, which live in fields
        /// of the class.
        /// </summary>
        public bool PresetDate => Model.PresetDate;

        public bool TimeFrame => Model.TimeFrame;

        public bool PresetTime => Model.PresetTime;

        public bool TruckType => Model.TruckType;

        /// <summary>
        /// Read-only flag, independent of the required-field flags in the Shipping Options region.
        /// </summary>
        public bool CancelDate => Model.CancelDate;

        /// <summary>
        /// Has Shipping instructions
        /// </summary>
        public bool ShippingInstructions => Model.ShippingInstructions;

        /// <summary>
        /// Representatives and ContactName are bool toggles despite their names, not the
        /// representative or contact values themselves.
        /// </summary>
        public bool Representatives => Model.Representatives;

        public bool ContactName => Model.ContactName;

        /// <summary>
        /// The confirmation flags for sales, purchase orders and customer credits are each their
        /// own Model member and can be combined freely.
        /// </summary>
        public bool AutomaticEmailConfirmation => Model.AutomaticEmailConfirmation;

        public bool AutomaticEmailConfirmationOnPo => Model.AutomaticEmailConfirmationOnPo;

        public bool AutomaticEmailConfirmationOnCustomerCredit => Model.AutomaticEmailConfirmationOnCustomerCredit;

        /// <summary>
        /// Nullable count of days. Null means Model holds no value, and this view model does not
        /// supply a fallback number.
        /// </summary>
        public int? RemindDaysBefore => Model.RemindDaysBefore;







        #endregion

        #region Warehouse section

        /// <summary>
        /// Read-only. It is combined in Model with ItemReceiptLabelPrintType on the next line, but
        /// neither is checked against the other here.
        /// </summary>
        public bool PromptPrintReceiptLabel => Model.PromptPrintReceiptLabel;

        /// <summary>
        /// Enum pass-through choosing how item receipt labels print; an unset Model reports the
        /// enum's zero value.
        /// </summary>
        public ItemReceiptEnums.ItemReceiptLabelPrintType ItemReceiptLabelPrintType => Model.ItemReceiptLabelPrintType;

        /// <summary>
        /// Case-label flags follow; From and To are split per label kind (case and box), giving
        /// four independent switches.
        /// </summary>
        public bool PrintCaseLabelToItem => Model.PrintCaseLabelToItem;

        public bool DisplayFromOnCaseLabels => Model.DisplayFromOnCaseLabels;

        public bool DisplayFromOnBoxLabels => Model.DisplayFromOnBoxLabels;

        public bool DisplayToOnCaseLabels => Model.DisplayToOnCaseLabels;

        public bool DisplayToOnBoxLabels => Model.DisplayToOnBoxLabels;

        /// <summary>
        /// The note option for item barcode labels is read-only and does not depend on any label
        /// size setting below.
        /// </summary>
        public bool AllowAddingNoteForItemBarcodeLabel => Model.AllowAddingNoteForItemBarcodeLabel;

        /// <summary>
        /// Read-only printing layout flag for marker labels.
        /// </summary>
        public bool PrintMarkerLabelsAsFullSheets => Model.PrintMarkerLabelsAsFullSheets;

        /// <summary>
        /// The two pallet label flags that follow are independent of the pallet and carton quantity
        /// defaults.
        /// </summary>
        public bool HideCustomerParentNameOnPalletAddressLabel => Model.HideCustomerParentNameOnPalletAddressLabel;

        public bool ShowStopNumberOnRoutePalletLabels => Model.ShowStopNumberOnRoutePalletLabels;
        
        /// <summary>
        /// Nullable default quantity. Null passes through unchanged, so callers must supply their
        /// own number when Model has none.
        /// </summary>
        public int? DefaultPalletLabelQtyForPallets => Model.DefaultPalletLabelQtyForPallets;

        /// <summary>
        /// Carton-label counterpart of the pallet quantity default, also nullable and unvalidated
        /// here.
        /// </summary>
        public int? DefaultCartonLabelQtyForPallets => Model.DefaultCartonLabelQtyForPallets;

        /// <summary>
        /// Item label size for the check-stock label on the app, of the same ItemLabelSize enum as
        /// DefaultBarcodeLabelSize but a separate Model member.
        /// </summary>
        public LabelSizeEnums.ItemLabelSize DefaultItemCheckStockLabelSizeOnApp => Model.DefaultItemCheckStockLabelSizeOnApp;


        /// <summary>
        /// Default barcode label size. It shares its enum with the check-stock size above, so the
        /// two can be set to different members of the same set.
        /// </summary>
        public LabelSizeEnums.ItemLabelSize DefaultBarcodeLabelSize => Model.DefaultBarcodeLabelSize;

        /// <summary>
        /// A bool, not an enum, despite the alignment name; the view model only passes Model's
        /// value through.
        /// </summary>
        public bool DefaultBarcodeLabelVerticalAlignment => Model.DefaultBarcodeLabelVerticalAlignment;

        /// <summary>
        /// Group labels use CaseLabelSize, and item receipt case labels use their own
        /// ItemReceiptCaseLabelSize enum, so their values are not interchangeable.
        /// </summary>
        public LabelSizeEnums.CaseLabelSize DefaultItemGroupLabelSizeOnApp => Model.DefaultItemGroupLabelSizeOnApp;

        public LabelSizeEnums.ItemReceiptCaseLabelSize DefaultItemReceiptCaseLabelSizeOnApp => Model.DefaultItemReceiptCaseLabelSizeOnApp;

        /// <summary>
        /// The pick-order print flags from here through PickOrderPrintIntegrationLabels each select
        /// one document or label to print. Any mix can be true at once, since no rule ties them
        /// together.
        /// </summary>
        public bool PickOrderPrintPackingSlip => Model.PickOrderPrintPackingSlip;

        public bool PickOrderPrintPickList => Model.PickOrderPrintPickList;

        public bool PickOrderPrintInvoice => Model.PickOrderPrintInvoice;

        public bool PickOrderPrintBillOfLading => Model.PickOrderPrintBillOfLading;

        public bool PickOrderPrintExternalPackingSlip => Model.PickOrderPrintExternalPackingSlip;

        /// <summary>
        /// Cases and grouped cases are separate switches, so both can be on together.
        /// </summary>
        public bool PickOrderPrintCases => Model.PickOrderPrintCases;

        /// <summary>
        /// The generic and address pallet labels are independent choices.
        /// </summary>
        public bool PickOrderPrintGenericPalletLabel => Model.PickOrderPrintGenericPalletLabel;

        public bool PickOrderPrintAddressPalletLabel => Model.PickOrderPrintAddressPalletLabel;

        public bool PickOrderPrintGroupedCases => Model.PickOrderPrintGroupedCases;

        public bool PickOrderPrintIntegrationLabels => Model.PickOrderPrintIntegrationLabels;

        /// <summary>
        /// Read-only flag controlling a quantity column on the pick order PDF, separate from the
        /// print selections above.
        /// </summary>
        public bool HideLocationQtyOnPickOrderPdf => Model.HideLocationQtyOnPickOrderPdf;
        
        /// <summary>
        /// Separate from PickOrderPrintPickList: one governs sending to pick, the other pick-order
        /// printing, and they can disagree.
        /// </summary>
        public bool SendToPickPrintPickList => Model.SendToPickPrintPickList;
        #endregion

        #endregion
    }
}

/*
 * Exposes a set of view models through static, read-only properties on the partial
 * DependencyLocator class. Each property is expression-bodied and stores nothing: every read calls
 * Initialize<T>() with the property's own type, so that call alone decides whether an instance is
 * created or reused. No property reads another, and the code requires no order of calls. Callers
 * reach a view model by the static property name, which in several places differs from the type
 * name.
 */
using OMS.ViewModels.Address;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dashboard;
using OMS.ViewModels.Dictionary.ApprovalReason;
using OMS.ViewModels.Dictionary.AttentionNeededReason;
using OMS.ViewModels.Dictionary.Brand;
using OMS.ViewModels.Dictionary.Carrier;
using OMS.ViewModels.Dictionary.CarrierGroup;
using OMS.ViewModels.Dictionary.Category;
using OMS.ViewModels.Dictionary.Country;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.ViewModels.Dictionary.CustomerType;
using OMS.ViewModels.Dictionary.DeletionReason;
using OMS.ViewModels.Dictionary.DutyTariff;
using OMS.ViewModels.Dictionary.DynamicDictionary;
using OMS.ViewModels.Dictionary.FreightPacking;
using OMS.ViewModels.Dictionary.ItemClass;
using OMS.ViewModels.Dictionary.Label;
using OMS.ViewModels.Dictionary.OrderPaymentTermTemplate;
using OMS.ViewModels.Dictionary.Pallet;
using OMS.ViewModels.Dictionary.Pallet.BulkCreate;
using OMS.ViewModels.Dictionary.Pallet.Dialogs;
using OMS.ViewModels.Dictionary.Pallet.Overview;
using OMS.ViewModels.Dictionary.ShipmentContainer;
using OMS.ViewModels.Dictionary.ShipmentPort;
using OMS.ViewModels.Dictionary.TaxCode;
using OMS.ViewModels.Dictionary.TaxCode.Settings;
using OMS.ViewModels.Dictionary.TaxItem;
using OMS.ViewModels.Dictionary.UserTaskType;
using OMS.ViewModels.Dictionary.VendorExpense;
using OMS.ViewModels.Dictionary.VendorType;
using OMS.ViewModels.ItemReceipt.UserDialog;
using OMS.ViewModels.PointOfSale;
using OMS.ViewModels.QuoteRequest.List;
using OMS.ViewModels.SaleOrder.ExistingSaleOrders;
using OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign;
using OMS.ViewModels.SaleOrder.PointOfSale.GiftCards;
using OMS.ViewModels.SaleOrder.PointOfSale.Vouchers;
using OMS.ViewModels.ShipOrders.Edit.Dialogs;
using OMS.ViewModels.TransferOrder.Edit;
using OMS.ViewModels.Warehouse;
using OMS.ViewModels.Welcome;
using OMS.ViewModels.WorkOrder.WorkOrderStation;

namespace OMS.Locators;

public partial class DependencyLocator : DependencyLocatorBase
{
    #region Public properties

    /// <summary>
    /// The edit screen and the existing-items list are separate types, each with its own
    /// Initialize&lt;T&gt;() call, so neither property depends on the other.
    /// </summary>
    public static TransferOrderEditViewModel TransferOrderEdit => Initialize<TransferOrderEditViewModel>();

    public static ExistingTransferOrderItemsViewModel ExistingTransferOrderItems => Initialize<ExistingTransferOrderItemsViewModel>();

    /// <summary>
    /// The type name is resolved only through the using directives above. Removing the matching
    /// directive stops this line compiling unless another imported namespace defines the same name.
    /// </summary>
    public static ExistingSaleOrdersViewModel ExistingSaleOrders => Initialize<ExistingSaleOrdersViewModel>();

    public static QuoteRequestListViewModel QuoteRequestList => Initialize<QuoteRequestListViewModel>();

    /// <summary>
    /// The warehouse list and edit view models are separate entries. They follow the list/edit
    /// pairing that most groups further down also use.
    /// </summary>
    public static WarehouseDictionaryViewModel WarehouseDictionary => Initialize<WarehouseDictionaryViewModel>();

    public static WarehouseEditViewModel WarehouseEdit => Initialize<WarehouseEditViewModel>();

    public static LabelListViewModel LabelList => Initialize<LabelListViewModel>();

    public static LabelEditViewModel LabelEdit => Initialize<LabelEditViewModel>();

    /// <summary>
    /// Declaration order of these properties has no effect, because C# binds them by name.
    /// AssignTags can sit between the label and brand pairs without a heading, and any group can be
    /// moved.
    /// </summary>
    public static AssignTagsViewModel AssignTags => Initialize<AssignTagsViewModel>();

    public static BrandListViewModel BrandList => Initialize<BrandListViewModel>();

    public static BrandEditViewModel BrandEdit => Initialize<BrandEditViewModel>();

    // TaxItem
    public static TaxItemListViewModel TaxItemList => Initialize<TaxItemListViewModel>();

    public static TaxItemEditViewModel TaxItemEdit => Initialize<TaxItemEditViewModel>();

    // TaxCode
    public static TaxCodeListViewModel TaxCodeList => Initialize<TaxCodeListViewModel>();

    public static TaxCodeEditViewModel TaxCodeEdit => Initialize<TaxCodeEditViewModel>();

    /// <summary>
    /// If this type lives in a nested namespace such as TaxCode.Settings, it compiles only because
    /// that namespace has its own using directive. Importing a namespace does not bring in the
    /// namespaces nested under it.
    /// </summary>
    public static TaxCodeSettingsEditViewModel TaxCodeSettingsEdit => Initialize<TaxCodeSettingsEditViewModel>();

    // Pallet
    public static PalletNotFoundDialogViewModel PalletNotFoundDialog => Initialize<PalletNotFoundDialogViewModel>();

    public static PalletListViewModel PalletList => Initialize<PalletListViewModel>();

    public static PalletOverviewViewModel PalletOverview => Initialize<PalletOverviewViewModel>();

    public static PalletOverviewDetailViewModel PalletOverviewDetail => Initialize<PalletOverviewDetailViewModel>();

    public static PalletEditViewModel PalletEdit => Initialize<PalletEditViewModel>();

    /// <summary>
    /// Bulk creation and bulk assignment of pallets are exposed as two distinct types, so a caller
    /// must read the property for the operation it needs.
    /// </summary>
    public static BulkCreatePalletViewModel BulkCreatePallet => Initialize<BulkCreatePalletViewModel>();

    public static BulkAssignPalletMainViewModel BulkAssignPalletMain => Initialize<BulkAssignPalletMainViewModel>();

    public static AssignItemToPalletDialogViewModel AssignItemToPalletDialog => Initialize<AssignItemToPalletDialogViewModel>();

    /// <summary>
    /// From here down to UpdateItemMasterConfirmation, the export, catalog and pricing entries sit
    /// under the Pallet heading. That heading is only a comment; the type argument alone decides
    /// which view model each property yields.
    /// </summary>
    public static ExportFileConfiguratorDialogViewModel ExportFileConfiguratorDialog => Initialize<ExportFileConfiguratorDialogViewModel>();

    public static ExportEmailConfiguratorDialogViewModel ExportEmailConfiguratorDialog => Initialize<ExportEmailConfiguratorDialogViewModel>();

    public static ExportPdfConfiguratorDialogViewModel ExportPdfConfiguratorDialog => Initialize<ExportPdfConfiguratorDialogViewModel>();

    /// <summary>
    /// Here and in the catalog and pricing entries below, the property name drops the
    /// DialogViewModel suffix of its type. A search by type name and a search by property name will
    /// therefore not match the same text.
    /// </summary>
    public static ConfirmCatalogActionDialogViewModel ConfirmCatalogAction => Initialize<ConfirmCatalogActionDialogViewModel>();

    public static CatalogCreatedDialogViewModel CatalogCreated => Initialize<CatalogCreatedDialogViewModel>();

    public static LotDetailsDialogViewModel LotDetails => Initialize<LotDetailsDialogViewModel>();

    public static UpdatePricingConfirmationDialogViewModel UpdatePricingConfirmation => Initialize<UpdatePricingConfirmationDialogViewModel>();

    public static SavePriceChangesDialogViewModel SavePriceChanges => Initialize<SavePriceChangesDialogViewModel>();

    public static CreateOfferCatalogDialogViewModel CreateOfferCatalog => Initialize<CreateOfferCatalogDialogViewModel>();

    public static DuplicateOfferCatalogDialogViewModel DuplicateOfferCatalog => Initialize<DuplicateOfferCatalogDialogViewModel>();

    public static EditLotsDialogViewModel EditLots => Initialize<EditLotsDialogViewModel>();

    public static IncludeIncomingPosDialogViewModel IncludeIncomingPos => Initialize<IncludeIncomingPosDialogViewModel>();

    public static AddCatalogItemsDialogViewModel AddCatalogItems => Initialize<AddCatalogItemsDialogViewModel>();

    public static RefreshCatalogPricingConfirmationDialogViewModel RefreshCatalogPricingConfirmation => Initialize<RefreshCatalogPricingConfirmationDialogViewModel>();

    public static UpdateItemMasterConfirmationDialogViewModel UpdateItemMasterConfirmation => Initialize<UpdateItemMasterConfirmationDialogViewModel>();

    // Dialogs
    public static LoadLinkedPalletOrdersDialogViewModel LoadLinkedPalletOrdersDialog => Initialize<LoadLinkedPalletOrdersDialogViewModel>();

    /// <summary>
    /// AssignPallet and ShipByPallet drop the Dialog suffix, unlike LoadLinkedPalletOrdersDialog
    /// just above, which keeps Dialog in its property name.
    /// </summary>
    public static AssignPalletDialogViewModel AssignPallet => Initialize<AssignPalletDialogViewModel>();

    public static ShipByPalletDialogViewModel ShipByPallet => Initialize<ShipByPalletDialogViewModel>();

    // UserDialogs
    public static ReceiveByPalletDialogViewModel ReceiveByPallet => Initialize<ReceiveByPalletDialogViewModel>();

    // Gift cards
    public static GiftCardListViewModel GiftCardList => Initialize<GiftCardListViewModel>();

    /// <summary>
    /// The gift card list and edit entries are separate types. Bulk creation below is a third type,
    /// not a mode of either one.
    /// </summary>
    public static GiftCardEditViewModel GiftCardEdit => Initialize<GiftCardEditViewModel>();

    public static GiftCardBulkCreateViewModel GiftCardBulkCreate => Initialize<GiftCardBulkCreateViewModel>();

    // Vouchers
    public static VoucherViewModel VoucherEdit => Initialize<VoucherViewModel>();

    /// <summary>
    /// The voucher edit entry above is named VoucherEdit, but its type is VoucherViewModel. Bulk
    /// creation of vouchers has its own type here.
    /// </summary>
    public static VoucherBulkCreateViewModel VoucherBulkCreate => Initialize<VoucherBulkCreateViewModel>();

    // Discount campaigns
    public static DiscountCampaignViewModel DiscountCampaignEdit => Initialize<DiscountCampaignViewModel>();

    /// <summary>
    /// The campaign edit entry above is exposed as DiscountCampaignEdit over a type named
    /// DiscountCampaignViewModel, the same naming gap as with vouchers.
    /// </summary>
    public static DiscountCampaignListViewModel DiscountCampaignList => Initialize<DiscountCampaignListViewModel>();

    // WorkOrderStations
    public static WorkOrderStationListViewModel WorkOrderStationList => Initialize<WorkOrderStationListViewModel>();

    public static WorkOrderStationEditViewModel WorkOrderStationEdit => Initialize<WorkOrderStationEditViewModel>();

    // ItemClasses
    public static ItemClassListViewModel ItemClassList => Initialize<ItemClassListViewModel>();

    public static ItemClassEditViewModel ItemClassEdit => Initialize<ItemClassEditViewModel>();

    // DutyTariffs
    public static DutyTariffListViewModel DutyTariffList => Initialize<DutyTariffListViewModel>();

    public static DutyTariffEditViewModel DutyTariffEdit => Initialize<DutyTariffEditViewModel>();


    // CustomDictionary
    public static CustomDictionaryListViewModel CustomDictionaryList => Initialize<CustomDictionaryListViewModel>();
    /// <summary>
    /// DynamicDictionaryList sits under the CustomDictionary heading but returns a different type
    /// from CustomDictionaryList, so the two properties are not interchangeable.
    /// </summary>
    public static DynamicDictionaryListViewModel DynamicDictionaryList => Initialize<DynamicDictionaryListViewModel>();

    public static CustomDictionaryEditViewModel CustomDictionaryEdit => Initialize<CustomDictionaryEditViewModel>();
    /// <summary>
    /// Adding a custom dictionary value has its own view model beside the list and edit entries.
    /// Like the rest, it is resolved afresh through Initialize&lt;T&gt;() on each read.
    /// </summary>
    public static AddCustomDictionaryValueViewModel AddCustomDictionaryValue => Initialize<AddCustomDictionaryValueViewModel>();

    /// <summary>
    /// The dynamic dictionary edit entry is kept apart from the custom dictionary edit entry above,
    /// mirroring the split between the two list properties.
    /// </summary>
    public static DynamicDictionaryEditViewModel DynamicDictionaryEdit => Initialize<DynamicDictionaryEditViewModel>();


    // CustomField
    public static CustomFieldListViewModel CustomFieldList => Initialize<CustomFieldListViewModel>();

    public static CustomFieldEditViewModel CustomFieldEdit => Initialize<CustomFieldEditViewModel>();

    // OrderAddress
    public static OrderAddressEditViewModel OrderAddressEdit => Initialize<OrderAddressEditViewModel>();

    /// <summary>
    /// Order addresses and shipping addresses use two distinct edit view models. A caller needing
    /// one cannot read the other's property in its place.
    /// </summary>
    public static ShippingAddressEditViewModel ShippingAddressEdit => Initialize<ShippingAddressEditViewModel>();

    // OrderPaymentTerm
    public static OrderPaymentTermListViewModel OrderPaymentTemplateList => Initialize<OrderPaymentTermListViewModel>();

    // VendorExpense
    public static VendorExpenseListViewModel VendorExpenseList => Initialize<VendorExpenseListViewModel>();

    /// <summary>
    /// In the group above, OrderPaymentTemplateList says Template while its type says Term. The
    /// getter still returns OrderPaymentTermListViewModel, and that group has only a list entry,
    /// with no edit entry.
    /// </summary>
    public static VendorExpenseEditViewModel VendorExpenseEdit => Initialize<VendorExpenseEditViewModel>();

    // Carrier
    public static CarrierListViewModel CarrierList => Initialize<CarrierListViewModel>();

    public static CarrierEditViewModel CarrierEdit => Initialize<CarrierEditViewModel>();

    // CarrierGroup
    public static CarrierGroupListViewModel CarrierGroupList => Initialize<CarrierGroupListViewModel>();

    public static CarrierGroupEditViewModel CarrierGroupEdit => Initialize<CarrierGroupEditViewModel>();

    // Country
    public static CountryListViewModel CountryList => Initialize<CountryListViewModel>();

    public static CountryEditViewModel CountryEdit => Initialize<CountryEditViewModel>();

    // ShipmentContainer
    public static ShipmentContainerEditViewModel ShipmentContainerEdit => Initialize<ShipmentContainerEditViewModel>();

    /// <summary>
    /// ShipmentContainer declares its edit entry before its list, the reverse of most groups. As
    /// noted, the order carries no meaning.
    /// </summary>
    public static ShipmentContainerListViewModel ShipmentContainerList => Initialize<ShipmentContainerListViewModel>();

    // ShipmentPort
    public static ShipmentPortEditViewModel ShipmentPortEdit => Initialize<ShipmentPortEditViewModel>();

    public static ShipmentPortListViewModel ShipmentPortList => Initialize<ShipmentPortListViewModel>();

    // Category
    public static CategoryListViewModel CategoryList => Initialize<CategoryListViewModel>();

    public static CategoryEditViewModel CategoryEdit => Initialize<CategoryEditViewModel>();

    // TaskType
    public static UserTaskTypeListViewModel UserTaskTypeList => Initialize<UserTaskTypeListViewModel>();

    /// <summary>
    /// The heading says TaskType, but both entries in this group return UserTaskType view models.
    /// </summary>
    public static UserTaskTypeEditViewModel UserTaskTypeEdit => Initialize<UserTaskTypeEditViewModel>();

    // ApprovalReason
    public static ApprovalReasonListViewModel ApprovalReasonList => Initialize<ApprovalReasonListViewModel>();

    public static ApprovalReasonEditViewModel ApprovalReasonEdit => Initialize<ApprovalReasonEditViewModel>();

    // AttentionNeededReason
    public static AttentionNeededReasonListViewModel AttentionNeededReasonList => Initialize<AttentionNeededReasonListViewModel>();

    public static AttentionNeededReasonEditViewModel AttentionNeededReasonEdit => Initialize<AttentionNeededReasonEditViewModel>();

    // DeletionReason
    public static DeletionReasonEditViewModel DeletionReasonEdit => Initialize<DeletionReasonEditViewModel>();

    /// <summary>
    /// DeletionReason also lists edit before list. Both properties are independent reads.
    /// </summary>
    public static DeletionReasonListViewModel DeletionReasonList => Initialize<DeletionReasonListViewModel>();

    // Point of sale
    public static StartPointOfSaleViewModel StartPointOfSale => Initialize<StartPointOfSaleViewModel>();

    // Dashboard
    public static DashboardViewModel Dashboard => Initialize<DashboardViewModel>();

    // Welcome
    public static WelcomeViewModel Welcome => Initialize<WelcomeViewModel>();

    /// <summary>
    /// The CustomerType and VendorType pairs follow without headings. Each pair is still a separate
    /// list type and edit type.
    /// </summary>
    public static CustomerTypeListViewModel CustomerTypeList => Initialize<CustomerTypeListViewModel>();

    public static CustomerTypeEditViewModel CustomerTypeEdit => Initialize<CustomerTypeEditViewModel>();
    public static VendorTypeListViewModel VendorTypeList => Initialize<VendorTypeListViewModel>();

    public static VendorTypeEditViewModel VendorTypeEdit => Initialize<VendorTypeEditViewModel>();

    // FreightPacking
    public static FreightPackingEditViewModel FreightPackingEdit => Initialize<FreightPackingEditViewModel>();

    /// <summary>
    /// No using directive covers this namespace, so the type is written as
    /// ViewModels.Packing.CaseAllocation. C# looks that name up from the enclosing OMS.Locators
    /// namespace outward and finds it under OMS.
    /// </summary>
    public static ViewModels.Packing.CaseAllocation.CaseAllocationViewModel CaseAllocation => Initialize<ViewModels.Packing.CaseAllocation.CaseAllocationViewModel>();

    /// <summary>
    /// BoxLabel uses the same partially qualified form, and the type is written twice: once as the
    /// property type and once as the type argument.
    /// </summary>
    public static ViewModels.BoxLabel.BoxLabelViewModel BoxLabel => Initialize<ViewModels.BoxLabel.BoxLabelViewModel>();
    #endregion
}

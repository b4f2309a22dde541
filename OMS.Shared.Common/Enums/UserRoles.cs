/*
 * Defines a fixed set of permission codes as a long-backed enum. Each member pairs a numeric value
 * with display text held in a System.ComponentModel DescriptionAttribute. There are no methods and
 * no state: callers compare or store the numeric value. Code that needs the display text has to
 * read the attribute by reflection, since ToString on a member returns its name, not its
 * Description. Values mostly fall into a few bands: small general codes from 0 to 77, group codes
 * built by writing a suffix after a seven-digit group prefix, a 90000001 series, ten-digit
 * production codes, and a plain consecutive run from 1000120001. The START and END markers are
 * ordinary comments, so only the assigned numbers place a member.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Every member is a permission code, so the numeric value is the identity: renaming a member
/// changes only source text, but changing a value changes which permission that code means. Values
/// must stay unique, because two names with one value compare equal and both would match the same
/// check. The backing type is long, although the largest value here, 1000120009, would still fit in
/// an int (at most 2147483647).
/// </summary>
public enum UserRoles : long
{
    /// <summary>
    /// None is -1 so it sits below every real code, which start at 0. That keeps 0 free for
    /// CanShowTransactionPanel, so a zero value from default(UserRoles) already means that
    /// permission and cannot stand for "no permission".
    /// </summary>
    [Description("None")]
    None = -1,

    /// <summary>
    /// Code 0 is a real permission here. A freshly defaulted field of this type holds
    /// CanShowTransactionPanel, not None.
    /// </summary>
    [Description("Can Show Transaction Panel")]
    CanShowTransactionPanel = 0,

    /// <summary>
    /// The general codes run from 0 to 77 and have gaps; 8, 12, 14, 15, 18, 23, 34 and 35 are not
    /// used.
    /// </summary>
    [Description("Can Manage User Roles")]
    CanManageUserRoles = 1,

    /// <summary>
    /// No Flags attribute is applied and the values are not bit positions, so members cannot be
    /// combined into a set with |. For example, CanManageUserRoles (1) | CanManageSyncLogs (2)
    /// gives 3, which is exactly CanViewGlobalSearch, so the combined value would read back as a
    /// single, different permission. Holding several codes at once takes a collection of separate
    /// values.
    /// </summary>
    [Description("Can Manage Sync Logs")]
    CanManageSyncLogs = 2,

    /// <summary>
    /// Because 3 has both low bits set, a mask test such as (role &amp;
    /// UserRoles.CanViewGlobalSearch) != 0 is also true for CanManageUserRoles (1 &amp; 3 = 1) and
    /// CanManageSyncLogs (2 &amp; 3 = 2). Only an equality comparison tells this code apart from
    /// those two.
    /// </summary>
    [Description("Can View Global Search")]
    CanViewGlobalSearch = 3,

    /// <summary>
    /// CanManageUsers (4) and CanViewUsers (16) are unrelated numbers, and nothing in the enum
    /// derives one from the other. An equality test against 16 is never met by 4, and the reverse
    /// holds too.
    /// </summary>
    [Description("Can Manage Users")]
    CanManageUsers = 4,

    /// <summary>
    /// View and manage pairs in the general band are not a fixed distance apart. Inventory
    /// locations are 5 and 13, a difference of 8, while stores are 6 and 11, a difference of 5. A
    /// manage code cannot be computed from its view code by adding an offset; each has to be named.
    /// </summary>
    [Description("Can View Inventory Locations")]
    CanViewInventoryLocations = 5,

    /// <summary>
    /// A cast such as (UserRoles)8 compiles and runs even though 8 is an unused code, and
    /// ToString() on that value returns the digits "8" rather than a name.
    /// Enum.IsDefined(typeof(UserRoles), 8L) returns false for it. The argument has to be a long,
    /// because IsDefined throws when given a boxed value of a different integral type, such as an
    /// int 8.
    /// </summary>
    [Description("Can View Stores")]
    CanViewStores = 6,

    /// <summary>
    /// Enum.GetValues and Enum.GetNames order members by the underlying value read as unsigned, not
    /// by declaration. CanShowTransactionPanel (0) therefore comes first and None comes last,
    /// because -1 as a long has all 64 bits set and is the largest unsigned value. Members declared
    /// out of numeric order further down also come out sorted.
    /// </summary>
    [Description("Can View Inventory Overview")]
    CanViewInventoryOverview = 7,

    /// <summary>
    /// The jump from 7 to 9 is part of the numbering and does not mean a member is missing. New
    /// members need a value no other member holds, not the next free slot.
    /// </summary>
    [Description("Can Manage Company Settings")]
    CanManageCompanySettings = 9,

    /// <summary>
    /// Every code below 100 belongs to the general band, whose largest value is 77, while the group
    /// codes start at 10000001 with eight digits. A two-digit number such as 10 or 11 is therefore
    /// a general code, never a group prefix or suffix on its own.
    /// </summary>
    [Description("Can Manage Device Settings")]
    CanManageDeviceSettings = 10,

    /// <summary>
    /// CanManageStores (11) pairs by wording with CanViewStores (6). The flat-run member Stores
    /// (1000120271) is a third, unrelated value with a one-word Description.
    /// </summary>
    [Description("Can Manage Stores")]
    CanManageStores = 11,

    /// <summary>
    /// CanManageInventoryLocations (13) shares a subject with the much later
    /// InventoryLocationSearchFilter (1000120073) and WarehouseLocationsExtended (1000120131) but
    /// has no numeric relation to them. An equality test on 13 matches neither.
    /// </summary>
    [Description("Can Manage Inventory Locations")]
    CanManageInventoryLocations = 13,

    [Description("Can View Users")]
    CanViewUsers = 16,

    [Description("Can View Error Logs")]
    CanViewErrorLogs = 17,

    /// <summary>
    /// ViewDashboard (19), ViewSalesDashboard (20), ViewPosSalesDashboard (21) and
    /// ViewPosStartScreen (22) are consecutive but independent values. The enum expresses no rule
    /// that the three specific dashboards depend on 19.
    /// </summary>
    [Description("View Dashboard")]
    ViewDashboard = 19,

    [Description("View Sales Dashboard")]
    ViewSalesDashboard = 20,

    /// <summary>
    /// Several later codes also name the POS sales dashboard: ViewPOSSalesDashboardOnPOS (57),
    /// OpenPosSalesDashboardTabByDefault (90000009) and PosDashboard (1000120426). Each has its own
    /// value, so equality with 21 matches none of them.
    /// </summary>
    [Description("View POS Sales Dashboard")]
    ViewPosSalesDashboard = 21,

    /// <summary>
    /// The Description text ("View POS Dashboard") and the member name (ViewPosStartScreen) differ.
    /// Anything that looks up a permission by its display text finds this member under the
    /// description, not the name.
    /// </summary>
    [Description("View POS Dashboard")]
    ViewPosStartScreen = 22,

    [Description("Can Manage Production Requests")]
    CanManageProductionRequests = 24,

    /// <summary>
    /// CanViewQuoting (25) and CanManageQuoting (26) sit next to each other. QuotingRead
    /// (1000120397) in the flat run is a third, unrelated value for the same subject.
    /// </summary>
    [Description("Can View Quoting")]
    CanViewQuoting = 25,

    [Description("Can Manage Quoting")]
    CanManageQuoting = 26,

    /// <summary>
    /// Commission codes are spread over three bands. There is this general code 27, report codes
    /// such as CanViewCommissionReport (100010192) and CanViewCommissionReportByRep (100010194),
    /// and flat-run codes such as ShowCommission (1000120211). No arithmetic links them.
    /// </summary>
    [Description("Can View Commissions")]
    CanViewCommissions = 27,

    [Description("Can View Quick Books")]
    CanViewQuickBooks = 28,

    [Description("Can Manage Channel Settings")]
    CanManageChannelSettings = 29,

    /// <summary>
    /// The Description text is copied exactly from the member name, "Manager" included. Display
    /// text and name match the way the other members do.
    /// </summary>
    [Description("Can Manager Markers Settings")]
    CanManagerMarkersSettings = 30,

    /// <summary>
    /// Codes 31, 32 and 33 cover the sales-by-rep dashboard. As numbers they carry no order or
    /// precedence, so whatever 32 or 33 restricts or allows is decided where they are tested.
    /// ViewOnlyBySalesRep (90000002) and ViewDashboardOnlyBySalesRep (1000120423) are further
    /// values with similar wording.
    /// </summary>
    [Description("View Sales By Rep Dashboard")]
    ViewSalesByRepDashboard = 31,

    [Description("Can View Sales By Rep Dashboard Only By User Sales Rep")]
    CanViewSalesByRepDashboardOnlyByUserSalesRep = 32,

    [Description("Can View Other Sales Reps Dashboard")]
    CanViewOtherSalesRepsDashboard = 33,

    /// <summary>
    /// ViewOffline (36) and OfflineOperations (1000120179) are separate codes, and
    /// POSOfflineRefundOrder (1000120182) is a third.
    /// </summary>
    [Description("View Offline")]
    ViewOffline = 36,

    /// <summary>
    /// CanViewOtherStoresOnPosSales (37) and ViewOtherStoresOnThePOSSalesOnPOS (58) have
    /// near-identical wording but different values, so an equality test on one ignores the other.
    /// </summary>
    [Description("Can View Other Stores On Pos Sales")]
    CanViewOtherStoresOnPosSales = 37,

    /// <summary>
    /// Codes whose names read as restrictions, like this one, are stored exactly like codes whose
    /// names read as grants. The enum carries no sign or polarity, so whether holding 38 limits or
    /// extends a user is decided only by the code that tests for it.
    /// </summary>
    [Description("Can View Only Users From User Registered Store")]
    CanViewOnlyUsersFromUserRegisteredStore = 38,

    [Description("Can Manage Discount Campaigns")]
    CanManageDiscountCampaigns = 39,

    [Description("Can View Banking")]
    CanViewBanking = 40,

    [Description("Can Manage Notification Settings")]
    CanManageNotificationSettings = 41,

    [Description("Can Manage Ltl Settings")]
    CanManageLtlSettings = 42,

    [Description("Can View Web Portal")]
    CanViewWebPortal = 43,

    /// <summary>
    /// The Description has no "Can" prefix, but the member name does. Code that maps descriptions
    /// back to members must use the attribute text as it stands.
    /// </summary>
    [Description("View Purchasing And Receiving Dashboard")]
    CanViewPurchasingAndReceivingDashboard = 44,

    /// <summary>
    /// CanViewShippingDashboard (45) and OpenShippingDashboardTabByDefault (90000008) name the same
    /// dashboard but are independent values. Holding 90000008 without 45 is therefore
    /// representable.
    /// </summary>
    [Description("Can View Shipping Dashboard")]
    CanViewShippingDashboard = 45,

    /// <summary>
    /// CanViewAccountReceivableDashboard (46), CanViewArCommandCenter (100007223) and
    /// ShowAccountReceivable (1000120203) cover related ground with three unrelated numbers.
    /// </summary>
    [Description("Can View Account Receivable Dashboard")]
    CanViewAccountReceivableDashboard = 46,

    /// <summary>
    /// The ecommerce daily transaction sync settings (47) and the ecommerce sync settings (50) are
    /// two codes three apart, with the merchant codes 48 and 49 between them. Neither implies the
    /// other.
    /// </summary>
    [Description("Can Manage Ecommerce Daily Transaction Sync Settings")]
    CanManageEcommerceDailyTransactionSyncSettings = 47,

    [Description("Can Manage Merchant Settings")]
    CanManageMerchantSettings = 48,

    [Description("Can Manage Store Merchant Settings")]
    CanManageStoreMerchantSettings = 49,

    [Description("Can Manage Ecommerce Sync Settings")]
    CanManageEcommerceSyncSettings = 50,

    [Description("Can View Keyboard Shortcuts")]
    CanViewKeyboardShortcuts = 51,

    [Description("Can Manage File Storage")]
    CanManageFileStorage = 52,

    /// <summary>
    /// This Description keeps "CRM" in capitals as the name does. CanManageCrmCompanySettings
    /// (10000248) and CrmView (1000120437) write "Crm", so case-sensitive text matching has to keep
    /// each form as written.
    /// </summary>
    [Description("Can Manage Brand CRM")]
    CanManageBrandCRM = 53,

    [Description("Can Manage Inventory CRM")]
    CanManageInventoryCRM = 54,

    [Description("Can View Taxable Discount")]
    CanViewTaxableDiscount = 55,

    [Description("Can View Form Builder")]
    CanViewFormBuilder = 56,

    /// <summary>
    /// The name spells "POS" in capitals, so Enum.Parse with its default case-sensitive comparison
    /// rejects "ViewPosSalesDashboardOnPos"; only the ignoreCase overload accepts it. Many later
    /// names mix "Pos" and "POS" the same way. The code is also separate from ViewPosSalesDashboard
    /// (21).
    /// </summary>
    [Description("View POS Sales Dashboard on POS")]
    ViewPOSSalesDashboardOnPOS = 57,

    [Description("View Other Stores on the POS Sales on POS")]
    ViewOtherStoresOnThePOSSalesOnPOS = 58,

    /// <summary>
    /// The desktop variant here (59) and CanBulkApplyTagsOnPOS (1000003130) are separate codes. The
    /// flat-run ApplyTags (1000120312) and AssignTags (1000120313) are separate values as well.
    /// </summary>
    [Description("Can Bulk Apply Tags On Desktop")]
    CanBulkApplyTagsOnDesktop = 59,

    [Description("Can View Reports On Mobile")]
    CanViewReportsOnMobile = 60,

    /// <summary>
    /// CanManageUserRolesOnTheDesktop (61) is a different number from CanManageUserRoles (1). The
    /// flat run adds EditUserRoles (1000120171) and ViewUserRoles (1000120288), and none of the
    /// four values is derived from another.
    /// </summary>
    [Description("Can Manage User Roles On The Desktop")]
    CanManageUserRolesOnTheDesktop = 61,

    [Description("Can Invite Customer To Marketplace")]
    CanInviteCustomerToMarketplace = 62,

    /// <summary>
    /// This Description writes "CanView TaxCode" as run-together words, unlike the spaced wording
    /// most members use. Any exact-text matching has to keep that spelling.
    /// </summary>
    [Description("CanView TaxCode Price Settings")]
    CanViewTaxCodePriceSettings = 63,

    /// <summary>
    /// The view (63) and edit (64) codes for these settings are adjacent general codes.
    /// CanImportTaxCodePriceSettings (100009830) lives among the dictionary codes, so an import
    /// check uses that nine-digit value, not 65, which is CanViewEmailLogs.
    /// </summary>
    [Description("CanEdit TaxCode Price Settings")]
    CanEditTaxCodePriceSettings = 64,

    [Description("Can View Email Logs")]
    CanViewEmailLogs = 65,

    [Description("Can Download Desktop Version")]
    CanDownloadDesktopVersion = 66,

    [Description("Can Export Import Customers For Discount Campaigns")]
    CanExportImportCustomersForDiscountCampaigns = 67,

    [Description("Can Use Deploy Checker")]
    CanUseDeployChecker = 68,

    [Description("View Onboarding Dashboard")]
    ViewOnboardingDashboard = 69,

    /// <summary>
    /// The Description begins with "Can" but the name does not. The display text "Can View Public
    /// Files" therefore differs from the name ViewPublicFiles, and Enum.Parse on the display text
    /// fails.
    /// </summary>
    [Description("Can View Public Files")]
    ViewPublicFiles = 70,

    /// <summary>
    /// OpenDashboardByDefault (71) and the tab defaults 90000007 to 90000010 are separate values.
    /// Code choosing a start page can receive any combination of them.
    /// </summary>
    [Description("Open Dashboard By Default")]
    OpenDashboardByDefault = 71,

    [Description("Can View Qb Syncer Settings")]
    CanViewQbSyncerSettings = 72,

    [Description("Can View Sync Settings")]
    CanViewSyncSettings = 73,

    [Description("Can Manage Report Builder")]
    CanManageReportBuilder = 74,

    [Description("Can View Email Integration")]
    CanViewEmailIntegration = 75,

    [Description("Can View Communications")]
    CanViewCommunications = 76,

    /// <summary>
    /// 77 is the largest general code, and in numeric order the next member is
    /// CanViewPurchaseOrders at 10000001. A range test such as value &gt;= 0 &amp;&amp; value &lt;=
    /// 77 therefore selects exactly the general band, leaving out None.
    /// </summary>
    [Description("Can View All Communications")]
    CanViewAllCommunications = 77,

    /// <summary>
    /// Group codes start here. They follow the pattern of a seven-digit group prefix plus a running
    /// suffix written as decimal digits, not added. For example, prefix 1000000 with suffix 1 gives
    /// 10000001.
    /// </summary>
    [Description("Can View Purchase Orders")]
    CanViewPurchaseOrders = 10000001,

    /// <summary>
    /// Worked example of the group pattern: prefix 1000000 followed by suffix 2 gives the digits
    /// 10000002. The suffix is written after the prefix as text, so the same prefix with suffix 12
    /// gives the nine-digit 100000012.
    /// </summary>
    [Description("Can Manage Purchase Orders")]
    CanManagePurchaseOrders = 10000002,

    [Description("Can Manage Suggest Po")]
    CanManageSuggestPo = 10000003,

    [Description("Can Open Purchase Order Edit")]
    CanOpenPurchaseOrderEdit = 10000004,

    /// <summary>
    /// Suffix 5 of the purchase order prefix (10000005) is not used, so suffix 6 follows suffix 4,
    /// which is CanOpenPurchaseOrderEdit (10000004).
    /// </summary>
    [Description("Can View Item Amount On Purchase Order")]
    CanViewItemAmountOnPurchaseOrder = 10000006,

    [Description("Can Manage Purchase Schedule")]
    CanManagePurchaseSchedule = 10000007,

    [Description("Can View Payments On Purchase Order")]
    CanViewPaymentsOnPurchaseOrder = 10000008,

    [Description("Can View Other Users On Purchase Order")]
    CanViewOtherUsersOnPurchaseOrder = 10000009,

    /// <summary>
    /// When the suffix reaches two digits it is appended, not added: prefix 1000000 with suffix 10
    /// gives 100000010. So this code is numerically larger than 10000009 by about 90 million, and
    /// numeric order does not follow suffix order.
    /// </summary>
    [Description("Can Export Purchase Orders")]
    CanExportPurchaseOrders = 100000010,

    //Purchase Order Flow
    [Description("Can Manage Draft Purchase Order")]
    CanManageDraftPurchaseOrder = 100000011,

    /// <summary>
    /// 100000012 differs from CanManagePurchaseOrdersRequests (10000012) only by one extra zero.
    /// The nine-digit form is purchase order prefix 1000000 with suffix 12, and the eight-digit
    /// form is prefix 1000001 with suffix 2.
    /// </summary>
    [Description("Can View Customer On Po List")]
    CanViewCustomerOnPoList = 100000012,

    /// <summary>
    /// Likewise, 100000013 here and CanViewOtherStoresOnThePoRequests (10000013) share every digit
    /// except one zero. A miscounted zero selects the other permission without any error.
    /// </summary>
    [Description("Can View Sale Order On Po List")]
    CanViewSaleOrderOnPoList = 100000013,

    [Description("Can Import Purchase Orders")]
    CanImportPurchaseOrders = 100000014,

    /// <summary>
    /// CanCreatePoDraftOnPos (100000015) and CanCreateToDraftOnPos (10000549) in the transfer order
    /// block have similar names but unrelated values.
    /// </summary>
    [Description("Can Create Po Draft On Pos")]
    CanCreatePoDraftOnPos = 100000015,

    /// <summary>
    /// The name writes "PO" in capitals while the Description writes "Po". Case-sensitive text
    /// matching against one form does not find the other.
    /// </summary>
    [Description("Can Delete Po Requests")]
    CanDeletePORequests = 100000016,

    /// <summary>
    /// Suffix 17 (100000017) is the highest purchase order code. The requests run that follows in
    /// the source begins at 10000011, which is numerically far smaller.
    /// </summary>
    [Description("Can View Item Price On Purchase Order")]
    CanViewItemPriceOnPurchaseOrder = 100000017,

    /// <summary>
    /// 10000011 is a different number from 100000011 (CanManageDraftPurchaseOrder). The two differ
    /// by one digit, so check the digit count when you copy a code.
    /// </summary>
    [Description("Can View Purchase Orders Requests")]
    CanViewPurchaseOrdersRequests = 10000011,

    /// <summary>
    /// Read as prefix 1000001 with suffix 2, the requests codes form their own run of suffixes 1 to
    /// 3 (10000011 to 10000013). That prefix is the one just above the purchase order prefix
    /// 1000000.
    /// </summary>
    [Description("Can Manage Purchase Orders Requests")]
    CanManagePurchaseOrdersRequests = 10000012,

    /// <summary>
    /// The Description contains the run-together word "Thepo" while the name reads "ThePo". The
    /// text has to be matched exactly as written, including that word.
    /// </summary>
    [Description("Can View Other Stores On Thepo Requests")]
    CanViewOtherStoresOnThePoRequests = 10000013,

    /// <summary>
    /// 10001101 sits on its own, away from the purchase order codes. It does not follow the
    /// prefix-plus-suffix run around it, so do not derive neighbours from it.
    /// </summary>
    [Description("View Accept And Charge Button")]
    ViewAcceptAndChargeButton = 10001101,

    /// <summary>
    /// Sale order codes use prefix 1000003. Suffixes 1 to 8 give eight-digit codes (10000031 to
    /// 10000038); 7 is not used.
    /// </summary>
    [Description("Can View Sale Order")]
    CanViewSaleOrder = 10000031,

    /// <summary>
    /// Worked example for sale orders: prefix 1000003 followed by suffix 2 gives 10000032.
    /// </summary>
    [Description("Can Manage Sale Order")]
    CanManageSaleOrder = 10000032,

    /// <summary>
    /// The Description says "Profit An Loss", matching the name. The later
    /// ManageSaleOrderProfitAndLoss (1000003160) is a different value spelled with "And".
    /// </summary>
    [Description("Can Show Sale Order Profit An Loss")]
    CanShowSaleOrderProfitAnLoss = 10000033,

    [Description("Can View Sale History")]
    CanViewSaleHistory = 10000034,

    /// <summary>
    /// CanViewDraftSo (10000035) and CanViewDraftSOTab (1000120456) are separate values, and their
    /// names also differ in case ("So" against "SO").
    /// </summary>
    [Description("Can View Draft So")]
    CanViewDraftSo = 10000035,

    [Description("Can View Sale Orders In Process")]
    CanViewSaleOrdersInProcess = 10000036,

    /// <summary>
    /// Suffix 9 of the sale order prefix (10000039) is not used, so after 10000038 the sequence
    /// continues with the two-digit suffix 10.
    /// </summary>
    [Description("Can Edit Pricing On Sale Order")]
    CanEditPricingOnSaleOrder = 10000038,

    /// <summary>
    /// The sale order suffix moves to two digits here: prefix 1000003 with suffix 10 gives
    /// 100000310, which follows 10000038 in the sequence even though it is about ten times larger.
    /// </summary>
    [Description("Can Manage Tax On Sale Order")]
    CanManageTaxOnSaleOrder = 100000310,

    /// <summary>
    /// The concatenated codes cannot be split back unambiguously. 100000311 reads as prefix 1000003
    /// with suffix 11, but the same digits also read as CanViewSaleOrder (10000031) followed by 1.
    /// Group membership comes from the declaration and cannot be recovered from the number.
    /// </summary>
    [Description("Can Add Discount On Sale Order")]
    CanAddDiscountOnSaleOrder = 100000311,

    //START:bulk process sale order
    [Description("Can Bulk Process Sale Order")]
    CanBulkProcessSaleOrder = 100000312,

    /// <summary>
    /// This is prefix 1000003 with suffix 115, giving 1000003115. It is declared inside the bulk
    /// process block, but numerically it falls between CanBulkDeleteOnPOS (1000003114) and
    /// CanEditSaleOrderOnPayment (1000003116). Declaration order has no effect on the value.
    /// </summary>
    [Description("Can Bulk Delete On Sale Order List")]
    CanBulkDeleteOnSaleOrderList = 1000003115,
    //END:bulk process sale order

    [Description("Can View Other Store")]
    CanViewOtherStore = 100000313,

    /// <summary>
    /// CanReturnWithoutReceipt (100000314), CanMakeReturnByReceipt (100000328),
    /// CanReturnMoreThanReceipt (100000329) and CanReturnWithoutAdminVerificationPopupOnPos
    /// (100000338) are four separate return-related codes. The enum relates them only by value.
    /// </summary>
    [Description("Can Return Without Receipt")]
    CanReturnWithoutReceipt = 100000314,

    /// <summary>
    /// Suffix 15 (100000315) is not used, so 316 follows 314.
    /// </summary>
    [Description("Can View All Vendor Types")]
    CanViewAllVendorTypes = 100000316,

    /// <summary>
    /// The vendor classes A, B and C take three consecutive suffixes, 17 to 19 (100000317 to
    /// 100000319). Each is its own code, so an equality test for class B is not met by class A.
    /// </summary>
    [Description("Can View Item Cost For Vendor Class A")]
    CanViewItemCostForVendorClassA = 100000317,

    [Description("Can View Item Cost For Vendor Class B")]
    CanViewItemCostForVendorClassB = 100000318,

    [Description("Can View Item Cost For Vendor Class C")]
    CanViewItemCostForVendorClassC = 100000319,

    /// <summary>
    /// CanVoidSalesOrder (100000320) and the flat-run VoidSaleOrder (1000120366) differ in spelling
    /// ("Sales" against "Sale") and in value, so they are distinct members.
    /// </summary>
    [Description("Can Void Sales Order")]
    CanVoidSalesOrder = 100000320,

    /// <summary>
    /// Item-level discount (100000321) is a separate code from order-level discount,
    /// CanAddDiscountOnSaleOrder (100000311). The distance of ten suffixes between them carries no
    /// meaning in the enum.
    /// </summary>
    [Description("Can Add Discount On Sale Order Item")]
    CanAddDiscountOnSaleOrderItem = 100000321,

    [Description("Can Remove Preset Discount Sale Order Item")]
    CanRemovePresetDiscountSaleOrderItem = 100000322,

    /// <summary>
    /// CanOpenDrawer (100000323) and ViewOpenDrawerOnPos (100000351) both concern the drawer but
    /// are two codes, and either can be held without the other.
    /// </summary>
    [Description("Can Open Drawer")]
    CanOpenDrawer = 100000323,

    /// <summary>
    /// The name writes "MISC" and "POS" in capitals, exactly as the Description does, so the text
    /// and the name differ here only in spacing.
    /// </summary>
    [Description("Can Add Not Found Item By MISC On POS")]
    CanAddNotFoundItemByMISCOnPOS = 100000324,

    [Description("Can Change Store On Gift Card")]
    CanChangeStoreOnGiftCard = 100000325,

    /// <summary>
    /// Suffix 26 (100000326) is not used.
    /// </summary>
    [Description("Can Print Shelf Label")]
    CanPrintShelfLabel = 100000327,

    [Description("Can Make Return By Receipt")]
    CanMakeReturnByReceipt = 100000328,

    [Description("Can Return More Than Receipt")]
    CanReturnMoreThanReceipt = 100000329,

    /// <summary>
    /// The Description joins "MaxValue" into one word, as the name does, and exact-text matches
    /// must keep that form.
    /// </summary>
    [Description("Can Enter Discount More Than MaxValue")]
    CanEnterDiscountMoreThanMaxValue = 100000330,

    /// <summary>
    /// CanViewSoldQtyOnPOS and ViewSoldQtyOnPos (100000358) are separate codes with separate
    /// values, even though their names are alike.
    /// </summary>
    [Description("Can View Sold Qty On POS")]
    CanViewSoldQtyOnPOS = 100000331,

    [Description("Can Remove Shipped Item From PDF Report On Sale Order")]
    CanRemoveShippedItemFromPDFReportOnSaleOrder = 100000332,

    [Description("Can View Other Sales Reps Sale Order List")]
    CanViewOtherSalesRepsSaleOrderList = 100000333,

    [Description("Can View Totals On Sale Order List")]
    CanViewTotalsOnSaleOrderList = 100000334,

    /// <summary>
    /// CanCheckPriceCost (100000335) and ViewCheckPriceCostButton (1000003152) both refer to the
    /// price and cost check but are separate values. 1000003152 is a three-digit suffix under the
    /// same prefix.
    /// </summary>
    [Description("Can Check Price Cost")]
    CanCheckPriceCost = 100000335,

    [Description("Can Bulk Resolve Sale Orders")]
    CanBulkResolveSaleOrders = 100000336,

    /// <summary>
    /// CanSetRateLowerThanPriceLevels (100000337) and
    /// AllowChangingTheRateToLowerThanTheCustomerQuotedPriceOnSaleOrders (1000120302) name related
    /// rate limits with unrelated values.
    /// </summary>
    [Description("Can Set Rate Lower Than PriceLevels")]
    CanSetRateLowerThanPriceLevels = 100000337,

    [Description("Can Return Without Admin Verification Popup On Pos")]
    CanReturnWithoutAdminVerificationPopupOnPos = 100000338,

    [Description("Override Credit Hold Orders On App")]
    OverrideCreditHoldOrdersOnApp = 100000339,

    /// <summary>
    /// The Description runs "SaleOrderView" together, matching the name, and mirrors
    /// CanInvoiceViewChannelOrders (10000066) in the invoice block. The two are separate codes.
    /// </summary>
    [Description("Can SaleOrderView Channel Orders")]
    CanSaleOrderViewChannelOrders = 100000340,

    /// <summary>
    /// The Description says "SalesOrders" while the name says "SaleOrders". A lookup by text and a
    /// lookup by name use different spellings for the same value, 100000341.
    /// </summary>
    [Description("Can View All SalesOrders")]
    CanViewAllSaleOrders = 100000341,

    /// <summary>
    /// These automation codes (suffixes 817 to 819 under prefix 1000008) are declared among the
    /// sale order codes. Their values sit after CanPrintShippingLabelsInItemReceiptFromMobile
    /// (100000816) in the item receipt range.
    /// </summary>
    [Description("Can Author Custom Sql Automation")]
    CanAuthorCustomSqlAutomation = 100000817,

    [Description("Can View Custom Sql Results")]
    CanViewCustomSqlResults = 100000818,

    [Description("Can Manage Automation Center")]
    CanManageAutomationCenter = 100000819,

    /// <summary>
    /// The member name and its Description describe different actions. The value identifies the
    /// permission, the Description supplies the display text, and the name is only the source
    /// identifier.
    /// </summary>
    [Description("Can Add Customer Payment On POS")]
    CanViewCreditPaymentOnPOSSale = 100000342,

    /// <summary>
    /// CanChangeCustomer (100000343) is not tied to CanEditCustomerOnPos (100000361) or
    /// ViewCustomerOnPos (100000362). Each stands only for its own number.
    /// </summary>
    [Description("Can Change Customer")]
    CanChangeCustomer = 100000343,

    [Description("Can Process Sale Order On Web")]
    CanProcessSaleOrderOnWeb = 100000344,

    [Description("Can Add New Order On Pos")]
    CanAddNewOrderOnPos = 100000345,

    /// <summary>
    /// From here to 100000399 most names end in "OnPos" while the Descriptions end in "On POS". A
    /// case-sensitive comparison between a name and its Description fails on that ending even where
    /// the words match.
    /// </summary>
    [Description("Display Print Last Receipt On POS")]
    DisplayPrintLastReceiptOnPos = 100000346,

    /// <summary>
    /// ViewGiftCardOnPos (100000347) and ViewLoadGiftCardsOnPos (100000353) are distinct codes, and
    /// CanChangeStoreOnGiftCard (100000325) is a third.
    /// </summary>
    [Description("View GiftCard On POS")]
    ViewGiftCardOnPos = 100000347,

    [Description("View LoadOrders On POS")]
    ViewLoadOrdersOnPos = 100000348,

    [Description("View LoadDrafts On POS")]
    ViewLoadDraftsOnPos = 100000349,

    [Description("View LoadCreditHold On POS")]
    ViewLoadCreditHoldOnPos = 100000350,

    [Description("View OpenDrawer On POS")]
    ViewOpenDrawerOnPos = 100000351,

    [Description("View Return Mode On POS")]
    ViewReturnModeOnPos = 100000352,

    [Description("View LoadGiftCards On POS")]
    ViewLoadGiftCardsOnPos = 100000353,

    /// <summary>
    /// ViewCashPayoutOnPos (100000354) differs from CanManageCashPayoutOnPOS (100002110) in the
    /// cash register block. Showing the payout and managing it are separate values.
    /// </summary>
    [Description("View CashPayout On POS")]
    ViewCashPayoutOnPos = 100000354,

    [Description("View ChooseRegister On POS")]
    ViewChooseRegisterOnPos = 100000355,

    /// <summary>
    /// ViewEndOfDayOnPos (100000356) and CanManageEndOfDayOnPOS (100002111) are likewise separate
    /// values for the same end-of-day screen.
    /// </summary>
    [Description("View EndOfDay On POS")]
    ViewEndOfDayOnPos = 100000356,

    [Description("View Device Settings On POS")]
    ViewDeviceSettingsOnPos = 100000357,

    [Description("View Sold Qty On POS")]
    ViewSoldQtyOnPos = 100000358,

    [Description("View Mirror On POS")]
    ViewMirrorOnPos = 100000359,

    [Description("View LogOut On POS")]
    ViewLogOutOnPos = 100000360,

    /// <summary>
    /// CanEditCustomerOnPos (100000361) comes before ViewCustomerOnPos (100000362). The edit code
    /// is numbered first, so numeric order does not follow a view-then-edit pattern here.
    /// </summary>
    [Description("Can Edit Customer On POS")]
    CanEditCustomerOnPos = 100000361,

    [Description("View Customer On POS")]
    ViewCustomerOnPos = 100000362,

    [Description("View DeleteCustomer On POS")]
    ViewDeleteCustomerOnPos = 100000363,

    [Description("View PrintTinyLabel On POS")]
    ViewPrintTinyLabelOnPos = 100000364,

    [Description("View PrintGenericLabel On POS")]
    ViewPrintGenericLabelOnPos = 100000365,

    [Description("View OnHoldInfo On POS")]
    ViewOnHoldInfoOnPos = 100000366,

    [Description("View CustomerBalance On POS")]
    ViewCustomerBalanceOnPos = 100000367,

    [Description("View CustomerPhone On POS")]
    ViewCustomerPhoneOnPos = 100000368,

    [Description("View CustomerAddress On POS")]
    ViewCustomerAddressOnPos = 100000369,

    /// <summary>
    /// CanEditCustomerAddressOnPos (100000370) follows ViewCustomerAddressOnPos (100000369). The
    /// two are adjacent but independent.
    /// </summary>
    [Description("Can Edit CustomerAddress On POS")]
    CanEditCustomerAddressOnPos = 100000370,

    [Description("View OrderInfo On POS")]
    ViewOrderInfoOnPos = 100000371,

    [Description("View OrderNumber On POS")]
    ViewOrderNumberOnPos = 100000372,

    [Description("View Date On POS")]
    ViewDateOnPos = 100000373,

    [Description("View ShipDate On POS")]
    ViewShipDateOnPos = 100000374,

    [Description("View Store On POS")]
    ViewStoreOnPos = 100000375,

    [Description("View Rep On POS")]
    ViewRepOnPos = 100000376,

    [Description("View Driver On POS")]
    ViewDriverOnPos = 100000377,

    [Description("View FindOrScanItem On POS")]
    ViewFindOrScanItemOnPos = 100000378,

    [Description("View CheckOtherStores On POS")]
    ViewCheckOtherStoresOnPos = 100000379,

    [Description("View MultipleButton On POS")]
    ViewMultipleButtonOnPos = 100000380,

    [Description("View ColumnSelector On POS")]
    ViewColumnSelectorOnPos = 100000381,

    [Description("View OrderNote On POS")]
    ViewOrderNoteOnPos = 100000382,

    /// <summary>
    /// The four fulfilment actions, walk-in, delivery, pickup and dropship, take suffixes 83 to 86
    /// (100000383 to 100000386), one code each.
    /// </summary>
    [Description("Show WalkInAction On POS")]
    ShowWalkInActionOnPos = 100000383,

    [Description("Show DeliveryAction On POS")]
    ShowDeliveryActionOnPos = 100000384,

    [Description("Show PickupAction On POS")]
    ShowPickupActionOnPos = 100000385,

    [Description("Show DropshipAction On POS")]
    ShowDropshipActionOnPos = 100000386,

    [Description("View PoRequest On POS")]
    ViewPoRequestOnPos = 100000387,

    [Description("View MerchantInfo On POS")]
    ViewMerchantInfoOnPos = 100000388,

    /// <summary>
    /// Suffixes 89 to 92 are four "Show" codes for POS: tax item, discount total, order total and
    /// payment amount.
    /// </summary>
    [Description("Show TaxItem On POS")]
    ShowTaxItemOnPos = 100000389,

    [Description("Show DiscountTotal On POS")]
    ShowDiscountTotalOnPos = 100000390,

    [Description("Show OrderTotal On POS")]
    ShowOrderTotalOnPos = 100000391,

    [Description("Show PaymentAmount On POS")]
    ShowPaymentAmountOnPos = 100000392,

    /// <summary>
    /// CanDeleteOrderOnPos (100000393) and CanBulkDeleteOnPOS (1000003114) are separate codes for
    /// single and bulk delete.
    /// </summary>
    [Description("Can Delete Order On POS")]
    CanDeleteOrderOnPos = 100000393,

    [Description("View ConvertToSo On POS")]
    ViewConvertToSoOnPos = 100000394,

    [Description("View CreditHold On POS")]
    ViewCreditHoldOnPos = 100000395,

    [Description("View SaveDraft On POS")]
    ViewSaveDraftOnPos = 100000396,

    [Description("View Save On POS")]
    ViewSaveOnPos = 100000397,

    [Description("View Discount On POS")]
    ViewDiscountOnPos = 100000398,

    /// <summary>
    /// Suffix 99 (100000399) is the last two-digit sale order suffix, and the next code,
    /// 1000003100, has ten digits.
    /// </summary>
    [Description("View AcceptPayment On POS")]
    ViewAcceptPaymentOnPos = 100000399,

    /// <summary>
    /// The sale order suffix moves to three digits here: prefix 1000003 with suffix 100 gives
    /// 1000003100. These codes are about ten times larger than the two-digit ones, yet they come
    /// straight after suffix 99 (100000399).
    /// </summary>
    [Description("View ItemInfo On POS")]
    ViewItemInfoOnPos = 1000003100,

    [Description("View Return On POS Item")]
    ViewReturnOnPosItem = 1000003101,

    /// <summary>
    /// ViewItemInfoOnPosItem (1000003102) and ViewItemInfoOnPos (1000003100) differ only by the
    /// trailing "Item" in name and Description. They are still two values, two apart.
    /// </summary>
    [Description("View ItemInfo On POS Item")]
    ViewItemInfoOnPosItem = 1000003102,

    [Description("View AddNote On POS Item")]
    ViewAddNoteOnPosItem = 1000003103,

    [Description("View ItemLabel On POS Item")]
    ViewItemLabelOnPosItem = 1000003104,

    [Description("View PrintShelfLabel On POS Item")]
    ViewPrintShelfLabelOnPosItem = 1000003105,

    [Description("View Inventory On POS Item")]
    ViewInventoryOnPosItem = 1000003106,

    /// <summary>
    /// ViewDiscountOnPosItem (1000003107) is the item-level counterpart of ViewDiscountOnPos
    /// (100000398). The order-level code has nine digits and the item-level one ten.
    /// </summary>
    [Description("View Discount On POS Item")]
    ViewDiscountOnPosItem = 1000003107,

    [Description("Can Remove Item On POS")]
    CanRemoveItemOnPos = 1000003108,

    [Description("View Categories On POS")]
    ViewCategoriesOnPos = 1000003109,

    /// <summary>
    /// The Description ends with a trailing space. Exact text comparisons against it must include
    /// that space.
    /// </summary>
    [Description("View Kiosk On POS ")]
    ViewKioskOnPos = 1000003110,

    [Description("View Voucher On POS")]
    ViewVoucherOnPos = 1000003111,

    [Description("View LoadVouchers On POS")]
    ViewLoadVouchersOnPos = 1000003112,

    /// <summary>
    /// CanChangeStoreOnVoucher (1000003113) matches CanChangeStoreOnGiftCard (100000325) in wording
    /// only; the values are different.
    /// </summary>
    [Description("Can Change Store On Voucher")]
    CanChangeStoreOnVoucher = 1000003113,

    [Description("Can BulkDelete On POS")]
    CanBulkDeleteOnPOS = 1000003114,

    [Description("Can Edit Sale Order On Payment")]
    CanEditSaleOrderOnPayment = 1000003116,

    /// <summary>
    /// CanExportSaleOrders (1000003117) and CanImportSaleOrders (1000003124) are separate codes
    /// seven suffixes apart, and export does not imply import.
    /// </summary>
    [Description("Can Export Sale Orders")]
    CanExportSaleOrders = 1000003117,

    [Description("View SettingsColumn On POS")]
    ViewSettingsColumnOnPOS = 1000003118,

    [Description("View ActionColumn On POS")]
    ViewActionColumnOnPOS = 1000003119,

    [Description("View ItemQuickSearch On POS")]
    ViewItemQuickSearchOnPOS = 1000003120,

    [Description("Can Convert ToDraft Closed SaleOrder")]
    CanConvertToDraftClosedSaleOrder = 1000003121,

    [Description("Can Add InventoryAdjustment On POS")]
    CanAddInventoryAdjustmentOnPOS = 1000003122,

    /// <summary>
    /// CanUsePOS (1000003123) is one of several POS entry codes. OpenPosScreen (90000001),
    /// RetailPOSPermission (1000120097) and LimitedPosAccess (1000120317) are defined elsewhere,
    /// and the enum links none of them.
    /// </summary>
    [Description("Can Use POS")]
    CanUsePOS = 1000003123,

    [Description("Can Import Sale Orders")]
    CanImportSaleOrders = 1000003124,

    /// <summary>
    /// The three customer edits on POS, for price level, credit limit and tax, take suffixes 125 to
    /// 127. They are separate from the general CanEditCustomerOnPos (100000361).
    /// </summary>
    [Description("Can Edit Customer Price Level On POS")]
    CanEditCustomerPriceLevelOnPOS = 1000003125,

    [Description("Can Edit Customer Credit Limit On POS")]
    CanEditCustomerCreditLimitOnPOS = 1000003126,

    [Description("Can Edit Customer Tax On POS")]
    CanEditCustomerTaxOnPOS = 1000003127,

    [Description("View Customer List On POS")]
    ViewCustomerListOnPOS = 1000003128,

    /// <summary>
    /// Suffix 129 (1000003129) is not used.
    /// </summary>
    [Description("Can Bulk Apply Tags On POS")]
    CanBulkApplyTagsOnPOS = 1000003130,

    [Description("View Sales Order On POS")]
    ViewSalesOrderOnPOS = 1000003131,

    [Description("View Process Button For Load Hold Orders On POS")]
    ViewProcessButtonForLoadHoldOrdersOnPOS = 1000003132,

    [Description("View CopyOrder Button For Load Hold Orders On POS")]
    ViewCopyOrderButtonForLoadHoldOrdersOnPOS = 1000003133,

    [Description("View CopyOrder Button For SalesOrder")]
    ViewCopyOrderButtonForSalesOrder = 1000003134,

    [Description("View Load Open Orders On POS")]
    ViewLoadOpenOrdersOnPos = 1000003135,

    /// <summary>
    /// The load-open-orders actions print, export, copy, ship and receive-transfer take suffixes
    /// 136 to 140. The flat run repeats two of them, as ShipOrdersOnLoadOpenOrdersOnPos
    /// (1000120332) and ReceiveTransferOrdersOnLoadOpenOrdersOnPos (1000120323), with other values.
    /// </summary>
    [Description("Can Print Orders On Load Open Orders On POS")]
    CanPrintOrdersOnLoadOpenOrdersOnPOS = 1000003136,

    [Description("Can Export Orders On Load Open Orders On POS")]
    CanExportOrdersOnLoadOpenOrdersOnPOS = 1000003137,

    [Description("Can Copy Orders On Load Open Orders On POS")]
    CanCopyOrdersOnLoadOpenOrdersOnPOS = 1000003138,

    [Description("Can Ship Orders On Load Open Orders On POS")]
    CanShipOrdersOnLoadOpenOrdersOnPOS = 1000003139,

    [Description("Can Receive Transfer Orders On Load Open Orders On POS")]
    CanReceiveTransferOrdersOnLoadOpenOrdersOnPOS = 1000003140,

    /// <summary>
    /// Suffixes 141 to 146 cover three override subjects: manual hold, credit hold and past-due
    /// invoices. Each appears twice, once for SO and POS (141 to 143) and once with SHO added (144
    /// to 146). The wider variant is a distinct value, and the enum does not make it include the
    /// narrower one.
    /// </summary>
    [Description("Override Orders For Manual Hold Customers On SO And POS")]
    OverrideOrdersForManualHoldCustomersOnSOAndPOS = 1000003141,

    [Description("Override Orders For Credit Hold Customers On SO And POS")]
    OverrideOrdersForCreditHoldCustomersOnSOAndPOS = 1000003142,

    /// <summary>
    /// This Description writes "CustomersWithPastDue" as one word, while the SHO variant at
    /// 1000003146 writes "CustomersWith Past Due". The two texts differ in spacing beyond the added
    /// "And SHO".
    /// </summary>
    [Description("Override Orders For CustomersWithPastDue Invoices On SO And POS")]
    OverrideOrdersForCustomersWithPastDueInvoicesOnSOAndPOS = 1000003143,

    [Description("Override Orders For Manual Hold Customers On SO And POS And SHO")]
    OverrideOrdersForManualHoldCustomersOnSOAndPOSAndSHO = 1000003144,

    [Description("Override Orders For Credit Hold Customers On SO And POS And SHO")]
    OverrideOrdersForCreditHoldCustomersOnSOAndPOSAndSHO = 1000003145,

    [Description("Override Orders For CustomersWith Past Due Invoices On SO And POS And SHO")]
    OverrideOrdersForCustomersWithPastDueInvoicesOnSOAndPOSAndSHO = 1000003146,

    /// <summary>
    /// CanOverridePaymentsOnAccountForPOS (1000003147) and
    /// CanAddPaymentOnAccountWithoutOverrideInPOS (1000003148) are adjacent. The flat run adds
    /// DoNotVerifyOnAccountPayments (1000120449) and AllowOnAccountPayments (1000120450) as further
    /// separate codes.
    /// </summary>
    [Description("Can Override Payments On Account For POS")]
    CanOverridePaymentsOnAccountForPOS = 1000003147,

    [Description("Can Add Payment On Account Without Override In POS")]
    CanAddPaymentOnAccountWithoutOverrideInPOS = 1000003148,

    /// <summary>
    /// The Description mixes spaced words with the run-together "TaxCodePriceSettingOnSoPos", and
    /// exact text matching has to keep it as written.
    /// </summary>
    [Description("Can Recalculate TaxCodePriceSettingOnSoPos")]
    CanRecalculateTaxCodePriceSettingOnSoPos = 1000003149,

    [Description("Can Ship And Receive Transfers On Pos")]
    CanShipAndReceiveTransfersOnPos = 1000003150,

    /// <summary>
    /// The member name has a "Can" prefix, but the Description starts with "View". Look this
    /// permission up by value or name rather than by text.
    /// </summary>
    [Description("View Tags On POS")]
    CanViewTagsOnPOS = 1000003151,

    [Description("View Check PriceCost Button")]
    ViewCheckPriceCostButton = 1000003152,

    /// <summary>
    /// The Description starts with "Can View" while the name starts with "View". The flat-run
    /// ViewTransferRequest (1000120287) is another value.
    /// </summary>
    [Description("Can View Transfer Request On POS")]
    ViewTransferRequestOnPos = 1000003153,

    /// <summary>
    /// The Description splits "Over Payment" while the name writes "Overpayment".
    /// PosAllowOverpaymentCheck (1000120298) and NotAuthorizedCheckOverpayment (1000120299) are
    /// further codes on the same subject with unrelated values.
    /// </summary>
    [Description("Can Make Over Payment By Check On POS")]
    CanMakeOverpaymentByCheckOnPOS = 1000003154,

    /// <summary>
    /// The Description omits the word "Button" that the name contains. The same holds for the
    /// ship-and-invoice code at 1000003156.
    /// </summary>
    [Description("Can View Create Invoice On So Edit")]
    CanViewCreateInvoiceButtonOnSoEdit = 1000003155,

    [Description("Can View Ship And Invoice On So Edit")]
    CanViewShipAndInvoiceButtonOnSoEdit = 1000003156,

    /// <summary>
    /// AllowGiveChangeForCheckPaymentsOnPOS (1000003157) and NotAuthorizedGiveChange (1000120300)
    /// read as opposites but are independent values. Nothing in the enum stops a user from holding
    /// both.
    /// </summary>
    [Description("Allow Give Change For Check Payments On POS")]
    AllowGiveChangeForCheckPaymentsOnPOS = 1000003157,

    [Description("View Save Button On Processed Pos")]
    ViewSaveButtonOnProcessedPos = 1000003158,

    [Description("View Reallocate Button On Ship PopUp In POS")]
    ViewReallocateButtonOnShipPopUpInPOS = 1000003159,

    /// <summary>
    /// The Description copies the run-together member name instead of using spaced words.
    /// </summary>
    [Description("ManageSaleOrderProfitAndLoss")]
    ManageSaleOrderProfitAndLoss = 1000003160,

    /// <summary>
    /// The Description copies the run-together member name, unlike the spaced Description of
    /// ViewCustomerTypeOnPos just below.
    /// </summary>
    [Description("CanViewItemCostPopupOnSoAndPOS")]
    CanViewItemCostPopupOnSoAndPOS = 1000003161,

    [Description("View Customer Type On Pos")]
    ViewCustomerTypeOnPos = 1000003162,

    [Description("Can View Payment Tab On SO Edit")]
    CanViewPaymentTabOnSOEdit = 1000003163,

    /// <summary>
    /// The mobile sale order payment codes take suffixes 164 to 167: a general code, then one each
    /// for credit card, check and cash. The specific codes are not implied by 1000003164.
    /// </summary>
    [Description("Can Add Payments On Mobile SO")]
    CanAddPaymentsOnMobileSO = 1000003164,

    [Description("Can Add Credit Card Payment On Mobile SO")]
    CanAddCreditCardPaymentOnMobileSO = 1000003165,

    [Description("Can Add Check Payment On Mobile SO")]
    CanAddCheckPaymentOnMobileSO = 1000003166,

    [Description("Can Add Cash Payment On Mobile SO")]
    CanAddCashPaymentOnMobileSO = 1000003167,

    /// <summary>
    /// The Description has no "Can" prefix ("View SpecialOrders On POS"), while the name has one.
    /// </summary>
    [Description("View SpecialOrders On POS")]
    CanViewSpecialOrdersOnPOS = 1000003168,

    [Description("Can View RoundUpItemsButton On POS")]
    CanViewRoundUpItemsButtonOnPOS = 1000003169,

    [Description("Can Edit Sale Orders On Mobile")]
    CanEditSaleOrdersOnMobile = 1000003170,

    [Description("Can View Import Ship Qty On Excel")]
    CanViewImportShipQtyOnExcel = 1000003171,

    [Description("View Move On Hold Button On So Quickview")]
    ViewMoveOnHoldButtonOnSoQuickView = 1000003172,

    /// <summary>
    /// The Description contains two spaces between "Release" and "Hold", so an exact comparison
    /// with single spacing does not match.
    /// </summary>
    [Description("Can Release  Hold So When Company Setting Is On")]
    CanReleaseHoldSoWhenCompanySettingIsOn = 1000003173,

    [Description("Can Change Sale Order Date")]
    CanChangeSaleOrderDate = 1000003174,

    /// <summary>
    /// CanEditSOWithLinkedPickOrder (1000003175) and the two document-print codes at 1000003176 and
    /// 1000003177 have flat-run counterparts. These are EDIT_SO_WITH_LINKED_PICK_ORDER (1000120025)
    /// and the two EDIT_SO_IF_DOCUMENTS_PRINT members (1000120023, 1000120024). The pairs share
    /// wording only.
    /// </summary>
    [Description("Can Edit SO With Linked PickOrder")]
    CanEditSOWithLinkedPickOrder = 1000003175,

    /// <summary>
    /// The name writes "Printon" with a lower-case "o" while the Description writes "Print On".
    /// Enum.Parse needs the name exactly as written, or the ignoreCase overload.
    /// </summary>
    [Description("Can Edit SO If Documents Print On The Shipping Schedule")]
    CanEditSOIfDocumentsPrintonTheShippingSchedule = 1000003176,

    [Description("Can Edit SO SHO If Documents Print On The Routes List")]
    CanEditSOSHOIfDocumentsPrintOnTheRoutesList = 1000003177,

    /// <summary>
    /// CanEditScheduledShipDateOnSOQuickView (1000003178) pairs with
    /// CanEditScheduledShipDateOnSHOQuickView (100000529) in the ship order block. One has ten
    /// digits and the other nine, and they are separate values.
    /// </summary>
    [Description("Can Edit Scheduled Ship Date On SOQuick View")]
    CanEditScheduledShipDateOnSOQuickView = 1000003178,

    [Description("Can Edit Routed Sale Orders On Mobile")]
    CanEditRoutedSaleOrdersOnMobile = 1000003179,

    [Description("Can Enable Contract Locked Order")]
    CanEnableContractLockedOrder = 1000003180,

    /// <summary>
    /// 1000003181 is the highest sale order code. The flat-run OverrideDepositPaymentRequired
    /// (1000120475) covers similar ground under another value.
    /// </summary>
    [Description("Override Required Sale Order Deposit")]
    OverrideRequiredSaleOrderDeposit = 1000003181,

    /// <summary>
    /// Ship order codes use prefix 1000005. Suffix 5 and suffix 19 are not used.
    /// </summary>
    [Description("Can View Ship Order")]
    CanViewShipOrder = 10000051,

    /// <summary>
    /// Worked example: ship order prefix 1000005 followed by suffix 2 gives 10000052.
    /// </summary>
    [Description("Can Manage Ship Order")]
    CanManageShipOrder = 10000052,

    [Description("Can Open Links On Ship Order")]
    CanOpenLinksOnShipOrder = 10000053,

    [Description("Can Open Invoice On Ship Order")]
    CanOpenInvoiceOnShipOrder = 10000054,

    [Description("Can Change Column Selector Settings On Ship Order")]
    CanChangeColumnSelectorSettingsOnShipOrder = 10000056,

    [Description("Can Schedule Ship Order")]
    CanScheduleShipOrder = 10000057,

    [Description("Can Schedule Confirmation Ship Order")]
    CanScheduleConfirmationShipOrder = 10000058,

    [Description("Can View Ship Order Schedule Details")]
    CanViewShipOrderScheduleDetails = 10000059,

    /// <summary>
    /// Prefix 1000005 with suffix 10 gives 100000510, continuing after 10000059.
    /// </summary>
    [Description("Can See Ship Order Total")]
    CanSeeShipOrderTotal = 100000510,

    [Description("Can View Shipping Schedule")]
    CanViewShippingSchedule = 100000511,

    [Description("Can View Shipping Schedule Attention")]
    CanViewShippingScheduleAttention = 100000512,

    [Description("Can Bulk Resolve On Shipping Schedule")]
    CanBulkResolveOnShippingSchedule = 100000513,

    /// <summary>
    /// CanEditUnitPerCaseOnShipOrder (100000514) and the flat-run CanEditUnitPerCaseOnShipOrders
    /// (1000120413) differ by a trailing "s" in the name and by their values.
    /// CanEditUnitPerCaseOnTransferOrder (10000543) is a third code.
    /// </summary>
    [Description("Can Edit UnitPerCase On Ship Order")]
    CanEditUnitPerCaseOnShipOrder = 100000514,

    [Description("Can View Channel Orders On The Shipping Schedule")]
    CanViewChannelOrdersOnTheShippingSchedule = 100000515,

    [Description("Can View Channel Orders On The Shipping Schedule For ECommerce")]
    CanViewChannelOrdersOnTheShippingScheduleForECommerce = 100000516,

    [Description("Can Export Ship Order")]
    CanExportShipOrder = 100000517,

    /// <summary>
    /// The Description and the name both write "ECommercer", so matching either text has to keep
    /// that spelling. The nearby CanViewChannelOrdersOnTheShippingScheduleForECommerce writes
    /// "ECommerce".
    /// </summary>
    [Description("Can Export Ship Order For ECommercer")]
    CanExportShipOrderForECommercer = 100000518,

    [Description("Ship Order Delivery Flow")]
    ShipOrderDeliveryFlow = 100000520,

    [Description("Can View Other SaleReps Shipping Schedule")]
    CanViewOtherSaleRepsShippingSchedule = 100000521,

    /// <summary>
    /// The Description writes "ShippingFor E-commerce" with a hyphen and a run-together word, while
    /// the name writes "ShippingForEcommerce".
    /// </summary>
    [Description("Can View ShippingFor E-commerce")]
    CanViewShippingForEcommerce = 100000522,

    [Description("Can ShipAnd ReceiveTransfers From ShipOrder")]
    CanShipAndReceiveTransfersFromShipOrder = 100000523,

    /// <summary>
    /// CanFillShipQtyMoreThanOrderQtyOnShipOrder (100000524) and the flat-run
    /// IncreaseMoreThanOrderQty (1000120414) are separate values with related wording.
    /// </summary>
    [Description("Can Fill ShipQty More Than OrderQty On ShipOrder")]
    CanFillShipQtyMoreThanOrderQtyOnShipOrder = 100000524,

    [Description("Can View All Unscheduled Tabs On Shipping Schedule")]
    CanViewAllUnscheduledTabsShippingSchedule = 100000525,

    [Description("Can View Hold Order Bucket On Shipping Schedule")]
    CanViewHoldOrderBucketOnShippingSchedule = 100000526,

    [Description("Can Ship Orders In Hold Status")]
    CanShipOrdersInHoldStatus = 100000527,

    [Description("View Totals On The Shipping Schedule")]
    ViewTotalsOnTheShippingSchedule = 100000528,

    [Description("Can Edit Scheduled Ship Date On SHOQuick View")]
    CanEditScheduledShipDateOnSHOQuickView = 100000529,

    [Description("Can Send Shipping Schedule To BulkPurchasing")]
    CanSendShippingScheduleToBulkPurchasing = 100000530,

    [Description("Require ShippingConfirmation Before Printing PackingSlip")]
    RequireShippingConfirmationBeforePrintingPackingSlip = 100000531,

    /// <summary>
    /// 100000532 is the highest ship order code in this enum.
    /// </summary>
    [Description("Override Required Payment Before Shipping")]
    OverrideRequiredPaymentBeforeShipping = 100000532,

    /// <summary>
    /// Invoice codes use prefix 1000006. Two-digit suffixes start at 100000610.
    /// </summary>
    [Description("Can View Invoice")]
    CanViewInvoice = 10000061,

    /// <summary>
    /// Worked example: invoice prefix 1000006 followed by suffix 2 gives 10000062.
    /// </summary>
    [Description("Can Manage Invoice")]
    CanManageInvoice = 10000062,

    /// <summary>
    /// The Description spells "Profit An Loss" as the sale order code does, while the bill code at
    /// 100000413 spells "Profit And Loss".
    /// </summary>
    [Description("Can Show Invoice Profit An Loss")]
    CanShowInvoiceProfitAnLoss = 10000063,

    [Description("Can View Totals On Invoice List")]
    CanViewTotalsOnInvoiceList = 10000064,

    [Description("Can View Other Sales Reps Invoice List")]
    CanViewOtherSalesRepsInvoiceList = 10000065,

    /// <summary>
    /// CanInvoiceViewChannelOrders (10000066) and CanSaleOrderViewChannelOrders (100000340) follow
    /// the same wording pattern but belong to different prefixes and have unrelated values.
    /// </summary>
    [Description("Can Invoice View Channel Orders")]
    CanInvoiceViewChannelOrders = 10000066,

    [Description("Can Export Invoices")]
    CanExportInvoices = 10000067,

    [Description("Can Import Invoices")]
    CanImportInvoices = 10000068,

    [Description("Can Upload Payments")]
    CanUploadPayments = 10000069,

    /// <summary>
    /// Suffix 10 under prefix 1000006 gives 100000610. It shares its leading digits 1000006 with
    /// CanViewEmailTemplates (10000601), yet it is about ten times larger.
    /// </summary>
    [Description("Can View Deposit On Invoice")]
    CanViewDepositOnInvoice = 100000610,

    [Description("Can Add New Invoice Without So")]
    CanAddNewInvoiceWithoutSo = 100000611,

    [Description("Can Convert Approved Invoice Back To InReview")]
    CanConvertApprovedInvoiceBackToInReview = 100000612,

    /// <summary>
    /// Bill payment codes use prefix 1000045 (10000451 and 10000452). This is a different prefix
    /// from bills, which use 1000004.
    /// </summary>
    [Description("Can view bill payments")]
    CanViewBillPayments = 10000451,
    
    /// <summary>
    /// This Description and the one above it write "manage" and "view" in lower case after "Can",
    /// unlike most Descriptions here. Case-sensitive text matching must keep that form.
    /// </summary>
    [Description("Can manage bill payments")]
    CanManageBillPayments = 10000452,

    /// <summary>
    /// Item receipt codes use prefix 1000008. Suffixes 4 and 8 are not used. The two-digit range
    /// continues at 100000810 and runs up to 816, with the automation codes above taking 817 to
    /// 819.
    /// </summary>
    [Description("Can View Item Receipts")]
    CanViewItemReceipts = 10000081,

    /// <summary>
    /// Worked example: item receipt prefix 1000008 followed by suffix 2 gives 10000082.
    /// </summary>
    [Description("Can Manage Item Receipts")]
    CanManageItemReceipts = 10000082,

    [Description("Can Show OpenPurchaseOrder Bucket On Item Receipt")]
    CanShowOpenPurchaseOrderBucketOnItemReceipt = 10000083,

    [Description("Can Open Links On Item Receipt")]
    CanOpenLinksOnItemReceipt = 10000085,

    [Description("Can Open Bill On Item Receipt")]
    CanOpenBillOnItemReceipt = 10000086,

    [Description("Can Process Item Receipt")]
    CanProcessItemReceipt = 10000087,

    /// <summary>
    /// Suffix 9 (10000089) is the last one-digit item receipt suffix.
    /// CanViewItemAmountOnPurchaseOrder (10000006) is the matching purchase order code, with an
    /// unrelated value.
    /// </summary>
    [Description("Can View Item Amount On Item Receipt")]
    CanViewItemAmountOnItemReceipt = 10000089,

    /// <summary>
    /// The Description copies the run-together member name, so a spaced form of the same words
    /// would not match it.
    /// </summary>
    [Description("CanManageItemReturnBucket")]
    CanManageItemReturnBucket = 100000810,

    [Description("Can View Ship Order On Item Receipt List")]
    CanViewShipOrderOnItemReceiptList = 100000811,

    [Description("Can View Customer On Open Po Item ReceiptList")]
    CanViewCustomerOnOpenPoItemReceiptList = 100000812,

    [Description("Can View SaleOrder On Open Po Item Receipt List")]
    CanViewSaleOrderOnOpenPoItemReceiptList = 100000813,

    [Description("View Extended Item Receipt Scan")]
    ViewExtendedItemReceiptScan = 100000814,

    [Description("Can Export Item Receipts")]
    CanExportItemReceipts = 100000815,

    /// <summary>
    /// The Description says "On Item ReceiptFrom Mobile" while the name says
    /// "InItemReceiptFromMobile". The two differ in a word and in spacing.
    /// </summary>
    [Description("Can Print Shipping Labels On Item ReceiptFrom Mobile")]
    CanPrintShippingLabelsInItemReceiptFromMobile = 100000816,

    /// <summary>
    /// Vendor codes use prefix 1000064, with two-digit suffixes from 100006410.
    /// </summary>
    [Description("Can View Vendors")]
    CanViewVendors = 10000641,

    /// <summary>
    /// Worked example: vendor prefix 1000064 followed by suffix 2 gives 10000642.
    /// </summary>
    [Description("Can Manage Vendors")]
    CanManageVendors = 10000642,

    [Description("Can View Vendor Cost History")]
    CanViewVendorCostHistory = 10000643,

    [Description("Can Export Vendors")]
    CanExportVendors = 10000644,

    [Description("Can View Vendor Center")]
    CanViewVendorCenter = 10000645,

    /// <summary>
    /// ExtendedVendorManage (10000646) and ExtendedCustomerManage (100007211) share a naming
    /// pattern, but their values come from different prefixes.
    /// </summary>
    [Description("Extended Vendor Manage")]
    ExtendedVendorManage = 10000646,

    [Description("Can Import Vendors")]
    CanImportVendors = 10000647,

    [Description("Can Manage Payment Term For Vendor")]
    CanManagePaymentTermForVendor = 10000648,

    [Description("Can Manage Payment Term For Vendor Flow Orders")]
    CanManagePaymentTermForVendorFlowOrders = 10000649,

    /// <summary>
    /// Suffix 10 under prefix 1000064 gives 100006410. It follows 10000649 in sequence while being
    /// about ten times larger.
    /// </summary>
    [Description("View Vendor Code Instead Of Display Name")]
    ViewVendorCodeInsteadOfDisplayName = 100006410,

    [Description("Can View Restricted Vendor")]
    CanViewRestrictedVendor = 100006411,

    [Description("Can View Vendor Hidden From Purchasing")]
    CanViewVendorHiddenFromPurchasing = 100006412,

    /// <summary>
    /// Vendor credit codes use prefix 1000020.
    /// </summary>
    [Description("Can View Vendor Credits")]
    CanViewVendorCredits = 10000201,

    /// <summary>
    /// Worked example: vendor credit prefix 1000020 followed by suffix 2 gives 10000202.
    /// </summary>
    [Description("Can Manage Vendor Credits")]
    CanManageVendorCredits = 10000202,

    [Description("Can View Deleted Vendor Credits")]
    CanViewDeletedVendorCredits = 10000203,

    [Description("Can Import Vendor Credits")]
    CanImportVendorCredits = 10000204,

    [Description("Can Edit Tag On Vendor Credit")]
    CanEditTagOnVendorCredit = 10000205,

    [Description("Can Approve Vendor Credit")]
    CanApproveVendorCredit = 10000206,

    /// <summary>
    /// The drop ship codes use prefix 1000016 (10000161 and 10000162), although they are declared
    /// inside the vendor credit block. The flat-run DropShipConsole (1000120166) and
    /// DropShipOrderIntake (1000120167) are separate values.
    /// </summary>
    [Description("Can View DropShip")]
    CanViewDropShip = 10000161,

    [Description("Can Manage DropShip")]
    CanManageDropShip = 10000162,

    /// <summary>
    /// Bill codes use prefix 1000004. Suffix 10 gives 100000410, which sits well above 10000049
    /// numerically.
    /// </summary>
    [Description("Can View Bills")]
    CanViewBills = 10000041,

    /// <summary>
    /// Worked example: bill prefix 1000004 followed by suffix 2 gives 10000042.
    /// </summary>
    [Description("Can Manage Bills")]
    CanManageBills = 10000042,

    [Description("Can View Deleted Bills")]
    CanViewDeletedBills = 10000043,

    [Description("Can Export Bills")]
    CanExportBills = 10000044,

    /// <summary>
    /// These bucket permissions have Descriptions that copy the run-together member names.
    /// </summary>
    [Description("CanManageProformaBucketOnBillList")]
    CanManageProformaBucketOnBillList = 10000045,

    [Description("CanManageAllBucketOnBillList")]
    CanManageAllBucketOnBillList = 10000046,

    [Description("CanManageInReviewBucketOnBillList")]
    CanManageInReviewBucketOnBillList = 10000047,

    [Description("CanManagePaidBucketOnBillList")]
    CanManagePaidBucketOnBillList = 10000048,

    /// <summary>
    /// CanBulkApproveBills (10000049) and CanApproveBills (100000411) are separate codes. Holding
    /// the bulk code does not match an equality test for the single-approve code.
    /// </summary>
    [Description("Can Bulk Approve Bills")]
    CanBulkApproveBills = 10000049,

    [Description("Can Import Bills")]
    CanImportBills = 100000410,

    [Description("Can Approve Bills")]
    CanApproveBills = 100000411,

    [Description("Can Add New Bill Without Po Or Irc")]
    CanAddNewBillWithoutPoOrIrc = 100000412,

    /// <summary>
    /// CanViewBillProfitAndLoss (100000413) and the flat-run ViewingBillProfitLoss (1000120142) are
    /// separate codes with related wording.
    /// </summary>
    [Description("Can View Bill Profit And Loss")]
    CanViewBillProfitAndLoss = 100000413,

    /// <summary>
    /// User task codes use prefix 1000024.
    /// </summary>
    [Description("Can View User Task")]
    CanViewUserTask = 10000241,

    /// <summary>
    /// The Description says "View Manage" while the member name says only Manage.
    /// </summary>
    [Description("Can View Manage User Task")]
    CanManageUserTask = 10000242,

    /// <summary>
    /// Worked example: user task prefix 1000024 followed by suffix 3 gives 10000243.
    /// </summary>
    [Description("Can Open Links On User Tasks")]
    CanOpenLinksOnUserTasks = 10000243,

    [Description("Can Delete User Task")]
    CanDeleteUserTask = 10000244,

    [Description("Can View Other Users User Task List")]
    CanViewOtherUsersUserTaskList = 10000245,

    [Description("Prefill User Name On User Task List")]
    PrefillUserNameOnUserTaskList = 10000246,

     /// <summary>
     /// The extra leading space before this attribute is only whitespace and has no effect on the
     /// member or its value.
     /// </summary>
     [Description("Can Manage Auto Follow Rules")]
    CanManageAutoFollowRules = 10000247,

    [Description("Can Manage Crm Company Settings")]
    CanManageCrmCompanySettings = 10000248,

    /// <summary>
    /// Inventory adjustment codes use prefix 1000011.
    /// </summary>
    [Description("Can View InventoryAdjustment")]
    CanViewInventoryAdjustment = 10000111,

    /// <summary>
    /// The inventory adjustment codes here (10000111 to 10000114) are separate from
    /// CanAddInventoryAdjustmentOnPOS (1000003122). The flat-run InventoryAdjustment (1000120174),
    /// InventoryAdjustmentPermission_Create (1000120086) and PosPerformInventoryAdjustment
    /// (1000120480) are separate too.
    /// </summary>
    [Description("Can Manage InventoryAdjustment")]
    CanManageInventoryAdjustment = 10000112,

    [Description("Can View Inventory Adjustment On POS")]
    CanViewInventoryAdjustmentOnPOS = 10000113,

    [Description("Can Manage Inventory Adjustment On POS")]
    CanManageInventoryAdjustmentOnPOS = 10000114,

    /// <summary>
    /// Both payment Descriptions end with a trailing space, which exact text matching must keep.
    /// </summary>
    [Description("Can View Payments ")]
    CanViewPayments = 10000171,

    [Description("Can Manage Payments ")]
    CanManagePayments = 10000172,

    /// <summary>
    /// Payment codes use prefix 1000017 (10000171 to 10000179). Unlike the two Descriptions just
    /// above, this one has no trailing space.
    /// </summary>
    [Description("Can Delete Payment")]
    CanDeletePayment = 10000173,

    [Description("Can Receive Cash Payments")]
    CanReceiveCashPayments = 10000174,

    [Description("CanSaveRefundForChargedPayment")]
    CanSaveRefundForChargedPayment = 10000175,

    /// <summary>
    /// The Description contains single quote characters around "Deposit To". They are part of the
    /// text and have to be kept, or escaped wherever the text is embedded in another string.
    /// </summary>
    [Description("View 'Deposit To' Dropdown On Payment Part")]
    ViewDepositToDropdownOnPaymentPart = 10000176,

    /// <summary>
    /// The three "CanAccept" Descriptions, for credit card, check and credit payments, join
    /// "CanAccept" into one word and then use spaces. Text matching must follow that exact form.
    /// </summary>
    [Description("CanAccept CreditCard Payment")]
    CanAcceptCreditCardPayment = 10000177,

    [Description("CanAccept Check Payment")]
    CanAcceptCheckPayment = 10000178,

    [Description("CanAccept Credit Payment")]
    CanAcceptCreditPayment = 10000179,

    //Pick Order
    [Description("Can View Pick Orders")]
    CanViewPickOrders = 10000661,

    /// <summary>
    /// Pick order codes use prefix 1000066: followed by suffix 2 it gives 10000662. Two-digit
    /// suffixes continue from 100006610 to 100006613.
    /// </summary>
    [Description("Can Manage Pick Orders")]
    CanManagePickOrders = 10000662,

    [Description("Can Pick And Ship Pick Orders")]
    CanPickAndShipPickOrders = 10000663,

    [Description("Can View Pick Orders On Mobile")]
    CanViewPickOrdersOnMobile = 10000664,

    [Description("Can Manage Pick Orders On Mobile")]
    CanManagePickOrdersOnMobile = 10000665,

    /// <summary>
    /// The Description copies the run-together member name rather than using spaced words.
    /// </summary>
    [Description("CanAddNewItemsOnPickOrder")]
    CanAddNewItemsOnPickOrder = 10000666,

    [Description("Can View Pick And Assign Pallet Button")]
    CanViewPickAndAssignPalletButton = 10000667,

    [Description("Can View Save And Picked Button On Mobile And Desktop")]
    CanViewSaveAndPickedButtonOnMobileAndDesktop = 10000668,

    [Description("Can View Other Pickers On Pick Orders On Mobile And Desktop")]
    CanViewOtherPickersOnPickOrdersOnMobileAndDesktop = 10000669,

    [Description("Can Pick And Split Pick Orders")]
    CanPickAndSplitPickOrders = 100006610,

    [Description("Can View Other Checkers On Pick Orders On Mobile And Desktop")]
    CanViewOtherCheckersOnPickOrdersOnMobileAndDesktop = 100006611,

    [Description("Can Delete Line From So On Mobile")]
    CanDeleteLineFromSoOnMobile = 100006612,

    [Description("Can Substitute Items On Mobile")]
    CanSubstituteItemsOnMobile = 100006613,

    /// <summary>
    /// Customer codes use prefix 1000072, running to suffix 25 (100007225).
    /// </summary>
    [Description("Can View Customers")]
    CanViewCustomers = 10000721,

    /// <summary>
    /// Worked example: customer prefix 1000072 followed by suffix 2 gives 10000722.
    /// </summary>
    [Description("Can Manage Customers")]
    CanManageCustomers = 10000722,

    [Description("Can View Customers On Mobile")]
    CanViewCustomersOnMobile = 10000723,

    [Description("Can Manage Customers On Mobile")]
    CanManageCustomersOnMobile = 10000724,

    [Description("Can View Other SalesReps Customer List")]
    CanViewOtherSalesRepsCustomerList = 10000725,

    [Description("Can View Total Amount On Customer List")]
    CanViewTotalAmountOnCustomerList = 10000726,

    [Description("Can View Channel Customers")]
    CanViewChannelCustomers = 10000727,

    [Description("Can Update Anonymous Customer")]
    CanUpdateAnonymousCustomer = 10000728,

    [Description("Can Export Customers")]
    CanExportCustomers = 10000729,

    [Description("Can View Customer Center")]
    CanViewCustomerCenter = 100007210,

    [Description("Extended Customer Manage")]
    ExtendedCustomerManage = 100007211,

    [Description("Can Export Customer Transactions")]
    CanExportCustomerTransactions = 100007212,

    /// <summary>
    /// 100007213 is this member's value. The flat-run member UC100007213 carries the same digits in
    /// its name and Description but has the value 1000120436. Parsing those digits as a number
    /// leads here, not to that member.
    /// </summary>
    [Description("Can Add Edit CustomerDiscount")]
    CanAddEditCustomerDiscount = 100007213,

    [Description("Can Import Customers")]
    CanImportCustomers = 100007214,

    [Description("Can Import Customer Payments")]
    CanImportCustomerPayments = 100007215,

    [Description("Can Manage Payment Term For Customer")]
    CanManagePaymentTermForCustomer = 100007216,

    [Description("Can Manage Payment Term For Customer Flow Orders")]
    CanManagePaymentTermForCustomerFlowOrders = 100007217,

    [Description("Can Import Customer Items")]
    CanImportCustomerItems = 100007218,

    [Description("Can Export Customer Items")]
    CanExportCustomerItems = 100007219,

    [Description("Can Import Customer Contacts")]
    CanImportCustomerContacts = 100007220,

    [Description("Can Merge Customers")]
    CanMergeCustomers = 100007221,

    [Description("Can View Customer Total Balances")]
    CanViewCustomerTotalBalances = 100007222,

    [Description("Can View AR Command Center")]
    CanViewArCommandCenter = 100007223,

    [Description("Manage Customer Ignore Past Due")]
    ManageCustomerIgnorePastDue = 100007224,

    [Description("Allow Bulk Payment Allocation")]
    AllowBulkPaymentAllocation = 100007225,

    /// <summary>
    /// Customer credit codes use prefix 1000009.
    /// </summary>
    [Description("Can View Customer Credits")]
    CanViewCustomerCredits = 10000091,

    /// <summary>
    /// Worked example: customer credit prefix 1000009 followed by suffix 2 gives 10000092. Suffix 9
    /// (10000099) is not used.
    /// </summary>
    [Description("Can Manage Customer Credits")]
    CanManageCustomerCredits = 10000092,

    [Description("Can View Deleted Customer Credits")]
    CanViewDeletedCustomerCredits = 10000093,

    /// <summary>
    /// The Description says "SalesRep" while the name says "SalesReps".
    /// </summary>
    [Description("Can View Other SalesRep Customer Credits")]
    CanViewOtherSalesRepsCustomerCredits = 10000094,

    [Description("Can Export Customer Credits")]
    CanExportCustomerCredits = 10000095,

    [Description("Can Import Customer Credits")]
    CanImportCustomerCredits = 10000096,

    [Description("CanBulkApprove Customer Credits")]
    CanBulkApproveCustomerCredits = 10000097,

    /// <summary>
    /// AllowRefundForCustomerCredits (10000098) is separate from the flat-run
    /// CustomerCreditPermission_Create (1000120081) and PayCustomerCredit (1000120441).
    /// </summary>
    [Description("Allow Refund For Customer Credits")]
    AllowRefundForCustomerCredits = 10000098,

    /// <summary>
    /// Transfer order codes use prefix 1000054, with two-digit suffixes from 100005410.
    /// </summary>
    [Description("Can View Transfer Orders")]
    CanViewTransferOrders = 10000541,

    /// <summary>
    /// Worked example: transfer order prefix 1000054 followed by suffix 2 gives 10000542.
    /// </summary>
    [Description("Can Manage Transfer Orders")]
    CanManageTransferOrders = 10000542,

    [Description("Can Edit UnitPerCase On Transfer Order")]
    CanEditUnitPerCaseOnTransferOrder = 10000543,

    [Description("Can View Other Stores Transfer Order")]
    CanViewOtherStoresTransferOrder = 10000544,

    [Description("Can View Other Users Transfer Order")]
    CanViewOtherUsersTransferOrder = 10000545,

    [Description("View Transfer And Receive Transfer Order Button")]
    ViewTransferAndReceiveTransferOrderButton = 10000546,

    [Description("View Save And Process Transfer Order Button")]
    ViewSaveAndProcessTransferOrderButton = 10000547,

    [Description("Can Update Processed Transfer Order")]
    CanUpdateProcessedTransferOrder = 10000548,

    /// <summary>
    /// CanCreateToDraftOnPos (10000549) and CanCreatePoDraftOnPos (100000015) share wording but not
    /// a prefix.
    /// </summary>
    [Description("Can Create To Draft On Pos")]
    CanCreateToDraftOnPos = 10000549,

    [Description("Can Print Transfer Orders")]
    CanPrintTransferOrders = 100005410,

    [Description("Can Export Transfer Orders")]
    CanExportTransferOrders = 100005411,

    [Description("Can Copy Transfer Orders")]
    CanCopyTransferOrders = 100005412,

    [Description("Can Ship Transfer Orders")]
    CanShipTransferOrders = 100005413,

    [Description("Can Receive Transfer Orders")]
    CanReceiveTransferOrders = 100005414,

    /// <summary>
    /// The Description joins "SaveAndShipTransferOrderButton" into one word after "View".
    /// </summary>
    [Description("View SaveAndShipTransferOrderButton")]
    ViewSaveAndShipTransferOrderButton = 100005415,

    [Description("Can Import Transfer Orders")]
    CanImportTransferOrders = 100005416,

    /// <summary>
    /// Inventory count codes use prefix 1000059.
    /// </summary>
    [Description("Can View Inventory Count")]
    CanViewInventoryCount = 10000591,

    /// <summary>
    /// The inventory count codes 10000591 to 10000593 are separate from the flat-run
    /// InventoryCounting (1000120175) and InventoryCountOrderPermission_Create (1000120087).
    /// </summary>
    [Description("Can Manage Inventory Count")]
    CanManageInventoryCount = 10000592,

    [Description("Can View Inventory Count Request")]
    CanViewInventoryCountRequest = 10000593,

    /// <summary>
    /// Cash register codes use prefix 1000021. The desktop and POS variants are separate codes, so
    /// granting one does not grant the other.
    /// </summary>
    [Description("Can Manage Cash Register")]
    CanManageCashRegister = 10000211,

    [Description("Can Overwrite Cash Register Open Balance")]
    CanOverwriteCashRegisterOpenBalance = 10000212,

    [Description("Can Close End Of Day From Different Computer")]
    CanCloseEndOfDayFromDifferentComputer = 10000213,

    /// <summary>
    /// The Description writes "Cashpayout" with a lower-case "p" while the name writes
    /// "CashPayout". The POS variant at 100002110 uses the same text form.
    /// </summary>
    [Description("CanManageCashpayout")]
    CanManageCashPayout = 10000214,

    [Description("CanManageEndOfDay")]
    CanManageEndOfDay = 10000215,

    [Description("Can Manage Cash Registers Dictionary")]
    CanManageCashRegistersDictionary = 10000216,

    [Description("Can Manage Cash Register On POS")]
    CanManageCashRegisterOnPOS = 10000217,

    [Description("Can Overwrite Cash Register Open Balance On POS")]
    CanOverwriteCashRegisterOpenBalanceOnPOS = 10000218,

    [Description("Can Close End Of Day From Different Computer On POS")]
    CanCloseEndOfDayFromDifferentComputerOnPOS = 10000219,

    /// <summary>
    /// Suffix 10 under prefix 1000021 gives 100002110, so the POS payout code follows 10000219 in
    /// sequence.
    /// </summary>
    [Description("CanManageCashpayout On POS")]
    CanManageCashPayoutOnPOS = 100002110,

    [Description("CanManageEndOfDay On POS")]
    CanManageEndOfDayOnPOS = 100002111,

    [Description("Can Manage Cash Registers Dictionary On POS")]
    CanManageCashRegistersDictionaryOnPOS = 100002112,

    [Description("Can View End Of Day Register Report")]
    CanViewEndOfDayRegisterReport = 100002113,

    [Description("Can View Register Detail Report")]
    CanViewRegisterDetailReport = 100002114,

    /// <summary>
    /// 100002115 is the highest cash register code. The flat-run CanCloseAllRegisters (1000120447),
    /// AccessAllCashRegisters (1000120484) and CanCloseRemote (1000120485) are further, unrelated
    /// values.
    /// </summary>
    [Description("Can Close Cash Register With Discrepancy")]
    CanCloseCashRegisterWithDiscrepancy = 100002115,

    /// <summary>
    /// Item codes use prefix 1000055, running to suffix 25 (100005525).
    /// </summary>
    [Description("Can View ItemList")]
    CanViewItemList = 10000551,

    /// <summary>
    /// Worked example: item prefix 1000055 followed by suffix 2 gives 10000552.
    /// </summary>
    [Description("Can Manage Item")]
    CanManageItem = 10000552,

    [Description("Can Add New Item")]
    CanAddNewItem = 10000553,

    /// <summary>
    /// CanViewItemCost (10000554) is separate from UiViewItemCost (1000120128), ViewItemCost
    /// (1000120130) and PdmReadItemActualCost (1000120479). Each is compared on its own value.
    /// </summary>
    [Description("Can View ItemCost")]
    CanViewItemCost = 10000554,

    [Description("Can Manage Item Configuration")]
    CanManageItemConfiguration = 10000555,

    [Description("Display AutoSuggest Setting On MovementForm")]
    DisplayAutoSuggestSettingOnMovementForm = 10000556,

    [Description("Can View Movements")]
    CanViewMovements = 10000557,

    [Description("Can View Replenishment On MovementForm")]
    CanViewReplenishmentOnMovementForm = 10000558,

    [Description("Can Check Stock On Mobile App")]
    CanCheckStockOnMobileApp = 10000559,

    [Description("Can Print LabelOn Mobile App")]
    CanPrintLabelOnMobileApp = 100005510,

    [Description("Can Push Items To OtherSystems")]
    CanPushItemsToOtherSystems = 100005511,

    [Description("Can View Item Location Search Form")]
    CanViewItemLocationSearchForm = 100005512,

    [Description("Can Export Items")]
    CanExportItems = 100005513,

    [Description("Can View Item Quick Search")]
    CanViewItemQuickSearch = 100005514,

    [Description("Can Print Item Labels")]
    CanPrintItemLabels = 100005515,

    [Description("Can Bulk Item Price Update")]
    CanBulkItemPriceUpdate = 100005516,

    [Description("Can Manage Landed Cost")]
    CanManageLandedCost = 100005517,

    /// <summary>
    /// CanViewItemQuickSearchOnPOS (100005518) and ViewItemQuickSearchOnPOS (1000003120) differ by
    /// "Can" in the name and have unrelated values.
    /// </summary>
    [Description("Can View Item Quick Search On POS")]
    CanViewItemQuickSearchOnPOS = 100005518,

    [Description("Can Bulk Delete Items")]
    CanBulkDeleteItems = 100005519,

    [Description("Can View EditItemButton On The Item QuickView")]
    CanViewEditItemButtonOnTheItemQuickView = 100005520,

    [Description("CanView PriceChecker On App")]
    CanViewPriceCheckerOnApp = 100005521,

    /// <summary>
    /// The Description begins with "Can View" but the name begins with "View". Names and
    /// Descriptions in this block follow no single rule, so neither can be derived from the other.
    /// </summary>
    [Description("Can View Dimension Items")]
    ViewDimensionItems = 100005522,

    [Description("Can Manage Dimensions")]
    CanManageDimensions = 100005523,

    [Description("Can Manage Item LastCost Based On Vendor")]
    ManageItemLastCostBasedOnVendor = 100005524,

    /// <summary>
    /// 100005525 is the highest item code. Its Description also begins with "Can" where the name
    /// does not.
    /// </summary>
    [Description("Can View ProductList")]
    ViewProductList = 100005525,

    /// <summary>
    /// Deposit codes use prefix 1000032 and are separate from the sale order prefix 1000003
    /// (10000321 as against 100000321 further up). The digit count tells them apart.
    /// </summary>
    [Description("Can Make Deposit")]
    CanMakeDeposit = 10000321,

    /// <summary>
    /// The deposit codes are 10000321 and 10000322. The flat-run AddNewEditDeposit (1000120147),
    /// DepositApproval (1000120165) and ViewDeposit (1000120280) are separate values.
    /// </summary>
    [Description("Can Export Deposits List")]
    CanExportDepositsList = 10000322,

    /// <summary>
    /// Slt codes use prefix 1000062. Suffixes 1 and 7 are not used.
    /// </summary>
    [Description("Can View Slt")]
    CanViewSlt = 10000622,

    /// <summary>
    /// Worked example: Slt prefix 1000062 followed by suffix 3 gives 10000623.
    /// </summary>
    [Description("Can Manage Slt")]
    CanManageSlt = 10000623,

    [Description("Can Open Slt Edit")]
    CanOpenSltEdit = 10000624,

    [Description("Can Open MarineTraffic Vessel")]
    CanOpenMarineTrafficVessel = 10000625,

    [Description("Can View COGS On Slt")]
    CanViewCOGSOnSlt = 10000626,

    [Description("Can Export Shipment Load Tracking Orders")]
    CanExportShipmentLoadTrackingOrders = 10000628,

    /// <summary>
    /// Email template codes use prefix 1000060.
    /// </summary>
    [Description("Can View Email Templates")]
    CanViewEmailTemplates = 10000601,

    /// <summary>
    /// CanViewEmailTemplates (10000601) and CanViewInvoice (10000061) differ by one inserted zero.
    /// 10000601 is prefix 1000060 with suffix 1, not an invoice code.
    /// </summary>
    [Description("Can Manage Email Templates")]
    CanManageEmailTemplates = 10000602,

    /// <summary>
    /// Quote request codes use prefix 1000079.
    /// </summary>
    [Description("Can View Other Sales Reps Quote Requests")]
    CanViewOtherSalesRepsQuoteRequests = 10000791,

    /// <summary>
    /// The quote request codes are declared in order 791, 792, 793 and 794, with the view code
    /// (10000793) after the other-sales-reps and export codes. The view code is therefore not the
    /// lowest value of its group.
    /// </summary>
    [Description("Can Export Quote Requests")]
    CanExportQuoteRequests = 10000792,

    [Description("Can View Quote Requests")]
    CanViewQuoteRequests = 10000793,

    [Description("Quote Reject Reason Edit")]
    QuoteRejectReasonEdit = 10000794,

    /// <summary>
    /// 10000891 stands alone under prefix 1000089. It is not part of the item codes, where
    /// CanViewMovements is 10000557.
    /// </summary>
    [Description("Can View Other Stores On Movement")]
    CanViewOtherStoresOnMovement = 10000891,

    //START:reports

    [Description("Can View Reports")]
    CanViewReports = 10001011,

    /// <summary>
    /// Worked example: report prefix 1000101 followed by suffix 2 gives 10001012. CanViewReports
    /// (10001011) and ViewAcceptAndChargeButton (10001101) hold the same digits with one adjacent
    /// pair swapped, so that slip turns a report code into an unrelated member.
    /// </summary>
    [Description("Can View Sales Transaction Report")]
    CanViewSalesTransactionReport = 10001012,

    [Description("Can View Customer Transaction By ItemDetail Report")]
    CanViewCustomerTransactionByItemDetailReport = 10001013,

    [Description("Can View Customer Transaction Total By Payment Type Report")]
    CanViewCustomerTransactionTotalByPaymentTypeReport = 10001014,

    [Description("Can View Item SoldHistory Report")]
    CanViewItemSoldHistoryReport = 10001015,

    [Description("Can View Sold By Vendor Report")]
    CanViewSoldByVendorReport = 10001016,

    [Description("Can View Tax Report")]
    CanViewTaxReport = 10001017,

    [Description("Can View Gift Certificates Report")]
    CanViewGiftCertificatesReport = 10001018,

    [Description("Can View Sales By Customer Summary Report")]
    CanViewSalesByCustomerSummaryReport = 10001019,

    /// <summary>
    /// The Description copies the member name and ends with a trailing space.
    /// </summary>
    [Description("CanViewSalesCustomerDetailReport ")]
    CanViewSalesCustomerDetailReport = 100010110,

    [Description("Can View Sales By Item Summary Report")]
    CanViewSalesByItemSummaryReport = 100010111,

    [Description("Can View Sales By Item Detail Report")]
    CanViewSalesByItemDetailReport = 100010112,

    [Description("Can View Sales By Rep Summary Report")]
    CanViewSalesByRepSummaryReport = 100010113,

    [Description("Can View Sales By Rep Detail Report")]
    CanViewSalesByRepDetailReport = 100010114,

    [Description("Can View Customer Balance Summary Report")]
    CanViewCustomerBalanceSummaryReport = 100010115,

    [Description("Can View Customer Balance Detail Report")]
    CanViewCustomerBalanceDetailReport = 100010116,

    [Description("Can View Payments By Customer Summary Report")]
    CanViewPaymentsByCustomerSummaryReport = 100010117,

    [Description("Can View Payments By Customer Detail Report")]
    CanViewPaymentsByCustomerDetailReport = 100010118,

    [Description("Can View Payments By Rep Summary Report")]
    CanViewPaymentsByRepSummaryReport = 100010119,

    [Description("Can View Payments By RepDetail Report")]
    CanViewPaymentsByRepDetailReport = 100010120,

    [Description("Can View Collection Report")]
    CanViewCollectionReport = 100010121,

    [Description("Can View Daily Sales Order Summary Report")]
    CanViewDailySalesOrderSummaryReport = 100010122,

    /// <summary>
    /// The Description contains a slash in "A/R". The later AccessARAgingSummaryReport (1000120010)
    /// is a separate value whose Description writes "AR".
    /// </summary>
    [Description("Can View A/R Aging Summary Report")]
    CanViewARAgingSummaryReport = 100010123,

    /// <summary>
    /// The Description splits "To Pay" as "ToP ay", and an exact match has to reproduce that
    /// spacing.
    /// </summary>
    [Description("Can View Avg Days ToP ay Report")]
    CanViewAvgDaysToPayReport = 100010124,

    [Description("Can View Item Not Reserved Qty Report")]
    CanViewItemNotReservedQtyReport = 100010125,

    /// <summary>
    /// Both the Description and the name spell "Summery", so lookups by name and by text use that
    /// spelling.
    /// </summary>
    [Description("Can View Sales Summery Report")]
    CanViewSalesSummeryReport = 100010126,

    [Description("Can View Sales By ItemClass Summary Report")]
    CanViewSalesByItemClassSummaryReport = 100010127,

    [Description("Can View Sales By Brand Summary Report")]
    CanViewSalesByBrandSummaryReport = 100010128,

    [Description("Can View Sales By Category Summary Report")]
    CanViewSalesByCategorySummaryReport = 100010129,

    [Description("Can View Sales By Department Summary Report")]
    CanViewSalesByDepartmentSummaryReport = 100010130,

    /// <summary>
    /// The Description splits words in unusual places. Match on value, not on this text.
    /// </summary>
    [Description("Can ViewItem DetailP And LReport")]
    CanViewItemDetailPAndLReport = 100010131,

    [Description("Can View Daily Payment Summary Report")]
    CanViewDailyPaymentSummaryReport = 100010132,

    [Description("Can View Sales By CustomerType Summary Report")]
    CanViewSalesByCustomerTypeSummaryReport = 100010133,

    [Description("Can View Bills By Vendor Summary Report")]
    CanViewBillsByVendorSummaryReport = 100010134,

    [Description("Can View Bills By Vendor Detail Report")]
    CanViewBillsByVendorDetailReport = 100010135,

    [Description("Can View Payments By Vendor Summary Report")]
    CanViewPaymentsByVendorSummaryReport = 100010136,

    [Description("Can View Payments By Vendor Detail Report")]
    CanViewPaymentsByVendorDetailReport = 100010137,

    [Description("Can View Payments Daily Vendor Summary Report")]
    CanViewPaymentsDailyVendorSummaryReport = 100010138,

    [Description("Can View Item Receipts Summary Report")]
    CanViewItemReceiptsSummaryReport = 100010139,

    [Description("Can View Item Receipts Detail Report")]
    CanViewItemReceiptsDetailReport = 100010140,

    [Description("Can View Slt Summary Report")]
    CanViewSltSummaryReport = 100010141,

    [Description("Can View Slt Detail Report")]
    CanViewSltDetailReport = 100010142,

    [Description("Can View Open Draft Purchase Orders Report")]
    CanViewOpenDraftPurchaseOrdersReport = 100010143,

    [Description("Can View Purchase OrderRequests Report")]
    CanViewPurchaseOrderRequestsReport = 100010144,

    [Description("Can View QuickBooks Vendor Report")]
    CanViewQuickBooksVendorReport = 100010145,

    [Description("Can View QuickBooks Customer Report")]
    CanViewQuickBooksCustomerReport = 100010146,

    [Description("Can View Open Draft Sale Orders Report")]
    CanViewOpenDraftSaleOrdersReport = 100010147,

    [Description("Can View Daily SoldBy Vendor Report")]
    CanViewDailySoldByVendorReport = 100010148,

    [Description("Can View Daily Transaction Report")]
    CanViewDailyTransactionReport = 100010149,

    [Description("Can View Inventory DetailsReport")]
    CanViewInventoryDetailsReport = 100010150,

    [Description("Can View Purchase OrderItems Report")]
    CanViewPurchaseOrderItemsReport = 100010151,

    /// <summary>
    /// CanViewCostFilterInReports (100010152) is a report code and is not derived from
    /// CanViewItemCost (10000554).
    /// </summary>
    [Description("Can View Cost Filter In Reports")]
    CanViewCostFilterInReports = 100010152,

    [Description("Can View Inventory Valuation Summary Report")]
    CanViewInventoryValuationSummaryReport = 100010153,

    [Description("Can View Inventory Valuation DetailReport")]
    CanViewInventoryValuationDetailReport = 100010154,

    [Description("Can View Negative Inventory Report")]
    CanViewNegativeInventoryReport = 100010155,

    [Description("Can View AP Aging Summary Report")]
    CanViewAPAgingSummaryReport = 100010156,

    [Description("Can View Vendor Balance Summary")]
    CanViewVendorBalanceSummary = 100010157,

    [Description("Can View Vendor Balance Detail")]
    CanViewVendorBalanceDetail = 100010158,

    /// <summary>
    /// The Description runs "ViewOther" together, while the name is CanViewOtherSalesRepsReports.
    /// </summary>
    [Description("Can ViewOther Sales Reps Reports")]
    CanViewOtherSalesRepsReports = 100010159,

    [Description("Can View Inventory Aging Summary Report")]
    CanViewInventoryAgingSummaryReport = 100010160,

    [Description("Can View Inventory Aging Detail Report")]
    CanViewInventoryAgingDetailReport = 100010161,

    [Description("Can View Other Store On NegativeInventory Report")]
    CanViewOtherStoreOnNegativeInventoryReport = 100010162,

    [Description("Can View QuickBooks Customer List Report")]
    CanViewQuickBooksCustomerListReport = 100010163,

    [Description("Can View QuickBooks Vendor List Report")]
    CanViewQuickBooksVendorListReport = 100010164,

    [Description("Can View QuickBooks ItemReport")]
    CanViewQuickBooksItemReport = 100010165,

    [Description("Can View QuickBooks Chart Of Account Report")]
    CanViewQuickBooksChartOfAccountReport = 100010166,

    [Description("Can View Vouchers History Report")]
    CanViewVouchersHistoryReport = 100010167,

    [Description("Can View Daily Store Summary Report")]
    CanViewDailyStoreSummaryReport = 100010168,

    [Description("Can View Sales By Store Summary Report")]
    CanViewSalesByStoreSummaryReport = 100010169,

    [Description("Can View Store Valuation Summary Report")]
    CanViewStoreValuationSummaryReport = 100010170,

    [Description("Can View Item ScanLog Report")]
    CanViewItemScanLogReport = 100010171,

    [Description("Can View Merchant LogReport")]
    CanViewMerchantLogReport = 100010172,

    [Description("Can View Order DeleteLogs Report")]
    CanViewOrderDeleteLogsReport = 100010173,

    [Description("Can View Report Checker")]
    CanViewReportChecker = 100010174,

    [Description("Can Export Reports")]
    CanExportReports = 100010175,

    [Description("Can View POS Daily Transaction Report")]
    CanViewPOSDailyTransactionReport = 100010176,

    [Description("Can View E-Commerce Daily Transaction Report")]
    CanViewEcommerceDailyTransactionReport = 100010177,

    /// <summary>
    /// Suffixes 179 and 180 (100010179 and 100010180) are not used, so the next report code is
    /// 100010181.
    /// </summary>
    [Description("Can View Sales By Item Detail Report POS")]
    CanViewSalesByItemDetailReportPOS = 100010178,

    [Description("Can View Sale OrderAnd Invoice Payment Difference Report")]
    CanViewSaleOrderAndInvoicePaymentDifferenceReport = 100010181,

    [Description("Can View Merchant Online Transactions Report")]
    CanViewMerchantOnlineTransactionsReport = 100010182,

    [Description("Can ShowCommissions On Report")]
    CanShowCommissionsOnReport = 100010183,

    /// <summary>
    /// The Description adds "of SalesBy Rep", which the name CanViewPaymentsSummaryReport does not
    /// carry.
    /// </summary>
    [Description("Can View Payments Summary Report of SalesBy Rep")]
    CanViewPaymentsSummaryReport = 100010184,

    [Description("Can View Sales By ColorSummary Report")]
    CanViewSalesByColorSummaryReport = 100010185,

    [Description("Can View Sales By Size Summary Report")]
    CanViewSalesBySizeSummaryReport = 100010186,

    [Description("Can View Receiving By Vendor Summary Report")]
    CanViewReceivingByVendorSummaryReport = 100010187,

    [Description("Can View Receiving By Vendor Detail Report")]
    CanViewReceivingByVendorDetailReport = 100010188,

    [Description("Can View Receiving By Item Summary Report")]
    CanViewReceivingByItemSummaryReport = 100010189,

    [Description("Can View Receiving By Item Detail Report")]
    CanViewReceivingByItemDetailReport = 100010190,

    /// <summary>
    /// The Description ends in "Report" but the name CanViewCommissionSettings does not.
    /// </summary>
    [Description("Can View Commission Settings Report")]
    CanViewCommissionSettings = 100010191,

    [Description("Can View Commission Report")]
    CanViewCommissionReport = 100010192,

    /// <summary>
    /// The Description says "Sales By Aging Report" while the name is CanViewSalesAgingReport.
    /// </summary>
    [Description("Can View Sales By Aging Report")]
    CanViewSalesAgingReport = 100010193,

    [Description("Can View Commission Report By Rep")]
    CanViewCommissionReportByRep = 100010194,

    [Description("Can View Commission Rule Mapping")]
    CanViewCommissionRuleMapping = 100010195,

    /// <summary>
    /// This code sits inside the reports markers and takes report suffix 196. The markers are plain
    /// comments, so only the value places it.
    /// </summary>
    [Description("Can Manage Memorize Recurring")]
    CanManageMemorizeRecurring = 100010196,

    /// <summary>
    /// 100010197 is the highest report code.
    /// </summary>
    [Description("Can View Expiration Date Report")]
    CanViewExpirationDateReport = 100010197,
    //END:reports

    //START:Palletes

    [Description("Can Manage Pallets")]
    CanManagePallets = 10000941,

    /// <summary>
    /// Pallet codes use prefix 1000094 (10000941 to 10000945). The flat-run ShipViaPallet
    /// (1000120146) and WarehouseMovementsAllowToGeneratePallet (1000120297) are separate.
    /// </summary>
    [Description("Can Quick Ship By Pallets")]
    CanQuickShipByPallets = 10000942,

    [Description("Can Quick Receive By Pallets")]
    CanQuickReceiveByPallets = 10000943,

    [Description("View Ship All Pallets From SHO Checkbox")]
    ViewShipAllPalletsFromShoCheckbox = 10000944,

    [Description("Can Create Multiple Pallets")]
    CanCreateMultiplePallets = 10000945,

    //END:Palletes

    //START:routes

    [Description("Can View Routes")]
    CanViewRoutes = 10000971,

    /// <summary>
    /// Route codes use prefix 1000097 (10000971 to 10000975). PrefillTruckDriverOnRoutes (90000013)
    /// belongs to the 90000001 series instead.
    /// </summary>
    [Description("Can Manage Routes")]
    CanManageRoutes = 10000972,

    [Description("Can View Other Truck Drivers On Routes")]
    CanViewOtherTruckDriversOnRoutes = 10000973,

    [Description("Can Add New Routes On Mobile")]
    CanAddNewRoutesOnMobile = 10000974,

    [Description("Can Edit Routes On Mobile")]
    CanEditRoutesOnMobile = 10000975,

    //END:routes

    [Description("Open Pos Screen")]
    OpenPosScreen = 90000001,

    /// <summary>
    /// The 90000001 series uses plain consecutive numbers, not a prefix and suffix: 90000002 is
    /// simply one more than OpenPosScreen.
    /// </summary>
    [Description("View Only By Sales Rep")]
    ViewOnlyBySalesRep = 90000002,

    /// <summary>
    /// 90000019 is declared here, out of numeric order. It is the highest code in this series, and
    /// declaration order does not affect it.
    /// </summary>
    [Description("View Only By Alt Sales Rep")]
    ViewOnlyByAltSalesRep = 90000019,

    [Description("Prefill User Store")]
    PrefillUserStore = 90000003,

    [Description("Auto Open Mirror Screen On Pos")]
    AutoOpenMirrorScreenOnPos = 90000004,

    /// <summary>
    /// PrefillUserName (90000005) and PrefillUserNameOnUserTaskList (10000246) are separate codes.
    /// The same holds for PrefillUserStore (90000003) and its item variants 90000016 and 90000017.
    /// </summary>
    [Description("Prefill User Name")]
    PrefillUserName = 90000005,

    [Description("Auto Open Kiosk On Pos")]
    AutoOpenKioskOnPos = 90000006,

    [Description("Open Sales Dashboard Tab By Default")]
    OpenSalesDashboardTabByDefault = 90000007,

    [Description("Open Shipping Dashboard Tab By Default")]
    OpenShippingDashboardTabByDefault = 90000008,

    [Description("Open Pos Sales Dashboard Tab By Default")]
    OpenPosSalesDashboardTabByDefault = 90000009,

    [Description("Open Sales By Rep Dashboard Tab By Default")]
    OpenSalesByRepDashboardTabByDefault = 90000010,

    /// <summary>
    /// The two verification pop-up defaults are separate codes. Nothing in this enum stops a user
    /// from holding both.
    /// </summary>
    [Description("Select Override Only Sale Order By Default On Verification PopUp")]
    SelectOverrideOnlySaleOrderByDefaultOnVerificationPopUp = 90000011,

    [Description("Select Override Sale Order And Shipping By Default On Verification PopUp")]
    SelectOverrideSaleOrderAndShippingByDefaultOnVerificationPopUp = 90000012,

    /// <summary>
    /// After 90000013 the series skips 90000014 and continues at 90000015.
    /// </summary>
    [Description("Prefill Truck Driver On Routes")]
    PrefillTruckDriverOnRoutes = 90000013,

    [Description("Auto Open WorkSpaces Page On Web")]
    AutoOpenWorkSpacesPageOnWeb = 90000015,

    [Description("Prefill User Store On Items List")]
    PrefillUserStoreOnItemsList = 90000016,

    [Description("Prefill User Store On Item Quick View")]
    PrefillUserStoreOnItemQuickView = 90000017,

    /// <summary>
    /// MarkOverridesAsAdminApproved (90000018) and the flat-run AdminOverride (1000120452) are
    /// separate values.
    /// </summary>
    [Description("Mark Overrides As Admin Approved")]
    MarkOverridesAsAdminApproved = 90000018,

    //START:Dictionaries

    [Description("Can View ItemDictionaries")]
    CanViewItemDictionaries = 10000981,

    /// <summary>
    /// Dictionary codes use prefix 1000098, starting at 10000981, and suffix 10 gives 100009810. Up
    /// to suffix 18, view codes take odd suffixes and manage codes even ones.
    /// </summary>
    [Description("Can Manage Item Dictionaries")]
    CanManageItemDictionaries = 10000982,

    [Description("Can View Customer Dictionaries")]
    CanViewCustomerDictionaries = 10000983,

    [Description("Can Manage Customer Dictionaries")]
    CanManageCustomerDictionaries = 10000984,

    [Description("Can View Vendor Dictionaries")]
    CanViewVendorDictionaries = 10000985,

    [Description("Can Manage Vendor Dictionaries")]
    CanManageVendorDictionaries = 10000986,

    [Description("Can View Shipping And Packaging Dictionaries")]
    CanViewShippingNPackagingDictionaries = 10000987,

    [Description("Can Manage Shipping And Packaging Dictionaries")]
    CanManageShippingNPackagingDictionaries = 10000988,

    [Description("Can View Accounting Dictionaries")]
    CanViewAccountingDictionaries = 10000989,

    [Description("Can Manage Accounting Dictionaries")]
    CanManageAccountingDictionaries = 100009810,

    [Description("Can View General Dictionaries")]
    CanViewGeneralDictionaries = 100009811,

    [Description("Can Manage General Dictionaries")]
    CanManageGeneralDictionaries = 100009812,

    [Description("Can View Assembly Dictionaries")]
    CanViewAssemblyDictionaries = 100009813,

    [Description("Can Manage Assembly Dictionaries")]
    CanManageAssemblyDictionaries = 100009814,

    [Description("Can View Dynamic Dictionaries")]
    CanViewDynamicDictionaries = 100009815,

    [Description("Can Manage Dynamic Dictionaries")]
    CanManageDynamicDictionaries = 100009816,

    [Description("Can View Archive Items")]
    CanViewArchiveItems = 100009817,

    [Description("Can Manage Archive Items")]
    CanManageArchiveItems = 100009818,

    [Description("Can Export Import Archive Items")]
    CanExportImportArchiveItems = 100009819,

    //START:Tax

    [Description("Can View Tax Item Dictionary")]
    CanViewTaxItemDictionary = 100009820,

    /// <summary>
    /// Within the tax sub-block the view codes take even suffixes (20, 22) and the manage codes odd
    /// ones (21, 23). That is the reverse of the dictionary pairs above, so parity does not tell
    /// view from manage.
    /// </summary>
    [Description("Can Manage Tax Item Dictionary")]
    CanManageTaxItemDictionary = 100009821,

    [Description("Can View Tax Code Dictionary")]
    CanViewTaxCodeDictionary = 100009822,

    [Description("Can Manage TaxCode Dictionary")]
    CanManageTaxCodeDictionary = 100009823,
    //END:Tax

    [Description("Can Edit ChartOf Accounts Dictionaries")]
    CanEditChartOfAccountsDictionaries = 100009824,

    /// <summary>
    /// The Descriptions say "NetColorChannel" while the names say "NetColorSelector".
    /// ModuleDictionaryNetColorSelector (1000120046) in the flat run is another value.
    /// </summary>
    [Description("Can View NetColorChannel Dictionary")]
    CanViewNetColorSelectorDictionary = 100009825,

    [Description("Can Manage NetColorChannelDictionary")]
    CanManageNetColorSelectorDictionary = 100009826,

    [Description("Can View Order Checklist")]
    CanViewOrderChecklist = 100009827,

    [Description("Can Manage Order Checklist")]
    CanManageOrderChecklist = 100009828,

    [Description("Can Import Tax Item Dictionary")]
    CanImportTaxItemDictionary = 100009829,

    [Description("Can Import Tax Code Price Settings")]
    CanImportTaxCodePriceSettings = 100009830,

    [Description("Can View Packaging Settings")]
    CanViewPackagingSettings = 100009831,

    /// <summary>
    /// 100009832 is the highest dictionary code.
    /// </summary>
    [Description("Can Manage Packaging Settings")]
    CanManagePackagingSettings = 100009832,

    //START:Production

    [Description("Can Record Ticket Qty ")]
    CanRecordTicketQty = 1000042001,

    /// <summary>
    /// The Description of CanRecordTicketQty above ends with a trailing space.
    /// </summary>
    [Description("Can View Production Schedule")]
    CanViewProductionSchedule = 1000042002,

    /// <summary>
    /// The production codes are consecutive ten-digit values from 1000042001 to 1000042012 and do
    /// not follow the seven-digit prefix pattern. Production (1000120111) and ProductionOrder
    /// (1000120190) are separate values.
    /// </summary>
    [Description("Can View Production Line Schedule")]
    CanViewProductionLineSchedule = 1000042003,

    [Description("Can View Production")]
    CanViewProduction = 1000042004,

    [Description("Can View Assembly Orders")]
    CanViewAssemblyOrders = 1000042005,

    [Description("Can View Work Orders")]
    CanViewWorkOrders = 1000042006,

    [Description("Can View Production Tickets")]
    CanViewProductionTickets = 1000042007,

    [Description("Can Manage Simple Work Orders")]
    CanManageSimpleWorkOrders = 1000042008,

    [Description("Can Search ItemsNot Linked To Category On Workorder")]
    CanSearchItemsNotLinkedToCategoryOnWorkorder = 1000042009,

    [Description("Can Finish Pallet On Mobile Production")]
    CanFinishPalletOnMobileProduction = 1000042010,

    /// <summary>
    /// The Description repeats "So" and its wording differs from the member name.
    /// </summary>
    [Description("Can UnreserveItem In ScheduledPending InProduction StatusOn So So Sho")]
    CanUnreserveItemInScheduledPendingInProductionStatusOnSoSho = 1000042011,

    /// <summary>
    /// 1000042012 is the last production code.
    /// </summary>
    [Description("Can Export Work Order Bom Excel")]
    CanExportWorkOrderBomExcel = 1000042012,

    //END:Production

    [Description("Can View Workspaces")]
    CanViewWorkspaces = 1000120001,

    /// <summary>
    /// The flat run starts at CanViewWorkspaces (1000120001) and counts up by one.
    /// AutoOpenWorkSpacesPageOnWeb (90000015) is a workspace code outside that run.
    /// </summary>
    [Description("Can Manage Workspaces")]
    CanManageWorkspaces = 1000120002,

    [Description("Can See All Workspace Projects")]
    CanSeeAllWorkspaceProjects = 1000120003,

    [Description("Can See All Workspace Project Reminders")]
    CanSeeAllWorkspaceProjectReminders = 1000120004,

    [Description("Can See All Workspaces")]
    CanSeeAllWorkspaces = 1000120005,

    /// <summary>
    /// CanViewLeads (1000120006), CanEditLeads (1000120007) and
    /// CanViewLeadsIfAssignedAsUserSalesRep (1000120008) are separate, and nothing in the enum
    /// ranks them.
    /// </summary>
    [Description("Can View Leads")]
    CanViewLeads = 1000120006,

    [Description("Can Edit Leads")]
    CanEditLeads = 1000120007,

    [Description("Can View Leads If Assigned As UserSales Rep")]
    CanViewLeadsIfAssignedAsUserSalesRep = 1000120008,

    [Description("Can Edit Main NoteOn Lead Page")]
    CanEditMainNoteOnLeadPage = 1000120009,

    /// <summary>
    /// From here the run continues with no blank lines, each value one higher than the last.
    /// AccessARAgingSummaryReport (1000120010) is separate from CanViewARAgingSummaryReport
    /// (100010123).
    /// </summary>
    [Description("Access AR Aging Summary Report")]
    AccessARAgingSummaryReport = 1000120010,
    [Description("Access Daily Payment Summary Report")]
    AccessDailyPaymentSummaryReport = 1000120011,
    [Description("Access Daily Sales Summary Report")]
    AccessDailySalesSummaryReport = 1000120012,
    /// <summary>
    /// Admin-like codes are spread through the run: AdministrationManagement (1000120013),
    /// SuperAdmin (1000120070), Administrator (1000120113), Admin (1000120293), Server_Admin
    /// (1000120331) and SuperAdministrators (1000120373). The enum ranks none above another.
    /// </summary>
    [Description("Administration Management")]
    AdministrationManagement = 1000120013,
    [Description("Alt Sales Rep Restricted")]
    AltSalesRepRestricted = 1000120014,
    [Description("Can Manage Brands")]
    CanManageBrands = 1000120015,
    [Description("Create Qb Chart Of Account Report")]
    CreateQbChartOfAccountReport = 1000120016,
    [Description("Create Qb Customer Report")]
    CreateQbCustomerReport = 1000120017,
    [Description("Create Qb Item Report")]
    CreateQbItemReport = 1000120018,
    [Description("Create Qb Vendor Report")]
    CreateQbVendorReport = 1000120019,
    [Description("Dictionary Control")]
    DictionaryControl = 1000120020,
    [Description("Driver Control")]
    DriverControl = 1000120021,
    [Description("Duty Tariff Control")]
    DutyTariffControl = 1000120022,
    /// <summary>
    /// The upper-case names with underscores, such as EDIT_SO_IF_DOCUMENTS_PRINT_ON_ROUTES, have
    /// spaced Descriptions without underscores. The name and the display text differ in both case
    /// and separators.
    /// </summary>
    [Description("EDIT SO IF DOCUMENTS PRINT ON ROUTES")]
    EDIT_SO_IF_DOCUMENTS_PRINT_ON_ROUTES = 1000120023,
    [Description("EDIT SO IF DOCUMENTS PRINT ON THE SHIPPING SCHEDULE")]
    EDIT_SO_IF_DOCUMENTS_PRINT_ON_THE_SHIPPING_SCHEDULE = 1000120024,
    [Description("EDIT SO WITH LINKED PICK ORDER")]
    EDIT_SO_WITH_LINKED_PICK_ORDER = 1000120025,
    [Description("Edit User Task Type")]
    EditUserTaskType = 1000120026,
    [Description("Edit Vendor Expense")]
    EditVendorExpense = 1000120027,
    [Description("Eldavo Editing")]
    EldavoEditing = 1000120028,
    [Description("Expense Control")]
    ExpenseControl = 1000120029,
    [Description("Holded Order Admin Override")]
    HoldedOrderAdminOverride = 1000120030,
    [Description("Holded Order Admin Override Cashier")]
    HoldedOrderAdminOverrideCashier = 1000120031,
    /// <summary>
    /// The numbered credit-limit overrides 2 to 7 take consecutive values 1000120032 to 1000120037.
    /// The digit in each name is text and has no arithmetic link to the value.
    /// </summary>
    [Description("Holded Order Admin Override Credit Limit2")]
    HoldedOrderAdminOverrideCreditLimit2 = 1000120032,
    [Description("Holded Order Admin Override Credit Limit3")]
    HoldedOrderAdminOverrideCreditLimit3 = 1000120033,
    [Description("Holded Order Admin Override Credit Limit4")]
    HoldedOrderAdminOverrideCreditLimit4 = 1000120034,
    [Description("Holded Order Admin Override Credit Limit5")]
    HoldedOrderAdminOverrideCreditLimit5 = 1000120035,
    [Description("Holded Order Admin Override Credit Limit6")]
    HoldedOrderAdminOverrideCreditLimit6 = 1000120036,
    [Description("Holded Order Admin Override Credit Limit7")]
    HoldedOrderAdminOverrideCreditLimit7 = 1000120037,
    /// <summary>
    /// The sale order credit-limit overrides 2 to 4 (1000120038 to 1000120040) are separate from
    /// the order overrides above, whose names lack "Sale".
    /// </summary>
    [Description("Holded Sale Order Admin Override Credit Limit2")]
    HoldedSaleOrderAdminOverrideCreditLimit2 = 1000120038,
    [Description("Holded Sale Order Admin Override Credit Limit3")]
    HoldedSaleOrderAdminOverrideCreditLimit3 = 1000120039,
    [Description("Holded Sale Order Admin Override Credit Limit4")]
    HoldedSaleOrderAdminOverrideCreditLimit4 = 1000120040,
    [Description("Is Ship Order User")]
    IsShipOrderUser = 1000120041,
    [Description("Main Sales Rep Restricted")]
    MainSalesRepRestricted = 1000120042,
    [Description("Manager Vendor")]
    ManagerVendor = 1000120043,
    /// <summary>
    /// Short one-word names such as Map, Item, Customer, Vendor, User, Sales and Units are ordinary
    /// members here. UserRoles.Map is the value 1000120044 and nothing more.
    /// </summary>
    [Description("Map")]
    Map = 1000120044,
    [Description("Module Dictionary Item Class Maintainer")]
    ModuleDictionaryItemClassMaintainer = 1000120045,
    [Description("Module Dictionary Net Color Selector")]
    ModuleDictionaryNetColorSelector = 1000120046,
    [Description("Module Dictionary Net Color Selector Edit")]
    ModuleDictionaryNetColorSelectorEdit = 1000120047,
    [Description("Module Dictionary Order Payment Term Template Maintainer")]
    ModuleDictionaryOrderPaymentTermTemplateMaintainer = 1000120048,
    [Description("Module Dictionary Order Term Template Maintainer")]
    ModuleDictionaryOrderTermTemplateMaintainer = 1000120049,
    [Description("Module Dictionary Package Unit Maintainer")]
    ModuleDictionaryPackageUnitMaintainer = 1000120050,
    [Description("Orders Page")]
    OrdersPage = 1000120051,
    [Description("Sales By Color Summary Report")]
    SalesByColorSummaryReport = 1000120052,
    /// <summary>
    /// SalesByCustomerSummaryReport (1000120053) and CanViewSalesByCustomerSummaryReport (10001019)
    /// are separate values. The same holds for the neighbouring flat-run report names and their
    /// report-block counterparts.
    /// </summary>
    [Description("Sales By Customer Summary Report")]
    SalesByCustomerSummaryReport = 1000120053,
    [Description("Sales By Item Detail Report")]
    SalesByItemDetailReport = 1000120054,
    [Description("Sales By Size Summary Report")]
    SalesBySizeSummaryReport = 1000120055,
    [Description("Sales By Store Summary Report")]
    SalesByStoreSummaryReport = 1000120056,
    [Description("Show Order Delete Logs Report")]
    ShowOrderDeleteLogsReport = 1000120057,
    /// <summary>
    /// The UC_ names keep underscores while their Descriptions use spaces.
    /// </summary>
    [Description("UC DEPARTMENT MODIFY")]
    UC_DEPARTMENT_MODIFY = 1000120058,
    [Description("UC MANUAL TASK MODIFY")]
    UC_MANUAL_TASK_MODIFY = 1000120059,
    [Description("UC PAYMENT TERM MODIFY")]
    UC_PAYMENT_TERM_MODIFY = 1000120060,
    [Description("UC SALES REPRESENTATIVE MODIFY")]
    UC_SALES_REPRESENTATIVE_MODIFY = 1000120061,
    [Description("UC SHIPPING INSTRUCTIONS MODIFY")]
    UC_SHIPPING_INSTRUCTIONS_MODIFY = 1000120062,
    [Description("UC VENDOR ITEM GROUPS MODIFY")]
    UC_VENDOR_ITEM_GROUPS_MODIFY = 1000120063,
    [Description("View Open Draft Sale Order Report")]
    ViewOpenDraftSaleOrderReport = 1000120064,
    /// <summary>
    /// ViewReports (1000120065) differs in value from CanViewReports (10001011), and neither
    /// implies the other.
    /// </summary>
    [Description("View Reports")]
    ViewReports = 1000120065,
    [Description("View Sales By Brand Summary Report")]
    ViewSalesByBrandSummaryReport = 1000120066,
    [Description("View Sales By Category Summary Report")]
    ViewSalesByCategorySummaryReport = 1000120067,
    [Description("Warehouse Admin Control")]
    WarehouseAdminControl = 1000120068,
    [Description("Work With Orders")]
    WorkWithOrders = 1000120069,
    [Description("Super Admin")]
    SuperAdmin = 1000120070,
    [Description("Warehouse Order Picking")]
    WarehouseOrderPicking = 1000120071,
    [Description("Ecommerce Account Managers")]
    EcommerceAccountManagers = 1000120072,
    [Description("Inventory Location Search Filter")]
    InventoryLocationSearchFilter = 1000120073,
    [Description("OM Admin App")]
    OMAdminApp = 1000120074,
    [Description("Sales Representatives")]
    SalesRepresentatives = 1000120075,
    [Description("UOM Warehouse Selector")]
    UOMWarehouseSelector = 1000120076,
    /// <summary>
    /// Names with a suffix such as _Create or _Edit pair by wording only. BillPermission_Create
    /// (1000120077) and BillPermission_Edit (1000120078) are independent values.
    /// </summary>
    [Description("Bill Permission Create")]
    BillPermission_Create = 1000120077,
    [Description("Bill Permission Edit")]
    BillPermission_Edit = 1000120078,
    [Description("Container Load Tracking Permission Create")]
    ContainerLoadTrackingPermission_Create = 1000120079,
    [Description("Container Load Tracking Permission Edit")]
    ContainerLoadTrackingPermission_Edit = 1000120080,
    [Description("Customer Credit Permission Create")]
    CustomerCreditPermission_Create = 1000120081,
    [Description("Customer Credit Permission Edit")]
    CustomerCreditPermission_Edit = 1000120082,
    [Description("Customer Payment Permission Edit")]
    CustomerPaymentPermission_Edit = 1000120083,
    [Description("Estimate Permission Create")]
    EstimatePermission_Create = 1000120084,
    /// <summary>
    /// InventoryAdjustmentIPermission_Create (1000120085) and InventoryAdjustmentPermission_Create
    /// (1000120086) differ by one letter in the name and by one in value.
    /// </summary>
    [Description("Inventory Adjustment IPermission Create")]
    InventoryAdjustmentIPermission_Create = 1000120085,
    [Description("Inventory Adjustment Permission Create")]
    InventoryAdjustmentPermission_Create = 1000120086,
    [Description("Inventory Count Order Permission Create")]
    InventoryCountOrderPermission_Create = 1000120087,
    [Description("Inventory Count Order Permission Edit")]
    InventoryCountOrderPermission_Edit = 1000120088,
    [Description("Invoice Permission")]
    InvoicePermission = 1000120089,
    [Description("Item Receipt Permission Create")]
    ItemReceiptPermission_Create = 1000120090,
    [Description("Item Receipt Permission View")]
    ItemReceiptPermission_View = 1000120091,
    [Description("Manage Customer Permission Create")]
    ManageCustomerPermission_Create = 1000120092,
    [Description("Manage Customer Permission Edit")]
    ManageCustomerPermission_Edit = 1000120093,
    [Description("Pick Order Permission Create")]
    PickOrderPermission_Create = 1000120094,
    [Description("Purchase Order Permission Create")]
    PurchaseOrderPermission_Create = 1000120095,
    [Description("Purchase Order Permission View")]
    PurchaseOrderPermission_View = 1000120096,
    [Description("Retail POSPermission")]
    RetailPOSPermission = 1000120097,
    [Description("Sale Order Permission")]
    SaleOrderPermission = 1000120098,
    /// <summary>
    /// SaleOrderPermission (1000120098) and SalesOrderPermission (1000120099) differ by one letter
    /// in the name. A lookup by name must use the exact spelling to reach the intended value.
    /// </summary>
    [Description("Sales Order Permission")]
    SalesOrderPermission = 1000120099,
    [Description("Ship Order Permission")]
    ShipOrderPermission = 1000120100,
    [Description("Transfer Order Item Permission Create")]
    TransferOrderItemPermission_Create = 1000120101,
    [Description("Transfer Order Permission Create")]
    TransferOrderPermission_Create = 1000120102,
    [Description("Transfer Order Permission Edit")]
    TransferOrderPermission_Edit = 1000120103,
    [Description("Vendor Credit Permission Create")]
    VendorCreditPermission_Create = 1000120104,
    [Description("Vendor Credit Permission Edit")]
    VendorCreditPermission_Edit = 1000120105,
    [Description("Vendor Payment Permission Edit")]
    VendorPaymentPermission_Edit = 1000120106,
    [Description("Vendor Permission Create")]
    VendorPermission_Create = 1000120107,
    [Description("Vendor Permission Edit")]
    VendorPermission_Edit = 1000120108,
    [Description("Delete Discount")]
    DeleteDiscount = 1000120109,
    [Description("Create Discount Exceed")]
    CreateDiscountExceed = 1000120110,
    [Description("Production")]
    Production = 1000120111,
    [Description("Point Of Sale Order Return Available Admin")]
    PointOfSaleOrderReturnAvailableAdmin = 1000120112,
    [Description("Administrator")]
    Administrator = 1000120113,
    [Description("Item Marker Printer")]
    ItemMarkerPrinter = 1000120114,
    [Description("Point Of Sale Order Return Apply Any")]
    PointOfSaleOrderReturnApplyAny = 1000120115,
    [Description("IT")]
    IT = 1000120116,
    [Description("CEO Only")]
    CEO_Only = 1000120117,
    [Description("Consignment Vendors")]
    ConsignmentVendors = 1000120118,
    [Description("Factory Vendors")]
    FactoryVendors = 1000120119,
    [Description("Inventory Adjustment Purchase Manage")]
    InventoryAdjustmentPurchaseManage = 1000120120,
    [Description("Inventory Adjustment View Manage")]
    InventoryAdjustmentViewManage = 1000120121,
    [Description("Item Add Only With Prinerex Tag")]
    ItemAddOnlyWithPrinerexTag = 1000120122,
    [Description("Order Sale Create")]
    OrderSale_Create = 1000120123,
    [Description("Sale Price Less Than Cost")]
    SalePriceLessThanCost = 1000120124,
    [Description("Store Admin")]
    StoreAdmin = 1000120125,
    [Description("Temporary Vendors")]
    TemporaryVendors = 1000120126,
    [Description("Ui Vendor Cost Restriction")]
    UiVendorCostRestriction = 1000120127,
    [Description("Ui View Item Cost")]
    UiViewItemCost = 1000120128,
    [Description("View Cost Or Price")]
    ViewCostOrPrice = 1000120129,
    /// <summary>
    /// ViewCostOrPrice (1000120129), ViewItemCost (1000120130) and ViewPrices (1000120356) are
    /// independent codes.
    /// </summary>
    [Description("View Item Cost")]
    ViewItemCost = 1000120130,
    [Description("Warehouse Locations Extended")]
    WarehouseLocationsExtended = 1000120131,
    [Description("Warehouse User")]
    WarehouseUser = 1000120132,
    [Description("BASIC INFO ITEM QUICK VIEW")]
    BASIC_INFO_ITEM_QUICK_VIEW = 1000120133,
    [Description("Can Edit Inbound Shipping Status")]
    CanEditInboundShippingStatus = 1000120134,
    [Description("Can Edit Outbound Shipping Status")]
    CanEditOutboundShippingStatus = 1000120135,
    [Description("Purchase Order Add")]
    PurchaseOrderAdd = 1000120136,
    [Description("Purchase Order Edit")]
    PurchaseOrderEdit = 1000120137,
    [Description("Purchase Order Request All Users")]
    PurchaseOrderRequestAllUsers = 1000120138,
    [Description("Purchase Order Request Just Creater")]
    PurchaseOrderRequestJustCreater = 1000120139,
    /// <summary>
    /// PurchaseOrderView (1000120140), ViewPurchaseOrders (1000120357) and CanViewPurchaseOrders
    /// (10000001) are three separate values.
    /// </summary>
    [Description("Purchase Order View")]
    PurchaseOrderView = 1000120140,
    [Description("ROLE ITEM INQUIRY VIEW")]
    ROLE_ITEM_INQUIRY_VIEW = 1000120141,
    [Description("Viewing Bill Profit Loss")]
    ViewingBillProfitLoss = 1000120142,
    [Description("Warehouse Counter")]
    WarehouseCounter = 1000120143,
    [Description("Product Editor")]
    ProductEditor = 1000120144,
    [Description("Can See Item Tab")]
    CanSeeItemTab = 1000120145,
    [Description("Ship Via Pallet")]
    ShipViaPallet = 1000120146,
    [Description("Add New Edit Deposit")]
    AddNewEditDeposit = 1000120147,
    [Description("Allow Create Edit Delete Restock Order Restock Line")]
    AllowCreateEditDeleteRestockOrderRestockLine = 1000120148,
    [Description("Allow Create Edit Delete Restock Order Task")]
    AllowCreateEditDeleteRestockOrderTask = 1000120149,
    [Description("Countries")]
    Countries = 1000120150,
    [Description("Create Export Templates")]
    CreateExportTemplates = 1000120151,
    [Description("Create ISASPA")]
    CreateISASPA = 1000120152,
    [Description("Create Import Templates")]
    CreateImportTemplates = 1000120153,
    [Description("Create New Print Queue")]
    CreateNewPrintQueue = 1000120154,
    [Description("Create New Settings")]
    CreateNewSettings = 1000120155,
    [Description("Create New Tax")]
    CreateNewTax = 1000120156,
    [Description("Currencies")]
    Currencies = 1000120157,
    /// <summary>
    /// A name ending in ViewOnly, such as CustomerViewOnly (1000120163), is still one independent
    /// code. The enum does not make it exclude Customer (1000120158) or the other customer codes in
    /// between.
    /// </summary>
    [Description("Customer")]
    Customer = 1000120158,
    [Description("Customer Access")]
    CustomerAccess = 1000120159,
    [Description("Customer Balance")]
    CustomerBalance = 1000120160,
    [Description("Customer Extended View")]
    CustomerExtendedView = 1000120161,
    [Description("Customer Groups")]
    CustomerGroups = 1000120162,
    [Description("Customer View Only")]
    CustomerViewOnly = 1000120163,
    [Description("Data Migration")]
    DataMigration = 1000120164,
    [Description("Deposit Approval")]
    DepositApproval = 1000120165,
    [Description("Drop Ship Console")]
    DropShipConsole = 1000120166,
    [Description("Drop Ship Order Intake")]
    DropShipOrderIntake = 1000120167,
    [Description("Edit Print Queue")]
    EditPrintQueue = 1000120168,
    [Description("Edit Settings")]
    EditSettings = 1000120169,
    [Description("Edit Tax")]
    EditTax = 1000120170,
    [Description("Edit User Roles")]
    EditUserRoles = 1000120171,
    [Description("Editer Multile Locations")]
    EditerMultileLocations = 1000120172,
    [Description("Import Export")]
    ImportExport = 1000120173,
    [Description("Inventory Adjustment")]
    InventoryAdjustment = 1000120174,
    [Description("Inventory Counting")]
    InventoryCounting = 1000120175,
    /// <summary>
    /// Item (1000120176) and ItemReceipt (1000120177) are unrelated to the item prefix 1000055
    /// codes such as CanViewItemList (10000551).
    /// </summary>
    [Description("Item")]
    Item = 1000120176,
    [Description("Item Receipt")]
    ItemReceipt = 1000120177,
    [Description("Item Variant")]
    ItemVariant = 1000120178,
    [Description("Offline Operations")]
    OfflineOperations = 1000120179,
    [Description("Order Intake")]
    OrderIntake = 1000120180,
    [Description("PHS Analyzer")]
    PHSAnalyzer = 1000120181,
    [Description("POS Offline Refund Order")]
    POSOfflineRefundOrder = 1000120182,
    [Description("POS Station")]
    POSStation = 1000120183,
    [Description("POS Station Mode")]
    POSStationMode = 1000120184,
    [Description("Payment Methods")]
    PaymentMethods = 1000120185,
    [Description("Pick Lists")]
    PickLists = 1000120186,
    [Description("Preview ISASFD")]
    PreviewISASFD = 1000120187,
    [Description("Print Payment Statements")]
    PrintPaymentStatements = 1000120188,
    [Description("Print Sales Statement")]
    PrintSalesStatement = 1000120189,
    [Description("Production Order")]
    ProductionOrder = 1000120190,
    [Description("Promotions")]
    Promotions = 1000120191,
    [Description("Record Deposit Slip")]
    RecordDepositSlip = 1000120192,
    [Description("Refund Approval")]
    RefundApproval = 1000120193,
    [Description("Retail Contract")]
    RetailContract = 1000120194,
    [Description("Retail Control Entry")]
    RetailControlEntry = 1000120195,
    [Description("Retail Loyalty")]
    RetailLoyalty = 1000120196,
    [Description("Retail Loyalty Programs")]
    RetailLoyaltyPrograms = 1000120197,
    [Description("Retail Promotions")]
    RetailPromotions = 1000120198,
    [Description("Retail Wishlist")]
    RetailWishlist = 1000120199,
    [Description("Sendcloud")]
    Sendcloud = 1000120200,
    [Description("Shipping Methods")]
    ShippingMethods = 1000120201,
    [Description("Show Account Payable")]
    ShowAccountPayable = 1000120202,
    [Description("Show Account Receivable")]
    ShowAccountReceivable = 1000120203,
    [Description("Show Approved Purchase Order")]
    ShowApprovedPurchaseOrder = 1000120204,
    [Description("Show BRS Credit Card Sale To Savings Inspection")]
    ShowBRSCreditCardSaleToSavingsInspection = 1000120205,
    [Description("Show BRS Items Not Netting")]
    ShowBRSItemsNotNetting = 1000120206,
    [Description("Show BRS Potential Canceled Order")]
    ShowBRSPotentialCanceledOrder = 1000120207,
    [Description("Show Billables Report")]
    ShowBillablesReport = 1000120208,
    [Description("Show Cash Flow Analysis")]
    ShowCashFlowAnalysis = 1000120209,
    [Description("Show Cash Register Variance")]
    ShowCashRegisterVariance = 1000120210,
    [Description("Show Commission")]
    ShowCommission = 1000120211,
    [Description("Show Commission Holding Items")]
    ShowCommissionHoldingItems = 1000120212,
    [Description("Show Commission Pay")]
    ShowCommissionPay = 1000120213,
    [Description("Show Commission Special Price")]
    ShowCommissionSpecialPrice = 1000120214,
    [Description("Show Commission Summary")]
    ShowCommissionSummary = 1000120215,
    [Description("Show Customer")]
    ShowCustomer = 1000120216,
    [Description("Show Daily EOM Transaction Report")]
    ShowDailyEOMTransactionReport = 1000120217,
    [Description("Show Deposits By Customers Report")]
    ShowDepositsByCustomersReport = 1000120218,
    [Description("Show Deposits From Customers")]
    ShowDepositsFromCustomers = 1000120219,
    [Description("Show Deposits To Vendors")]
    ShowDepositsToVendors = 1000120220,
    [Description("Show Detailed Past Due On Account")]
    ShowDetailedPastDueOnAccount = 1000120221,
    [Description("Show Discounts Given On Sale")]
    ShowDiscountsGivenOnSale = 1000120222,
    [Description("Show Escheat Aged Payable Ledger")]
    ShowEscheatAgedPayableLedger = 1000120223,
    [Description("Show Escheat Aging Report")]
    ShowEscheatAgingReport = 1000120224,
    [Description("Show Escheat Transaction History Report")]
    ShowEscheatTransactionHistoryReport = 1000120225,
    [Description("Show Gross Sales By Ship To State")]
    ShowGrossSalesByShipToState = 1000120226,
    [Description("Show Ground Used")]
    ShowGroundUsed = 1000120227,
    [Description("Show Historical Sales")]
    ShowHistoricalSales = 1000120228,
    [Description("Show Inventory Aging Report")]
    ShowInventoryAgingReport = 1000120229,
    [Description("Show Local Delivered Items")]
    ShowLocalDeliveredItems = 1000120230,
    [Description("Show Monarch Inventory Transaction Listing")]
    ShowMonarchInventoryTransactionListing = 1000120231,
    [Description("Show Monthly Invoice History")]
    ShowMonthlyInvoiceHistory = 1000120232,
    [Description("Show Monthly Summary Of Sales And Deposits")]
    ShowMonthlySummaryOfSalesAndDeposits = 1000120233,
    [Description("Show Monthly Summary Of Sales And Deposits Pos")]
    ShowMonthlySummaryOfSalesAndDepositsPos = 1000120234,
    [Description("Show No Prices Tickets On Pending")]
    ShowNoPricesTicketsOnPending = 1000120235,
    [Description("Show Open Purchase Order")]
    ShowOpenPurchaseOrder = 1000120236,
    [Description("Show Open Receipts")]
    ShowOpenReceipts = 1000120237,
    [Description("Show Open Sale Orders")]
    ShowOpenSaleOrders = 1000120238,
    [Description("Show Outgoing Payment")]
    ShowOutgoingPayment = 1000120239,
    [Description("Show Outgoing Payment Summary")]
    ShowOutgoingPaymentSummary = 1000120240,
    [Description("Show Past Due On Account")]
    ShowPastDueOnAccount = 1000120241,
    [Description("Show Past Due To Vendor")]
    ShowPastDueToVendor = 1000120242,
    [Description("Show Pending Receipts")]
    ShowPendingReceipts = 1000120243,
    [Description("Show Plant Nursery Output Report")]
    ShowPlantNurseryOutputReport = 1000120244,
    [Description("Show Pots Used")]
    ShowPotsUsed = 1000120245,
    [Description("Show Purchase Order Awaiting For Approval")]
    ShowPurchaseOrderAwaitingForApproval = 1000120246,
    [Description("Show Purchases Return")]
    ShowPurchasesReturn = 1000120247,
    [Description("Show Quick Books Bill Payment Sync Log Report")]
    ShowQuickBooks_BillPayment_Sync_Log_Report = 1000120248,
    [Description("Show Quick Books Error Log Report")]
    ShowQuickBooks_Error_Log_Report = 1000120249,
    [Description("Show Quick Books Item Sync Log Report")]
    ShowQuickBooks_Item_Sync_Log_Report = 1000120250,
    [Description("Show Quick Books Item Sync Report")]
    ShowQuickBooks_Item_Sync_Report = 1000120251,
    [Description("Show Quick Books Order Sync Log Report")]
    ShowQuickBooks_Order_Sync_Log_Report = 1000120252,
    [Description("Show Quick Books Report")]
    ShowQuickBooks_Report = 1000120253,
    [Description("Show Sales By Deposits Reps")]
    ShowSalesByDepositsReps = 1000120254,
    [Description("Show Sales By Deposits Reps Report")]
    ShowSalesByDepositsRepsReport = 1000120255,
    [Description("Show Sales By Payment Type Report")]
    ShowSalesByPaymentTypeReport = 1000120256,
    [Description("Show Sales By Reps")]
    ShowSalesByReps = 1000120257,
    [Description("Show Sales By Reps Report")]
    ShowSalesByRepsReport = 1000120258,
    [Description("Show Sales By Total And Category Reps Report")]
    ShowSalesByTotalAndCategoryRepsReport = 1000120259,
    [Description("Show Sales Output Report")]
    ShowSalesOutputReport = 1000120260,
    [Description("Show Sales Return")]
    ShowSalesReturn = 1000120261,
    [Description("Show Sales Summary Report")]
    ShowSalesSummaryReport = 1000120262,
    [Description("Show Scheduled Delivery List")]
    ShowScheduledDeliveryList = 1000120263,
    [Description("Show Shipment Load Tracking")]
    ShowShipmentLoadTracking = 1000120264,
    [Description("Show Tray Size")]
    ShowTraySize = 1000120265,
    [Description("Show Vendor")]
    ShowVendor = 1000120266,
    [Description("Show Volume Discount")]
    ShowVolumeDiscount = 1000120267,
    [Description("Show Zippy Taxable Ledger")]
    ShowZippyTaxable_Ledger = 1000120268,
    [Description("Software Setup Wizard")]
    SoftwareSetupWizard = 1000120269,
    [Description("Storage Location")]
    StorageLocation = 1000120270,
    [Description("Stores")]
    Stores = 1000120271,
    [Description("Tax Codes")]
    TaxCodes = 1000120272,
    [Description("Terms Codes")]
    TermsCodes = 1000120273,
    [Description("Transfer Orders")]
    TransferOrders = 1000120274,
    [Description("Units")]
    Units = 1000120275,
    /// <summary>
    /// Vendor (1000120276), VendorAccess, VendorBalance and VendorViewOnly (1000120277 to
    /// 1000120279) follow the same layout as the Customer members, each a separate value.
    /// </summary>
    [Description("Vendor")]
    Vendor = 1000120276,
    [Description("Vendor Access")]
    VendorAccess = 1000120277,
    [Description("Vendor Balance")]
    VendorBalance = 1000120278,
    [Description("Vendor View Only")]
    VendorViewOnly = 1000120279,
    [Description("View Deposit")]
    ViewDeposit = 1000120280,
    [Description("View ISAS Assistant")]
    ViewISASAssistant = 1000120281,
    [Description("View Material Requisition")]
    ViewMaterialRequisition = 1000120282,
    [Description("View Operation Permission Transfer")]
    ViewOperationPermissionTransfer = 1000120283,
    [Description("View Pool Bin Allocations")]
    ViewPoolBinAllocations = 1000120284,
    [Description("View Production History")]
    ViewProductionHistory = 1000120285,
    [Description("View Replenishment Orders")]
    ViewReplenishmentOrders = 1000120286,
    [Description("View Transfer Request")]
    ViewTransferRequest = 1000120287,
    [Description("View User Roles")]
    ViewUserRoles = 1000120288,
    [Description("View Vendors")]
    ViewVendors = 1000120289,
    [Description("Work Order")]
    WorkOrder = 1000120290,
    /// <summary>
    /// This name starts with a lower-case "e", unlike the other members, while ECommerceAdmin
    /// (1000120411) starts with a capital. Enum.Parse with default case sensitivity does not accept
    /// "ECommerceSettings" for this member.
    /// </summary>
    [Description("E Commerce Settings")]
    eCommerceSettings = 1000120291,
    [Description("System Setting")]
    SystemSetting = 1000120292,
    [Description("Admin")]
    Admin = 1000120293,
    [Description("Automatic Suggestion")]
    AutomaticSuggestion = 1000120294,
    [Description("Set Default Location Id Movement")]
    SetDefaultLocationIdMovement = 1000120295,
    [Description("Tax Items Access")]
    TaxItemsAccess = 1000120296,
    [Description("Warehouse Movements Allow To Generate Pallet")]
    WarehouseMovementsAllowToGeneratePallet = 1000120297,
    [Description("Pos Allow Overpayment Check")]
    PosAllowOverpaymentCheck = 1000120298,
    [Description("Not Authorized Check Overpayment")]
    NotAuthorizedCheckOverpayment = 1000120299,
    [Description("Not Authorized Give Change")]
    NotAuthorizedGiveChange = 1000120300,
    [Description("Enable Everywhere")]
    EnableEverywhere = 1000120301,
    [Description("Allow Changing The Rate To Lower Than The Customer Quoted Price On Sale Orders")]
    AllowChangingTheRateToLowerThanTheCustomerQuotedPriceOnSaleOrders = 1000120302,
    [Description("Admin Ver Add Discount")]
    AdminVerAddDiscount = 1000120303,
    [Description("Manual Update Order Transactions Amount")]
    ManualUpdateOrderTransactionsAmount = 1000120304,
    [Description("Item Quick View")]
    ItemQuickView = 1000120305,
    [Description("Show Cost Details")]
    ShowCostDetails = 1000120306,
    [Description("Tax Code Re Calculate Button")]
    TaxCodeReCalculateButton = 1000120307,
    /// <summary>
    /// The Descriptions of these three members keep underscores and match their names exactly,
    /// unlike most flat-run members, whose Descriptions are spaced.
    /// </summary>
    [Description("Allow_To_Change_Orders_Labels_Manually")]
    Allow_To_Change_Orders_Labels_Manually = 1000120308,
    [Description("Allow_To_Edit_Or_Assign_Orders_Labels")]
    Allow_To_Edit_Or_Assign_Orders_Labels = 1000120309,
    [Description("Allow_user_to_see_all_locations")]
    Allow_user_to_see_all_locations = 1000120310,
    [Description("Apply Discount")]
    ApplyDiscount = 1000120311,
    [Description("Apply Tags")]
    ApplyTags = 1000120312,
    [Description("Assign Tags")]
    AssignTags = 1000120313,
    [Description("Create Po Request")]
    CreatePoRequest = 1000120314,
    /// <summary>
    /// INVENTORY_MANAGER, KIOSK_APP and PO_USER also keep underscores in their Descriptions, so
    /// their display text equals their names.
    /// </summary>
    [Description("INVENTORY_MANAGER")]
    INVENTORY_MANAGER = 1000120315,
    [Description("KIOSK_APP")]
    KIOSK_APP = 1000120316,
    [Description("Limited Pos Access")]
    LimitedPosAccess = 1000120317,
    [Description("Manager")]
    Manager = 1000120318,
    [Description("PO Processing")]
    POProcessing = 1000120319,
    [Description("PO_USER")]
    PO_USER = 1000120320,
    [Description("Pos Item Action")]
    PosItemAction = 1000120321,
    [Description("Preview Tax On Order")]
    PreviewTaxOnOrder = 1000120322,
    [Description("Receive Transfer Orders On Load Open Orders On Pos")]
    ReceiveTransferOrdersOnLoadOpenOrdersOnPos = 1000120323,
    [Description("Return Point Of Sale")]
    ReturnPointOfSale = 1000120324,
    [Description("Role Manage Data")]
    RoleManageData = 1000120325,
    [Description("Role Modify Data")]
    RoleModifyData = 1000120326,
    [Description("Role No Warehouse")]
    RoleNoWarehouse = 1000120327,
    /// <summary>
    /// Descriptions such as "Sale Order_Allow Zero Price Level" mix spaces with a single
    /// underscore, and exact-text matching has to keep both.
    /// </summary>
    [Description("Sale Order_Allow Zero Price Level")]
    SaleOrder_AllowZeroPriceLevel = 1000120328,
    [Description("Sale Order_Edit Only If I Am Assigned To")]
    SaleOrder_EditOnlyIfIAmAssignedTo = 1000120329,
    [Description("Sale Order_Item Discount")]
    SaleOrder_ItemDiscount = 1000120330,
    [Description("Server_Admin")]
    Server_Admin = 1000120331,
    [Description("Ship Orders On Load Open Orders On Pos")]
    ShipOrdersOnLoadOpenOrdersOnPos = 1000120332,
    [Description("Warehouse Web Ui Admin")]
    WarehouseWebUiAdmin = 1000120333,
    [Description("Access To All Bills")]
    AccessToAllBills = 1000120334,
    [Description("Accounts Payable Order Creator")]
    AccountsPayableOrderCreator = 1000120335,
    [Description("CAN UPDATE QUICK VIEW")]
    CAN_UPDATE_QUICK_VIEW = 1000120336,
    [Description("CAN VIEW FINANCIAL DATA")]
    CAN_VIEW_FINANCIAL_DATA = 1000120337,
    [Description("CAN VIEW SHARED PRICE")]
    CAN_VIEW_SHARED_PRICE = 1000120338,
    [Description("Container Edit")]
    ContainerEdit = 1000120339,
    [Description("Disable See All Warehouses")]
    DisableSeeAllWarehouses = 1000120340,
    [Description("General Module")]
    GeneralModule = 1000120341,
    [Description("IDU Over40 F")]
    IDUOver40F = 1000120342,
    [Description("Inventory Settings Manager")]
    InventorySettingsManager = 1000120343,
    [Description("MANAGE ASSIGNTAG FORM")]
    MANAGE_ASSIGNTAG_FORM = 1000120344,
    [Description("My Orders")]
    MyOrders = 1000120345,
    [Description("Order Creator")]
    OrderCreator = 1000120346,
    [Description("Paint Store")]
    PaintStore = 1000120347,
    [Description("Production Picker Ship Order Number IT")]
    ProductionPickerShipOrderNumberIT = 1000120348,
    [Description("Purchase Order Edit Access")]
    PurchaseOrderEditAccess = 1000120349,
    [Description("SLT")]
    SLT = 1000120350,
    [Description("Show Customer On Receiving Tab")]
    ShowCustomerOnReceivingTab = 1000120351,
    [Description("Show SO Number On Receiving Tab")]
    ShowSONumberOnReceivingTab = 1000120352,
    [Description("Slt View Access")]
    SltViewAccess = 1000120353,
    [Description("User")]
    User = 1000120354,
    [Description("Vendor Acknowledgment")]
    VendorAcknowledgment = 1000120355,
    [Description("View Prices")]
    ViewPrices = 1000120356,
    [Description("View Purchase Orders")]
    ViewPurchaseOrders = 1000120357,
    [Description("Company Account Administrator Role")]
    CompanyAccountAdministratorRole = 1000120358,
    [Description("Credit Card Sales Role")]
    CreditCardSalesRole = 1000120359,
    [Description("Discount Order Sale Order")]
    DiscountOrderSaleOrder = 1000120360,
    [Description("Discount Sale Order")]
    DiscountSaleOrder = 1000120361,
    [Description("Internal Employees Sale Users")]
    InternalEmployees_SaleUsers = 1000120362,
    [Description("Payment Create Only Role")]
    PaymentCreateOnlyRole = 1000120363,
    [Description("QC")]
    QC = 1000120364,
    [Description("Shipping Create Only Role")]
    ShippingCreateOnlyRole = 1000120365,
    [Description("Void Sale Order")]
    VoidSaleOrder = 1000120366,
    [Description("Warehouse Manager")]
    WarehouseManager = 1000120367,
    [Description("Customer Holder")]
    CustomerHolder = 1000120368,
    [Description("Evretec Admin")]
    EvretecAdmin = 1000120369,
    [Description("Logistics Management")]
    LogisticsManagement = 1000120370,
    [Description("Purchase Order Manager")]
    PurchaseOrderManager = 1000120371,
    [Description("Sales Order Settings Manager")]
    SalesOrderSettingsManager = 1000120372,
    [Description("Super Administrators")]
    SuperAdministrators = 1000120373,
    /// <summary>
    /// The Description "Module Routings" is spaced and in mixed case, while the name
    /// MODULE_ROUTINGS is upper case with an underscore.
    /// </summary>
    [Description("Module Routings")]
    MODULE_ROUTINGS = 1000120374,
    [Description("Sales Rep")]
    SalesRep = 1000120375,
    [Description("Sale Order View To Edit")]
    SaleOrderViewToEdit = 1000120376,
    [Description("Invoice View To Edit")]
    InvoiceViewToEdit = 1000120377,
    [Description("Purchase Order View To Edit")]
    PurchaseOrderViewToEdit = 1000120378,
    [Description("Bill View To Edit")]
    BillViewToEdit = 1000120379,
    [Description("Ship View To Edit")]
    ShipViewToEdit = 1000120380,
    [Description("Transfer Order View To Edit")]
    TransferOrderViewToEdit = 1000120381,
    [Description("Company Finance Staff")]
    CompanyFinanceStaff = 1000120382,
    [Description("Can Use Ecommerce")]
    CanUseEcommerce = 1000120383,
    [Description("User Warehouse")]
    UserWarehouse = 1000120384,
    [Description("Item Groups Assemble Without BOM")]
    Item_Groups_Assemble_Without_BOM = 1000120385,
    [Description("Purchasing Container Load Orders View")]
    PurchasingContainerLoadOrdersView = 1000120386,
    [Description("Case Y Units Container Load Orders View")]
    CaseYUnitsContainerLoadOrdersView = 1000120387,
    [Description("Container Load Orders View")]
    ContainerLoadOrdersView = 1000120388,
    [Description("CLT Update")]
    CLTUpdate = 1000120389,
    [Description("OMS Product Item Quick View")]
    OMS_PRODUCT_ITEM_QUICK_VIEW = 1000120390,
    [Description("OMS Container Tracking Show Financial Information")]
    OMS_CONTAINER_TRACKING_SHOW_FINANCIAL_INFORMATION = 1000120391,
    [Description("OMS Item Landed Cost Panel")]
    OMS_ITEM_LANDED_COST_PANEL = 1000120392,
    [Description("Picker")]
    Picker = 1000120393,
    [Description("Packing Pick Order Search Picker")]
    PackingPickOrderSearchPicker = 1000120394,
    [Description("Packing Pick Order Search Checker")]
    PackingPickOrderSearchChecker = 1000120395,
    [Description("Purchasing Write")]
    PurchasingWrite = 1000120396,
    [Description("Quoting Read")]
    QuotingRead = 1000120397,
    [Description("Report Item Quick View")]
    ReportItemQuickView = 1000120398,
    [Description("Lock Item Only On Default Store")]
    LockItemOnlyOnDefaultStore = 1000120399,
    [Description("Lock Filter User Only On Default User")]
    LockFilterUserOnlyOnDefaultUser = 1000120400,
    [Description("Search Drop Down Filter Same Site")]
    SearchDropDownFilterSameSite = 1000120401,
    [Description("Can Quick View All Items Availability In All Warehouses")]
    CanQuickViewAllItemsAvailabilityInAllWarehouses = 1000120402,
    [Description("Plant Manager")]
    PlantManager = 1000120403,
    [Description("Receiver")]
    Receiver = 1000120404,
    [Description("Shipping Supervisor")]
    ShippingSupervisor = 1000120405,
    [Description("SO Ship Orders Schedule Scheduling Bucket All")]
    SO_SHIP_ORDERS_SCHEDULE_SCHEDULING_BUCKET_ALL = 1000120406,
    /// <summary>
    /// The name GENERAL_VIEWTOTALS joins "VIEWTOTALS" while the Description spaces it as "General
    /// View Totals".
    /// </summary>
    [Description("General View Totals")]
    GENERAL_VIEWTOTALS = 1000120407,
    [Description("Val Hide Pallet Column On UI")]
    VAL_HIDE_PALLET_COLUMN_ON_UI = 1000120408,
    [Description("Enable Sales Order Project Distribution")]
    ENABLE_SALES_ORDER_PROJECT_DISTRIBUTION = 1000120409,
    [Description("Manager Csr")]
    ManagerCsr = 1000120410,
    /// <summary>
    /// Value 1000120412 is not used. After ECommerceAdmin (1000120411) the run continues at
    /// 1000120413.
    /// </summary>
    [Description("E Commerce Admin")]
    ECommerceAdmin = 1000120411,
    [Description("Can Edit Unit Per Case On Ship Orders")]
    CanEditUnitPerCaseOnShipOrders = 1000120413,
    [Description("Increase More Than Order Qty")]
    IncreaseMoreThanOrderQty = 1000120414,
    [Description("Ship And Receive Ship Order")]
    ShipAndReceiveShipOrder = 1000120415,
    [Description("Sale Order Requirements Update")]
    SaleOrderRequirementsUpdate = 1000120416,
    [Description("Sale Order Multi Payment Terms Management")]
    SaleOrderMultiPaymentTermsManagement = 1000120417,
    [Description("Sale Order Cost Edit")]
    SaleOrderCostEdit = 1000120418,
    [Description("Public Barcode Lookup")]
    PublicBarcodeLookup = 1000120419,
    [Description("Pos Sales Prefill Only Based On Login")]
    PosSalesPrefillOnlyBasedOnLogin = 1000120420,
    [Description("Pos Sales Prefill Name")]
    PosSalesPrefillName = 1000120421,
    [Description("Can View Other Store In Dashboard")]
    CanViewOtherStoreInDashboard = 1000120422,
    [Description("View Dashboard Only By Sales Rep")]
    ViewDashboardOnlyBySalesRep = 1000120423,
    [Description("Sales")]
    Sales = 1000120424,
    [Description("Shipping Orders View")]
    ShippingOrdersView = 1000120425,
    [Description("Pos Dashboard")]
    PosDashboard = 1000120426,
    [Description("Pos Sales")]
    PosSales = 1000120427,
    [Description("Sale Rep Dashboard View")]
    SaleRepDashboardView = 1000120428,
    [Description("Sales Reps Dashboard")]
    SalesRepsDashboard = 1000120429,
    [Description("Warehouse Sales Rep Segment Review")]
    WarehouseSalesRepSegmentReview = 1000120430,
    [Description("Sale Rep Dashboard View Other Warehouses")]
    SaleRepDashboardViewOtherWarehouses = 1000120431,
    [Description("Accountant")]
    Accountant = 1000120432,
    [Description("Insiders Club")]
    InsidersClub = 1000120433,
    [Description("Salesperson")]
    Salesperson = 1000120434,
    [Description("Override Cash Payments")]
    OverrideCashPayments = 1000120435,
    /// <summary>
    /// The digits in this name and Description are text only; the member's value is 1000120436.
    /// </summary>
    [Description("UC100007213")]
    UC100007213 = 1000120436,
    [Description("Crm View")]
    CrmView = 1000120437,
    [Description("Payment Form")]
    PaymentForm = 1000120438,
    [Description("Sales Customer Delete")]
    SalesCustomerDelete = 1000120439,
    [Description("Purchasing Card File Delete")]
    PurchasingCardFileDelete = 1000120440,
    [Description("Pay Customer Credit")]
    PayCustomerCredit = 1000120441,
    [Description("DP User Can Lookup Item Details")]
    DPUserCanLookupItemDetails = 1000120442,
    /// <summary>
    /// UserCode9, UserCode10, UserCode10_5 and UserCode16 take consecutive values 1000120443 to
    /// 1000120446. The numbers in their names have no arithmetic link to those values.
    /// </summary>
    [Description("User Code 9")]
    UserCode9 = 1000120443,
    [Description("User Code 10")]
    UserCode10 = 1000120444,
    [Description("User Code 10 5")]
    UserCode10_5 = 1000120445,
    [Description("User Code 16")]
    UserCode16 = 1000120446,
    [Description("Can Close All Registers")]
    CanCloseAllRegisters = 1000120447,
    [Description("Warehouse Assistant")]
    WarehouseAssistant = 1000120448,
    [Description("Do Not Verify On Account Payments")]
    DoNotVerifyOnAccountPayments = 1000120449,
    [Description("Allow On Account Payments")]
    AllowOnAccountPayments = 1000120450,
    [Description("Customer Deposit Allow Choosing Deposit Receiver")]
    CustomerDepositAllowChoosingDepositReceiver = 1000120451,
    /// <summary>
    /// AdminOverride (1000120452), MarkOverridesAsAdminApproved (90000018) and the
    /// HoldedOrderAdminOverride codes from 1000120030 are independent values.
    /// </summary>
    [Description("Admin Override")]
    AdminOverride = 1000120452,
    [Description("Can Check Inventory")]
    CanCheckInventory = 1000120453,
    [Description("Can View All Employees SO")]
    CanViewAllEmployeesSO = 1000120454,
    [Description("Can View Department SO")]
    CanViewDepartmentSO = 1000120455,
    [Description("Can View Draft SO Tab")]
    CanViewDraftSOTab = 1000120456,
    [Description("Can View Sale Order SOIP Tab")]
    CanViewSaleOrderSOIPTab = 1000120457,
    [Description("Cashier Payment Control")]
    CashierPaymentControl = 1000120458,
    [Description("Exclude Ecommerce Channel")]
    ExcludeEcommerceChannel = 1000120459,
    [Description("Sale Order Owner Manager Collaborator")]
    SaleOrderOwnerManagerCollaborator = 1000120460,
    [Description("Security Sale Order Hold New And Recalled Orders")]
    SecuritySaleOrderHoldNewAndRecalledOrders = 1000120461,
    [Description("Use Sale Order Cost Item Quick View")]
    UseSaleOrderCostItemQuickView = 1000120462,
    [Description("User Has Discount Permission")]
    UserHasDiscountPermission = 1000120463,
    [Description("Warehouse")]
    Warehouse = 1000120464,
    [Description("Warehouse Member")]
    WarehouseMember = 1000120465,
    [Description("Invoices All")]
    InvoicesAll = 1000120466,
    [Description("Misc User")]
    MiscUser = 1000120467,
    [Description("Regular User")]
    RegularUser = 1000120468,
    [Description("General Edit")]
    GeneralEdit = 1000120469,
    [Description("Central Salesman")]
    CentralSalesman = 1000120470,
    [Description("Hold Order User")]
    HoldOrderUser = 1000120471,
    [Description("Edit Exchange Rate")]
    EditExchangeRate = 1000120472,
    /// <summary>
    /// OverrideHoldOrder (1000120473) and OverrideHoldQuote (1000120474) are adjacent, and
    /// OverrideDepositPaymentRequired (1000120475) follows. None of them is tied to the sale order
    /// override codes from 1000003141.
    /// </summary>
    [Description("Override Hold Order")]
    OverrideHoldOrder = 1000120473,
    [Description("Override Hold Quote")]
    OverrideHoldQuote = 1000120474,
    [Description("Override Deposit Payment Required")]
    OverrideDepositPaymentRequired = 1000120475,
    [Description("User Shared If Owner False")]
    UserSharedIfOwnerFalse = 1000120476,
    [Description("Ivm Read Items Default Warehouse Only")]
    IvmReadItemsDefaultWarehouseOnly = 1000120477,
    [Description("Mfg Make Inventory Adjustment")]
    MfgMakeInventoryAdjustment = 1000120478,
    [Description("Pdm Read Item Actual Cost")]
    PdmReadItemActualCost = 1000120479,
    [Description("Pos Perform Inventory Adjustment")]
    PosPerformInventoryAdjustment = 1000120480,
    [Description("Purchase Order Cost Edit Access")]
    PurchaseOrderCostEditAccess = 1000120481,
    [Description("Access Configuration Screen")]
    AccessConfigurationScreen = 1000120482,
    [Description("Shipping")]
    Shipping = 1000120483,
    [Description("Access All Cash Registers")]
    AccessAllCashRegisters = 1000120484,
    [Description("Can Close Remote")]
    CanCloseRemote = 1000120485,
    [Description("Use Network Copies")]
    UseNetworkCopies = 1000120486,
    [Description("Pos Item Settings")]
    PosItemSettings = 1000120487,
    /// <summary>
    /// ItemForGroup (1000120488) is the highest value in the enum, 1147363159 below int.MaxValue
    /// (2147483647). An unchecked cast of any current member to int therefore keeps its value. A
    /// future value above 2147483647 would wrap if cast that way.
    /// </summary>
    [Description("Item For Group")]
    ItemForGroup = 1000120488,
}

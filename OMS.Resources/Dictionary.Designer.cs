namespace OMS.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Dictionary {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Dictionary() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OMS.Resources.Dictionary", typeof(Dictionary).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string _mAreYouSureWantCloseTransferOrder {
            get {
                return ResourceManager.GetString("_mAreYouSureWantCloseTransferOrder", resourceCulture);
            }
        }
        
        public static string _mAreYouSureWantDeleteOfflineData {
            get {
                return ResourceManager.GetString("_mAreYouSureWantDeleteOfflineData", resourceCulture);
            }
        }
        
        public static string _mAreYouSureWantDeleteOfflineDatabase {
            get {
                return ResourceManager.GetString("_mAreYouSureWantDeleteOfflineDatabase", resourceCulture);
            }
        }
        
        public static string _mAreYouSureWantGoToOffline {
            get {
                return ResourceManager.GetString("_mAreYouSureWantGoToOffline", resourceCulture);
            }
        }
        
        public static string _mAreYouSureWantLoginOffline {
            get {
                return ResourceManager.GetString("_mAreYouSureWantLoginOffline", resourceCulture);
            }
        }
        
        public static string _mAreYouSureWantToDeleteFolder {
            get {
                return ResourceManager.GetString("_mAreYouSureWantToDeleteFolder", resourceCulture);
            }
        }
        
        public static string _mAreYouSureYouWantToExit {
            get {
                return ResourceManager.GetString("_mAreYouSureYouWantToExit", resourceCulture);
            }
        }
        
        public static string _mCanCreateCltOrderOnlyInNotReceivedStatus {
            get {
                return ResourceManager.GetString("_mCanCreateCltOrderOnlyInNotReceivedStatus", resourceCulture);
            }
        }
        
        public static string _mDuplicateItemOnCustomerCredit {
            get {
                return ResourceManager.GetString("_mDuplicateItemOnCustomerCredit", resourceCulture);
            }
        }
        
        public static string _mDuplicateItemOnPo {
            get {
                return ResourceManager.GetString("_mDuplicateItemOnPo", resourceCulture);
            }
        }
        
        public static string _mDuplicateItemOnSo {
            get {
                return ResourceManager.GetString("_mDuplicateItemOnSo", resourceCulture);
            }
        }
        
        public static string _mDuplicateItemOnTo {
            get {
                return ResourceManager.GetString("_mDuplicateItemOnTo", resourceCulture);
            }
        }
        
        public static string _mPleaseStopSyncToOfflineBefore {
            get {
                return ResourceManager.GetString("_mPleaseStopSyncToOfflineBefore", resourceCulture);
            }
        }
        
        public static string _mTransferOrderExcelOrdersNotCreated {
            get {
                return ResourceManager.GetString("_mTransferOrderExcelOrdersNotCreated", resourceCulture);
            }
        }
        
        public static string _mTransferOrdersCreatedSuccessfully {
            get {
                return ResourceManager.GetString("_mTransferOrdersCreatedSuccessfully", resourceCulture);
            }
        }
        
        public static string _offlineDatabaseDeleted {
            get {
                return ResourceManager.GetString("_offlineDatabaseDeleted", resourceCulture);
            }
        }
        
        public static string AddressLine1RequiedErrorMessage {
            get {
                return ResourceManager.GetString("AddressLine1RequiedErrorMessage", resourceCulture);
            }
        }
        
        public static string AddressNameRequiedErrorMessage {
            get {
                return ResourceManager.GetString("AddressNameRequiedErrorMessage", resourceCulture);
            }
        }
        
        public static string AllItemsAlreadyReceivedForCurrentOrderMessage {
            get {
                return ResourceManager.GetString("AllItemsAlreadyReceivedForCurrentOrderMessage", resourceCulture);
            }
        }
        
        public static string AllItemsAlreadyShippedForCurrentOrderMessage {
            get {
                return ResourceManager.GetString("AllItemsAlreadyShippedForCurrentOrderMessage", resourceCulture);
            }
        }
        
        public static string AllocationStoreDuplicateErrorMessage {
            get {
                return ResourceManager.GetString("AllocationStoreDuplicateErrorMessage", resourceCulture);
            }
        }
        
        public static string AllocationStoreDuplicateSaleOrderErrorMessage {
            get {
                return ResourceManager.GetString("AllocationStoreDuplicateSaleOrderErrorMessage", resourceCulture);
            }
        }
        
        public static string AllShoPrinted {
            get {
                return ResourceManager.GetString("AllShoPrinted", resourceCulture);
            }
        }
        
        public static string ArchiveItemImportWarningMessage {
            get {
                return ResourceManager.GetString("ArchiveItemImportWarningMessage", resourceCulture);
            }
        }
        
        public static string AreYouSureToReceivePallet {
            get {
                return ResourceManager.GetString("AreYouSureToReceivePallet", resourceCulture);
            }
        }
        
        public static string ArhiveItemAlreadyHaveLinkedItem {
            get {
                return ResourceManager.GetString("ArhiveItemAlreadyHaveLinkedItem", resourceCulture);
            }
        }
        
        public static string AtLeastOneItemShouldBeAddedToSo {
            get {
                return ResourceManager.GetString("AtLeastOneItemShouldBeAddedToSo", resourceCulture);
            }
        }
        
        public static string AtLeastOneSaleOrderShouldbeSelected {
            get {
                return ResourceManager.GetString("AtLeastOneSaleOrderShouldbeSelected", resourceCulture);
            }
        }
        
        public static string BanquestFilterErrorMessage {
            get {
                return ResourceManager.GetString("BanquestFilterErrorMessage", resourceCulture);
            }
        }
        
        public static string BaseImportCustomerCreditsErrors {
            get {
                return ResourceManager.GetString("BaseImportCustomerCreditsErrors", resourceCulture);
            }
        }
        
        public static string BaseImportDimensionsErrors {
            get {
                return ResourceManager.GetString("BaseImportDimensionsErrors", resourceCulture);
            }
        }
        
        public static string BaseImportInvoicesErrors {
            get {
                return ResourceManager.GetString("BaseImportInvoicesErrors", resourceCulture);
            }
        }
        
        public static string BaseImportSaleOrdersErrors {
            get {
                return ResourceManager.GetString("BaseImportSaleOrdersErrors", resourceCulture);
            }
        }
        
        public static string BaseNotAllArchiveItemsCompare {
            get {
                return ResourceManager.GetString("BaseNotAllArchiveItemsCompare", resourceCulture);
            }
        }
        
        public static string BaseNotAllPaymentsCompare {
            get {
                return ResourceManager.GetString("BaseNotAllPaymentsCompare", resourceCulture);
            }
        }
        
        public static string BulkDeleteItemsWarningMessage {
            get {
                return ResourceManager.GetString("BulkDeleteItemsWarningMessage", resourceCulture);
            }
        }
        
        public static string BulkDeletePurchaseOrderRequests {
            get {
                return ResourceManager.GetString("BulkDeletePurchaseOrderRequests", resourceCulture);
            }
        }
        
        public static string BulkEmailSendingForDifferentOrderTypesErrorMessage {
            get {
                return ResourceManager.GetString("BulkEmailSendingForDifferentOrderTypesErrorMessage", resourceCulture);
            }
        }
        
        public static string BulkSaveArchiveItems {
            get {
                return ResourceManager.GetString("BulkSaveArchiveItems", resourceCulture);
            }
        }
        
        public static string BulkSaveBills {
            get {
                return ResourceManager.GetString("BulkSaveBills", resourceCulture);
            }
        }
        
        public static string BulkSaveCustomerContacts {
            get {
                return ResourceManager.GetString("BulkSaveCustomerContacts", resourceCulture);
            }
        }
        
        public static string BulkSaveCustomerCredits {
            get {
                return ResourceManager.GetString("BulkSaveCustomerCredits", resourceCulture);
            }
        }
        
        public static string BulkSaveCustomerItems {
            get {
                return ResourceManager.GetString("BulkSaveCustomerItems", resourceCulture);
            }
        }
        
        public static string BulkSaveCustomers {
            get {
                return ResourceManager.GetString("BulkSaveCustomers", resourceCulture);
            }
        }
        
        public static string BulkSaveDimensions {
            get {
                return ResourceManager.GetString("BulkSaveDimensions", resourceCulture);
            }
        }
        
        public static string BulkSaveInvoices {
            get {
                return ResourceManager.GetString("BulkSaveInvoices", resourceCulture);
            }
        }
        
        public static string BulkSaveItems {
            get {
                return ResourceManager.GetString("BulkSaveItems", resourceCulture);
            }
        }
        
        public static string BulkSavePayments {
            get {
                return ResourceManager.GetString("BulkSavePayments", resourceCulture);
            }
        }
        
        public static string BulkSavePurchaseOrders {
            get {
                return ResourceManager.GetString("BulkSavePurchaseOrders", resourceCulture);
            }
        }
        
        public static string BulkSaveSaleOrders {
            get {
                return ResourceManager.GetString("BulkSaveSaleOrders", resourceCulture);
            }
        }
        
        public static string BulkSaveTaxItems {
            get {
                return ResourceManager.GetString("BulkSaveTaxItems", resourceCulture);
            }
        }
        
        public static string BulkSaveVendorCredits {
            get {
                return ResourceManager.GetString("BulkSaveVendorCredits", resourceCulture);
            }
        }
        
        public static string BulkShipSaleOrderItems {
            get {
                return ResourceManager.GetString("BulkShipSaleOrderItems", resourceCulture);
            }
        }
        
        public static string CannotAddAnyItemToProcessedPos {
            get {
                return ResourceManager.GetString("CannotAddAnyItemToProcessedPos", resourceCulture);
            }
        }
        
        public static string CannotAddPalletToDifferentCustomers {
            get {
                return ResourceManager.GetString("CannotAddPalletToDifferentCustomers", resourceCulture);
            }
        }
        
        public static string CannotAddPalletToDifferentCustomersEx {
            get {
                return ResourceManager.GetString("CannotAddPalletToDifferentCustomersEx", resourceCulture);
            }
        }
        
        public static string CannotAddPalletToDifferentStores {
            get {
                return ResourceManager.GetString("CannotAddPalletToDifferentStores", resourceCulture);
            }
        }
        
        public static string CannotMixIntoOnePalletDifferentCustomers {
            get {
                return ResourceManager.GetString("CannotMixIntoOnePalletDifferentCustomers", resourceCulture);
            }
        }
        
        public static string CannotReceiveTransfersWithDifferentStores {
            get {
                return ResourceManager.GetString("CannotReceiveTransfersWithDifferentStores", resourceCulture);
            }
        }
        
        public static string CannotSaveAndSchedule {
            get {
                return ResourceManager.GetString("CannotSaveAndSchedule", resourceCulture);
            }
        }
        
        public static string CheckAtLeastOneOrderToResolveDiscrepancyMessage {
            get {
                return ResourceManager.GetString("CheckAtLeastOneOrderToResolveDiscrepancyMessage", resourceCulture);
            }
        }
        
        public static string CityRequiedErrorMessage {
            get {
                return ResourceManager.GetString("CityRequiedErrorMessage", resourceCulture);
            }
        }
        
        public static string CountryRequiedErrorMessage {
            get {
                return ResourceManager.GetString("CountryRequiedErrorMessage", resourceCulture);
            }
        }
        
        public static string CustomerCreditImportWarningMessage {
            get {
                return ResourceManager.GetString("CustomerCreditImportWarningMessage", resourceCulture);
            }
        }
        
        public static string CustomerFieldIsRequired {
            get {
                return ResourceManager.GetString("CustomerFieldIsRequired", resourceCulture);
            }
        }
        
        public static string CustomerRate {
            get {
                return ResourceManager.GetString("CustomerRate", resourceCulture);
            }
        }
        
        public static string DailyTransactionSettingConfirmCustomerDelete {
            get {
                return ResourceManager.GetString("DailyTransactionSettingConfirmCustomerDelete", resourceCulture);
            }
        }
        
        public static string DailyTransactionSettingConfirmDefaultDelete {
            get {
                return ResourceManager.GetString("DailyTransactionSettingConfirmDefaultDelete", resourceCulture);
            }
        }
        
        public static string DefaultLoadingMessage {
            get {
                return ResourceManager.GetString("DefaultLoadingMessage", resourceCulture);
            }
        }
        
        public static string DimensionsImportWarningMessage {
            get {
                return ResourceManager.GetString("DimensionsImportWarningMessage", resourceCulture);
            }
        }
        
        public static string DiscrepancyCouldBeFixedOnlyForSaleOrdersWithPaymentMessage {
            get {
                return ResourceManager.GetString("DiscrepancyCouldBeFixedOnlyForSaleOrdersWithPaymentMessage", resourceCulture);
            }
        }
        
        public static string DiscrepancyForCheckedOrdersIsZeroMessage {
            get {
                return ResourceManager.GetString("DiscrepancyForCheckedOrdersIsZeroMessage", resourceCulture);
            }
        }
        
        public static string DoYouWantToResyncFromECommerce {
            get {
                return ResourceManager.GetString("DoYouWantToResyncFromECommerce", resourceCulture);
            }
        }
        
        public static string DoYouWantToResyncToECommerce {
            get {
                return ResourceManager.GetString("DoYouWantToResyncToECommerce", resourceCulture);
            }
        }
        
        public static string e_canNotPrintDocumnts {
            get {
                return ResourceManager.GetString("e_canNotPrintDocumnts", resourceCulture);
            }
        }
        
        public static string e_clearFilterNotImplemented {
            get {
                return ResourceManager.GetString("e_clearFilterNotImplemented", resourceCulture);
            }
        }
        
        public static string e_ImportLotSerialNumbersError {
            get {
                return ResourceManager.GetString("e_ImportLotSerialNumbersError", resourceCulture);
            }
        }
        
        public static string e_invalidZipCode {
            get {
                return ResourceManager.GetString("e_invalidZipCode", resourceCulture);
            }
        }
        
        public static string e_miscItemNotFound {
            get {
                return ResourceManager.GetString("e_miscItemNotFound", resourceCulture);
            }
        }
        
        public static string e_SplitQtyIsNotRoundedUp {
            get {
                return ResourceManager.GetString("e_SplitQtyIsNotRoundedUp", resourceCulture);
            }
        }
        
        public static string EmailRequiredErrorMessage {
            get {
                return ResourceManager.GetString("EmailRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string ExpenseLinkedTo {
            get {
                return ResourceManager.GetString("ExpenseLinkedTo", resourceCulture);
            }
        }
        
        public static string FileAlreadyAdded {
            get {
                return ResourceManager.GetString("FileAlreadyAdded", resourceCulture);
            }
        }
        
        public static string FileIsOpenedOnYourComputerError {
            get {
                return ResourceManager.GetString("FileIsOpenedOnYourComputerError", resourceCulture);
            }
        }
        
        public static string FileIsOpenedOnYourComputerPaymentError {
            get {
                return ResourceManager.GetString("FileIsOpenedOnYourComputerPaymentError", resourceCulture);
            }
        }
        
        public static string FileIsToBigError {
            get {
                return ResourceManager.GetString("FileIsToBigError", resourceCulture);
            }
        }
        
        public static string ForwarderFieldIsRequired {
            get {
                return ResourceManager.GetString("ForwarderFieldIsRequired", resourceCulture);
            }
        }
        
        public static string ImportCustomerCreditsErrors {
            get {
                return ResourceManager.GetString("ImportCustomerCreditsErrors", resourceCulture);
            }
        }
        
        public static string ImportDimensionsErrors {
            get {
                return ResourceManager.GetString("ImportDimensionsErrors", resourceCulture);
            }
        }
        
        public static string ImportInvoicesErrors {
            get {
                return ResourceManager.GetString("ImportInvoicesErrors", resourceCulture);
            }
        }
        
        public static string ImportSaleOrdersErrors {
            get {
                return ResourceManager.GetString("ImportSaleOrdersErrors", resourceCulture);
            }
        }
        
        public static string InviteCustomerMarketplaceNoCustomerEmailErrorMessage {
            get {
                return ResourceManager.GetString("InviteCustomerMarketplaceNoCustomerEmailErrorMessage", resourceCulture);
            }
        }
        
        public static string InviteCustomerMarketplaceNoCustomerEmailWarningMessage {
            get {
                return ResourceManager.GetString("InviteCustomerMarketplaceNoCustomerEmailWarningMessage", resourceCulture);
            }
        }
        
        public static string InvoiceImportWarningMessage {
            get {
                return ResourceManager.GetString("InvoiceImportWarningMessage", resourceCulture);
            }
        }
        
        public static string ItemsWillBePushedToOtherSystems {
            get {
                return ResourceManager.GetString("ItemsWillBePushedToOtherSystems", resourceCulture);
            }
        }
        
        public static string l_AddEmail {
            get {
                return ResourceManager.GetString("l_AddEmail", resourceCulture);
            }
        }
        
        public static string l_AdditionalInternalUsers {
            get {
                return ResourceManager.GetString("l_AdditionalInternalUsers", resourceCulture);
            }
        }
        
        public static string l_AddOn {
            get {
                return ResourceManager.GetString("l_AddOn", resourceCulture);
            }
        }
        
        public static string l_AddPhone {
            get {
                return ResourceManager.GetString("l_AddPhone", resourceCulture);
            }
        }
        
        public static string l_Apply {
            get {
                return ResourceManager.GetString("l_Apply", resourceCulture);
            }
        }
        
        public static string l_Approve {
            get {
                return ResourceManager.GetString("l_Approve", resourceCulture);
            }
        }
        
        public static string l_assemblyItem {
            get {
                return ResourceManager.GetString("l_assemblyItem", resourceCulture);
            }
        }
        
        public static string l_assemblyOrdersNotFound {
            get {
                return ResourceManager.GetString("l_assemblyOrdersNotFound", resourceCulture);
            }
        }
        
        public static string l_AttentionNeeded {
            get {
                return ResourceManager.GetString("l_AttentionNeeded", resourceCulture);
            }
        }
        
        public static string l_AttentionNeededFilter {
            get {
                return ResourceManager.GetString("l_AttentionNeededFilter", resourceCulture);
            }
        }
        
        public static string l_AttentionNeededOnly {
            get {
                return ResourceManager.GetString("l_AttentionNeededOnly", resourceCulture);
            }
        }
        
        public static string l_NoAttentionNeededOnly {
            get {
                return ResourceManager.GetString("l_NoAttentionNeededOnly", resourceCulture);
            }
        }
        
        public static string l_billItemsNotFound {
            get {
                return ResourceManager.GetString("l_billItemsNotFound", resourceCulture);
            }
        }
        
        public static string l_billsNotFound {
            get {
                return ResourceManager.GetString("l_billsNotFound", resourceCulture);
            }
        }
        
        public static string l_brandsNotFound {
            get {
                return ResourceManager.GetString("l_brandsNotFound", resourceCulture);
            }
        }
        
        public static string l_BulkAddPriceLevels {
            get {
                return ResourceManager.GetString("l_BulkAddPriceLevels", resourceCulture);
            }
        }
        
        public static string l_Cancel {
            get {
                return ResourceManager.GetString("l_Cancel", resourceCulture);
            }
        }
        
        public static string l_Cases {
            get {
                return ResourceManager.GetString("l_Cases", resourceCulture);
            }
        }
        
        public static string l_categoriesNotFound {
            get {
                return ResourceManager.GetString("l_categoriesNotFound", resourceCulture);
            }
        }
        
        public static string l_ChartOfAccountsNotFound {
            get {
                return ResourceManager.GetString("l_ChartOfAccountsNotFound", resourceCulture);
            }
        }
        
        public static string l_CloseShipOrder {
            get {
                return ResourceManager.GetString("l_CloseShipOrder", resourceCulture);
            }
        }
        
        public static string l_CloseShipOrderAndCreateNewSO {
            get {
                return ResourceManager.GetString("l_CloseShipOrderAndCreateNewSO", resourceCulture);
            }
        }
        
        public static string l_CollapseAll {
            get {
                return ResourceManager.GetString("l_CollapseAll", resourceCulture);
            }
        }
        
        public static string l_ConflictBannerHint {
            get {
                return ResourceManager.GetString("l_ConflictBannerHint", resourceCulture);
            }
        }
        
        public static string l_ConflictBannerIntro {
            get {
                return ResourceManager.GetString("l_ConflictBannerIntro", resourceCulture);
            }
        }
        
        public static string l_ConflictColAction {
            get {
                return ResourceManager.GetString("l_ConflictColAction", resourceCulture);
            }
        }
        
        public static string l_ConflictColChild {
            get {
                return ResourceManager.GetString("l_ConflictColChild", resourceCulture);
            }
        }
        
        public static string l_ConflictColDifference {
            get {
                return ResourceManager.GetString("l_ConflictColDifference", resourceCulture);
            }
        }
        
        public static string l_ConflictColItemChildCustomer {
            get {
                return ResourceManager.GetString("l_ConflictColItemChildCustomer", resourceCulture);
            }
        }
        
        public static string l_ConflictColParent {
            get {
                return ResourceManager.GetString("l_ConflictColParent", resourceCulture);
            }
        }
        
        public static string l_ConflictCustomersSuffix {
            get {
                return ResourceManager.GetString("l_ConflictCustomersSuffix", resourceCulture);
            }
        }
        
        public static string l_ConflictFooterSafe {
            get {
                return ResourceManager.GetString("l_ConflictFooterSafe", resourceCulture);
            }
        }
        
        public static string l_ConflictFooterWillChange {
            get {
                return ResourceManager.GetString("l_ConflictFooterWillChange", resourceCulture);
            }
        }
        
        public static string l_ConflictNothingWillChange {
            get {
                return ResourceManager.GetString("l_ConflictNothingWillChange", resourceCulture);
            }
        }
        
        public static string l_consignmentsNotFound {
            get {
                return ResourceManager.GetString("l_consignmentsNotFound", resourceCulture);
            }
        }
        
        public static string l_costHistoryNotFound {
            get {
                return ResourceManager.GetString("l_costHistoryNotFound", resourceCulture);
            }
        }
        
        public static string l_creditsNotFound {
            get {
                return ResourceManager.GetString("l_creditsNotFound", resourceCulture);
            }
        }
        
        public static string l_CrmAckZeroCostItems {
            get {
                return ResourceManager.GetString("l_CrmAckZeroCostItems", resourceCulture);
            }
        }
        
        public static string l_CrmAmountLabelDecrease {
            get {
                return ResourceManager.GetString("l_CrmAmountLabelDecrease", resourceCulture);
            }
        }
        
        public static string l_CrmAmountLabelDiscount {
            get {
                return ResourceManager.GetString("l_CrmAmountLabelDiscount", resourceCulture);
            }
        }
        
        public static string l_CrmAmountLabelIncrease {
            get {
                return ResourceManager.GetString("l_CrmAmountLabelIncrease", resourceCulture);
            }
        }
        
        public static string l_CrmAmountLabelMarkup {
            get {
                return ResourceManager.GetString("l_CrmAmountLabelMarkup", resourceCulture);
            }
        }
        
        public static string l_CrmBaseCost {
            get {
                return ResourceManager.GetString("l_CrmBaseCost", resourceCulture);
            }
        }
        
        public static string l_CrmBaseLandedCost {
            get {
                return ResourceManager.GetString("l_CrmBaseLandedCost", resourceCulture);
            }
        }
        
        public static string l_CrmBaseTotalCost {
            get {
                return ResourceManager.GetString("l_CrmBaseTotalCost", resourceCulture);
            }
        }
        
        public static string l_CrmDirectionDownHelp {
            get {
                return ResourceManager.GetString("l_CrmDirectionDownHelp", resourceCulture);
            }
        }
        
        public static string l_CrmDirectionNearest {
            get {
                return ResourceManager.GetString("l_CrmDirectionNearest", resourceCulture);
            }
        }
        
        public static string l_CrmDirectionNearestHelp {
            get {
                return ResourceManager.GetString("l_CrmDirectionNearestHelp", resourceCulture);
            }
        }
        
        public static string l_CrmDirectionRoundDown {
            get {
                return ResourceManager.GetString("l_CrmDirectionRoundDown", resourceCulture);
            }
        }
        
        public static string l_CrmDirectionRoundUp {
            get {
                return ResourceManager.GetString("l_CrmDirectionRoundUp", resourceCulture);
            }
        }
        
        public static string l_CrmDirectionUpHelp {
            get {
                return ResourceManager.GetString("l_CrmDirectionUpHelp", resourceCulture);
            }
        }
        
        public static string l_CrmItemsHaveNoCost {
            get {
                return ResourceManager.GetString("l_CrmItemsHaveNoCost", resourceCulture);
            }
        }
        
        public static string l_CrmMethodAddPercentDesc {
            get {
                return ResourceManager.GetString("l_CrmMethodAddPercentDesc", resourceCulture);
            }
        }
        
        public static string l_CrmMethodAddPercentTitle {
            get {
                return ResourceManager.GetString("l_CrmMethodAddPercentTitle", resourceCulture);
            }
        }
        
        public static string l_CrmMethodCopyCurrentToRateDesc {
            get {
                return ResourceManager.GetString("l_CrmMethodCopyCurrentToRateDesc", resourceCulture);
            }
        }
        
        public static string l_CrmMethodCopyCurrentToRateTitle {
            get {
                return ResourceManager.GetString("l_CrmMethodCopyCurrentToRateTitle", resourceCulture);
            }
        }
        
        public static string l_CrmMethodCostPlusLandedDesc {
            get {
                return ResourceManager.GetString("l_CrmMethodCostPlusLandedDesc", resourceCulture);
            }
        }
        
        public static string l_CrmMethodCostPlusLandedTitle {
            get {
                return ResourceManager.GetString("l_CrmMethodCostPlusLandedTitle", resourceCulture);
            }
        }
        
        public static string l_CrmMethodCostPlusMarkupDesc {
            get {
                return ResourceManager.GetString("l_CrmMethodCostPlusMarkupDesc", resourceCulture);
            }
        }
        
        public static string l_CrmMethodCostPlusMarkupTitle {
            get {
                return ResourceManager.GetString("l_CrmMethodCostPlusMarkupTitle", resourceCulture);
            }
        }
        
        public static string l_CrmMethodDeductPercentDesc {
            get {
                return ResourceManager.GetString("l_CrmMethodDeductPercentDesc", resourceCulture);
            }
        }
        
        public static string l_CrmMethodDeductPercentTitle {
            get {
                return ResourceManager.GetString("l_CrmMethodDeductPercentTitle", resourceCulture);
            }
        }
        
        public static string l_CrmMethodMsrpDiscountDesc {
            get {
                return ResourceManager.GetString("l_CrmMethodMsrpDiscountDesc", resourceCulture);
            }
        }
        
        public static string l_CrmMethodMsrpDiscountTitle {
            get {
                return ResourceManager.GetString("l_CrmMethodMsrpDiscountTitle", resourceCulture);
            }
        }
        
        public static string l_CrmReviewItemsCount {
            get {
                return ResourceManager.GetString("l_CrmReviewItemsCount", resourceCulture);
            }
        }
        
        public static string l_CrmRoundCentDesc {
            get {
                return ResourceManager.GetString("l_CrmRoundCentDesc", resourceCulture);
            }
        }
        
        public static string l_CrmRoundCentTitle {
            get {
                return ResourceManager.GetString("l_CrmRoundCentTitle", resourceCulture);
            }
        }
        
        public static string l_CrmRoundCharmDesc {
            get {
                return ResourceManager.GetString("l_CrmRoundCharmDesc", resourceCulture);
            }
        }
        
        public static string l_CrmRoundCharmTitle {
            get {
                return ResourceManager.GetString("l_CrmRoundCharmTitle", resourceCulture);
            }
        }
        
        public static string l_CrmRoundNoneDesc {
            get {
                return ResourceManager.GetString("l_CrmRoundNoneDesc", resourceCulture);
            }
        }
        
        public static string l_CrmRoundNoneTitle {
            get {
                return ResourceManager.GetString("l_CrmRoundNoneTitle", resourceCulture);
            }
        }
        
        public static string l_CrmRoundStepDesc {
            get {
                return ResourceManager.GetString("l_CrmRoundStepDesc", resourceCulture);
            }
        }
        
        public static string l_CrmRoundStepTitle {
            get {
                return ResourceManager.GetString("l_CrmRoundStepTitle", resourceCulture);
            }
        }
        
        public static string l_CrmSelectedItemsCount {
            get {
                return ResourceManager.GetString("l_CrmSelectedItemsCount", resourceCulture);
            }
        }
        
        public static string l_CrmSelectedOfferSheetItemsCount {
            get {
                return ResourceManager.GetString("l_CrmSelectedOfferSheetItemsCount", resourceCulture);
            }
        }
        
        public static string l_customAssembly {
            get {
                return ResourceManager.GetString("l_customAssembly", resourceCulture);
            }
        }
        
        public static string l_customerContactGroupNotFound {
            get {
                return ResourceManager.GetString("l_customerContactGroupNotFound", resourceCulture);
            }
        }
        
        public static string l_customersNotFound {
            get {
                return ResourceManager.GetString("l_customersNotFound", resourceCulture);
            }
        }
        
        public static string l_Damaged {
            get {
                return ResourceManager.GetString("l_Damaged", resourceCulture);
            }
        }
        
        public static string l_DeletedBy {
            get {
                return ResourceManager.GetString("l_DeletedBy", resourceCulture);
            }
        }
        
        public static string l_departmentsNotFound {
            get {
                return ResourceManager.GetString("l_departmentsNotFound", resourceCulture);
            }
        }
        
        public static string l_DisplayOnPDF {
            get {
                return ResourceManager.GetString("l_DisplayOnPDF", resourceCulture);
            }
        }
        
        public static string l_DisplayOnUI {
            get {
                return ResourceManager.GetString("l_DisplayOnUI", resourceCulture);
            }
        }
        
        public static string l_documentTagsNotFound {
            get {
                return ResourceManager.GetString("l_documentTagsNotFound", resourceCulture);
            }
        }
        
        public static string l_emailTemplatesNotFound {
            get {
                return ResourceManager.GetString("l_emailTemplatesNotFound", resourceCulture);
            }
        }
        
        public static string l_EnterQtyOfLabels {
            get {
                return ResourceManager.GetString("l_EnterQtyOfLabels", resourceCulture);
            }
        }
        
        public static string l_EnterQtyOfPackages {
            get {
                return ResourceManager.GetString("l_EnterQtyOfPackages", resourceCulture);
            }
        }
        
        public static string l_ExpandAll {
            get {
                return ResourceManager.GetString("l_ExpandAll", resourceCulture);
            }
        }
        
        public static string l_expenseTemplatesNotFound {
            get {
                return ResourceManager.GetString("l_expenseTemplatesNotFound", resourceCulture);
            }
        }
        
        public static string l_ExternalEmails {
            get {
                return ResourceManager.GetString("l_ExternalEmails", resourceCulture);
            }
        }
        
        public static string l_ExternalPhones {
            get {
                return ResourceManager.GetString("l_ExternalPhones", resourceCulture);
            }
        }
        
        public static string l_ExternalRecipients {
            get {
                return ResourceManager.GetString("l_ExternalRecipients", resourceCulture);
            }
        }
        
        public static string l_groupItem {
            get {
                return ResourceManager.GetString("l_groupItem", resourceCulture);
            }
        }
        
        public static string l_InheritedFromFormat {
            get {
                return ResourceManager.GetString("l_InheritedFromFormat", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailSenderConfiguredFormat {
            get {
                return ResourceManager.GetString("l_outgoingEmailSenderConfiguredFormat", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailSenderMineFormat {
            get {
                return ResourceManager.GetString("l_outgoingEmailSenderMineFormat", resourceCulture);
            }
        }

        public static string l_setByOutgoingEmails {
            get {
                return ResourceManager.GetString("l_setByOutgoingEmails", resourceCulture);
            }
        }

        public static string t_outgoingEmailFieldLocked {
            get {
                return ResourceManager.GetString("t_outgoingEmailFieldLocked", resourceCulture);
            }
        }
        
        public static string l_inventoryItem {
            get {
                return ResourceManager.GetString("l_inventoryItem", resourceCulture);
            }
        }
    }
}

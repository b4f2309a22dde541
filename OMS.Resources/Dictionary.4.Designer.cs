namespace OMS.Resources;

public partial class Dictionary {
    public static string m_deleteTR {
        get {
            return ResourceManager.GetString("m_deleteTR", resourceCulture);
        }
    }
    public static string m_DepartmentIsUsed {
        get {
            return ResourceManager.GetString("m_DepartmentIsUsed", resourceCulture);
        }
    }
    public static string m_departmentMustBeSelected {
        get {
            return ResourceManager.GetString("m_departmentMustBeSelected", resourceCulture);
        }
    }
    public static string m_DepartmentUsedDeletionConfirm {
        get {
            return ResourceManager.GetString("m_DepartmentUsedDeletionConfirm", resourceCulture);
        }
    }
    public static string m_differentConsignmentPurchaseOrders {
        get {
            return ResourceManager.GetString("m_differentConsignmentPurchaseOrders", resourceCulture);
        }
    }
    public static string m_differentDropShipPurchaseOrder {
        get {
            return ResourceManager.GetString("m_differentDropShipPurchaseOrder", resourceCulture);
        }
    }
    public static string m_dimensionItemsCreated {
        get {
            return ResourceManager.GetString("m_dimensionItemsCreated", resourceCulture);
        }
    }
    public static string m_dimensionsChoseMoreDimensions {
        get {
            return ResourceManager.GetString("m_dimensionsChoseMoreDimensions", resourceCulture);
        }
    }
    public static string m_DocumentTagIsUsed {
        get {
            return ResourceManager.GetString("m_DocumentTagIsUsed", resourceCulture);
        }
    }
    public static string m_DocumentTagLinkedToCarrierGroupDelete {
        get {
            return ResourceManager.GetString("m_DocumentTagLinkedToCarrierGroupDelete", resourceCulture);
        }
    }
    public static string m_DocumentTagLinkedToCarrierGroupDeactivate {
        get {
            return ResourceManager.GetString("m_DocumentTagLinkedToCarrierGroupDeactivate", resourceCulture);
        }
    }
    public static string m_doYouWantExportAllBuckets {
        get {
            return ResourceManager.GetString("m_doYouWantExportAllBuckets", resourceCulture);
        }
    }
    public static string m_DoYouWantRecalculateItemTaxCode {
        get {
            return ResourceManager.GetString("m_DoYouWantRecalculateItemTaxCode", resourceCulture);
        }
    }
    public static string m_DoYouWantSaveReport {
        get {
            return ResourceManager.GetString("m_DoYouWantSaveReport", resourceCulture);
        }
    }
    public static string m_doYouWantScanAllItems {
        get {
            return ResourceManager.GetString("m_doYouWantScanAllItems", resourceCulture);
        }
    }
    public static string m_DoYouWantToAssignRepToCustomer {
        get {
            return ResourceManager.GetString("m_DoYouWantToAssignRepToCustomer", resourceCulture);
        }
    }
    public static string m_SetDefaultChannelForThisCustomer {
        get {
            return ResourceManager.GetString("m_SetDefaultChannelForThisCustomer", resourceCulture);
        }
    }
    public static string m_DoYouWantToCancelPurchaseOrder {
        get {
            return ResourceManager.GetString("m_DoYouWantToCancelPurchaseOrder", resourceCulture);
        }
    }
    public static string m_DoYouWantToCancelSaleOrder {
        get {
            return ResourceManager.GetString("m_DoYouWantToCancelSaleOrder", resourceCulture);
        }
    }
    public static string m_DoYouWantToCancelTransferOrder {
        get {
            return ResourceManager.GetString("m_DoYouWantToCancelTransferOrder", resourceCulture);
        }
    }
    public static string m_doYouWantToChangePriceLevelForAllSelectedItems {
        get {
            return ResourceManager.GetString("m_doYouWantToChangePriceLevelForAllSelectedItems", resourceCulture);
        }
    }
    public static string m_DoYouWantToClearTheLink {
        get {
            return ResourceManager.GetString("m_DoYouWantToClearTheLink", resourceCulture);
        }
    }
    public static string m_DoYouWantToCloseBulkAssignPallet {
        get {
            return ResourceManager.GetString("m_DoYouWantToCloseBulkAssignPallet", resourceCulture);
        }
    }
    public static string m_DoYouWantToClosePayments {
        get {
            return ResourceManager.GetString("m_DoYouWantToClosePayments", resourceCulture);
        }
    }
    public static string m_DoYouWantToClosePos {
        get {
            return ResourceManager.GetString("m_DoYouWantToClosePos", resourceCulture);
        }
    }
    public static string m_DoYouWantToConvertInventoryToUom {
        get {
            return ResourceManager.GetString("m_DoYouWantToConvertInventoryToUom", resourceCulture);
        }
    }
    public static string m_DoYouWantToCreateRouteForSelectedShipOrders {
        get {
            return ResourceManager.GetString("m_DoYouWantToCreateRouteForSelectedShipOrders", resourceCulture);
        }
    }
    public static string m_DoYouWantToKeepCopySignedProposal {
        get {
            return ResourceManager.GetString("m_DoYouWantToKeepCopySignedProposal", resourceCulture);
        }
    }
    public static string m_DoYouWantToRefund {
        get {
            return ResourceManager.GetString("m_DoYouWantToRefund", resourceCulture);
        }
    }
    public static string m_DoYouWantToSaveAndClosePaymentForm {
        get {
            return ResourceManager.GetString("m_DoYouWantToSaveAndClosePaymentForm", resourceCulture);
        }
    }
    public static string m_DoYouWantToSaveAndClosePaymentFormUnapplied {
        get {
            return ResourceManager.GetString("m_DoYouWantToSaveAndClosePaymentFormUnapplied", resourceCulture);
        }
    }
    public static string m_DoYouWantToSaveInvoiceBeforeClosing {
        get {
            return ResourceManager.GetString("m_DoYouWantToSaveInvoiceBeforeClosing", resourceCulture);
        }
    }
    public static string m_DoYouWantToSaveOrderBeforePrintingEmailing {
        get {
            return ResourceManager.GetString("m_DoYouWantToSaveOrderBeforePrintingEmailing", resourceCulture);
        }
    }
    public static string m_DoYouWantToSaveSaleOrderBeforeClosing {
        get {
            return ResourceManager.GetString("m_DoYouWantToSaveSaleOrderBeforeClosing", resourceCulture);
        }
    }
    public static string m_DoYouWantToSaveSaleOrderBeforeClosingPaymentsLoose {
        get {
            return ResourceManager.GetString("m_DoYouWantToSaveSaleOrderBeforeClosingPaymentsLoose", resourceCulture);
        }
    }
    public static string m_DoYouWantToSaveSaleOrderBeforePrintingEmailingPayments {
        get {
            return ResourceManager.GetString("m_DoYouWantToSaveSaleOrderBeforePrintingEmailingPayments", resourceCulture);
        }
    }
    public static string m_DoYouWantUndoReportToDefault {
        get {
            return ResourceManager.GetString("m_DoYouWantUndoReportToDefault", resourceCulture);
        }
    }
    public static string m_draftPONotLinkedToRequestNotMergeErrorMessage {
        get {
            return ResourceManager.GetString("m_draftPONotLinkedToRequestNotMergeErrorMessage", resourceCulture);
        }
    }
    public static string m_DriverUsed {
        get {
            return ResourceManager.GetString("m_DriverUsed", resourceCulture);
        }
    }
    public static string m_dropshipRequestMergeErrorMessage {
        get {
            return ResourceManager.GetString("m_dropshipRequestMergeErrorMessage", resourceCulture);
        }
    }
    public static string m_dropshipRequestSameSOErrorMessage {
        get {
            return ResourceManager.GetString("m_dropshipRequestSameSOErrorMessage", resourceCulture);
        }
    }
    public static string m_EmailTemplateIsUsed {
        get {
            return ResourceManager.GetString("m_EmailTemplateIsUsed", resourceCulture);
        }
    }
    public static string l_StopSendRetries {
        get {
            return ResourceManager.GetString("l_StopSendRetries", resourceCulture);
        }
    }
    public static string m_SendRetriesStopped {
        get {
            return ResourceManager.GetString("m_SendRetriesStopped", resourceCulture);
        }
    }
    public static string m_NoSendRetriesToStop {
        get {
            return ResourceManager.GetString("m_NoSendRetriesToStop", resourceCulture);
        }
    }
    public static string m_EnterUnitPerCaseAndNumberOfCases {
        get {
            return ResourceManager.GetString("m_EnterUnitPerCaseAndNumberOfCases", resourceCulture);
        }
    }
    public static string m_errorMergeInvoices {
        get {
            return ResourceManager.GetString("m_errorMergeInvoices", resourceCulture);
        }
    }
    public static string m_failedToCompleteTask {
        get {
            return ResourceManager.GetString("m_failedToCompleteTask", resourceCulture);
        }
    }
    public static string m_FailedToCreateSaleOrderFromClosedSHO {
        get {
            return ResourceManager.GetString("m_FailedToCreateSaleOrderFromClosedSHO", resourceCulture);
        }
    }
    public static string m_failedToLoadTagWorkflowData {
        get {
            return ResourceManager.GetString("m_failedToLoadTagWorkflowData", resourceCulture);
        }
    }
    public static string m_FileIsNotAvailable {
        get {
            return ResourceManager.GetString("m_FileIsNotAvailable", resourceCulture);
        }
    }
    public static string m_FoundMoreThanOneOrder {
        get {
            return ResourceManager.GetString("m_FoundMoreThanOneOrder", resourceCulture);
        }
    }
    public static string m_FreightPackingSettingUsed {
        get {
            return ResourceManager.GetString("m_FreightPackingSettingUsed", resourceCulture);
        }
    }
    public static string m_GlogalHttpErrorMessage {
        get {
            return ResourceManager.GetString("m_GlogalHttpErrorMessage", resourceCulture);
        }
    }
    public static string m_GradeOfDamageIsUsed {
        get {
            return ResourceManager.GetString("m_GradeOfDamageIsUsed", resourceCulture);
        }
    }
    public static string m_ImportCustomersErrorMessage {
        get {
            return ResourceManager.GetString("m_ImportCustomersErrorMessage", resourceCulture);
        }
    }
    public static string m_ImportCustomersWarningMessage {
        get {
            return ResourceManager.GetString("m_ImportCustomersWarningMessage", resourceCulture);
        }
    }
    public static string m_ImportItemsErrorMessage {
        get {
            return ResourceManager.GetString("m_ImportItemsErrorMessage", resourceCulture);
        }
    }
    public static string m_ImportShipSaleOrderItemByExcelErrorMessage {
        get {
            return ResourceManager.GetString("m_ImportShipSaleOrderItemByExcelErrorMessage", resourceCulture);
        }
    }
    public static string m_ImportWarningMessageYouNeedToFillColumns {
        get {
            return ResourceManager.GetString("m_ImportWarningMessageYouNeedToFillColumns", resourceCulture);
        }
    }
    public static string m_incorrectEmail {
        get {
            return ResourceManager.GetString("m_incorrectEmail", resourceCulture);
        }
    }
    public static string m_InvalidModel {
        get {
            return ResourceManager.GetString("m_InvalidModel", resourceCulture);
        }
    }
    public static string m_InventoryActionWasChangedNItemsDoYouWantSaveChanges {
        get {
            return ResourceManager.GetString("m_InventoryActionWasChangedNItemsDoYouWantSaveChanges", resourceCulture);
        }
    }
    public static string m_inventoryAdjustmentUnreserveAttention {
        get {
            return ResourceManager.GetString("m_inventoryAdjustmentUnreserveAttention", resourceCulture);
        }
    }
    public static string m_inventoryAdjustmnetInactiveError {
        get {
            return ResourceManager.GetString("m_inventoryAdjustmnetInactiveError", resourceCulture);
        }
    }
    public static string m_InventoryCostRecordedSuccessfully {
        get {
            return ResourceManager.GetString("m_InventoryCostRecordedSuccessfully", resourceCulture);
        }
    }
    public static string m_InventoryCountOrderNotAddedItems {
        get {
            return ResourceManager.GetString("m_InventoryCountOrderNotAddedItems", resourceCulture);
        }
    }
    public static string m_inventoryLocationIsUsed {
        get {
            return ResourceManager.GetString("m_inventoryLocationIsUsed", resourceCulture);
        }
    }
    public static string m_inventoryLocationMustBeSelected {
        get {
            return ResourceManager.GetString("m_inventoryLocationMustBeSelected", resourceCulture);
        }
    }
    public static string m_invoiceApproveBeforeReturn {
        get {
            return ResourceManager.GetString("m_invoiceApproveBeforeReturn", resourceCulture);
        }
    }
    public static string m_InvoiceContainsItemsWithZeroPrice {
        get {
            return ResourceManager.GetString("m_InvoiceContainsItemsWithZeroPrice", resourceCulture);
        }
    }
    public static string m_invoiceMustBeSelected {
        get {
            return ResourceManager.GetString("m_invoiceMustBeSelected", resourceCulture);
        }
    }
    public static string m_IRC_scan_pallet_error {
        get {
            return ResourceManager.GetString("m_IRC_scan_pallet_error", resourceCulture);
        }
    }
    public static string m_isCanChildinActive {
        get {
            return ResourceManager.GetString("m_isCanChildinActive", resourceCulture);
        }
    }
    public static string m_ItemClassIsUsed {
        get {
            return ResourceManager.GetString("m_ItemClassIsUsed", resourceCulture);
        }
    }
    public static string m_ItemClassUsedDeletionConfirm {
        get {
            return ResourceManager.GetString("m_ItemClassUsedDeletionConfirm", resourceCulture);
        }
    }
    public static string m_itemMustBeSelected {
        get {
            return ResourceManager.GetString("m_itemMustBeSelected", resourceCulture);
        }
    }
    public static string m_itemOnHandNeedToBeZero {
        get {
            return ResourceManager.GetString("m_itemOnHandNeedToBeZero", resourceCulture);
        }
    }
    public static string m_ItemPricingStillLoading {
        get {
            return ResourceManager.GetString("m_ItemPricingStillLoading", resourceCulture);
        }
    }
    public static string m_ItemQtyCannotBeSuggestedReplenishmentQtyIsNotSet {
        get {
            return ResourceManager.GetString("m_ItemQtyCannotBeSuggestedReplenishmentQtyIsNotSet", resourceCulture);
        }
    }
    public static string m_itemReceiptCouldNotBeCreated {
        get {
            return ResourceManager.GetString("m_itemReceiptCouldNotBeCreated", resourceCulture);
        }
    }
    public static string m_itemReceiptDeleteApprovement {
        get {
            return ResourceManager.GetString("m_itemReceiptDeleteApprovement", resourceCulture);
        }
    }
    public static string m_itemUsedInBillOfMaterials {
        get {
            return ResourceManager.GetString("m_itemUsedInBillOfMaterials", resourceCulture);
        }
    }
    public static string m_ItemWouldBeDeleted {
        get {
            return ResourceManager.GetString("m_ItemWouldBeDeleted", resourceCulture);
        }
    }
    public static string m_label_not_generated {
        get {
            return ResourceManager.GetString("m_label_not_generated", resourceCulture);
        }
    }
    public static string m_LabelIsUsed {
        get {
            return ResourceManager.GetString("m_LabelIsUsed", resourceCulture);
        }
    }
    public static string m_LandedCostMissingCbmWarning {
        get {
            return ResourceManager.GetString("m_LandedCostMissingCbmWarning", resourceCulture);
        }
    }
    public static string m_LandedCostApplyCodeToSelectedItemsQuestion {
        get {
            return ResourceManager.GetString("m_LandedCostApplyCodeToSelectedItemsQuestion", resourceCulture);
        }
    }
    public static string m_LandedCostMissingDutyWarning {
        get {
            return ResourceManager.GetString("m_LandedCostMissingDutyWarning", resourceCulture);
        }
    }
    public static string m_LandedCostMissingTariffWarning {
        get {
            return ResourceManager.GetString("m_LandedCostMissingTariffWarning", resourceCulture);
        }
    }
    public static string m_LandedCostWillNotBeApplied {
        get {
            return ResourceManager.GetString("m_LandedCostWillNotBeApplied", resourceCulture);
        }
    }
    public static string m_LeaveCurrentSale {
        get {
            return ResourceManager.GetString("m_LeaveCurrentSale", resourceCulture);
        }
    }
    public static string m_LinkDoesNotHaveImage {
        get {
            return ResourceManager.GetString("m_LinkDoesNotHaveImage", resourceCulture);
        }
    }
    public static string m_LinkIsNotCorrect {
        get {
            return ResourceManager.GetString("m_LinkIsNotCorrect", resourceCulture);
        }
    }
    public static string m_LinkTransferRequestToTransferOrderFromIRC {
        get {
            return ResourceManager.GetString("m_LinkTransferRequestToTransferOrderFromIRC", resourceCulture);
        }
    }
    public static string m_LinkTransferRequestToTransferOrderFromShipOrder {
        get {
            return ResourceManager.GetString("m_LinkTransferRequestToTransferOrderFromShipOrder", resourceCulture);
        }
    }
    public static string m_loading {
        get {
            return ResourceManager.GetString("m_loading", resourceCulture);
        }
    }
    public static string m_LocationIsSelectedAsDefaultLocation {
        get {
            return ResourceManager.GetString("m_LocationIsSelectedAsDefaultLocation", resourceCulture);
        }
    }
    public static string m_LoginFailed {
        get {
            return ResourceManager.GetString("m_LoginFailed", resourceCulture);
        }
    }
    public static string m_LostConnectionAskOffline {
        get {
            return ResourceManager.GetString("m_LostConnectionAskOffline", resourceCulture);
        }
    }
    public static string m_LostConnectionErrorMessage {
        get {
            return ResourceManager.GetString("m_LostConnectionErrorMessage", resourceCulture);
        }
    }
    public static string m_ManagePallets_DecreaseQty {
        get {
            return ResourceManager.GetString("m_ManagePallets_DecreaseQty", resourceCulture);
        }
    }
    public static string m_ManagePallets_DecreaseQtyOnIRC {
        get {
            return ResourceManager.GetString("m_ManagePallets_DecreaseQtyOnIRC", resourceCulture);
        }
    }
    public static string m_ManagePallets_IncreaseQtyOnCustomerCredit {
        get {
            return ResourceManager.GetString("m_ManagePallets_IncreaseQtyOnCustomerCredit", resourceCulture);
        }
    }
    public static string m_ManagePallets_IncreaseQtyOnIRC {
        get {
            return ResourceManager.GetString("m_ManagePallets_IncreaseQtyOnIRC", resourceCulture);
        }
    }
    public static string m_ManualTaskIsUsed {
        get {
            return ResourceManager.GetString("m_ManualTaskIsUsed", resourceCulture);
        }
    }
    public static string m_manualTaskMustBeSelected {
        get {
            return ResourceManager.GetString("m_manualTaskMustBeSelected", resourceCulture);
        }
    }
    public static string m_Margin {
        get {
            return ResourceManager.GetString("m_Margin", resourceCulture);
        }
    }
    public static string m_Markup {
        get {
            return ResourceManager.GetString("m_Markup", resourceCulture);
        }
    }
    public static string m_MerchantAmountChangedFormat {
        get {
            return ResourceManager.GetString("m_MerchantAmountChangedFormat", resourceCulture);
        }
    }
    public static string m_mergeBillVendorErrorMessage {
        get {
            return ResourceManager.GetString("m_mergeBillVendorErrorMessage", resourceCulture);
        }
    }
    public static string m_mergeDropshipPORequestsVendorErrorMessage {
        get {
            return ResourceManager.GetString("m_mergeDropshipPORequestsVendorErrorMessage", resourceCulture);
        }
    }
    public static string m_mergeDropshipPOSOErrorMessage {
        get {
            return ResourceManager.GetString("m_mergeDropshipPOSOErrorMessage", resourceCulture);
        }
    }
    public static string m_mergeDropshipPOWithNotDropshipErrorMessage {
        get {
            return ResourceManager.GetString("m_mergeDropshipPOWithNotDropshipErrorMessage", resourceCulture);
        }
    }
    public static string m_mergePORequestsStoreErrorMessage {
        get {
            return ResourceManager.GetString("m_mergePORequestsStoreErrorMessage", resourceCulture);
        }
    }
    public static string m_mergePORequestsVendorErrorMessage {
        get {
            return ResourceManager.GetString("m_mergePORequestsVendorErrorMessage", resourceCulture);
        }
    }
    public static string m_mergePORequestsWithDifferentTruckTypes {
        get {
            return ResourceManager.GetString("m_mergePORequestsWithDifferentTruckTypes", resourceCulture);
        }
    }
    public static string m_mergePOStoreErrorMessage {
        get {
            return ResourceManager.GetString("m_mergePOStoreErrorMessage", resourceCulture);
        }
    }
    public static string m_mergePOVendorErrorMessage {
        get {
            return ResourceManager.GetString("m_mergePOVendorErrorMessage", resourceCulture);
        }
    }
    public static string m_mergeRequestInOneLine {
        get {
            return ResourceManager.GetString("m_mergeRequestInOneLine", resourceCulture);
        }
    }
    public static string m_mergeTransferOrdersAllShouldBeInDraft {
        get {
            return ResourceManager.GetString("m_mergeTransferOrdersAllShouldBeInDraft", resourceCulture);
        }
    }
    public static string m_mergeTransferOrdersAreYouSure {
        get {
            return ResourceManager.GetString("m_mergeTransferOrdersAreYouSure", resourceCulture);
        }
    }
    public static string m_mergeTransferOrdersCantMergeForDifferent {
        get {
            return ResourceManager.GetString("m_mergeTransferOrdersCantMergeForDifferent", resourceCulture);
        }
    }
    public static string m_mergeTransferOrdersSelectMoreThenOne {
        get {
            return ResourceManager.GetString("m_mergeTransferOrdersSelectMoreThenOne", resourceCulture);
        }
    }
    public static string m_MessagesSuccessfullySent {
        get {
            return ResourceManager.GetString("m_MessagesSuccessfullySent", resourceCulture);
        }
    }
    public static string m_MinPhoneNumberSearch {
        get {
            return ResourceManager.GetString("m_MinPhoneNumberSearch", resourceCulture);
        }
    }
    public static string m_MoreThanOneResultInSearch {
        get {
            return ResourceManager.GetString("m_MoreThanOneResultInSearch", resourceCulture);
        }
    }
    public static string m_movementAutoSuggestDisabled {
        get {
            return ResourceManager.GetString("m_movementAutoSuggestDisabled", resourceCulture);
        }
    }
    public static string m_movementResult {
        get {
            return ResourceManager.GetString("m_movementResult", resourceCulture);
        }
    }
    public static string m_mustCustomAssemblyCreateItem {
        get {
            return ResourceManager.GetString("m_mustCustomAssemblyCreateItem", resourceCulture);
        }
    }
    public static string m_mustCustomAssemblySaveBeforeReceiving {
        get {
            return ResourceManager.GetString("m_mustCustomAssemblySaveBeforeReceiving", resourceCulture);
        }
    }
    public static string m_needPrintSoLabel {
        get {
            return ResourceManager.GetString("m_needPrintSoLabel", resourceCulture);
        }
    }
    public static string m_needToSaveSaleOrder {
        get {
            return ResourceManager.GetString("m_needToSaveSaleOrder", resourceCulture);
        }
    }
    public static string m_newPaymentRuleApplied {
        get {
            return ResourceManager.GetString("m_newPaymentRuleApplied", resourceCulture);
        }
    }
    public static string m_NewSaleOrderCreatedFromClosedSHO {
        get {
            return ResourceManager.GetString("m_NewSaleOrderCreatedFromClosedSHO", resourceCulture);
        }
    }
    public static string m_noConsignments {
        get {
            return ResourceManager.GetString("m_noConsignments", resourceCulture);
        }
    }
    public static string m_noReceivableAssemblyOrderOutput {
        get {
            return ResourceManager.GetString("m_noReceivableAssemblyOrderOutput", resourceCulture);
        }
    }
    public static string m_NoCustomerMessage {
        get {
            return ResourceManager.GetString("m_NoCustomerMessage", resourceCulture);
        }
    }
    public static string m_NotEnoughPermissions {
        get {
            return ResourceManager.GetString("m_NotEnoughPermissions", resourceCulture);
        }
    }
    public static string m_noteOverwriteReceiptDraftFromScanItemQuestion {
        get {
            return ResourceManager.GetString("m_noteOverwriteReceiptDraftFromScanItemQuestion", resourceCulture);
        }
    }
    public static string m_NotFound {
        get {
            return ResourceManager.GetString("m_NotFound", resourceCulture);
        }
    }
    public static string m_NotFountByBarcode {
        get {
            return ResourceManager.GetString("m_NotFountByBarcode", resourceCulture);
        }
    }
    public static string m_OfflineAccessDenied {
        get {
            return ResourceManager.GetString("m_OfflineAccessDenied", resourceCulture);
        }
    }
    public static string m_OnlyOneLocationForTheStoreCouldBeChecked {
        get {
            return ResourceManager.GetString("m_OnlyOneLocationForTheStoreCouldBeChecked", resourceCulture);
        }
    }
    public static string m_OnlyOnePoMustBeSelected {
        get {
            return ResourceManager.GetString("m_OnlyOnePoMustBeSelected", resourceCulture);
        }
    }
    public static string m_onlyOneSalesOrderMustBeSelected {
        get {
            return ResourceManager.GetString("m_onlyOneSalesOrderMustBeSelected", resourceCulture);
        }
    }
    public static string m_openOutlookError {
        get {
            return ResourceManager.GetString("m_openOutlookError", resourceCulture);
        }
    }
    public static string m_outlookDraftPrepareFailed {
        get {
            return ResourceManager.GetString("m_outlookDraftPrepareFailed", resourceCulture);
        }
    }
    public static string m_outlookDraftPrepareTimedOut {
        get {
            return ResourceManager.GetString("m_outlookDraftPrepareTimedOut", resourceCulture);
        }
    }
    public static string m_outlookDraftExpired {
        get {
            return ResourceManager.GetString("m_outlookDraftExpired", resourceCulture);
        }
    }
    public static string m_outlookDraftHelperNotAuthorized {
        get {
            return ResourceManager.GetString("m_outlookDraftHelperNotAuthorized", resourceCulture);
        }
    }
    public static string m_outlookDraftHelperNotRegistered {
        get {
            return ResourceManager.GetString("m_outlookDraftHelperNotRegistered", resourceCulture);
        }
    }
    public static string m_outlookDraftHelperNotStarted {
        get {
            return ResourceManager.GetString("m_outlookDraftHelperNotStarted", resourceCulture);
        }
    }
    public static string v_outlookDraftHostRequired {
        get {
            return ResourceManager.GetString("v_outlookDraftHostRequired", resourceCulture);
        }
    }
    public static string v_outlookDraftCodeRequired {
        get {
            return ResourceManager.GetString("v_outlookDraftCodeRequired", resourceCulture);
        }
    }
    public static string v_outlookDraftHostNotAbsolute {
        get {
            return ResourceManager.GetString("v_outlookDraftHostNotAbsolute", resourceCulture);
        }
    }
    public static string m_OrderCannotBeShippedWithoutPicking {
        get {
            return ResourceManager.GetString("m_OrderCannotBeShippedWithoutPicking", resourceCulture);
        }
    }
    public static string m_OrderCanNotReceived {
        get {
            return ResourceManager.GetString("m_OrderCanNotReceived", resourceCulture);
        }
    }
    public static string m_OrderChecklistInUse {
        get {
            return ResourceManager.GetString("m_OrderChecklistInUse", resourceCulture);
        }
    }
    public static string m_OrderDeleted {
        get {
            return ResourceManager.GetString("m_OrderDeleted", resourceCulture);
        }
    }
    public static string m_OrderHasConnectedRouteWillBeDeleted {
        get {
            return ResourceManager.GetString("m_OrderHasConnectedRouteWillBeDeleted", resourceCulture);
        }
    }
    public static string m_OrderHasConnectedRouteWillBeDeletedNewRoutewillBeCreated {
        get {
            return ResourceManager.GetString("m_OrderHasConnectedRouteWillBeDeletedNewRoutewillBeCreated", resourceCulture);
        }
    }
    public static string m_orderHasLinkedCustomerCredit {
        get {
            return ResourceManager.GetString("m_orderHasLinkedCustomerCredit", resourceCulture);
        }
    }
    public static string m_OrderNote {
        get {
            return ResourceManager.GetString("m_OrderNote", resourceCulture);
        }
    }
    public static string m_OrderNumberWasCopied {
        get {
            return ResourceManager.GetString("m_OrderNumberWasCopied", resourceCulture);
        }
    }
    public static string m_orderPaymentTermIsUsed {
        get {
            return ResourceManager.GetString("m_orderPaymentTermIsUsed", resourceCulture);
        }
    }
    public static string m_OrderUpdatedOutside {
        get {
            return ResourceManager.GetString("m_OrderUpdatedOutside", resourceCulture);
        }
    }
    public static string m_invoiceStatusConflictReload {
        get {
            return ResourceManager.GetString("m_invoiceStatusConflictReload", resourceCulture);
        }
    }
    public static string m_invoiceNotConvertedToInReview {
        get {
            return ResourceManager.GetString("m_invoiceNotConvertedToInReview", resourceCulture);
        }
    }
    public static string m_OrderWasFullyReturned {
        get {
            return ResourceManager.GetString("m_OrderWasFullyReturned", resourceCulture);
        }
    }
    public static string m_OrderWasFullyShipped {
        get {
            return ResourceManager.GetString("m_OrderWasFullyShipped", resourceCulture);
        }
    }
    public static string m_PackageUnitIsUsed {
        get {
            return ResourceManager.GetString("m_PackageUnitIsUsed", resourceCulture);
        }
    }
    public static string m_palletIsNotAssignedForPartialShipment {
        get {
            return ResourceManager.GetString("m_palletIsNotAssignedForPartialShipment", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionCurrentShoMiddle {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionCurrentShoMiddle", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionCurrentShoSuffix {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionCurrentShoSuffix", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionNewLineBold {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionNewLineBold", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionNewLineMiddle {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionNewLineMiddle", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionNewLinePrefix {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionNewLinePrefix", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionOriginalLineBold {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionOriginalLineBold", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionOriginalLinePrefix {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionOriginalLinePrefix", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionOriginalLineSuffix {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionOriginalLineSuffix", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionPendingMiddle {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionPendingMiddle", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionPendingSuffix {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionPendingSuffix", resourceCulture);
        }
    }
    public static string m_PartialSubstitutionRemainingBoldPart {
        get {
            return ResourceManager.GetString("m_PartialSubstitutionRemainingBoldPart", resourceCulture);
        }
    }
}

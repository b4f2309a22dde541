namespace OMS.Resources {
    // Keys the callers read that no other Dictionary piece declares.
    public partial class Dictionary {
        
        public static string m_noItemDescription {
            get {
                return ResourceManager.GetString("m_noItemDescription", resourceCulture);
            }
        }
        
        public static string BarcodeWasNotDetected {
            get {
                return ResourceManager.GetString("BarcodeWasNotDetected", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string ConfirmSyncedEntityDeletion {
            get {
                return ResourceManager.GetString("ConfirmSyncedEntityDeletion", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string ExcelFiles {
            get {
                return ResourceManager.GetString("ExcelFiles", resourceCulture);
            }
        }
        
        public static string Exempted {
            get {
                return ResourceManager.GetString("Exempted", resourceCulture);
            }
        }
        
        public static string FailedToSaveNotes {
            get {
                return ResourceManager.GetString("FailedToSaveNotes", resourceCulture);
            }
        }
        
        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        public static string GeneratingPallets {
            get {
                return ResourceManager.GetString("GeneratingPallets", resourceCulture);
            }
        }
        
        public static string LinkedServiceOrderWarehouseError {
            get {
                return ResourceManager.GetString("LinkedServiceOrderWarehouseError", resourceCulture);
            }
        }
        
        public static string MessageDialogForObjectDeletingText {
            get {
                return ResourceManager.GetString("MessageDialogForObjectDeletingText", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NotesWasSaved {
            get {
                return ResourceManager.GetString("NotesWasSaved", resourceCulture);
            }
        }
        
        public static string Reserve {
            get {
                return ResourceManager.GetString("Reserve", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string ShipOrder_AddressLabelsPrinted {
            get {
                return ResourceManager.GetString("ShipOrder_AddressLabelsPrinted", resourceCulture);
            }
        }
        
        public static string UnableToUpdateCheckError {
            get {
                return ResourceManager.GetString("UnableToUpdateCheckError", resourceCulture);
            }
        }
        
        public static string Unreserve {
            get {
                return ResourceManager.GetString("Unreserve", resourceCulture);
            }
        }
        
        public static string UploadPicture {
            get {
                return ResourceManager.GetString("UploadPicture", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        public static string _allOfflineDataDeleted {
            get {
                return ResourceManager.GetString("_allOfflineDataDeleted", resourceCulture);
            }
        }
        
        public static string _mConfirming {
            get {
                return ResourceManager.GetString("_mConfirming", resourceCulture);
            }
        }
        
        public static string _mDeleteJournalEntry {
            get {
                return ResourceManager.GetString("_mDeleteJournalEntry", resourceCulture);
            }
        }
        
        public static string _mEnterTheSystemAsAnotherUser {
            get {
                return ResourceManager.GetString("_mEnterTheSystemAsAnotherUser", resourceCulture);
            }
        }
        
        public static string _mSomethingWrongMessage {
            get {
                return ResourceManager.GetString("_mSomethingWrongMessage", resourceCulture);
            }
        }
        
        public static string c_Created {
            get {
                return ResourceManager.GetString("c_Created", resourceCulture);
            }
        }
        
        public static string c_DestinationCustomerNumber {
            get {
                return ResourceManager.GetString("c_DestinationCustomerNumber", resourceCulture);
            }
        }
        
        public static string c_Order {
            get {
                return ResourceManager.GetString("c_Order", resourceCulture);
            }
        }
        
        public static string c_TasksMerged {
            get {
                return ResourceManager.GetString("c_TasksMerged", resourceCulture);
            }
        }
        
        public static string e_NoItemsSelected {
            get {
                return ResourceManager.GetString("e_NoItemsSelected", resourceCulture);
            }
        }
        
        public static string e_NoItemsSelectedToShowAvailability {
            get {
                return ResourceManager.GetString("e_NoItemsSelectedToShowAvailability", resourceCulture);
            }
        }
        
        public static string e_commonServerError {
            get {
                return ResourceManager.GetString("e_commonServerError", resourceCulture);
            }
        }
        
        public static string i_Success {
            get {
                return ResourceManager.GetString("i_Success", resourceCulture);
            }
        }
        
        public static string itemShippingSelectEmptyItemsValidation {
            get {
                return ResourceManager.GetString("itemShippingSelectEmptyItemsValidation", resourceCulture);
            }
        }
        
        public static string l_ApplyingPallets {
            get {
                return ResourceManager.GetString("l_ApplyingPallets", resourceCulture);
            }
        }
        
        public static string l_ExportEmpty {
            get {
                return ResourceManager.GetString("l_ExportEmpty", resourceCulture);
            }
        }
        
        public static string l_ImportExceed500Rows {
            get {
                return ResourceManager.GetString("l_ImportExceed500Rows", resourceCulture);
            }
        }
        
        public static string l_ImportSaveAll {
            get {
                return ResourceManager.GetString("l_ImportSaveAll", resourceCulture);
            }
        }
        
        public static string l_ImportSavePartially {
            get {
                return ResourceManager.GetString("l_ImportSavePartially", resourceCulture);
            }
        }
        
        public static string l_ItemReceipts {
            get {
                return ResourceManager.GetString("l_ItemReceipts", resourceCulture);
            }
        }
        
        public static string l_NoDataToImport {
            get {
                return ResourceManager.GetString("l_NoDataToImport", resourceCulture);
            }
        }
        
        public static string l_OrdersProcessedTemplate {
            get {
                return ResourceManager.GetString("l_OrdersProcessedTemplate", resourceCulture);
            }
        }
        
        public static string l_PurchaseOrder {
            get {
                return ResourceManager.GetString("l_PurchaseOrder", resourceCulture);
            }
        }
        
        public static string l_QbReSync {
            get {
                return ResourceManager.GetString("l_QbReSync", resourceCulture);
            }
        }
        
        public static string l_QbReSyncInLongRunning {
            get {
                return ResourceManager.GetString("l_QbReSyncInLongRunning", resourceCulture);
            }
        }
        
        public static string l_Save {
            get {
                return ResourceManager.GetString("l_Save", resourceCulture);
            }
        }
        
        public static string l_TransferOrder {
            get {
                return ResourceManager.GetString("l_TransferOrder", resourceCulture);
            }
        }
        
        public static string l_bill {
            get {
                return ResourceManager.GetString("l_bill", resourceCulture);
            }
        }
        
        public static string l_bills {
            get {
                return ResourceManager.GetString("l_bills", resourceCulture);
            }
        }
        
        public static string l_customerItems {
            get {
                return ResourceManager.GetString("l_customerItems", resourceCulture);
            }
        }
        
        public static string l_customerItemsExcelExport {
            get {
                return ResourceManager.GetString("l_customerItemsExcelExport", resourceCulture);
            }
        }
        
        public static string l_customerWithSuchReferenceAlreadyExists {
            get {
                return ResourceManager.GetString("l_customerWithSuchReferenceAlreadyExists", resourceCulture);
            }
        }
        
        public static string l_customers {
            get {
                return ResourceManager.GetString("l_customers", resourceCulture);
            }
        }
        
        public static string l_customersExcelExport {
            get {
                return ResourceManager.GetString("l_customersExcelExport", resourceCulture);
            }
        }
        
        public static string l_excel_commonImportErrorMessage {
            get {
                return ResourceManager.GetString("l_excel_commonImportErrorMessage", resourceCulture);
            }
        }
        
        public static string l_excelFilesType {
            get {
                return ResourceManager.GetString("l_excelFilesType", resourceCulture);
            }
        }
        
        public static string l_expenseTemplateStatement {
            get {
                return ResourceManager.GetString("l_expenseTemplateStatement", resourceCulture);
            }
        }
        
        public static string l_inventoryCountSheetRulesAdd {
            get {
                return ResourceManager.GetString("l_inventoryCountSheetRulesAdd", resourceCulture);
            }
        }
        
        public static string l_inventoryCountSheetRulesEdit {
            get {
                return ResourceManager.GetString("l_inventoryCountSheetRulesEdit", resourceCulture);
            }
        }
        
        public static string l_item_Overview {
            get {
                return ResourceManager.GetString("l_item_Overview", resourceCulture);
            }
        }
        
        public static string l_noDataToImport {
            get {
                return ResourceManager.GetString("l_noDataToImport", resourceCulture);
            }
        }
        
        public static string l_savedSuccessfully {
            get {
                return ResourceManager.GetString("l_savedSuccessfully", resourceCulture);
            }
        }
        
        public static string l_success {
            get {
                return ResourceManager.GetString("l_success", resourceCulture);
            }
        }
        
        public static string l_theGeneralLedgerTheFollowingPaymentsCouldNotBeProcessed {
            get {
                return ResourceManager.GetString("l_theGeneralLedgerTheFollowingPaymentsCouldNotBeProcessed", resourceCulture);
            }
        }
        
        public static string l_uploadContactsPaymentsFile {
            get {
                return ResourceManager.GetString("l_uploadContactsPaymentsFile", resourceCulture);
            }
        }
        
        public static string l_uploadCustomerItemsFile {
            get {
                return ResourceManager.GetString("l_uploadCustomerItemsFile", resourceCulture);
            }
        }
        
        public static string l_uploadCustomerListFile {
            get {
                return ResourceManager.GetString("l_uploadCustomerListFile", resourceCulture);
            }
        }
        
        public static string l_uploadPaymentsFile {
            get {
                return ResourceManager.GetString("l_uploadPaymentsFile", resourceCulture);
            }
        }
        
        public static string l_vendorCredit_creditAlreadyExistsWithNumberOpen {
            get {
                return ResourceManager.GetString("l_vendorCredit_creditAlreadyExistsWithNumberOpen", resourceCulture);
            }
        }
        
        public static string l_vendorCredit_creditSuccessfullyAddedWithNumber {
            get {
                return ResourceManager.GetString("l_vendorCredit_creditSuccessfullyAddedWithNumber", resourceCulture);
            }
        }
        
        public static string l_webAPI_err_common {
            get {
                return ResourceManager.GetString("l_webAPI_err_common", resourceCulture);
            }
        }
        
        public static string m_AreYouSureToDeleteSelectedRecords {
            get {
                return ResourceManager.GetString("m_AreYouSureToDeleteSelectedRecords", resourceCulture);
            }
        }
        
        public static string m_AreYouSureYouWantToCloseOrders {
            get {
                return ResourceManager.GetString("m_AreYouSureYouWantToCloseOrders", resourceCulture);
            }
        }
        
        public static string m_AreYouSureYouWantToDeleteOrders {
            get {
                return ResourceManager.GetString("m_AreYouSureYouWantToDeleteOrders", resourceCulture);
            }
        }
        
        public static string m_AreYouSureYouWantToReserveItemsFromOrders {
            get {
                return ResourceManager.GetString("m_AreYouSureYouWantToReserveItemsFromOrders", resourceCulture);
            }
        }
        
        public static string m_AreYouSureYouWantToUnreserveItemsFromOrders {
            get {
                return ResourceManager.GetString("m_AreYouSureYouWantToUnreserveItemsFromOrders", resourceCulture);
            }
        }
        
        public static string m_Areas {
            get {
                return ResourceManager.GetString("m_Areas", resourceCulture);
            }
        }
        
        public static string m_AtLeastOneOrderMustBeSelected {
            get {
                return ResourceManager.GetString("m_AtLeastOneOrderMustBeSelected", resourceCulture);
            }
        }
        
        public static string m_AtLeastOneSaleOrderMustBeSelected {
            get {
                return ResourceManager.GetString("m_AtLeastOneSaleOrderMustBeSelected", resourceCulture);
            }
        }
        
        public static string m_AtLeastTwoShippingScheduleOrdersMustBeSelected {
            get {
                return ResourceManager.GetString("m_AtLeastTwoShippingScheduleOrdersMustBeSelected", resourceCulture);
            }
        }
        
        public static string m_BaseVendorsImportFileUploadingWarning {
            get {
                return ResourceManager.GetString("m_BaseVendorsImportFileUploadingWarning", resourceCulture);
            }
        }
        
        public static string m_BulkDepositBlockedMessage {
            get {
                return ResourceManager.GetString("m_BulkDepositBlockedMessage", resourceCulture);
            }
        }
        
        public static string m_CanNotBeExported {
            get {
                return ResourceManager.GetString("m_CanNotBeExported", resourceCulture);
            }
        }
        
        public static string m_CanNotCreateReceiptSelectedTransf {
            get {
                return ResourceManager.GetString("m_CanNotCreateReceiptSelectedTransf", resourceCulture);
            }
        }
        
        public static string m_CanNotReturnMoneyBecausePaymentMoreThanCustomerBalance {
            get {
                return ResourceManager.GetString("m_CanNotReturnMoneyBecausePaymentMoreThanCustomerBalance", resourceCulture);
            }
        }
        
        public static string m_Cancel {
            get {
                return ResourceManager.GetString("m_Cancel", resourceCulture);
            }
        }
        
        public static string m_ClosedStatus {
            get {
                return ResourceManager.GetString("m_ClosedStatus", resourceCulture);
            }
        }
        
        public static string m_ConfirmToDelete {
            get {
                return ResourceManager.GetString("m_ConfirmToDelete", resourceCulture);
            }
        }
        
        public static string m_CreateRFQWithSelectedItems {
            get {
                return ResourceManager.GetString("m_CreateRFQWithSelectedItems", resourceCulture);
            }
        }
        
        public static string m_CustomerWasNotFound {
            get {
                return ResourceManager.GetString("m_CustomerWasNotFound", resourceCulture);
            }
        }
        
        public static string m_DoYouWantToIgnoreItemsWithoutBarcodeForBarcodeExport {
            get {
                return ResourceManager.GetString("m_DoYouWantToIgnoreItemsWithoutBarcodeForBarcodeExport", resourceCulture);
            }
        }
        
        public static string m_DoneButWarning {
            get {
                return ResourceManager.GetString("m_DoneButWarning", resourceCulture);
            }
        }
        
        public static string m_DraftItemReceiptExists {
            get {
                return ResourceManager.GetString("m_DraftItemReceiptExists", resourceCulture);
            }
        }
        
        public static string m_DutyTariffUsedForTaxCalculations {
            get {
                return ResourceManager.GetString("m_DutyTariffUsedForTaxCalculations", resourceCulture);
            }
        }
        
        public static string m_Invoice {
            get {
                return ResourceManager.GetString("m_Invoice", resourceCulture);
            }
        }
        
        public static string m_ItemOutOfStock {
            get {
                return ResourceManager.GetString("m_ItemOutOfStock", resourceCulture);
            }
        }
        
        public static string m_ItemWasRetailered {
            get {
                return ResourceManager.GetString("m_ItemWasRetailered", resourceCulture);
            }
        }
        
        public static string m_ItemsBarcodesFileSaved {
            get {
                return ResourceManager.GetString("m_ItemsBarcodesFileSaved", resourceCulture);
            }
        }
        
        public static string m_Manage {
            get {
                return ResourceManager.GetString("m_Manage", resourceCulture);
            }
        }
        
        public static string m_No {
            get {
                return ResourceManager.GetString("m_No", resourceCulture);
            }
        }
        
        public static string m_NoDataProvided {
            get {
                return ResourceManager.GetString("m_NoDataProvided", resourceCulture);
            }
        }
        
        public static string m_NotesWereSavedSuccessfully {
            get {
                return ResourceManager.GetString("m_NotesWereSavedSuccessfully", resourceCulture);
            }
        }
        
        public static string m_Ok {
            get {
                return ResourceManager.GetString("m_Ok", resourceCulture);
            }
        }
        
        public static string m_OrderPaymentTermIsUsed {
            get {
                return ResourceManager.GetString("m_OrderPaymentTermIsUsed", resourceCulture);
            }
        }
        
        public static string m_OrderWasRetailered {
            get {
                return ResourceManager.GetString("m_OrderWasRetailered", resourceCulture);
            }
        }
        
        public static string m_PleaseSelectVendorItems {
            get {
                return ResourceManager.GetString("m_PleaseSelectVendorItems", resourceCulture);
            }
        }
        
        public static string m_PrepaidOrderWarning {
            get {
                return ResourceManager.GetString("m_PrepaidOrderWarning", resourceCulture);
            }
        }
        
        public static string m_PurchaseOrderSuccessfullySavedFormat1 {
            get {
                return ResourceManager.GetString("m_PurchaseOrderSuccessfullySavedFormat1", resourceCulture);
            }
        }
        
        public static string m_RateNotCoveredByPriceLevels {
            get {
                return ResourceManager.GetString("m_RateNotCoveredByPriceLevels", resourceCulture);
            }
        }
        
        public static string m_ReOpenWorkOrderQuestion {
            get {
                return ResourceManager.GetString("m_ReOpenWorkOrderQuestion", resourceCulture);
            }
        }
        
        public static string m_ReceiptCreated {
            get {
                return ResourceManager.GetString("m_ReceiptCreated", resourceCulture);
            }
        }
        
        public static string m_RequestWasRejectedByTimeout {
            get {
                return ResourceManager.GetString("m_RequestWasRejectedByTimeout", resourceCulture);
            }
        }
        
        public static string m_ReservationDataIsChangedWithoutInput {
            get {
                return ResourceManager.GetString("m_ReservationDataIsChangedWithoutInput", resourceCulture);
            }
        }
        
        public static string m_ReservationWarehouseDataIsChangedWithoutInput {
            get {
                return ResourceManager.GetString("m_ReservationWarehouseDataIsChangedWithoutInput", resourceCulture);
            }
        }
        
        public static string m_SLTProductNotAvailableContinue {
            get {
                return ResourceManager.GetString("m_SLTProductNotAvailableContinue", resourceCulture);
            }
        }
        
        public static string m_SaleOrderTooEarlyOrderMessage {
            get {
                return ResourceManager.GetString("m_SaleOrderTooEarlyOrderMessage", resourceCulture);
            }
        }
        
        public static string m_SaleOrderTooLateCannotBeProcessedMessage {
            get {
                return ResourceManager.GetString("m_SaleOrderTooLateCannotBeProcessedMessage", resourceCulture);
            }
        }
        
        public static string m_SaleOrderWasSuccessfulyCreated {
            get {
                return ResourceManager.GetString("m_SaleOrderWasSuccessfulyCreated", resourceCulture);
            }
        }
        
        public static string m_SaleOrdersExcelFileSaved {
            get {
                return ResourceManager.GetString("m_SaleOrdersExcelFileSaved", resourceCulture);
            }
        }
        
        public static string m_Save {
            get {
                return ResourceManager.GetString("m_Save", resourceCulture);
            }
        }
        
        public static string m_SaveCreditCardDone {
            get {
                return ResourceManager.GetString("m_SaveCreditCardDone", resourceCulture);
            }
        }
        
        public static string m_SelectSaleOrder {
            get {
                return ResourceManager.GetString("m_SelectSaleOrder", resourceCulture);
            }
        }
        
        public static string m_SpecifyCustomerNumber {
            get {
                return ResourceManager.GetString("m_SpecifyCustomerNumber", resourceCulture);
            }
        }
        
        public static string m_TicketIdError {
            get {
                return ResourceManager.GetString("m_TicketIdError", resourceCulture);
            }
        }
        
        public static string m_TransferOrderMustHavePurchasePrice {
            get {
                return ResourceManager.GetString("m_TransferOrderMustHavePurchasePrice", resourceCulture);
            }
        }
        
        public static string m_TransferRequestPrintSaveSuccess {
            get {
                return ResourceManager.GetString("m_TransferRequestPrintSaveSuccess", resourceCulture);
            }
        }
        
        public static string m_VendorsImportFileUploadingWarning {
            get {
                return ResourceManager.GetString("m_VendorsImportFileUploadingWarning", resourceCulture);
            }
        }
        
        public static string m_VisualCreatedReceiptSelectedTransfer {
            get {
                return ResourceManager.GetString("m_VisualCreatedReceiptSelectedTransfer", resourceCulture);
            }
        }
        
        public static string m_Yes {
            get {
                return ResourceManager.GetString("m_Yes", resourceCulture);
            }
        }
        
        public static string m_YouHaveNoPermissionsForPrintingRestrictedDataOrCompleteLines {
            get {
                return ResourceManager.GetString("m_YouHaveNoPermissionsForPrintingRestrictedDataOrCompleteLines", resourceCulture);
            }
        }
        
        public static string m_actionErrorRelatedToOrders {
            get {
                return ResourceManager.GetString("m_actionErrorRelatedToOrders", resourceCulture);
            }
        }
        
        public static string m_allDecreasedItemsMustBeHandled {
            get {
                return ResourceManager.GetString("m_allDecreasedItemsMustBeHandled", resourceCulture);
            }
        }
        
        public static string m_applyToAllTenantsOrders {
            get {
                return ResourceManager.GetString("m_applyToAllTenantsOrders", resourceCulture);
            }
        }
        
        public static string m_approveBulkSuccess {
            get {
                return ResourceManager.GetString("m_approveBulkSuccess", resourceCulture);
            }
        }
        
        public static string m_areYouSureSync {
            get {
                return ResourceManager.GetString("m_areYouSureSync", resourceCulture);
            }
        }
        
        public static string m_areYouSureWantToDeleteCustomDictionary {
            get {
                return ResourceManager.GetString("m_areYouSureWantToDeleteCustomDictionary", resourceCulture);
            }
        }
        
        public static string m_areYouSureWantToDeleteDictionary {
            get {
                return ResourceManager.GetString("m_areYouSureWantToDeleteDictionary", resourceCulture);
            }
        }
        
        public static string m_atLeastOneOrderWillBeRemoved {
            get {
                return ResourceManager.GetString("m_atLeastOneOrderWillBeRemoved", resourceCulture);
            }
        }
        
        public static string m_canShipPOOnlyInReceivedStates {
            get {
                return ResourceManager.GetString("m_canShipPOOnlyInReceivedStates", resourceCulture);
            }
        }
        
        public static string m_cannotHasAttentionNeededMark {
            get {
                return ResourceManager.GetString("m_cannotHasAttentionNeededMark", resourceCulture);
            }
        }
        
        public static string m_cannotResetAttentionNeededMark {
            get {
                return ResourceManager.GetString("m_cannotResetAttentionNeededMark", resourceCulture);
            }
        }
        
        public static string m_cannotUseSameDictionaryMultipleTimesOrMultipleDifferentDictionaries {
            get {
                return ResourceManager.GetString("m_cannotUseSameDictionaryMultipleTimesOrMultipleDifferentDictionaries", resourceCulture);
            }
        }
        
        public static string m_closingCompletedOrderWarning {
            get {
                return ResourceManager.GetString("m_closingCompletedOrderWarning", resourceCulture);
            }
        }
        
        public static string m_confirmDeletionSingle {
            get {
                return ResourceManager.GetString("m_confirmDeletionSingle", resourceCulture);
            }
        }
        
        public static string m_contactCardsNameLengthExceed {
            get {
                return ResourceManager.GetString("m_contactCardsNameLengthExceed", resourceCulture);
            }
        }
        
        public static string m_containerAlraedyArchivedDeleteOrder {
            get {
                return ResourceManager.GetString("m_containerAlraedyArchivedDeleteOrder", resourceCulture);
            }
        }
        
        public static string m_couldNotSaveBillNumber {
            get {
                return ResourceManager.GetString("m_couldNotSaveBillNumber", resourceCulture);
            }
        }
        
        public static string m_createAdvanceBillingSalOrdersBulkSuccess {
            get {
                return ResourceManager.GetString("m_createAdvanceBillingSalOrdersBulkSuccess", resourceCulture);
            }
        }
        
        public static string m_customer {
            get {
                return ResourceManager.GetString("m_customer", resourceCulture);
            }
        }
        
        public static string m_customerHeldDebtCannotShipMessage {
            get {
                return ResourceManager.GetString("m_customerHeldDebtCannotShipMessage", resourceCulture);
            }
        }
        
        public static string m_deleteCertainScheduleQuestion {
            get {
                return ResourceManager.GetString("m_deleteCertainScheduleQuestion", resourceCulture);
            }
        }
        
        public static string m_deletePickOrders {
            get {
                return ResourceManager.GetString("m_deletePickOrders", resourceCulture);
            }
        }
        
        public static string m_deletingActiveOrders {
            get {
                return ResourceManager.GetString("m_deletingActiveOrders", resourceCulture);
            }
        }
        
        public static string m_deletingScheduleOrders {
            get {
                return ResourceManager.GetString("m_deletingScheduleOrders", resourceCulture);
            }
        }
        
        public static string m_deliveryPickOrderConfirmationMessage {
            get {
                return ResourceManager.GetString("m_deliveryPickOrderConfirmationMessage", resourceCulture);
            }
        }
        
        public static string m_doYouWantToMakeACopyOfInvoice {
            get {
                return ResourceManager.GetString("m_doYouWantToMakeACopyOfInvoice", resourceCulture);
            }
        }
        
        public static string m_doYouWishToDelete {
            get {
                return ResourceManager.GetString("m_doYouWishToDelete", resourceCulture);
            }
        }
        
        public static string m_errorAddLandedCost {
            get {
                return ResourceManager.GetString("m_errorAddLandedCost", resourceCulture);
            }
        }
        
        public static string m_errorPackingAction {
            get {
                return ResourceManager.GetString("m_errorPackingAction", resourceCulture);
            }
        }
        
        public static string m_errorPickOrderCreation {
            get {
                return ResourceManager.GetString("m_errorPickOrderCreation", resourceCulture);
            }
        }
        
        public static string m_errorPickingAction {
            get {
                return ResourceManager.GetString("m_errorPickingAction", resourceCulture);
            }
        }
        
        public static string m_errorQtyAction {
            get {
                return ResourceManager.GetString("m_errorQtyAction", resourceCulture);
            }
        }
        
        public static string m_errorShip {
            get {
                return ResourceManager.GetString("m_errorShip", resourceCulture);
            }
        }
        
        public static string m_excelFileNotMatchesAnyKnownTemplates {
            get {
                return ResourceManager.GetString("m_excelFileNotMatchesAnyKnownTemplates", resourceCulture);
            }
        }
        
        public static string m_forProductPlural {
            get {
                return ResourceManager.GetString("m_forProductPlural", resourceCulture);
            }
        }
        
        public static string m_forProductSingular {
            get {
                return ResourceManager.GetString("m_forProductSingular", resourceCulture);
            }
        }
        
        public static string m_holdFromScheduleList {
            get {
                return ResourceManager.GetString("m_holdFromScheduleList", resourceCulture);
            }
        }
        
        public static string m_inTransitAndPrint {
            get {
                return ResourceManager.GetString("m_inTransitAndPrint", resourceCulture);
            }
        }
        
        public static string m_invoiceChangeDateValidItems {
            get {
                return ResourceManager.GetString("m_invoiceChangeDateValidItems", resourceCulture);
            }
        }
        
        public static string m_invoiceDateChangingSuccessfull {
            get {
                return ResourceManager.GetString("m_invoiceDateChangingSuccessfull", resourceCulture);
            }
        }
        
        public static string m_invoiceInfoHaveError {
            get {
                return ResourceManager.GetString("m_invoiceInfoHaveError", resourceCulture);
            }
        }
        
        public static string m_invoiceSyncSuccessfull {
            get {
                return ResourceManager.GetString("m_invoiceSyncSuccessfull", resourceCulture);
            }
        }
        
        public static string m_itemsUploaded {
            get {
                return ResourceManager.GetString("m_itemsUploaded", resourceCulture);
            }
        }
        
        public static string m_lockFromScheduleList {
            get {
                return ResourceManager.GetString("m_lockFromScheduleList", resourceCulture);
            }
        }
        
        public static string m_lockReason {
            get {
                return ResourceManager.GetString("m_lockReason", resourceCulture);
            }
        }
        
        public static string m_ltlDialogTypeMessage {
            get {
                return ResourceManager.GetString("m_ltlDialogTypeMessage", resourceCulture);
            }
        }
        
        public static string m_newDocumentsNotSupportAssigningTask {
            get {
                return ResourceManager.GetString("m_newDocumentsNotSupportAssigningTask", resourceCulture);
            }
        }
        
        public static string m_newPassword {
            get {
                return ResourceManager.GetString("m_newPassword", resourceCulture);
            }
        }
        
        public static string m_noFreightEntered {
            get {
                return ResourceManager.GetString("m_noFreightEntered", resourceCulture);
            }
        }
        
        public static string m_noLocationExistsForSomeOfSelectedItems {
            get {
                return ResourceManager.GetString("m_noLocationExistsForSomeOfSelectedItems", resourceCulture);
            }
        }
        
        public static string m_noShipOrdersForRMA {
            get {
                return ResourceManager.GetString("m_noShipOrdersForRMA", resourceCulture);
            }
        }
        
        public static string m_noShipOrdersForReturn {
            get {
                return ResourceManager.GetString("m_noShipOrdersForReturn", resourceCulture);
            }
        }
        
        public static string m_notSeletedAllLinkedWithQBO {
            get {
                return ResourceManager.GetString("m_notSeletedAllLinkedWithQBO", resourceCulture);
            }
        }
        
        public static string m_nothingToShipInSelectOrders {
            get {
                return ResourceManager.GetString("m_nothingToShipInSelectOrders", resourceCulture);
            }
        }
        
        public static string m_openShippingRestrictionDenied {
            get {
                return ResourceManager.GetString("m_openShippingRestrictionDenied", resourceCulture);
            }
        }
        
        public static string m_orderHasBeenDeleted {
            get {
                return ResourceManager.GetString("m_orderHasBeenDeleted", resourceCulture);
            }
        }
        
        public static string m_orderSolAlraedyArchivedReceiveOrderSol {
            get {
                return ResourceManager.GetString("m_orderSolAlraedyArchivedReceiveOrderSol", resourceCulture);
            }
        }
        
        public static string m_pickOrderEmptyRow {
            get {
                return ResourceManager.GetString("m_pickOrderEmptyRow", resourceCulture);
            }
        }
        
        public static string m_pickOrderItemAllocatedQtyShouldNotMatch {
            get {
                return ResourceManager.GetString("m_pickOrderItemAllocatedQtyShouldNotMatch", resourceCulture);
            }
        }
        
        public static string m_pickWholeOrder {
            get {
                return ResourceManager.GetString("m_pickWholeOrder", resourceCulture);
            }
        }
        
        public static string m_purchaseOrdersWithDifferentVendors {
            get {
                return ResourceManager.GetString("m_purchaseOrdersWithDifferentVendors", resourceCulture);
            }
        }
        
        public static string m_qtyLessThanReceived {
            get {
                return ResourceManager.GetString("m_qtyLessThanReceived", resourceCulture);
            }
        }
        
        public static string m_receiptCreatedSuccessfully {
            get {
                return ResourceManager.GetString("m_receiptCreatedSuccessfully", resourceCulture);
            }
        }
        
        public static string m_receivedItemsQtyExits {
            get {
                return ResourceManager.GetString("m_receivedItemsQtyExits", resourceCulture);
            }
        }
        
        public static string m_relatedOrderCloseAndUnwindOnBulkProcess {
            get {
                return ResourceManager.GetString("m_relatedOrderCloseAndUnwindOnBulkProcess", resourceCulture);
            }
        }
        
        public static string m_relatedShipOrdersBulkPickingMessage {
            get {
                return ResourceManager.GetString("m_relatedShipOrdersBulkPickingMessage", resourceCulture);
            }
        }
        
        public static string m_remainingPalletQtyMustBeZero_s {
            get {
                return ResourceManager.GetString("m_remainingPalletQtyMustBeZero_s", resourceCulture);
            }
        }
        
        public static string m_resyncShipOrders {
            get {
                return ResourceManager.GetString("m_resyncShipOrders", resourceCulture);
            }
        }
        
        public static string m_resyncShipOrdersToECommerce {
            get {
                return ResourceManager.GetString("m_resyncShipOrdersToECommerce", resourceCulture);
            }
        }
        
        public static string m_saleOrderPromoAppliedDelete {
            get {
                return ResourceManager.GetString("m_saleOrderPromoAppliedDelete", resourceCulture);
            }
        }
        
        public static string m_save {
            get {
                return ResourceManager.GetString("m_save", resourceCulture);
            }
        }
        
        public static string m_saveCustomerDataBeforeAddingAddress {
            get {
                return ResourceManager.GetString("m_saveCustomerDataBeforeAddingAddress", resourceCulture);
            }
        }
        
        public static string m_saved {
            get {
                return ResourceManager.GetString("m_saved", resourceCulture);
            }
        }
        
        public static string m_schedulingOrdersConfirmation {
            get {
                return ResourceManager.GetString("m_schedulingOrdersConfirmation", resourceCulture);
            }
        }
        
        public static string m_sendSuccessful {
            get {
                return ResourceManager.GetString("m_sendSuccessful", resourceCulture);
            }
        }
        
        public static string m_serialNumbersForItemWillBeRemoved {
            get {
                return ResourceManager.GetString("m_serialNumbersForItemWillBeRemoved", resourceCulture);
            }
        }
        
        public static string m_shipAndPrint {
            get {
                return ResourceManager.GetString("m_shipAndPrint", resourceCulture);
            }
        }
        
        public static string m_shipOrderWithNumber {
            get {
                return ResourceManager.GetString("m_shipOrderWithNumber", resourceCulture);
            }
        }
        
        public static string m_shippingScheduleHoldDebtBlocked {
            get {
                return ResourceManager.GetString("m_shippingScheduleHoldDebtBlocked", resourceCulture);
            }
        }
        
        public static string m_shippingScheduleLockedShippingSchedule {
            get {
                return ResourceManager.GetString("m_shippingScheduleLockedShippingSchedule", resourceCulture);
            }
        }
        
        public static string m_shippingScheduleOverrideConfirmation {
            get {
                return ResourceManager.GetString("m_shippingScheduleOverrideConfirmation", resourceCulture);
            }
        }
        
        public static string m_startingShipOrdersSyncProcess {
            get {
                return ResourceManager.GetString("m_startingShipOrdersSyncProcess", resourceCulture);
            }
        }
        
        public static string m_supplierForItemNotFound {
            get {
                return ResourceManager.GetString("m_supplierForItemNotFound", resourceCulture);
            }
        }
        
        public static string m_theSelectedShipOrders {
            get {
                return ResourceManager.GetString("m_theSelectedShipOrders", resourceCulture);
            }
        }
        
        public static string m_unableToCreateReceipt {
            get {
                return ResourceManager.GetString("m_unableToCreateReceipt", resourceCulture);
            }
        }
        
        public static string m_unableToDeleteOrder {
            get {
                return ResourceManager.GetString("m_unableToDeleteOrder", resourceCulture);
            }
        }
        
        public static string m_uomSelector {
            get {
                return ResourceManager.GetString("m_uomSelector", resourceCulture);
            }
        }
        
        public static string m_validToShip {
            get {
                return ResourceManager.GetString("m_validToShip", resourceCulture);
            }
        }
        
        public static string m_validToTransit {
            get {
                return ResourceManager.GetString("m_validToTransit", resourceCulture);
            }
        }
        
        public static string m_wantToUpdateOwnCost {
            get {
                return ResourceManager.GetString("m_wantToUpdateOwnCost", resourceCulture);
            }
        }
        
        public static string m_xlsFilter {
            get {
                return ResourceManager.GetString("m_xlsFilter", resourceCulture);
            }
        }
        
        public static string messageInvoiceIsUsedByShipment {
            get {
                return ResourceManager.GetString("messageInvoiceIsUsedByShipment", resourceCulture);
            }
        }
        
        public static string message_DeleteOrderQuestion {
            get {
                return ResourceManager.GetString("message_DeleteOrderQuestion", resourceCulture);
            }
        }
        
        public static string message_UnknownErrorDuringUpdatingSaleorderForInvoiceId {
            get {
                return ResourceManager.GetString("message_UnknownErrorDuringUpdatingSaleorderForInvoiceId", resourceCulture);
            }
        }
        
        public static string msgGenerateInvoicesByDifferentVendorsOnLinkedPO {
            get {
                return ResourceManager.GetString("msgGenerateInvoicesByDifferentVendorsOnLinkedPO", resourceCulture);
            }
        }
        
        public static string msg_selectCustomerFirst {
            get {
                return ResourceManager.GetString("msg_selectCustomerFirst", resourceCulture);
            }
        }
        
        public static string q_DeleteCreditCardQuestion {
            get {
                return ResourceManager.GetString("q_DeleteCreditCardQuestion", resourceCulture);
            }
        }
        
        public static string q_deletePOList {
            get {
                return ResourceManager.GetString("q_deletePOList", resourceCulture);
            }
        }
        
        public static string q_deletePORequestByFilter {
            get {
                return ResourceManager.GetString("q_deletePORequestByFilter", resourceCulture);
            }
        }
        
        public static string q_removePreferredVendor {
            get {
                return ResourceManager.GetString("q_removePreferredVendor", resourceCulture);
            }
        }
        
        public static string r_ConfirmToDelete {
            get {
                return ResourceManager.GetString("r_ConfirmToDelete", resourceCulture);
            }
        }
        
        public static string scan_Items_DeleteLogConfirmation {
            get {
                return ResourceManager.GetString("scan_Items_DeleteLogConfirmation", resourceCulture);
            }
        }
        
        public static string scan_Items_DeleteLogConfirmationText {
            get {
                return ResourceManager.GetString("scan_Items_DeleteLogConfirmationText", resourceCulture);
            }
        }
        
        public static string scan_Items_ResetConfirmation {
            get {
                return ResourceManager.GetString("scan_Items_ResetConfirmation", resourceCulture);
            }
        }
        
        public static string scan_Items_ResetConfirmationText {
            get {
                return ResourceManager.GetString("scan_Items_ResetConfirmationText", resourceCulture);
            }
        }
        
        public static string t_ApproveQuote {
            get {
                return ResourceManager.GetString("t_ApproveQuote", resourceCulture);
            }
        }
        
        public static string t_AreYouSureYouWantTo {
            get {
                return ResourceManager.GetString("t_AreYouSureYouWantTo", resourceCulture);
            }
        }
        
        public static string t_COnumber {
            get {
                return ResourceManager.GetString("t_COnumber", resourceCulture);
            }
        }
        
        public static string t_ComparePricing {
            get {
                return ResourceManager.GetString("t_ComparePricing", resourceCulture);
            }
        }
        
        public static string t_CustomerPrice {
            get {
                return ResourceManager.GetString("t_CustomerPrice", resourceCulture);
            }
        }
        
        public static string t_CustomerQuotingManagement {
            get {
                return ResourceManager.GetString("t_CustomerQuotingManagement", resourceCulture);
            }
        }
        
        public static string t_DeleteLineItemInSO {
            get {
                return ResourceManager.GetString("t_DeleteLineItemInSO", resourceCulture);
            }
        }
        
        public static string t_PreQuote {
            get {
                return ResourceManager.GetString("t_PreQuote", resourceCulture);
            }
        }
        
        public static string t_PrintReceipt {
            get {
                return ResourceManager.GetString("t_PrintReceipt", resourceCulture);
            }
        }
        
        public static string t_Quote {
            get {
                return ResourceManager.GetString("t_Quote", resourceCulture);
            }
        }
        
        public static string t_QuoteApprovement {
            get {
                return ResourceManager.GetString("t_QuoteApprovement", resourceCulture);
            }
        }
        
        public static string t_RequestForQuote {
            get {
                return ResourceManager.GetString("t_RequestForQuote", resourceCulture);
            }
        }
        
        public static string t_RequestedItems {
            get {
                return ResourceManager.GetString("t_RequestedItems", resourceCulture);
            }
        }
        
        public static string t_UPSCarton {
            get {
                return ResourceManager.GetString("t_UPSCarton", resourceCulture);
            }
        }
        
        public static string t_VendorQuotingManagement {
            get {
                return ResourceManager.GetString("t_VendorQuotingManagement", resourceCulture);
            }
        }
        
        public static string t_exportToExcel {
            get {
                return ResourceManager.GetString("t_exportToExcel", resourceCulture);
            }
        }
        
        public static string t_relatedOrderClosingHeader {
            get {
                return ResourceManager.GetString("t_relatedOrderClosingHeader", resourceCulture);
            }
        }
        
        public static string v_reasonRequiredToApplyTheLock {
            get {
                return ResourceManager.GetString("v_reasonRequiredToApplyTheLock", resourceCulture);
            }
        }
        
        public static string v_selectAtLeastOneLockTypeForTheLock {
            get {
                return ResourceManager.GetString("v_selectAtLeastOneLockTypeForTheLock", resourceCulture);
            }
        }

        public static string DocumentAmountExceedsChecksErrorMessage {
            get {
                return ResourceManager.GetString("DocumentAmountExceedsChecksErrorMessage", resourceCulture);
            }
        }

        public static string DocumentAmountExceedsChargeTotalAmount {
            get {
                return ResourceManager.GetString("DocumentAmountExceedsChargeTotalAmount", resourceCulture);
            }
        }
        public static string T_Product {
            get {
                return ResourceManager.GetString("T_Product", resourceCulture);
            }
        }

        public static string l_OrderNotesSaved {
            get {
                return ResourceManager.GetString("l_OrderNotesSaved", resourceCulture);
            }
        }

        public static string OrderRestrictions_RefreshedPastDueWarning {
            get {
                return ResourceManager.GetString("OrderRestrictions_RefreshedPastDueWarning", resourceCulture);
            }
        }

        public static string PalletSplitting_CreatingPallets {
            get {
                return ResourceManager.GetString("PalletSplitting_CreatingPallets", resourceCulture);
            }
        }

        public static string PalletSplitting_GeneratingPdfFormat {
            get {
                return ResourceManager.GetString("PalletSplitting_GeneratingPdfFormat", resourceCulture);
            }
        }

        public static string l_printLablesSentMessage {
            get {
                return ResourceManager.GetString("l_printLablesSentMessage", resourceCulture);
            }
        }

        public static string q_Activate {
            get {
                return ResourceManager.GetString("q_Activate", resourceCulture);
            }
        }

        public static string i_Activated {
            get {
                return ResourceManager.GetString("i_Activated", resourceCulture);
            }
        }

        public static string q_Stop {
            get {
                return ResourceManager.GetString("q_Stop", resourceCulture);
            }
        }

        public static string i_Stopped {
            get {
                return ResourceManager.GetString("i_Stopped", resourceCulture);
            }
        }

        public static string e_fileNotSelected {
            get {
                return ResourceManager.GetString("e_fileNotSelected", resourceCulture);
            }
        }

        public static string i_ok_button {
            get {
                return ResourceManager.GetString("i_ok_button", resourceCulture);
            }
        }

        public static string q_Delete {
            get {
                return ResourceManager.GetString("q_Delete", resourceCulture);
            }
        }

        public static string i_Deleted {
            get {
                return ResourceManager.GetString("i_Deleted", resourceCulture);
            }
        }

        public static string FileFilterPdf {
            get {
                return ResourceManager.GetString("FileFilterPdf", resourceCulture);
            }
        }

        public static string FileFilterXls {
            get {
                return ResourceManager.GetString("FileFilterXls", resourceCulture);
            }
        }

        public static string confirmContinue {
            get {
                return ResourceManager.GetString("confirmContinue", resourceCulture);
            }
        }

        public static string unableToApplyCustomerPricing {
            get {
                return ResourceManager.GetString("unableToApplyCustomerPricing", resourceCulture);
            }
        }

        public static string m_youAreTryingToDeleteOrderChecklist {
            get {
                return ResourceManager.GetString("m_youAreTryingToDeleteOrderChecklist", resourceCulture);
            }
        }

        public static string m_OnHoldCannotBeOperatedUntill {
            get {
                return ResourceManager.GetString("m_OnHoldCannotBeOperatedUntill", resourceCulture);
            }
        }

        public static string m_NeedToSetUnTaxable {
            get {
                return ResourceManager.GetString("m_NeedToSetUnTaxable", resourceCulture);
            }
        }

        public static string m_DoYouWantToClear {
            get {
                return ResourceManager.GetString("m_DoYouWantToClear", resourceCulture);
            }
        }

        public static string m_ApplyOrderDiscountQuestion {
            get {
                return ResourceManager.GetString("m_ApplyOrderDiscountQuestion", resourceCulture);
            }
        }
    }
}

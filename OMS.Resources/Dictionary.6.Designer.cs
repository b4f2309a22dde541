namespace OMS.Resources {

    public partial class Dictionary {

        public static string m_ownCostInventoryLine {
            get {
                return ResourceManager.GetString("m_ownCostInventoryLine", resourceCulture);
            }
        }
        
        public static string m_applyCostChangeRelatedOrders {
            get {
                return ResourceManager.GetString("m_applyCostChangeRelatedOrders", resourceCulture);
            }
        }
        
        public static string l_applyCostStockCameFrom {
            get {
                return ResourceManager.GetString("l_applyCostStockCameFrom", resourceCulture);
            }
        }
        
        public static string l_newCost {
            get {
                return ResourceManager.GetString("l_newCost", resourceCulture);
            }
        }
        
        public static string m_applyCostSalesCostOnlyDescription {
            get {
                return ResourceManager.GetString("m_applyCostSalesCostOnlyDescription", resourceCulture);
            }
        }
        
        public static string m_applyCostAllDocumentsDescription {
            get {
                return ResourceManager.GetString("m_applyCostAllDocumentsDescription", resourceCulture);
            }
        }
        
        public static string t_applyCost {
            get {
                return ResourceManager.GetString("t_applyCost", resourceCulture);
            }
        }
        
        public static string l_updateAllDocuments {
            get {
                return ResourceManager.GetString("l_updateAllDocuments", resourceCulture);
            }
        }
        
        public static string l_updateSalesCostOnly {
            get {
                return ResourceManager.GetString("l_updateSalesCostOnly", resourceCulture);
            }
        }
        
        public static string m_wantUseVendorPricing {
            get {
                return ResourceManager.GetString("m_wantUseVendorPricing", resourceCulture);
            }
        }
        
        public static string m_willBeImplementedSoon {
            get {
                return ResourceManager.GetString("m_willBeImplementedSoon", resourceCulture);
            }
        }
        
        public static string m_windowAlreadyOpented {
            get {
                return ResourceManager.GetString("m_windowAlreadyOpented", resourceCulture);
            }
        }
        
        public static string m_wontBeAbleToEdit {
            get {
                return ResourceManager.GetString("m_wontBeAbleToEdit", resourceCulture);
            }
        }
        
        public static string m_WorkOrderAllocationWarehouseChange {
            get {
                return ResourceManager.GetString("m_WorkOrderAllocationWarehouseChange", resourceCulture);
            }
        }

        public static string m_workorderCantCreatePattern {
            get {
                return ResourceManager.GetString("m_workorderCantCreatePattern", resourceCulture);
            }
        }

        public static string m_WorkOrderStationIsUsed {
            get {
                return ResourceManager.GetString("m_WorkOrderStationIsUsed", resourceCulture);
            }
        }
        
        public static string m_YouCannotAddMoreThanNSettings {
            get {
                return ResourceManager.GetString("m_YouCannotAddMoreThanNSettings", resourceCulture);
            }
        }
        
        public static string m_youCannotApprovePickupInvoice {
            get {
                return ResourceManager.GetString("m_youCannotApprovePickupInvoice", resourceCulture);
            }
        }
        
        public static string m_youCannotApprovePickupInvoices {
            get {
                return ResourceManager.GetString("m_youCannotApprovePickupInvoices", resourceCulture);
            }
        }
        
        public static string m_youCannotconvertBecauseOfConsignmentOrder {
            get {
                return ResourceManager.GetString("m_youCannotconvertBecauseOfConsignmentOrder", resourceCulture);
            }
        }
        
        public static string m_youCannotDeleteBecaouseOfAllocatedInventories {
            get {
                return ResourceManager.GetString("m_youCannotDeleteBecaouseOfAllocatedInventories", resourceCulture);
            }
        }
        
        public static string m_youCannotDeleteBecauseOfConsignmentItem {
            get {
                return ResourceManager.GetString("m_youCannotDeleteBecauseOfConsignmentItem", resourceCulture);
            }
        }
        
        public static string m_youCannotDeleteBecauseOfConsignmentOrder {
            get {
                return ResourceManager.GetString("m_youCannotDeleteBecauseOfConsignmentOrder", resourceCulture);
            }
        }
        
        public static string m_youCannotDeleteCustomDictionary {
            get {
                return ResourceManager.GetString("m_youCannotDeleteCustomDictionary", resourceCulture);
            }
        }
        
        public static string m_youCannotDeleteCustomDictionaryValue {
            get {
                return ResourceManager.GetString("m_youCannotDeleteCustomDictionaryValue", resourceCulture);
            }
        }
        
        public static string m_youCannotDeleteCustomField {
            get {
                return ResourceManager.GetString("m_youCannotDeleteCustomField", resourceCulture);
            }
        }
        
        public static string m_youCannotDeleteOrderChecklist {
            get {
                return ResourceManager.GetString("m_youCannotDeleteOrderChecklist", resourceCulture);
            }
        }
        
        public static string m_youCannotDeletePallet {
            get {
                return ResourceManager.GetString("m_youCannotDeletePallet", resourceCulture);
            }
        }
        
        public static string m_youCannotShipHoldShipOrder {
            get {
                return ResourceManager.GetString("m_youCannotShipHoldShipOrder", resourceCulture);
            }
        }
        
        public static string m_youCannotShipPartiallyShipOrder {
            get {
                return ResourceManager.GetString("m_youCannotShipPartiallyShipOrder", resourceCulture);
            }
        }
        
        public static string m_youCannotShipPickupShipOrder {
            get {
                return ResourceManager.GetString("m_youCannotShipPickupShipOrder", resourceCulture);
            }
        }
        
        public static string m_youCannotShipPickupShipOrders {
            get {
                return ResourceManager.GetString("m_youCannotShipPickupShipOrders", resourceCulture);
            }
        }
        
        public static string m_youCannotShipZeroTotalUnitsShipOrder {
            get {
                return ResourceManager.GetString("m_youCannotShipZeroTotalUnitsShipOrder", resourceCulture);
            }
        }
        
        public static string m_youCannotShipZeroTotalUnitsShipOrderList {
            get {
                return ResourceManager.GetString("m_youCannotShipZeroTotalUnitsShipOrderList", resourceCulture);
            }
        }
        
        public static string m_youCannotTransitHoldShipOrder {
            get {
                return ResourceManager.GetString("m_youCannotTransitHoldShipOrder", resourceCulture);
            }
        }
        
        public static string m_YouCantEditOpenBalancePayment {
            get {
                return ResourceManager.GetString("m_YouCantEditOpenBalancePayment", resourceCulture);
            }
        }
        
        public static string m_YouCantEditPaymentWithRelatedDeposits {
            get {
                return ResourceManager.GetString("m_YouCantEditPaymentWithRelatedDeposits", resourceCulture);
            }
        }
        
        public static string m_YouCantProcessNotFullyPaidOrderForWalkInCustomer {
            get {
                return ResourceManager.GetString("m_YouCantProcessNotFullyPaidOrderForWalkInCustomer", resourceCulture);
            }
        }
        
        public static string m_YouMustSelectAccountName {
            get {
                return ResourceManager.GetString("m_YouMustSelectAccountName", resourceCulture);
            }
        }
        
        public static string m_youWantToAssignItemsToVendor {
            get {
                return ResourceManager.GetString("m_youWantToAssignItemsToVendor", resourceCulture);
            }
        }
        
        public static string m_YouWantToCombineSameTransferRequests {
            get {
                return ResourceManager.GetString("m_YouWantToCombineSameTransferRequests", resourceCulture);
            }
        }
        
        public static string m_YouWantToSaveLogs {
            get {
                return ResourceManager.GetString("m_YouWantToSaveLogs", resourceCulture);
            }
        }
        
        public static string m_zeroPickError {
            get {
                return ResourceManager.GetString("m_zeroPickError", resourceCulture);
            }
        }
        
        public static string m_ZoneIsUsed {
            get {
                return ResourceManager.GetString("m_ZoneIsUsed", resourceCulture);
            }
        }
        
        public static string m_zoneMustBeSelected {
            get {
                return ResourceManager.GetString("m_zoneMustBeSelected", resourceCulture);
            }
        }
        
        public static string MaxQtyDimensionsRuleMessage {
            get {
                return ResourceManager.GetString("MaxQtyDimensionsRuleMessage", resourceCulture);
            }
        }
        
        public static string MaxTimeToDisplayMessageSimilarPayment {
            get {
                return ResourceManager.GetString("MaxTimeToDisplayMessageSimilarPayment", resourceCulture);
            }
        }
        
        public static string mPoWithSltCantBeConvertedToDraft {
            get {
                return ResourceManager.GetString("mPoWithSltCantBeConvertedToDraft", resourceCulture);
            }
        }
        
        public static string NegativeDiscrepancyCannotBeResolvedWriteOffCannotCreateMessage {
            get {
                return ResourceManager.GetString("NegativeDiscrepancyCannotBeResolvedWriteOffCannotCreateMessage", resourceCulture);
            }
        }
        
        public static string NewInvoiceBody {
            get {
                return ResourceManager.GetString("NewInvoiceBody", resourceCulture);
            }
        }
        
        public static string NewInvoiceSubject {
            get {
                return ResourceManager.GetString("NewInvoiceSubject", resourceCulture);
            }
        }
        
        public static string NewPurchaseOrderBody {
            get {
                return ResourceManager.GetString("NewPurchaseOrderBody", resourceCulture);
            }
        }
        
        public static string NewPurchaseOrderBodyWithLink {
            get {
                return ResourceManager.GetString("NewPurchaseOrderBodyWithLink", resourceCulture);
            }
        }
        
        public static string NewPurchaseOrderSubject {
            get {
                return ResourceManager.GetString("NewPurchaseOrderSubject", resourceCulture);
            }
        }
        
        public static string NewSaleOrderSubject {
            get {
                return ResourceManager.GetString("NewSaleOrderSubject", resourceCulture);
            }
        }
        
        public static string NewShipOrderBody {
            get {
                return ResourceManager.GetString("NewShipOrderBody", resourceCulture);
            }
        }
        
        public static string NewShipOrderSubject {
            get {
                return ResourceManager.GetString("NewShipOrderSubject", resourceCulture);
            }
        }
        
        public static string NoItemsAssignedToPalletsToReceive {
            get {
                return ResourceManager.GetString("NoItemsAssignedToPalletsToReceive", resourceCulture);
            }
        }
        
        public static string NoItemsAssignedToPalletsToShip {
            get {
                return ResourceManager.GetString("NoItemsAssignedToPalletsToShip", resourceCulture);
            }
        }
        
        public static string NoItemsAvailableForShipAssignedToPallet {
            get {
                return ResourceManager.GetString("NoItemsAvailableForShipAssignedToPallet", resourceCulture);
            }
        }
        
        public static string NoItemsInGrid {
            get {
                return ResourceManager.GetString("NoItemsInGrid", resourceCulture);
            }
        }
        
        public static string NoOrdersAssignedToPalletsToShip {
            get {
                return ResourceManager.GetString("NoOrdersAssignedToPalletsToShip", resourceCulture);
            }
        }
        
        public static string NotAllArchiveItemsCompare {
            get {
                return ResourceManager.GetString("NotAllArchiveItemsCompare", resourceCulture);
            }
        }
        
        public static string NotAllCustomerContactsCompare {
            get {
                return ResourceManager.GetString("NotAllCustomerContactsCompare", resourceCulture);
            }
        }
        
        public static string NotAllPaymentsCompare {
            get {
                return ResourceManager.GetString("NotAllPaymentsCompare", resourceCulture);
            }
        }
        
        public static string PackAndPrintForOrdersWithDiffrentStores {
            get {
                return ResourceManager.GetString("PackAndPrintForOrdersWithDiffrentStores", resourceCulture);
            }
        }
        
        public static string PalletAlreadyReceived {
            get {
                return ResourceManager.GetString("PalletAlreadyReceived", resourceCulture);
            }
        }
        
        public static string PalletAlreadyShipped {
            get {
                return ResourceManager.GetString("PalletAlreadyShipped", resourceCulture);
            }
        }
        
        public static string PaymentsImportWarningMessage {
            get {
                return ResourceManager.GetString("PaymentsImportWarningMessage", resourceCulture);
            }
        }
        
        public static string PhoneRequiedErrorMessage {
            get {
                return ResourceManager.GetString("PhoneRequiedErrorMessage", resourceCulture);
            }
        }
        
        public static string PleaseEnterReceiveQtyForTheCheckedMessage {
            get {
                return ResourceManager.GetString("PleaseEnterReceiveQtyForTheCheckedMessage", resourceCulture);
            }
        }
        
        public static string PleaseEnterReturnOrVoidQtyForTheCheckedMessage {
            get {
                return ResourceManager.GetString("PleaseEnterReturnOrVoidQtyForTheCheckedMessage", resourceCulture);
            }
        }
        
        public static string PleaseEnterShipQtyForTheCheckedMessage {
            get {
                return ResourceManager.GetString("PleaseEnterShipQtyForTheCheckedMessage", resourceCulture);
            }
        }
        
        public static string PleaseSelectAtLeastOneItemReceiveMessage {
            get {
                return ResourceManager.GetString("PleaseSelectAtLeastOneItemReceiveMessage", resourceCulture);
            }
        }
        
        public static string PleaseSelectAtLeastOneItemReturnMessage {
            get {
                return ResourceManager.GetString("PleaseSelectAtLeastOneItemReturnMessage", resourceCulture);
            }
        }
        
        public static string PleaseSelectAtLeastOneItemShipMessage {
            get {
                return ResourceManager.GetString("PleaseSelectAtLeastOneItemShipMessage", resourceCulture);
            }
        }
        
        public static string PleaseSelectAtLeastOneItemToPickUpOrderMessage {
            get {
                return ResourceManager.GetString("PleaseSelectAtLeastOneItemToPickUpOrderMessage", resourceCulture);
            }
        }
        
        public static string PleaseSelectAtLeastOneItemToReceiveOrderMessage {
            get {
                return ResourceManager.GetString("PleaseSelectAtLeastOneItemToReceiveOrderMessage", resourceCulture);
            }
        }
        
        public static string PleaseSelectAtLeastOneItemToShipOrderMessage {
            get {
                return ResourceManager.GetString("PleaseSelectAtLeastOneItemToShipOrderMessage", resourceCulture);
            }
        }
        
        public static string PleaseSelectItem {
            get {
                return ResourceManager.GetString("PleaseSelectItem", resourceCulture);
            }
        }
        
        public static string PosChangeCustomerMessage {
            get {
                return ResourceManager.GetString("PosChangeCustomerMessage", resourceCulture);
            }
        }
        
        public static string quick_view_title {
            get {
                return ResourceManager.GetString("quick_view_title", resourceCulture);
            }
        }
        
        public static string ReceiveCannotBePerformedNoOneOrderItemHasNotBeenShippedYetMessage {
            get {
                return ResourceManager.GetString("ReceiveCannotBePerformedNoOneOrderItemHasNotBeenShippedYetMessage", resourceCulture);
            }
        }
        
        public static string ReceiveQtyCanNotMoreReceiveAvailableQty {
            get {
                return ResourceManager.GetString("ReceiveQtyCanNotMoreReceiveAvailableQty", resourceCulture);
            }
        }
        
        public static string RefundCash {
            get {
                return ResourceManager.GetString("RefundCash", resourceCulture);
            }
        }
        
        public static string RefundCheck {
            get {
                return ResourceManager.GetString("RefundCheck", resourceCulture);
            }
        }
        
        public static string RefundCreditCard {
            get {
                return ResourceManager.GetString("RefundCreditCard", resourceCulture);
            }
        }
        
        public static string RevisedSaleOrderSubject {
            get {
                return ResourceManager.GetString("RevisedSaleOrderSubject", resourceCulture);
            }
        }
        
        public static string RoutePrinted {
            get {
                return ResourceManager.GetString("RoutePrinted", resourceCulture);
            }
        }
        
        public static string SaleOrderBody {
            get {
                return ResourceManager.GetString("SaleOrderBody", resourceCulture);
            }
        }
        
        public static string SaleOrderImportWarningMessage {
            get {
                return ResourceManager.GetString("SaleOrderImportWarningMessage", resourceCulture);
            }
        }
        
        public static string SaleOrderWithLinkBody {
            get {
                return ResourceManager.GetString("SaleOrderWithLinkBody", resourceCulture);
            }
        }
        
        public static string scan_Items_CasePack_Customer {
            get {
                return ResourceManager.GetString("scan_Items_CasePack_Customer", resourceCulture);
            }
        }
        
        public static string scan_Items_CasePack_Vendor {
            get {
                return ResourceManager.GetString("scan_Items_CasePack_Vendor", resourceCulture);
            }
        }
        
        public static string scan_Items_Pallets_Customer {
            get {
                return ResourceManager.GetString("scan_Items_Pallets_Customer", resourceCulture);
            }
        }
        
        public static string scan_Items_Pallets_Vendor {
            get {
                return ResourceManager.GetString("scan_Items_Pallets_Vendor", resourceCulture);
            }
        }
        
        public static string scan_Items_QtyCasePack_Customer {
            get {
                return ResourceManager.GetString("scan_Items_QtyCasePack_Customer", resourceCulture);
            }
        }
        
        public static string scan_Items_QtyCasePack_Vendor {
            get {
                return ResourceManager.GetString("scan_Items_QtyCasePack_Vendor", resourceCulture);
            }
        }
        
        public static string SearchOrderDialog {
            get {
                return ResourceManager.GetString("SearchOrderDialog", resourceCulture);
            }
        }
        
        public static string ShipAllPallets {
            get {
                return ResourceManager.GetString("ShipAllPallets", resourceCulture);
            }
        }
        
        public static string ShipContactRequiedErrorMessage {
            get {
                return ResourceManager.GetString("ShipContactRequiedErrorMessage", resourceCulture);
            }
        }
        
        public static string ShipQtyCanNotMoreShipAvailableQty {
            get {
                return ResourceManager.GetString("ShipQtyCanNotMoreShipAvailableQty", resourceCulture);
            }
        }
        
        public static string ShouldNotBeMoreThan {
            get {
                return ResourceManager.GetString("ShouldNotBeMoreThan", resourceCulture);
            }
        }
        
        public static string SizeOfAttachmentsShouldNotExceed25Mb {
            get {
                return ResourceManager.GetString("SizeOfAttachmentsShouldNotExceed25Mb", resourceCulture);
            }
        }
        
        public static string SorryYouCanNotShipSelectedOrdersPleaseReceiveItemsBeforeShipping {
            get {
                return ResourceManager.GetString("SorryYouCanNotShipSelectedOrdersPleaseReceiveItemsBeforeShipping", resourceCulture);
            }
        }
        
        public static string StateRequiedErrorMessage {
            get {
                return ResourceManager.GetString("StateRequiedErrorMessage", resourceCulture);
            }
        }
        
        public static string StockWillBePushedToOtherSystems {
            get {
                return ResourceManager.GetString("StockWillBePushedToOtherSystems", resourceCulture);
            }
        }
        
        public static string StoreIsInactiveErrorMessage {
            get {
                return ResourceManager.GetString("StoreIsInactiveErrorMessage", resourceCulture);
            }
        }
        
        public static string t_AcceptPayment {
            get {
                return ResourceManager.GetString("t_AcceptPayment", resourceCulture);
            }
        }
        
        public static string t_Account {
            get {
                return ResourceManager.GetString("t_Account", resourceCulture);
            }
        }
        
        public static string t_accountHoldHistory {
            get {
                return ResourceManager.GetString("t_accountHoldHistory", resourceCulture);
            }
        }
        
        public static string t_accountLocked {
            get {
                return ResourceManager.GetString("t_accountLocked", resourceCulture);
            }
        }
        
        public static string t_accountUnlocked {
            get {
                return ResourceManager.GetString("t_accountUnlocked", resourceCulture);
            }
        }
        
        public static string t_addCreditCard {
            get {
                return ResourceManager.GetString("t_addCreditCard", resourceCulture);
            }
        }
        
        public static string t_addNewBill {
            get {
                return ResourceManager.GetString("t_addNewBill", resourceCulture);
            }
        }
        
        public static string t_addNewItemReceipt {
            get {
                return ResourceManager.GetString("t_addNewItemReceipt", resourceCulture);
            }
        }
        
        public static string t_addNewPurchaseOrder {
            get {
                return ResourceManager.GetString("t_addNewPurchaseOrder", resourceCulture);
            }
        }
        
        public static string t_addNewVendorCredit {
            get {
                return ResourceManager.GetString("t_addNewVendorCredit", resourceCulture);
            }
        }
        
        public static string t_Address {
            get {
                return ResourceManager.GetString("t_Address", resourceCulture);
            }
        }
        
        public static string t_AddressDetails {
            get {
                return ResourceManager.GetString("t_AddressDetails", resourceCulture);
            }
        }
        
        public static string t_addStore {
            get {
                return ResourceManager.GetString("t_addStore", resourceCulture);
            }
        }
        
        public static string t_ApplyTags {
            get {
                return ResourceManager.GetString("t_ApplyTags", resourceCulture);
            }
        }
        
        public static string t_approveOrderActionManagerTitle {
            get {
                return ResourceManager.GetString("t_approveOrderActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_arAgingRiskHigh {
            get {
                return ResourceManager.GetString("t_arAgingRiskHigh", resourceCulture);
            }
        }
        
        public static string t_arAgingRiskLow {
            get {
                return ResourceManager.GetString("t_arAgingRiskLow", resourceCulture);
            }
        }
        
        public static string t_arAgingRiskMedium {
            get {
                return ResourceManager.GetString("t_arAgingRiskMedium", resourceCulture);
            }
        }
        
        public static string t_AssignCarrier {
            get {
                return ResourceManager.GetString("t_AssignCarrier", resourceCulture);
            }
        }
        
        public static string t_AssignPicker {
            get {
                return ResourceManager.GetString("t_AssignPicker", resourceCulture);
            }
        }
        
        public static string t_AssignShippingZone {
            get {
                return ResourceManager.GetString("t_AssignShippingZone", resourceCulture);
            }
        }
        
        public static string t_AssignToPallet {
            get {
                return ResourceManager.GetString("t_AssignToPallet", resourceCulture);
            }
        }
        
        public static string t_AssignTruckTypeAndDriver {
            get {
                return ResourceManager.GetString("t_AssignTruckTypeAndDriver", resourceCulture);
            }
        }
        
        public static string t_AttachFileWithType {
            get {
                return ResourceManager.GetString("t_AttachFileWithType", resourceCulture);
            }
        }
        
        public static string t_Attention {
            get {
                return ResourceManager.GetString("t_Attention", resourceCulture);
            }
        }
        
        public static string t_attentionIrcUserEdit {
            get {
                return ResourceManager.GetString("t_attentionIrcUserEdit", resourceCulture);
            }
        }
        
        public static string t_AttentionReason {
            get {
                return ResourceManager.GetString("t_AttentionReason", resourceCulture);
            }
        }
        
        public static string t_autoflowTicketAddingProhibitedForNotDraftSo {
            get {
                return ResourceManager.GetString("t_autoflowTicketAddingProhibitedForNotDraftSo", resourceCulture);
            }
        }
        
        public static string t_autoflowTicketAddingProhibitedItemTypeIsNotSupported {
            get {
                return ResourceManager.GetString("t_autoflowTicketAddingProhibitedItemTypeIsNotSupported", resourceCulture);
            }
        }
        
        public static string t_autoflowTicketAddingProhibitedSelectedItem {
            get {
                return ResourceManager.GetString("t_autoflowTicketAddingProhibitedSelectedItem", resourceCulture);
            }
        }
        
        public static string t_autoflowTicketAddingProhibitedSelectItemModel {
            get {
                return ResourceManager.GetString("t_autoflowTicketAddingProhibitedSelectItemModel", resourceCulture);
            }
        }
        
        public static string t_BarcodeLookUp {
            get {
                return ResourceManager.GetString("t_BarcodeLookUp", resourceCulture);
            }
        }
        
        public static string t_BillingDetails {
            get {
                return ResourceManager.GetString("t_BillingDetails", resourceCulture);
            }
        }
        
        public static string t_BillPayments {
            get {
                return ResourceManager.GetString("t_BillPayments", resourceCulture);
            }
        }
        
        public static string t_BulkAddPriceLevels_Success {
            get {
                return ResourceManager.GetString("t_BulkAddPriceLevels_Success", resourceCulture);
            }
        }
        
        public static string t_BulkCloseOrderActionManagerTitle {
            get {
                return ResourceManager.GetString("t_BulkCloseOrderActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_BulkCreateSerialNumber {
            get {
                return ResourceManager.GetString("t_BulkCreateSerialNumber", resourceCulture);
            }
        }
        
        public static string t_Calculator {
            get {
                return ResourceManager.GetString("t_Calculator", resourceCulture);
            }
        }
        
        public static string t_CartonCBMRuleSelector {
            get {
                return ResourceManager.GetString("t_CartonCBMRuleSelector", resourceCulture);
            }
        }
        
        public static string t_CaseAllocation {
            get {
                return ResourceManager.GetString("t_CaseAllocation", resourceCulture);
            }
        }
        
        public static string t_Cash {
            get {
                return ResourceManager.GetString("t_Cash", resourceCulture);
            }
        }
        
        public static string t_Change_Price {
            get {
                return ResourceManager.GetString("t_Change Price", resourceCulture);
            }
        }
        
        public static string t_ChangeInvoiceDate {
            get {
                return ResourceManager.GetString("t_ChangeInvoiceDate", resourceCulture);
            }
        }
        
        public static string t_changingShippingAddress {
            get {
                return ResourceManager.GetString("t_changingShippingAddress", resourceCulture);
            }
        }
        
        public static string t_ChargePayment {
            get {
                return ResourceManager.GetString("t_ChargePayment", resourceCulture);
            }
        }
        
        public static string t_ChartOfAccount {
            get {
                return ResourceManager.GetString("t_ChartOfAccount", resourceCulture);
            }
        }
        
        public static string t_ChartOfAccountEdit {
            get {
                return ResourceManager.GetString("t_ChartOfAccountEdit", resourceCulture);
            }
        }
        
        public static string t_Chat {
            get {
                return ResourceManager.GetString("t_Chat", resourceCulture);
            }
        }
        
        public static string t_Check {
            get {
                return ResourceManager.GetString("t_Check", resourceCulture);
            }
        }
        
        public static string t_closeOrderActionManagerTitle {
            get {
                return ResourceManager.GetString("t_closeOrderActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_closePOActionManagerTitle {
            get {
                return ResourceManager.GetString("t_closePOActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_closeSaleOrderActionManagerTitle {
            get {
                return ResourceManager.GetString("t_closeSaleOrderActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_CompareDayByDay {
            get {
                return ResourceManager.GetString("t_CompareDayByDay", resourceCulture);
            }
        }
        
        public static string t_convertOrderToDraftActionManagerTitle {
            get {
                return ResourceManager.GetString("t_convertOrderToDraftActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_convertOrderToInReviewActionManagerTitle {
            get {
                return ResourceManager.GetString("t_convertOrderToInReviewActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_CreateInventoryAdjustment {
            get {
                return ResourceManager.GetString("t_CreateInventoryAdjustment", resourceCulture);
            }
        }
        
        public static string t_CreateInventoryCount {
            get {
                return ResourceManager.GetString("t_CreateInventoryCount", resourceCulture);
            }
        }
        
        public static string t_Credit {
            get {
                return ResourceManager.GetString("t_Credit", resourceCulture);
            }
        }
        
        public static string t_CreditCard {
            get {
                return ResourceManager.GetString("t_CreditCard", resourceCulture);
            }
        }
        
        public static string t_CrmApplyOfferSheetPricingTitle {
            get {
                return ResourceManager.GetString("t_CrmApplyOfferSheetPricingTitle", resourceCulture);
            }
        }
        
        public static string t_CrmUpdateItemPricingTitle {
            get {
                return ResourceManager.GetString("t_CrmUpdateItemPricingTitle", resourceCulture);
            }
        }
        
        public static string t_CustomerContactGroup {
            get {
                return ResourceManager.GetString("t_CustomerContactGroup", resourceCulture);
            }
        }
        
        public static string t_CustomerCreateStatement {
            get {
                return ResourceManager.GetString("t_CustomerCreateStatement", resourceCulture);
            }
        }
        
        public static string t_CustomerName {
            get {
                return ResourceManager.GetString("t_CustomerName", resourceCulture);
            }
        }
        
        public static string t_CustomerTransactions {
            get {
                return ResourceManager.GetString("t_CustomerTransactions", resourceCulture);
            }
        }
        
        public static string t_decreaseOrderItemQtyActionManagerTitle {
            get {
                return ResourceManager.GetString("t_decreaseOrderItemQtyActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_decreasePOItemQtyActionManagerTitle {
            get {
                return ResourceManager.GetString("t_decreasePOItemQtyActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_deleteAOItemActionManagerTitle1 {
            get {
                return ResourceManager.GetString("t_deleteAOItemActionManagerTitle1", resourceCulture);
            }
        }
        
        public static string t_deleteOrderActionManagerTitle {
            get {
                return ResourceManager.GetString("t_deleteOrderActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_DeletePickOrderItemDialog {
            get {
                return ResourceManager.GetString("t_DeletePickOrderItemDialog", resourceCulture);
            }
        }
        
        public static string t_deletePOActionManagerTitle {
            get {
                return ResourceManager.GetString("t_deletePOActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_deletePOItemActionManagerTitle {
            get {
                return ResourceManager.GetString("t_deletePOItemActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_deleteSaleOrderItemActionManagerTitle {
            get {
                return ResourceManager.GetString("t_deleteSaleOrderItemActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_DeleteTags {
            get {
                return ResourceManager.GetString("t_DeleteTags", resourceCulture);
            }
        }
        
        public static string t_deleteTOItemActionManagerTitle {
            get {
                return ResourceManager.GetString("t_deleteTOItemActionManagerTitle", resourceCulture);
            }
        }
        
        public static string t_Deposit {
            get {
                return ResourceManager.GetString("t_Deposit", resourceCulture);
            }
        }
        
        public static string t_Discount {
            get {
                return ResourceManager.GetString("t_Discount", resourceCulture);
            }
        }
        
        public static string t_DiscountAndRestockingFee {
            get {
                return ResourceManager.GetString("t_DiscountAndRestockingFee", resourceCulture);
            }
        }
        
        public static string t_DiscountCampaign {
            get {
                return ResourceManager.GetString("t_DiscountCampaign", resourceCulture);
            }
        }
        
        public static string t_DiscountCampaigns {
            get {
                return ResourceManager.GetString("t_DiscountCampaigns", resourceCulture);
            }
        }
        
        public static string t_DocumentTag {
            get {
                return ResourceManager.GetString("t_DocumentTag", resourceCulture);
            }
        }
        
        public static string t_Draft_Orders {
            get {
                return ResourceManager.GetString("t_Draft_Orders", resourceCulture);
            }
        }
        
        public static string t_Drawer {
            get {
                return ResourceManager.GetString("t_Drawer", resourceCulture);
            }
        }
        
        public static string t_editCreditCard {
            get {
                return ResourceManager.GetString("t_editCreditCard", resourceCulture);
            }
        }
        
        public static string t_EditReport {
            get {
                return ResourceManager.GetString("t_EditReport", resourceCulture);
            }
        }
        
        public static string t_Error {
            get {
                return ResourceManager.GetString("t_Error", resourceCulture);
            }
        }
        
        public static string t_Estimates {
            get {
                return ResourceManager.GetString("t_Estimates", resourceCulture);
            }
        }
        
        public static string t_ExistingItems {
            get {
                return ResourceManager.GetString("t_ExistingItems", resourceCulture);
            }
        }
        
        public static string t_expoertToExcel {
            get {
                return ResourceManager.GetString("t_expoertToExcel", resourceCulture);
            }
        }
        
        public static string t_ExportPdf {
            get {
                return ResourceManager.GetString("t_ExportPdf", resourceCulture);
            }
        }
        
        public static string t_exportToOutlook {
            get {
                return ResourceManager.GetString("t_exportToOutlook", resourceCulture);
            }
        }
        
        public static string t_ExportToPdf {
            get {
                return ResourceManager.GetString("t_ExportToPdf", resourceCulture);
            }
        }
    }
}

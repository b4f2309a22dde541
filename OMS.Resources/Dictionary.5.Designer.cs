#pragma warning disable 1591

namespace OMS.Resources {
    
    
    public partial class Dictionary {
        
        /// <summary>
        ///   Looks up a localized string similar to  remaining after this shipment. Unfulfilled quantities remain on a backorder..
        /// </summary>
        public static string m_PartialSubstitutionRemainingPrefix {
            get {
                return Dictionary.ResourceManager.GetString("m_PartialSubstitutionRemainingPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  pieces than originally ordered. Consider cancelling the backorder if not needed..
        /// </summary>
        public static string m_PartialSubstitutionRemainingSuffix {
            get {
                return Dictionary.ResourceManager.GetString("m_PartialSubstitutionRemainingSuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  shipped in place of the ordered item. 
        /// </summary>
        public static string m_PartialSubstitutionShippedMiddle {
            get {
                return Dictionary.ResourceManager.GetString("m_PartialSubstitutionShippedMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Payment term must be selected.
        /// </summary>
        public static string m_paymenmtTermMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_paymenmtTermMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Payment Amount can&apos;t be 0.
        /// </summary>
        public static string m_paymentDueEqualZero {
            get {
                return Dictionary.ResourceManager.GetString("m_paymentDueEqualZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Payment term is used.
        /// </summary>
        public static string m_PaymentTermIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_PaymentTermIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value {0} must be between 0.00 and 100.00..
        /// </summary>
        public static string m_PercentRange {
            get {
                return Dictionary.ResourceManager.GetString("m_PercentRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Performer must be selected!.
        /// </summary>
        public static string m_performerMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_performerMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Performer Task is used.
        /// </summary>
        public static string m_PerformerTaskIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_PerformerTaskIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are one or more Item has pick order items with different locations. Are you sure you want to Allocate Item?.
        /// </summary>
        public static string m_pickOrderItemLocationChanged {
            get {
                return Dictionary.ResourceManager.GetString("m_pickOrderItemLocationChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item {0} qty is {1}, while {2} has already been picked for it. You should split ordered qty of sales order before over-picking..
        /// </summary>
        public static string m_PickOrderSuggestSplitOrderedQtyForOverPicking {
            get {
                return Dictionary.ResourceManager.GetString("m_PickOrderSuggestSplitOrderedQtyForOverPicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you still wish to proceed?{0}You can also &apos;Generate Quote&apos; for sales order.
        /// </summary>
        public static string m_PleaseHowCustomerApprove {
            get {
                return Dictionary.ResourceManager.GetString("m_PleaseHowCustomerApprove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you wish to still proceed?{0}You can also &apos;Proceed &amp; Generate PO&apos; for received Quote..
        /// </summary>
        public static string m_PleaseHowVendorApprove {
            get {
                return Dictionary.ResourceManager.GetString("m_PleaseHowVendorApprove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please note that you are applying credit from Parent-Child customer. After saving, credit will be applied to Parent customer&apos;s account..
        /// </summary>
        public static string m_PleaseNoteYouAreApplyingCreditFromParentChildCustomer {
            get {
                return Dictionary.ResourceManager.GetString("m_PleaseNoteYouAreApplyingCreditFromParentChildCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select Default COA for these types!.
        /// </summary>
        public static string m_PleaseSelectDefaultCoaForTypes {
            get {
                return Dictionary.ResourceManager.GetString("m_PleaseSelectDefaultCoaForTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Store in the Shipping tab of this order does not match the store of the return invoice. Do you still wish to proceed? Returned items will be received in Shipping tab Store..
        /// </summary>
        public static string m_POSDifferentSaleAndReturnStoreMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_POSDifferentSaleAndReturnStoreMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To select a lot, please select &apos;Options&apos; and enable &apos;Display Lot and Serial details&apos; from the config screen..
        /// </summary>
        public static string m_PosOrderLotAllocationError {
            get {
                return Dictionary.ResourceManager.GetString("m_PosOrderLotAllocationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prepared item receipts are not loaded! To prevent incorrect cost calculations, processing of this order has been stopped!.
        /// </summary>
        public static string m_preparedItemReceiptsNotLoaded {
            get {
                return Dictionary.ResourceManager.GetString("m_preparedItemReceiptsNotLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This process will not create Quote or Send Acknowledgement to customer. Are you sure you want to process?.
        /// </summary>
        public static string m_processEstimateWitoutQuotingAndAcknowledgement {
            get {
                return Dictionary.ResourceManager.GetString("m_processEstimateWitoutQuotingAndAcknowledgement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please note that “Process Selected Tasks Only” will be applied due to limited user access..
        /// </summary>
        public static string m_processOnlySelectedTasks {
            get {
                return Dictionary.ResourceManager.GetString("m_processOnlySelectedTasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process sale order. &lt;br /&gt; {0}.
        /// </summary>
        public static string m_processSaleOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_processSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process sale order by available quantity.
        /// </summary>
        public static string m_processSaleOrderSplitByAvailable {
            get {
                return Dictionary.ResourceManager.GetString("m_processSaleOrderSplitByAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not delete request. It has transactions linked to it.
        ///The request should be closed..
        /// </summary>
        public static string m_productionRequestDeleteErrorMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_productionRequestDeleteErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please make sure that all required fields are completed..
        /// </summary>
        public static string m_productionRequestInvalidDataErrorMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_productionRequestInvalidDataErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To close this PO you must first delete the Bill created from its product lines..
        /// </summary>
        public static string m_purchaseOrderExpenseHasLinkedBill {
            get {
                return Dictionary.ResourceManager.GetString("m_purchaseOrderExpenseHasLinkedBill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase Orders successfully imported, {0} POs with {1} total number of items.&lt;br&gt; {2} {3}.
        /// </summary>
        public static string m_PurchaseOrdersImportWarningMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_PurchaseOrdersImportWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to create Payment from this invoice?.
        /// </summary>
        public static string m_questionAutomateProcessRelatedInvoice {
            get {
                return Dictionary.ResourceManager.GetString("m_questionAutomateProcessRelatedInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to Receive Ship Exchange Part?.
        /// </summary>
        public static string m_questionAutomateProcessRelatedShipOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_questionAutomateProcessRelatedShipOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to Receive Purchase Order?.
        /// </summary>
        public static string m_questionDoYouWantToReceive {
            get {
                return Dictionary.ResourceManager.GetString("m_questionDoYouWantToReceive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to Receive Transfer Order?.
        /// </summary>
        public static string m_questionDoYouWantToReceiveTransferOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_questionDoYouWantToReceiveTransferOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This transfer order has a customer category shipping charge associated with it, unallocating will delete impacted freight items as well. Do you still want to unallocate?.
        /// </summary>
        public static string m_questionDoYouWantToUnallocate {
            get {
                return Dictionary.ResourceManager.GetString("m_questionDoYouWantToUnallocate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $Performed by: {0}
        ///$Sold to Customer: {1}, {2}.
        /// </summary>
        public static string m_QuickAssemblyAndCreateTransferRequestConfirm {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyAndCreateTransferRequestConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $Performed by: {0}
        ///$Sold to Customer: {1}, {2}.
        /// </summary>
        public static string m_QuickAssemblyAndDeliverConfirm {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyAndDeliverConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick assembly, transfer request creation and order delivery were not performed..
        /// </summary>
        public static string m_QuickAssemblyAndDeliverFailed {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyAndDeliverFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick assembly, transfer request creation and order delivery  were not performed. Error: {0}.
        /// </summary>
        public static string m_QuickAssemblyAndDeliverFailedWithError {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyAndDeliverFailedWithError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick assembly completed successfully..
        /// </summary>
        public static string m_QuickAssemblyCompletedSuccessfully {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyCompletedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $Standard integration with Pronto Plant will be used further:
        ///$- prepare assembly transfer request
        ///$- add analysis
        ///$
        ///$Do you want to proceed?.
        /// </summary>
        public static string m_QuickAssemblyConfirm {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick assembly was not performed..
        /// </summary>
        public static string m_QuickAssemblyFailed {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick assembly was not performed. Error: {0}.
        /// </summary>
        public static string m_QuickAssemblyFailedWithError {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyFailedWithError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer request was created successfully..
        /// </summary>
        public static string m_QuickAssemblyTransferRequestCreated {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyTransferRequestCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: {1}.
        /// </summary>
        public static string m_QuickAssemblyValidationFailed {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickAssemblyValidationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to Receive Purchase Order from Invoice?.
        /// </summary>
        public static string m_receivePurchaseOrderFromInvoicesQuestion {
            get {
                return Dictionary.ResourceManager.GetString("m_receivePurchaseOrderFromInvoicesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to Receive Purchase Order from Ship Orders?.
        /// </summary>
        public static string m_receivePurchaseOrderFromShipOrdersQuestion {
            get {
                return Dictionary.ResourceManager.GetString("m_receivePurchaseOrderFromShipOrdersQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to Receive Purchase Order from VPU Order?.
        /// </summary>
        public static string m_receivePurchaseOrderFromVendorPickupOrderQuestion {
            get {
                return Dictionary.ResourceManager.GetString("m_receivePurchaseOrderFromVendorPickupOrderQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recurring transaction is deleted..
        /// </summary>
        public static string m_RecurDeleted {
            get {
                return Dictionary.ResourceManager.GetString("m_RecurDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please saves recurring invoice and add items to order!.
        /// </summary>
        public static string m_Recurring_add_items_to_order {
            get {
                return Dictionary.ResourceManager.GetString("m_Recurring_add_items_to_order", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please fill all required fields!.
        /// </summary>
        public static string m_Recurring_fill_required_fields {
            get {
                return Dictionary.ResourceManager.GetString("m_Recurring_fill_required_fields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to remove selected Template?.
        /// </summary>
        public static string m_removeExpenseTemplateConfirmation {
            get {
                return Dictionary.ResourceManager.GetString("m_removeExpenseTemplateConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to remove selected payments?.
        /// </summary>
        public static string m_removePaymentConfirmation {
            get {
                return Dictionary.ResourceManager.GetString("m_removePaymentConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to remove selected PO Requests?.
        /// </summary>
        public static string m_removePoRequestsConfirmation {
            get {
                return Dictionary.ResourceManager.GetString("m_removePoRequestsConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove PO Request ManagersNotice that these actions will unassign the managers from the selected PO Request..
        /// </summary>
        public static string m_removePoRequestsManagersTitle {
            get {
                return Dictionary.ResourceManager.GetString("m_removePoRequestsManagersTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to remove selected Transfer Requests?.
        /// </summary>
        public static string m_removeToRequestsConfirmation {
            get {
                return Dictionary.ResourceManager.GetString("m_removeToRequestsConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove Transfer Requests ManagersNotice that these actions will unassign the managers from the selected Transfer Request..
        /// </summary>
        public static string m_removeToRequestsManagersTitle {
            get {
                return Dictionary.ResourceManager.GetString("m_removeToRequestsManagersTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to remove selected Work Order(s)?.
        /// </summary>
        public static string m_removeWorkOrderConfirmation {
            get {
                return Dictionary.ResourceManager.GetString("m_removeWorkOrderConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Return order of posted Sales Invoice cannot be returned..
        /// </summary>
        public static string m_ReturnOrderCanNotBeReturned {
            get {
                return Dictionary.ResourceManager.GetString("m_ReturnOrderCanNotBeReturned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Sales Order has Autopay transaction that has been deposited already. By deleting, the Customer Balance will be exceed the Credit Limit..
        /// </summary>
        public static string m_saleOrderDeleteAutoflowQuestion {
            get {
                return Dictionary.ResourceManager.GetString("m_saleOrderDeleteAutoflowQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insufficient inventory! Place the backordered item on Hold or Cancel it..
        /// </summary>
        public static string m_SaleOrderInTransitCannotClose {
            get {
                return Dictionary.ResourceManager.GetString("m_SaleOrderInTransitCannotClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sell Price has been changed after estimation was taken. Please update your estimates..
        /// </summary>
        public static string m_saleOrderItemRateBeforeChangeMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_saleOrderItemRateBeforeChangeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sell Price is now same as our Avg Price. Estimates are not necessary..
        /// </summary>
        public static string m_saleOrderItemRateEqualToAvg {
            get {
                return Dictionary.ResourceManager.GetString("m_saleOrderItemRateEqualToAvg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sell Price has been changed. Estimates are not necessary..
        /// </summary>
        public static string m_saleOrderItemRateInfoMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_saleOrderItemRateInfoMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sell Price is lower than our Avg Price.  Estimates are necessary..
        /// </summary>
        public static string m_saleOrderItemRatelessThanAvg {
            get {
                return Dictionary.ResourceManager.GetString("m_saleOrderItemRatelessThanAvg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To select a lot, please select &apos;Options&apos; and enable &apos;Display Lot and Serial details&apos; from the config screen..
        /// </summary>
        public static string m_SaleOrderLotAllocationError {
            get {
                return Dictionary.ResourceManager.GetString("m_SaleOrderLotAllocationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To select a sold lot please enable &apos;Include Sold Lots&apos; in &apos;Display Lot and Serial details&apos; option..
        /// </summary>
        public static string m_SaleOrderLotAllocationErrorWithSoldHistory {
            get {
                return Dictionary.ResourceManager.GetString("m_SaleOrderLotAllocationErrorWithSoldHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please add shipments to Sales Order before printing Pick List..
        /// </summary>
        public static string m_SaleOrdersDontHaveShipOrders {
            get {
                return Dictionary.ResourceManager.GetString("m_SaleOrdersDontHaveShipOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to send acknowledgement to customer before opening Sales Order..
        /// </summary>
        public static string m_saleOrderSendAcknowledgementError {
            get {
                return Dictionary.ResourceManager.GetString("m_saleOrderSendAcknowledgementError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insufficient inventory! Place the backordered item on Hold or Cancel it..
        /// </summary>
        public static string m_SaleOrdersInTransitCannotClose {
            get {
                return Dictionary.ResourceManager.GetString("m_SaleOrdersInTransitCannotClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sales Representative must be selected!.
        /// </summary>
        public static string m_saleRepresentativeMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_saleRepresentativeMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sales Order must be selected!.
        /// </summary>
        public static string m_salesOrderMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_salesOrderMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sales Representative is used.
        /// </summary>
        public static string m_SalesRepresetativeIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_SalesRepresetativeIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This template may contain accounting violations. Once such a Transaction executes, it can cause a wrong accounting transaction to be created in the books..
        /// </summary>
        public static string m_saveAutoflowTemplateChooseAction {
            get {
                return Dictionary.ResourceManager.GetString("m_saveAutoflowTemplateChooseAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save billing Address to Customer?.
        /// </summary>
        public static string m_SaveBillingAddressToCustomer {
            get {
                return Dictionary.ResourceManager.GetString("m_SaveBillingAddressToCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unpriced bills without POs, shipments  and payments will be moved to Inactive..
        /// </summary>
        public static string m_saveCompanySettings {
            get {
                return Dictionary.ResourceManager.GetString("m_saveCompanySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] has accounting violations in this Assembly. Whenever such an Assembly executes, a wrong accounting transaction can be generated. This Assembly should be created only post accountant&apos;s review and approval..
        /// </summary>
        public static string m_saveCustomAssemblyTemplateChooseAction {
            get {
                return Dictionary.ResourceManager.GetString("m_saveCustomAssemblyTemplateChooseAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;&lt;u&gt;&lt;font color = &apos;red&apos;&gt; Please save Attention field / Instruction field to save notes&lt;/b&gt;&lt;/u&gt;&lt;/font&gt;.
        /// </summary>
        public static string m_saveItemReceiptInAttention {
            get {
                return Dictionary.ResourceManager.GetString("m_saveItemReceiptInAttention", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must save the Quote before using Price Comparison..
        /// </summary>
        public static string m_saveOrderBeforeOpenComparison {
            get {
                return Dictionary.ResourceManager.GetString("m_saveOrderBeforeOpenComparison", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must save the sale order before printing the pick list..
        /// </summary>
        public static string m_saveOrderBeforePrintPickList {
            get {
                return Dictionary.ResourceManager.GetString("m_saveOrderBeforePrintPickList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Sale Order.
        /// </summary>
        public static string m_SaveSaleOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_SaveSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save shipping Address to Customer?.
        /// </summary>
        public static string m_SaveShippingAddressToCustomer {
            get {
                return Dictionary.ResourceManager.GetString("m_SaveShippingAddressToCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to save scan?.
        /// </summary>
        public static string m_Scan_DoYouWantToResetScan {
            get {
                return Dictionary.ResourceManager.GetString("m_Scan_DoYouWantToResetScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to save scan on Work Order?.
        /// </summary>
        public static string m_Scan_DoYouWantToResetScanOnWorkOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_Scan_DoYouWantToResetScanOnWorkOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to activate &quot;{0}&quot;?.
        /// </summary>
        public static string m_Scan_IRC_DoYouWantToActivateItem {
            get {
                return Dictionary.ResourceManager.GetString("m_Scan_IRC_DoYouWantToActivateItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule flow was not performed..
        /// </summary>
        public static string m_ScheduleFlowFailed {
            get {
                return Dictionary.ResourceManager.GetString("m_ScheduleFlowFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule flow was not performed. Error: {0}.
        /// </summary>
        public static string m_ScheduleFlowFailedWithError {
            get {
                return Dictionary.ResourceManager.GetString("m_ScheduleFlowFailedWithError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a contact email of sold to customer. Alt Emails are for bill / statement sent.
        /// </summary>
        public static string m_SelectContactEmailProceed {
            get {
                return Dictionary.ResourceManager.GetString("m_SelectContactEmailProceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Date.
        /// </summary>
        public static string m_selectDate {
            get {
                return Dictionary.ResourceManager.GetString("m_selectDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select an invoice for return!.
        /// </summary>
        public static string m_selectInvoiceForReturn {
            get {
                return Dictionary.ResourceManager.GetString("m_selectInvoiceForReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must to select at least two invoices for {0}.
        /// </summary>
        public static string m_selectInvoicesForMerge {
            get {
                return Dictionary.ResourceManager.GetString("m_selectInvoicesForMerge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Item.
        /// </summary>
        public static string m_selectItem {
            get {
                return Dictionary.ResourceManager.GetString("m_selectItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To reverse the selected invoice, please select only one Invoice..
        /// </summary>
        public static string m_selectOnlyOneInvoice {
            get {
                return Dictionary.ResourceManager.GetString("m_selectOnlyOneInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exception occured while sending EMail..
        /// </summary>
        public static string m_SendEmailException {
            get {
                return Dictionary.ResourceManager.GetString("m_SendEmailException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error! Attachments must have &apos;PDF&apos;, &apos;PNG&apos;, &apos;JPG&apos;, &apos;TXT&apos;, &apos;XLS&apos;, &apos;XLSX&apos;, &apos;DOCX&apos;, &apos;DOC&apos;, &apos;MSG&apos;, &apos;EML&apos; file extension. Files sent with an email:.
        /// </summary>
        public static string m_SendEmailFileExtensionError {
            get {
                return Dictionary.ResourceManager.GetString("m_SendEmailFileExtensionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shipment(s) of {0} unpaid invoice(s) will be deleted!.
        /// </summary>
        public static string m_ShipManyShipOrdersAutomatically {
            get {
                return Dictionary.ResourceManager.GetString("m_ShipManyShipOrdersAutomatically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shipment Container is Used.
        /// </summary>
        public static string m_ShipmentContainerIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_ShipmentContainerIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shipment Port is Used.
        /// </summary>
        public static string m_ShipmentPortIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_ShipmentPortIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ship Via must be selected!.
        /// </summary>
        public static string m_shipMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_shipMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (No routing has been planned yet). The system will not generate a routing tag for the item if it does not get picked in a routing..
        /// </summary>
        public static string l_noRoutingTag {
            get {
                return Dictionary.ResourceManager.GetString("l_noRoutingTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requested Pickup.
        /// </summary>
        public static string l_requestedPickupDate {
            get {
                return Dictionary.ResourceManager.GetString("l_requestedPickupDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requested Drop-off.
        /// </summary>
        public static string l_requestedDropOffDate {
            get {
                return Dictionary.ResourceManager.GetString("l_requestedDropOffDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Until this exact date / time goods should be picked. All available goods prior to this date / time will be picked. Goods will be shipped right away at this time unless configured otherwise in the Routing Settings..
        /// </summary>
        public static string m_requestedPickupDateHint {
            get {
                return Dictionary.ResourceManager.GetString("m_requestedPickupDateHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On or before this date / time is supposed to deliver. All available goods after the until time may not be included..
        /// </summary>
        public static string m_requestedDropOffDateHint {
            get {
                return Dictionary.ResourceManager.GetString("m_requestedDropOffDateHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selecting a new ship tag will discard your latest changes.
        ///Do you want to proceed?.
        /// </summary>
        public static string m_QuickViewDiscardUnsavedChanges {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickViewDiscardUnsavedChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changes are not saved.
        ///Do you want to discard your unsaved changes and proceed?.
        /// </summary>
        public static string m_QuickViewChangesNotSaved {
            get {
                return Dictionary.ResourceManager.GetString("m_QuickViewChangesNotSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are unsaved changes to your plan. Please click the Next or Previous buttons to discard any unsaved changes, or Save &amp; Return to save and return..
        /// </summary>
        public static string m_RoutingPlanningNotSaved {
            get {
                return Dictionary.ResourceManager.GetString("m_RoutingPlanningNotSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insufficient inventory! Place the backordered item on Hold or Cancel it..
        /// </summary>
        public static string m_ShipOrderInTransitCannotClose {
            get {
                return Dictionary.ResourceManager.GetString("m_ShipOrderInTransitCannotClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insufficient inventory! Place the backordered item on Hold or Cancel it..
        /// </summary>
        public static string m_shipOrderQtyErrorMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_shipOrderQtyErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ship shipOrder by available.
        /// </summary>
        public static string m_ShipOrderSplitByAvailable {
            get {
                return Dictionary.ResourceManager.GetString("m_ShipOrderSplitByAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ship order was not shipped..
        /// </summary>
        public static string m_ShipOrderWasNotShipped {
            get {
                return Dictionary.ResourceManager.GetString("m_ShipOrderWasNotShipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ship order was shipped..
        /// </summary>
        public static string m_ShipOrderWasShipped {
            get {
                return Dictionary.ResourceManager.GetString("m_ShipOrderWasShipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shipping Instructions is Used.
        /// </summary>
        public static string m_shippingInstructionsIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_shippingInstructionsIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shipping Instructions must be selected!.
        /// </summary>
        public static string m_shippingInstructionsMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_shippingInstructionsMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ship ShipOrder.
        /// </summary>
        public static string m_ShipShipOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_ShipShipOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value Date is successfully updated!.
        /// </summary>
        public static string m_ShoDateWasSaved {
            get {
                return Dictionary.ResourceManager.GetString("m_ShoDateWasSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This shipment is linked with a posted invoice. Do you still wish to proceed?.
        /// </summary>
        public static string m_ShoHasProcessedInvoiceWarning {
            get {
                return Dictionary.ResourceManager.GetString("m_ShoHasProcessedInvoiceWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to save the customer record?.
        /// </summary>
        public static string m_shureSaveCustomer {
            get {
                return Dictionary.ResourceManager.GetString("m_shureSaveCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete this record?.
        /// </summary>
        public static string m_ShureWantToDelete {
            get {
                return Dictionary.ResourceManager.GetString("m_ShureWantToDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete this customer record?.
        /// </summary>
        public static string m_ShureWantToDeleteCustomer {
            get {
                return Dictionary.ResourceManager.GetString("m_ShureWantToDeleteCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In process the consignment items will not be deleted..
        /// </summary>
        public static string m_skipConsignmentItemsOnDelete {
            get {
                return Dictionary.ResourceManager.GetString("m_skipConsignmentItemsOnDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expense creating the Bill..
        /// </summary>
        public static string m_sltExpenseLinkedBill {
            get {
                return Dictionary.ResourceManager.GetString("m_sltExpenseLinkedBill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sales order may not be fully picked..
        /// </summary>
        public static string m_soActionWithLinkedDraftPickOrderMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_soActionWithLinkedDraftPickOrderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some items Inventory will be unallocated in this Requested Ship Date change. May disturb Pick , Ship and Labels Routings. Do you want to continue to save?.
        /// </summary>
        public static string m_soChangeRequestedShipDateQuestion {
            get {
                return Dictionary.ResourceManager.GetString("m_soChangeRequestedShipDateQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Following {0} locations are selected as different to the default location of these items: {1}..
        /// </summary>
        public static string m_SomeLocationsAreSelectedAsDefaultLocations {
            get {
                return Dictionary.ResourceManager.GetString("m_SomeLocationsAreSelectedAsDefaultLocations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Something went wrong: {0}.
        /// </summary>
        public static string m_SomethingWentWrong {
            get {
                return Dictionary.ResourceManager.GetString("m_SomethingWentWrong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Something went wrong, please try again!.
        /// </summary>
        public static string m_SomethingWentWrongTryAgain {
            get {
                return Dictionary.ResourceManager.GetString("m_SomethingWentWrongTryAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split bill was not performed!.
        /// </summary>
        public static string m_SplitBillFailed {
            get {
                return Dictionary.ResourceManager.GetString("m_SplitBillFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split bill operation failed because there is a payment for
        ///     .
        /// </summary>
        public static string m_SplitBillPaymentBannerPrefix {
            get {
                return Dictionary.ResourceManager.GetString("m_SplitBillPaymentBannerPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please remove this payment first!.
        /// </summary>
        public static string m_SplitBillPaymentBannerSuffix {
            get {
                return Dictionary.ResourceManager.GetString("m_SplitBillPaymentBannerSuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split ship qty is missing.
        /// </summary>
        public static string m_splitShipQtyMissing {
            get {
                return Dictionary.ResourceManager.GetString("m_splitShipQtyMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Still you want to ship.
        /// </summary>
        public static string m_stillWantToShip {
            get {
                return Dictionary.ResourceManager.GetString("m_stillWantToShip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SO could not be created for the PO {0}, please deprioritize or remove one conflicting SO from the PO priorities Cart and click &apos;Submit&apos; again..
        /// </summary>
        public static string m_stlOrderCouldNotCreatedForPO {
            get {
                return Dictionary.ResourceManager.GetString("m_stlOrderCouldNotCreatedForPO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are trying to create SO for [{0}] {1}, but SO [{2}] is already created for the PO {3}. Please select a different Purchase Order or delete the existing SO first..
        /// </summary>
        public static string m_stlOrderHasAlreadyCreated {
            get {
                return Dictionary.ResourceManager.GetString("m_stlOrderHasAlreadyCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This line is cloned from another line that was substituted in the pick order (VAL).
        ///Do you still wish to proceed?.
        /// </summary>
        public static string m_SubstituteItemReasonFromPickOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_SubstituteItemReasonFromPickOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data was uploaded successfully!.
        /// </summary>
        public static string m_SuccessfullyUploaded {
            get {
                return Dictionary.ResourceManager.GetString("m_SuccessfullyUploaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you changed a customer price of the item ?.
        /// </summary>
        public static string m_SureSetCustomerPrice {
            get {
                return Dictionary.ResourceManager.GetString("m_SureSetCustomerPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to change the customer and update customer description?.
        /// </summary>
        public static string m_sureToChangeCustomer {
            get {
                return Dictionary.ResourceManager.GetString("m_sureToChangeCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to change the selected bulk payments&apos; customer? .
        /// </summary>
        public static string m_sureToChangeCustomerOnBulkPayments {
            get {
                return Dictionary.ResourceManager.GetString("m_sureToChangeCustomerOnBulkPayments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to change the vendor and update vendor description?.
        /// </summary>
        public static string m_sureToChangeVendor {
            get {
                return Dictionary.ResourceManager.GetString("m_sureToChangeVendor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete this deposit?.
        /// </summary>
        public static string m_sureToDeleteDeposit {
            get {
                return Dictionary.ResourceManager.GetString("m_sureToDeleteDeposit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete this journal entry?.
        /// </summary>
        public static string m_sureToDeleteJournalEntry {
            get {
                return Dictionary.ResourceManager.GetString("m_sureToDeleteJournalEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure that you want to change is to Inactive?.
        /// </summary>
        public static string m_sureToInactiveCustomer {
            get {
                return Dictionary.ResourceManager.GetString("m_sureToInactiveCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot find customer by the given phone number.
        /// </summary>
        public static string m_systemCouldNotFindCustomerByPhone {
            get {
                return Dictionary.ResourceManager.GetString("m_systemCouldNotFindCustomerByPhone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot find item!  System will search for all items and offer to add it. If this item is no longer available, system will create a new item.
        /// </summary>
        public static string m_systemCouldNotFindItem {
            get {
                return Dictionary.ResourceManager.GetString("m_systemCouldNotFindItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System found Item: {0}.
        ///
        ///Would you like to enter the this item?..
        /// </summary>
        public static string m_systemFoundItem {
            get {
                return Dictionary.ResourceManager.GetString("m_systemFoundItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tag must be selected!.
        /// </summary>
        public static string m_tagMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_tagMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task {0} Successfull! By {1}.
        /// </summary>
        public static string m_taskCompletedByUser {
            get {
                return Dictionary.ResourceManager.GetString("m_taskCompletedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The completion of the task:{0} was not on time and requires attention.
        /// </summary>
        public static string m_taskNotCompletedOnTime {
            get {
                return Dictionary.ResourceManager.GetString("m_taskNotCompletedOnTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ticket has not been Processed!.
        /// </summary>
        public static string m_ticketNotProcessedQuestion {
            get {
                return Dictionary.ResourceManager.GetString("m_ticketNotProcessedQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ticket should be processed!.
        /// </summary>
        public static string m_ticketShoudBeProcessed {
            get {
                return Dictionary.ResourceManager.GetString("m_ticketShoudBeProcessed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer Order can only be created for the selected Sales Order items from the same store. Please deselect items from a different store..
        /// </summary>
        public static string m_TransferOrderCouldBeCreatedOnlyForItemsFromTheSameStore {
            get {
                return Dictionary.ResourceManager.GetString("m_TransferOrderCouldBeCreatedOnlyForItemsFromTheSameStore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer with can be created only for the products from the same warehouse, TO from a different warehouse will be ignored!.
        /// </summary>
        public static string m_transferOrderMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_transferOrderMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Truck Type is used.
        /// </summary>
        public static string m_TruckTypeIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_TruckTypeIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Truck type must be selected!.
        /// </summary>
        public static string m_truckTypeMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_truckTypeMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor Items which were added but not linked to the Item should be saved before using this option..
        /// </summary>
        public static string m_UnlinkedVendorItemsMustBeSaved {
            get {
                return Dictionary.ResourceManager.GetString("m_UnlinkedVendorItemsMustBeSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to unpick the item?.
        /// </summary>
        public static string m_UnpickItemConfirmMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_UnpickItemConfirmMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UOM Set must be selected!.
        /// </summary>
        public static string m_UOMSetMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_UOMSetMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Task Type is used.
        /// </summary>
        public static string m_UserTaskTypeIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_UserTaskTypeIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consignment Qty ({0}) - Sales Qty ({1}).
        /// </summary>
        public static string m_vendorConsignmentCloseIfDoesntHaveInvoices {
            get {
                return Dictionary.ResourceManager.GetString("m_vendorConsignmentCloseIfDoesntHaveInvoices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consignment Qty ({0}) - Sales Qty ({1}) + Total Qty for the Invoices ({2}).
        /// </summary>
        public static string m_vendorConsignmentCloseIfHasInvoices {
            get {
                return Dictionary.ResourceManager.GetString("m_vendorConsignmentCloseIfHasInvoices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor Contact Group is used.
        /// </summary>
        public static string m_VendorContactGroupIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_VendorContactGroupIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor Contact Group must be selected!.
        /// </summary>
        public static string m_VendorContactGroupMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_VendorContactGroupMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quantities not found in inventory: {0} Please confirm whether they should be created or returned, to process the transaction..
        /// </summary>
        public static string m_vendorCreditDontHaveStock {
            get {
                return Dictionary.ResourceManager.GetString("m_vendorCreditDontHaveStock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credits successfully imported {0} Credits with {1} total number of items.&lt;br&gt; {2}.
        /// </summary>
        public static string m_VendorCreditsImportWarningMessage {
            get {
                return Dictionary.ResourceManager.GetString("m_VendorCreditsImportWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete this vendor?.
        /// </summary>
        public static string m_vendorDelete {
            get {
                return Dictionary.ResourceManager.GetString("m_vendorDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor Expense is used.
        /// </summary>
        public static string m_VendorExpenseIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_VendorExpenseIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your vendor already exists, Would you like to update vendor details?.
        /// </summary>
        public static string m_vendorInUse {
            get {
                return Dictionary.ResourceManager.GetString("m_vendorInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor Item Group is used.
        /// </summary>
        public static string m_vendorItemGroupIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_vendorItemGroupIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor Item Group must be selected!.
        /// </summary>
        public static string m_vendorItemGroupMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_vendorItemGroupMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor must be selected!.
        /// </summary>
        public static string m_vendorMustBeSelected {
            get {
                return Dictionary.ResourceManager.GetString("m_vendorMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Vendors successfully imported, please note that you need to manually fill the fields: {1} for all of them..
        /// </summary>
        public static string m_VendorsImportWarningMessageYouNeedToFillColumns {
            get {
                return Dictionary.ResourceManager.GetString("m_VendorsImportWarningMessageYouNeedToFillColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to save the current vendor description for {0} item- vendor pairs?.
        /// </summary>
        public static string m_VendorsItemsSaveMessagePattern {
            get {
                return Dictionary.ResourceManager.GetString("m_VendorsItemsSaveMessagePattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor Type is used.
        /// </summary>
        public static string m_VendorTypeIsUsed {
            get {
                return Dictionary.ResourceManager.GetString("m_VendorTypeIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to add a new address to the customer&apos;s address book?.
        /// </summary>
        public static string m_WantAddAddressToCustomer {
            get {
                return Dictionary.ResourceManager.GetString("m_WantAddAddressToCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to approve Drop Shipment Invoice?.
        /// </summary>
        public static string m_wantApproveDropShipInvoice {
            get {
                return Dictionary.ResourceManager.GetString("m_wantApproveDropShipInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you save the address info as the default billing address for the order, does it change the customer&apos;s primary billing address?.
        /// </summary>
        public static string m_WantChangeCustomerAddress {
            get {
                return Dictionary.ResourceManager.GetString("m_WantChangeCustomerAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to Delete the Bill that is linked to Drop Shipment Invoice?.
        /// </summary>
        public static string m_wantDeleteBillLinkedToDropShipInvoice {
            get {
                return Dictionary.ResourceManager.GetString("m_wantDeleteBillLinkedToDropShipInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you delete the invoice, all its shipments, inventory allocations and accounting impacts will be deleted too. This is irreversible. Are you sure?.
        /// </summary>
        public static string m_wantDeleteInvoice {
            get {
                return Dictionary.ResourceManager.GetString("m_wantDeleteInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to open the related Sales orders for editing the Unit Price?.
        /// </summary>
        public static string m_wantOpenRelatedSaleOrders {
            get {
                return Dictionary.ResourceManager.GetString("m_wantOpenRelatedSaleOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to process this sale order??.
        /// </summary>
        public static string m_wantProcessSaleOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_wantProcessSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Num. has a fraction. Do you want to Round up?.
        /// </summary>
        public static string m_wantRoundUpItems {
            get {
                return Dictionary.ResourceManager.GetString("m_wantRoundUpItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to allocate {0}?.
        /// </summary>
        public static string m_wantToAllocateAmount {
            get {
                return Dictionary.ResourceManager.GetString("m_wantToAllocateAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete this production request?.
        /// </summary>
        public static string m_wantToDeleteProductionRequest {
            get {
                return Dictionary.ResourceManager.GetString("m_wantToDeleteProductionRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inventory Release is not yet processed, still want to merge?.
        /// </summary>
        public static string m_wantToMergePOinIRCbyCTL {
            get {
                return Dictionary.ResourceManager.GetString("m_wantToMergePOinIRCbyCTL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to change the item description for item \ line?.
        /// </summary>
        public static string m_wantToOverrideItemDescription {
            get {
                return Dictionary.ResourceManager.GetString("m_wantToOverrideItemDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to print Receipt?.
        /// </summary>
        public static string m_wantToPrintReceipt {
            get {
                return Dictionary.ResourceManager.GetString("m_wantToPrintReceipt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to processed Sayle Order?.
        /// </summary>
        public static string m_wantToProcessSaleOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_wantToProcessSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to change all existing Customer Description?.
        /// </summary>
        public static string m_wantToSetCustomerDescription {
            get {
                return Dictionary.ResourceManager.GetString("m_wantToSetCustomerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to change all existing Description?.
        /// </summary>
        public static string m_wantToSetVendorDescription {
            get {
                return Dictionary.ResourceManager.GetString("m_wantToSetVendorDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to update the current version of the Sales Order to the latest version?.
        /// </summary>
        public static string m_wantToUpdateSaleOrder {
            get {
                return Dictionary.ResourceManager.GetString("m_wantToUpdateSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have chosen to update vendor list costs. Updating vendor list costs will create cost adjustment entries for POs and Bills with older vendor list cost then the costs in PO line items and Bill line items. Do you want to proceed?.
        /// </summary>
        public static string m_wantUpdateVendorListCost {
            get {
                return Dictionary.ResourceManager.GetString("m_wantUpdateVendorListCost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have chosen to update own cost price in the inventories. Own cost price of the selected items will be applied in the inventories. Selected fields will override current inventory setups. Do you want to proceed?.
        /// </summary>
        public static string m_wantUpdateOwnCostInventories {
            get {
                return Dictionary.ResourceManager.GetString("m_wantUpdateOwnCostInventories", resourceCulture);
            }
        }
    }
}

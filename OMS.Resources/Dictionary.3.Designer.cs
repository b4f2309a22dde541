namespace OMS.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан генератором StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    public partial class Dictionary {
        
        public static string m_atleastOneVendorCreditItemErrorMessage {
            get {
                return ResourceManager.GetString("m_atleastOneVendorCreditItemErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на At least two bill must be selected...
        /// </summary>
        public static string m_atleastTwoBillMustBeSelected {
            get {
                return ResourceManager.GetString("m_atleastTwoBillMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на At least two purchase orders must be selected...
        /// </summary>
        public static string m_atleastTwoPurchaseOrdersMustBeSelected {
            get {
                return ResourceManager.GetString("m_atleastTwoPurchaseOrdersMustBeSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Attention Needed Reason is Required!.
        /// </summary>
        public static string m_AttentionNeededReasonRequired {
            get {
                return ResourceManager.GetString("m_AttentionNeededReasonRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please enter the reason why you will be marking {0} orders as Attention Needed.
        ///Once the Reason is updated, commissions will be recalculated for those particular orders and received / invoice qty will be reconciled again..
        /// </summary>
        public static string m_AttentionReasonCommissionPopup {
            get {
                return ResourceManager.GetString("m_AttentionReasonCommissionPopup", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Barcode {0} has already been linked to item {1}!.
        /// </summary>
        public static string m_BarcodehasAlreadyLinkedToItem {
            get {
                return ResourceManager.GetString("m_BarcodehasAlreadyLinkedToItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This barcode has been assigned. Do you want to unassign this barcode in order to use it for this item?.
        /// </summary>
        public static string m_BarcodeHasBeenAssignedYouWantToUnassign {
            get {
                return ResourceManager.GetString("m_BarcodeHasBeenAssignedYouWantToUnassign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bills Import Summary:
        ///New Bill Created: {0}
        ///Bill Updated: {1}
        ///Unchanged Bills: {2}.
        /// </summary>
        public static string m_BaseBillsImportWarningMessage {
            get {
                return ResourceManager.GetString("m_BaseBillsImportWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Some rows are skipped. You need fill Customer and Email columns with valid value.
        ///.
        /// </summary>
        public static string m_BaseImportCustomersErrorMessage {
            get {
                return ResourceManager.GetString("m_BaseImportCustomersErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Some rows are skipped due to required fields missing (Noun, Vendor, Cost)..
        /// </summary>
        public static string m_BaseImportItemsErrorMessage {
            get {
                return ResourceManager.GetString("m_BaseImportItemsErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} rows are skipped. You need fill Order column with valid value..
        /// </summary>
        public static string m_BaseImportShipSaleOrderItemByExcelOErrorMessage {
            get {
                return ResourceManager.GetString("m_BaseImportShipSaleOrderItemByExcelOErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Purchase Orders Import Summary:
        ///New Purchase Order Created: {0}
        ///Purchase Order Updated: {1}
        ///Unchanged Purchase Orders: {2}.
        /// </summary>
        public static string m_BasePurchaseOrdersImportWarningMessage {
            get {
                return ResourceManager.GetString("m_BasePurchaseOrdersImportWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Vendor Credits Import Summary:
        ///New Vendor Credit Created:  {0}
        ///Vendor Credit Updated: {1}
        ///Unchanged Vendor Credits: {2}.
        /// </summary>
        public static string m_BaseVendorCreditsImportWarningMessage {
            get {
                return ResourceManager.GetString("m_BaseVendorCreditsImportWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Some rows are skipped due to required fields missing (Accounts payable, Income, Company name, First name, Last name)..
        /// </summary>
        public static string m_BaseVendorsImportWarningMessageYouNeedToFillColumns {
            get {
                return ResourceManager.GetString("m_BaseVendorsImportWarningMessageYouNeedToFillColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This purchase order was created from a Dropship sales order. Any changes made to this bill will automatically update the Dropship sales order and all related shipping orders:{0}.
        /// </summary>
        public static string m_BillDeleteDropshipWarning {
            get {
                return ResourceManager.GetString("m_BillDeleteDropshipWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bill freight must be linked only to one sale order!.
        /// </summary>
        public static string m_billFreightLinkToSO {
            get {
                return ResourceManager.GetString("m_billFreightLinkToSO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select at least one purchase order to generate the PDF file...
        /// </summary>
        public static string m_billMustBeSelected {
            get {
                return ResourceManager.GetString("m_billMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bill is being used by an Invoice, deleted/moved&apos;s not allowed!.
        /// </summary>
        public static string m_billNotDeletedWithInvoice {
            get {
                return ResourceManager.GetString("m_billNotDeletedWithInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bills Import Summary:
        ///New Bill Created: {0}
        ///Bill Updated: {1}
        ///Unchanged Bills: {2}.
        /// </summary>
        public static string m_BillsImportWarningMessage {
            get {
                return ResourceManager.GetString("m_BillsImportWarningMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на A bill must have a positive total amount…​.
        /// </summary>
        public static string m_billTotalAmountMustNotBeNegative {
            get {
                return ResourceManager.GetString("m_billTotalAmountMustNotBeNegative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bill date is required...
        /// </summary>
        public static string m_billDateRequired {
            get {
                return ResourceManager.GetString("m_billDateRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This purchase order was created from a Dropship sales order. Any changes made to this bill will automatically update the Dropship sales order: {0}.
        /// </summary>
        public static string m_BillUpdateDropshipWarning {
            get {
                return ResourceManager.GetString("m_BillUpdateDropshipWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Brands requests sent successfully!.
        /// </summary>
        public static string m_brandCustomerRequestCreated {
            get {
                return ResourceManager.GetString("m_brandCustomerRequestCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selected brand requests deleted successfully!.
        /// </summary>
        public static string m_brandCustomerRequestDeleted {
            get {
                return ResourceManager.GetString("m_brandCustomerRequestDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This brand is attached to inventory items. Changing the data value will result in automatic inventory updates. Are you sure you want to proceed with this change?.
        /// </summary>
        public static string m_BrandIsUsed {
            get {
                return ResourceManager.GetString("m_BrandIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Some of this dictionary values are in use. The deletion confirmation may take several minutes as it could affect other entities. Are you sure you want to proceed?.
        /// </summary>
        public static string m_BrandUsedDeletionConfirm {
            get {
                return ResourceManager.GetString("m_BrandUsedDeletionConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you proceed with approve and print {0} invoices?.
        /// </summary>
        public static string m_BulkApproveAndPrintMultipleInvoices {
            get {
                return ResourceManager.GetString("m_BulkApproveAndPrintMultipleInvoices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you proceed with approve and print {0} invoice?.
        /// </summary>
        public static string m_BulkApproveAndPrintSingleInvoice {
            get {
                return ResourceManager.GetString("m_BulkApproveAndPrintSingleInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to approve {0} commission entries?.
        /// </summary>
        public static string m_BulkApproveCommissionsConfirm {
            get {
                return ResourceManager.GetString("m_BulkApproveCommissionsConfirm", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to approve and print {0} orders?.
        /// </summary>
        public static string m_BulkAproveAndPrintMultipleSaleOrder {
            get {
                return ResourceManager.GetString("m_BulkAproveAndPrintMultipleSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to approve and print shop invoice?.
        /// </summary>
        public static string m_BulkAproveAndPrintSingleSaleOrder {
            get {
                return ResourceManager.GetString("m_BulkAproveAndPrintSingleSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Found more than one item with scanning code {0}, please select one to assign pallet on it!.
        /// </summary>
        public static string m_BulkAssignPallet_FoundMoreThanOneItem {
            get {
                return ResourceManager.GetString("m_BulkAssignPallet_FoundMoreThanOneItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Item with scanning code {0} are already added!.
        /// </summary>
        public static string m_BulkAssignPallet_ItemAlreadyAded {
            get {
                return ResourceManager.GetString("m_BulkAssignPallet_ItemAlreadyAded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Item with scanning code {0} not exist!.
        /// </summary>
        public static string m_BulkAssignPallet_ItemDoesNotExist {
            get {
                return ResourceManager.GetString("m_BulkAssignPallet_ItemDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Make sure all selected invoices have customer email, are in Completed or Invoiced status, and are not Drop Ship or Auto Shipped..
        /// </summary>
        public static string m_bulkEmailInvoicesError {
            get {
                return ResourceManager.GetString("m_bulkEmailInvoicesError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to mark {0} purchase(s) as Attention Needed?
        ///Marking purchase(s) as Attention Needed does not impact bill(s) status..
        /// </summary>
        public static string m_BulkMarkAttentionNeededConfirm {
            get {
                return ResourceManager.GetString("m_BulkMarkAttentionNeededConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bulk payment vendor credit, invoices and charges can&apos;t be saved with total amount equal to 0($ 0.00)..
        /// </summary>
        public static string m_BulkPaymentCreditsSaveValidation {
            get {
                return ResourceManager.GetString("m_BulkPaymentCreditsSaveValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bulk payment bill, purchase order and charge can&apos;t be saved with total amount equal to 0($ 0.00)..
        /// </summary>
        public static string m_BulkPaymentSaveValidation {
            get {
                return ResourceManager.GetString("m_BulkPaymentSaveValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to transit and print {0} orders?.
        /// </summary>
        public static string m_BulkTransitAndPrintMultipleSaleOrder {
            get {
                return ResourceManager.GetString("m_BulkTransitAndPrintMultipleSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to transit and print shop invoices?.
        /// </summary>
        public static string m_BulkTransitAndPrintSingleSaleOrder {
            get {
                return ResourceManager.GetString("m_BulkTransitAndPrintSingleSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Changing the quantity to {0} will require re-reserve the required quantity, are you sure you want continue?.
        /// </summary>
        public static string m_CAChangeFinalQtyQuestion {
            get {
                return ResourceManager.GetString("m_CAChangeFinalQtyQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to cancel this shipment?.
        /// </summary>
        public static string m_CancelShipment {
            get {
                return ResourceManager.GetString("m_CancelShipment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Purchase or drop ship order is linked to the order, cannot create new quotes!.
        /// </summary>
        public static string m_CanComparePricesForPORSaleSaleOrder {
            get {
                return ResourceManager.GetString("m_CanComparePricesForPORSaleSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Purchase or drop ship order is linked to the order, cannot create new quotes!.
        /// </summary>
        public static string m_CanCreateQuoteForPORSaleSaleOrder {
            get {
                return ResourceManager.GetString("m_CanCreateQuoteForPORSaleSaleOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can merge only purchases with the same Truck Type and Delivery Method.
        /// </summary>
        public static string m_CanMergePOOnlySameTruckType {
            get {
                return ResourceManager.GetString("m_CanMergePOOnlySameTruckType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can merge only purchase requests with the same Truck Type and Delivery Method and PO Number.
        /// </summary>
        public static string m_CanMergePORequestSameTruckType {
            get {
                return ResourceManager.GetString("m_CanMergePORequestSameTruckType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can&apos;t create (AA vs EFT) Invoices in the same transaction.
        /// </summary>
        public static string m_CannotAddMoreThanOneArOrApInSameTransaction {
            get {
                return ResourceManager.GetString("m_CannotAddMoreThanOneArOrApInSameTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на In order to be able to use autoreceive flag Inventory items in your joom must be accessible..
        /// </summary>
        public static string m_cannotAutoReceiveProductionJoomsWithoutInventory {
            get {
                return ResourceManager.GetString("m_cannotAutoReceiveProductionJoomsWithoutInventory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selected items belong to different warehouses, cannot create new Sale/Transfer order in that case..
        /// </summary>
        public static string m_cannotCreateSLTWarehousesCannotBeDifferent {
            get {
                return ResourceManager.GetString("m_cannotCreateSLTWarehousesCannotBeDifferent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Multiple store websites cannot be selected in 1 single sales order..
        /// </summary>
        public static string m_cannotCreateSLTWithDifferentStores {
            get {
                return ResourceManager.GetString("m_cannotCreateSLTWithDifferentStores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t delete dimension when it is in use. Please remove references first..
        /// </summary>
        public static string m_canNotDeleteDimensionInUse {
            get {
                return ResourceManager.GetString("m_canNotDeleteDimensionInUse", resourceCulture);
            }
        }

        public static string m_canNotDeleteGiftCard {
            get {
                return ResourceManager.GetString("m_canNotDeleteGiftCard", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Location cannot be deleted because it is being used on an inventory transactions, Please remove the transactions first..
        /// </summary>
        public static string m_cannotDeleteLocation {
            get {
                return ResourceManager.GetString("m_cannotDeleteLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot delete joom because it has processed production!.
        /// </summary>
        public static string m_cannotDeleteProcessedProduction {
            get {
                return ResourceManager.GetString("m_cannotDeleteProcessedProduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot delete dimension, because it is use. Please remove from documents..
        /// </summary>
        public static string m_canNotDeleteUsedDimension {
            get {
                return ResourceManager.GetString("m_canNotDeleteUsedDimension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User cannot be deleted since it&apos;s involved in relevant activities..
        /// </summary>
        public static string m_cannotDeleteUser {
            get {
                return ResourceManager.GetString("m_cannotDeleteUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You cannot transfer more than {0} inventory items, Please check the qty..
        /// </summary>
        public static string m_CannotMoveMoreThanLocationQty {
            get {
                return ResourceManager.GetString("m_CannotMoveMoreThanLocationQty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Purchase order pattern can be updated only when purchase order status is On Hold or Received..
        /// </summary>
        public static string m_cannotPOinOnHoldorShipped {
            get {
                return ResourceManager.GetString("m_cannotPOinOnHoldorShipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot receive PO with &apos;Awaiting acknowledgement by vendor&apos; EDI Status..
        /// </summary>
        public static string m_cannotReceiveAwaitingAcknowledgementPO {
            get {
                return ResourceManager.GetString("m_cannotReceiveAwaitingAcknowledgementPO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Service purchase order cannot be received!.
        /// </summary>
        public static string m_cannotReceiveServicePO {
            get {
                return ResourceManager.GetString("m_cannotReceiveServicePO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Service purchase order cannot returned!.
        /// </summary>
        public static string m_cannotReturnServicePO {
            get {
                return ResourceManager.GetString("m_cannotReturnServicePO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can&apos;t save Send to pick store transfer order!.
        /// </summary>
        public static string m_canNotSaveSendToPickTransferOrder {
            get {
                return ResourceManager.GetString("m_canNotSaveSendToPickTransferOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на In order to be able to start this joom all components items must be in adjusted location..
        /// </summary>
        public static string m_cannotStartProductionWithoutInventory {
            get {
                return ResourceManager.GetString("m_cannotStartProductionWithoutInventory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You cannot transfer between the same account ID. Please check the account ID..
        /// </summary>
        public static string m_CannotTransferBetweenSameAccount {
            get {
                return ResourceManager.GetString("m_CannotTransferBetweenSameAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Joom finished and cannot be unreserved!.
        /// </summary>
        public static string m_cannotUnreserveProductionItem {
            get {
                return ResourceManager.GetString("m_cannotUnreserveProductionItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot unreserve joom items {0}.
        ///{1} {2}.
        /// </summary>
        public static string m_cannotUnreserveProductionItemsPattern {
            get {
                return ResourceManager.GetString("m_cannotUnreserveProductionItemsPattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Inventory cost cannot be updated when inventory has QtyOnHand is zero..
        /// </summary>
        public static string m_CannotUpdateInventoryCost {
            get {
                return ResourceManager.GetString("m_CannotUpdateInventoryCost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can&apos;t select more than one dictionary for imports with item scan applied.
        /// </summary>
        public static string m_cannotUseMoreThanOneDictionaryWithItemScan {
            get {
                return ResourceManager.GetString("m_cannotUseMoreThanOneDictionaryWithItemScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Undeposited funds option cannot be used when account is set since deposit transactions are always single transactions and do not move undeposited funds..
        /// </summary>
        public static string m_CannotUseUndepositedFunds {
            get {
                return ResourceManager.GetString("m_CannotUseUndepositedFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Purchase order pattern can be updated only when purchase order status is On Hold..
        /// </summary>
        public static string m_canOverridePOonlyInOnHold {
            get {
                return ResourceManager.GetString("m_canOverridePOonlyInOnHold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot add an empty address, please fill the info first!.
        /// </summary>
        public static string m_cantAddEmptyAddress {
            get {
                return ResourceManager.GetString("m_cantAddEmptyAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot use multiple payment methods in a partial payment!.
        /// </summary>
        public static string m_cantAddMultiplePaymentParts {
            get {
                return ResourceManager.GetString("m_cantAddMultiplePaymentParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Canno change item rate when PO is linked to a sale order!.
        /// </summary>
        public static string m_cantChangePOItemRate {
            get {
                return ResourceManager.GetString("m_cantChangePOItemRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can&apos;t change quantity on ready to pick order. Please unapprove first!.
        /// </summary>
        public static string m_cantChangeQtyForPrintedAndPickedOrders {
            get {
                return ResourceManager.GetString("m_cantChangeQtyForPrintedAndPickedOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tasks with status bucked off, cannot be changed!.
        /// </summary>
        public static string m_cantChangeTaskStatusToNoBucked {
            get {
                return ResourceManager.GetString("m_cantChangeTaskStatusToNoBucked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t create item receipt on different consignment purchase orders!.
        /// </summary>
        public static string m_cantCreateItemReceiptOnDifferentConsignmentPurchaseOrders {
            get {
                return ResourceManager.GetString("m_cantCreateItemReceiptOnDifferentConsignmentPurchaseOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Merchant payment cant be deleted!.
        /// </summary>
        public static string m_CantDeleteMerchantPayment {
            get {
                return ResourceManager.GetString("m_CantDeleteMerchantPayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open balance payment cant be deleted!.
        /// </summary>
        public static string m_CantDeleteOpenBalancePayment {
            get {
                return ResourceManager.GetString("m_CantDeleteOpenBalancePayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Payment with related deposits can not be deleted!.
        /// </summary>
        public static string m_CantDeletePaymentWithRelatedDeposits {
            get {
                return ResourceManager.GetString("m_CantDeletePaymentWithRelatedDeposits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Vender check cant be deleted, please delete the bill card first!.
        /// </summary>
        public static string m_CantDeleteVendorCheckPayment {
            get {
                return ResourceManager.GetString("m_CantDeleteVendorCheckPayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Pick order is linked to this sales order, please cancel pick order and try again!.
        /// </summary>
        public static string m_CantEditSaleOrderWithLinkedPickOrder {
            get {
                return ResourceManager.GetString("m_CantEditSaleOrderWithLinkedPickOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t merge bills with multiple paid purchase orders!.
        /// </summary>
        public static string m_cantMergeBillsMultiplePaidPurchaseOrders {
            get {
                return ResourceManager.GetString("m_cantMergeBillsMultiplePaidPurchaseOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Purchase order created from quotes cannot be merged!.
        /// </summary>
        public static string m_CantMergePOFromQuote {
            get {
                return ResourceManager.GetString("m_CantMergePOFromQuote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t create receipt on multiple paid purchase orders!.
        /// </summary>
        public static string m_cantReceiveMultiplePaidPurchaseOrders {
            get {
                return ResourceManager.GetString("m_cantReceiveMultiplePaidPurchaseOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Different invoiced qty for sale order item and ship order item!.
        /// </summary>
        public static string m_cantShipWithDifferentInvoicedQty {
            get {
                return ResourceManager.GetString("m_cantShipWithDifferentInvoicedQty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can not sort with group items!.
        /// </summary>
        public static string m_CantSortWithGroupItems {
            get {
                return ResourceManager.GetString("m_CantSortWithGroupItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Quoted sales order cannot be split!. 
        ///.
        /// </summary>
        public static string m_CantSplitQuotedSo {
            get {
                return ResourceManager.GetString("m_CantSplitQuotedSo", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на This category is attached to inventory items. Changing the data value will result in automatic inventory updates. Are you sure you want to proceed with this change?.
        /// </summary>
        public static string m_CategoryIsUsed {
            get {
                return ResourceManager.GetString("m_CategoryIsUsed", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Some of this dictionary values are in use. The deletion confirmation may take several minutes as it could affect other entities. Are you sure you want to proceed?.
        /// </summary>
        public static string m_CategoryUsedDeletionConfirm {
            get {
                return ResourceManager.GetString("m_CategoryUsedDeletionConfirm", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на You can&apos;t change ship to address of sale order, since related ship orders were already approved!.
        /// </summary>
        public static string m_changeShipToInRelatesShipOrders {
            get {
                return ResourceManager.GetString("m_changeShipToInRelatesShipOrders", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на You must select at least one order to resync with costing products :).
        /// </summary>
        public static string m_CheckAtLeastOneOrderToResync {
            get {
                return ResourceManager.GetString("m_CheckAtLeastOneOrderToResync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Clear all split quantity [Production orders will be canceled on update]!.
        /// </summary>
        public static string m_clearAllQtyFromSplit {
            get {
                return ResourceManager.GetString("m_clearAllQtyFromSplit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to close the enabled product(s)?.
        /// </summary>
        public static string m_CloseShipOrderConfirmQuestion {
            get {
                return ResourceManager.GetString("m_CloseShipOrderConfirmQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Linked pick orders quantities is also deducted because item is not assigned on the pick order!.
        /// </summary>
        public static string m_CloseShipOrderLinkedPickOrderNote {
            get {
                return ResourceManager.GetString("m_CloseShipOrderLinkedPickOrderNote", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Closed ship order quantities are deducted...
        /// </summary>
        public static string m_CloseShipOrderQuantitiesDeducted {
            get {
                return ResourceManager.GetString("m_CloseShipOrderQuantitiesDeducted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Approved: {0}.
        /// </summary>
        public static string m_CommissionBillApprovedCount {
            get {
                return ResourceManager.GetString("m_CommissionBillApprovedCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attention Needed: {0}.
        /// </summary>
        public static string m_CommissionBillAttentionNeededCount {
            get {
                return ResourceManager.GetString("m_CommissionBillAttentionNeededCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Creating Commission Bills for: {0}.
        /// </summary>
        public static string m_CommissionBillCreatingFor {
            get {
                return ResourceManager.GetString("m_CommissionBillCreatingFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Commission Bill Creation Summary for: {0}.
        /// </summary>
        public static string m_CommissionBillCreationSummary {
            get {
                return ResourceManager.GetString("m_CommissionBillCreationSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на In Review: {0}.
        /// </summary>
        public static string m_CommissionBillInReviewCount {
            get {
                return ResourceManager.GetString("m_CommissionBillInReviewCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Operation completed...
        /// </summary>
        public static string m_CommissionBillOperationCompleted {
            get {
                return ResourceManager.GetString("m_CommissionBillOperationCompleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Bulk approving of customer credits was canceled...
        /// </summary>
        public static string m_bulkApproveCustomerCreditsCanceled {
            get {
                return ResourceManager.GetString("m_bulkApproveCustomerCreditsCanceled", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Bulk approving of  customer credits in process: {0}/{1}....
        /// </summary>
        public static string m_bulkApproveCustomerCreditsProgress {
            get {
                return ResourceManager.GetString("m_bulkApproveCustomerCreditsProgress", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Bulk approving of  customer credits has been completed...
        /// </summary>
        public static string m_bulkApproveCustomerCreditsOperationCompleted {
            get {
                return ResourceManager.GetString("m_bulkApproveCustomerCreditsOperationCompleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Bulk approving of customer credits has been completed. Total skipped: {0}....
        /// </summary>
        public static string m_bulkApproveCustomerCreditsCompletedWithSkipped {
            get {
                return ResourceManager.GetString("m_bulkApproveCustomerCreditsCompletedWithSkipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Commission Bills Created: {0}.
        /// </summary>
        public static string m_CommissionBillsCreated {
            get {
                return ResourceManager.GetString("m_CommissionBillsCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Skipped Due to Setting: {0}.
        /// </summary>
        public static string m_CommissionBillSkippedDueToSetting {
            get {
                return ResourceManager.GetString("m_CommissionBillSkippedDueToSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Skipped Not Configured: {0}.
        /// </summary>
        public static string m_CommissionBillSkippedNotConfigured {
            get {
                return ResourceManager.GetString("m_CommissionBillSkippedNotConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sales rep is not configured for this order and the default one is not configured either! Please configure default rep to be able to use this type..
        /// </summary>
        public static string m_commissionSalesRepIsNotConfigured {
            get {
                return ResourceManager.GetString("m_commissionSalesRepIsNotConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete selected related task?.
        /// </summary>
        public static string m_completeRelatedTask {
            get {
                return ResourceManager.GetString("m_completeRelatedTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete selected related tasks?.
        /// </summary>
        public static string m_completeRelatedTasks {
            get {
                return ResourceManager.GetString("m_completeRelatedTasks", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to change email in account information too?.
        /// </summary>
        public static string m_confirmChangeEmail {
            get {
                return ResourceManager.GetString("m_confirmChangeEmail", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to remove this file?.
        /// </summary>
        public static string m_confirmDeleteFile {
            get {
                return ResourceManager.GetString("m_confirmDeleteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete selected label?.
        /// </summary>
        public static string m_confirmLabelDelete {
            get {
                return ResourceManager.GetString("m_confirmLabelDelete", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete selected package unit?.
        /// </summary>
        public static string m_confirmPackageUnitDelete {
            get {
                return ResourceManager.GetString("m_confirmPackageUnitDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please provide valid commission %, 0% to 100%.
        /// </summary>
        public static string m_consignmentsValidData {
            get {
                return ResourceManager.GetString("m_consignmentsValidData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create New + {0}.
        /// </summary>
        public static string m_controlAddNewMessage {
            get {
                return ResourceManager.GetString("m_controlAddNewMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This order is no linked with the Purchase / Transfer orders. We convert only orders linked to purchase/ transfer order..
        /// </summary>
        public static string m_ConvertSOToDraftLinkedNoPurchaseAndTransferOrderMessage {
            get {
                return ResourceManager.GetString("m_ConvertSOToDraftLinkedNoPurchaseAndTransferOrderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This order or sub sale orders is linked with the purchase / transfer order. Please convert back the purchase / transfer order first..
        /// </summary>
        public static string m_ConvertSOToDraftLinkedPurchaseOrTransferOrderMessage {
            get {
                return ResourceManager.GetString("m_ConvertSOToDraftLinkedPurchaseOrTransferOrderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Convert order to currency using predefined rate.
        /// </summary>
        public static string m_convertToCurrency {
            get {
                return ResourceManager.GetString("m_convertToCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Convert to draft!.
        /// </summary>
        public static string m_convertToDraft {
            get {
                return ResourceManager.GetString("m_convertToDraft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copied to clipboard..
        /// </summary>
        public static string m_CopiedToClipboard {
            get {
                return ResourceManager.GetString("m_CopiedToClipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You dimension is successfully copy into lists..
        /// </summary>
        public static string m_CopyDimensionToDictionaryResultMessage {
            get {
                return ResourceManager.GetString("m_CopyDimensionToDictionaryResultMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to copy the expenses too?.
        /// </summary>
        public static string m_copySoWithExpensesQuestion {
            get {
                return ResourceManager.GetString("m_copySoWithExpensesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This country is attached to inventory items. Changing the data value will result in automatic inventory updates. Are you sure you want to proceed with this change?.
        /// </summary>
        public static string m_CountryIsUsed {
            get {
                return ResourceManager.GetString("m_CountryIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create autoflow ticket for this item?.
        /// </summary>
        public static string m_createAutoflowTicketForItemQuestion {
            get {
                return ResourceManager.GetString("m_createAutoflowTicketForItemQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create bill based on this receipt?.
        /// </summary>
        public static string m_createBillQuestion {
            get {
                return ResourceManager.GetString("m_createBillQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to send a request for new brand(s)?.
        /// </summary>
        public static string m_createBrandCustomerRequest {
            get {
                return ResourceManager.GetString("m_createBrandCustomerRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can&apos;t create invoices for different vendors in single transaction.
        /// </summary>
        public static string m_createInvoiceVendorErrorMessage {
            get {
                return ResourceManager.GetString("m_createInvoiceVendorErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can create item in custom assembly only using create new mode!.
        /// </summary>
        public static string m_createItemInCustomAssemblyError {
            get {
                return ResourceManager.GetString("m_createItemInCustomAssemblyError", resourceCulture);
            }
        }

        public static string m_createItemReceiptFromTransferError {
            get {
                return ResourceManager.GetString("m_createItemReceiptFromTransferError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Item successfully created!.
        /// </summary>
        public static string m_createItemSuccessMessage {
            get {
                return ResourceManager.GetString("m_createItemSuccessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can&apos;t create return from receipts of different vendors in single transaction.
        /// </summary>
        public static string m_createReturnFromReceiptsVendorErrorMessage {
            get {
                return ResourceManager.GetString("m_createReturnFromReceiptsVendorErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can only create a single line with multiple items in custom assembly!.
        /// </summary>
        public static string m_createSaleFromnCustomAssemblyOnlyItemError {
            get {
                return ResourceManager.GetString("m_createSaleFromnCustomAssemblyOnlyItemError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can&apos;t create sales order with empty ticket items!.
        /// </summary>
        public static string m_createSaleFromnCustomAssemblyError {
            get {
                return ResourceManager.GetString("m_createSaleFromnCustomAssemblyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на In order to create sales orders all tickets must be in status done!.
        /// </summary>
        public static string m_createSaleFromnCustomAssemblyTicketStatusError {
            get {
                return ResourceManager.GetString("m_createSaleFromnCustomAssemblyTicketStatusError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sales Order will created on case if unlinked items available after ticket processed?.
        /// </summary>
        public static string m_createSaleOrderAfterProcessTicket {
            get {
                return ResourceManager.GetString("m_createSaleOrderAfterProcessTicket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to create work orders for not linked items in component group?.
        /// </summary>
        public static string m_createWorkOrder {
            get {
                return ResourceManager.GetString("m_createWorkOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Credit card is not defined, process the payment manually later please..
        /// </summary>
        public static string m_creditCardNotDefined {
            get {
                return ResourceManager.GetString("m_creditCardNotDefined", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Validating credit card. Please wait....
        /// </summary>
        public static string m_CreditCardVerifying {
            get {
                return ResourceManager.GetString("m_CreditCardVerifying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Credit card has been successfully validated and stored..
        /// </summary>
        public static string m_CreditCardSaved {
            get {
                return ResourceManager.GetString("m_CreditCardSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Currently not support partial receiving multiple vendors as /SLT and PO!.
        /// </summary>
        public static string m_CurrentlyNotSupportPartialReceivingOnSlt {
            get {
                return ResourceManager.GetString("m_CurrentlyNotSupportPartialReceivingOnSlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t be deactivated with verification type Enabled!.
        /// </summary>
        public static string m_CustomerCannotBeDeactivated {
            get {
                return ResourceManager.GetString("m_CustomerCannotBeDeactivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This customer contact group value is used by some customers, are you sure you want to delete this. Customer will be set null after delete..
        /// </summary>
        public static string m_CustomerContactGroupIsUsed {
            get {
                return ResourceManager.GetString("m_CustomerContactGroupIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please select customer contact group.
        /// </summary>
        public static string m_customerContactGroupMustBeSelected {
            get {
                return ResourceManager.GetString("m_customerContactGroupMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Changing customer credit will remove the linked invoice items..
        /// </summary>
        public static string m_customerCreditChangeRemovesInvoiceLinkedItems {
            get {
                return ResourceManager.GetString("m_customerCreditChangeRemovesInvoiceLinkedItems", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Replacement order&quot;.
        /// </summary>
        public static string m_customerCreditReplacementOrder {
            get {
                return ResourceManager.GetString("m_customerCreditReplacementOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Customer doesn&apos;t exist in the system..
        /// </summary>
        public static string m_CustomerDoesNotExistInTheSystem {
            get {
                return ResourceManager.GetString("m_CustomerDoesNotExistInTheSystem", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на This customer is attached to inventory items. Changing the data value will result in automatic inventory updates. Are you sure you want to proceed with this change?.
        /// </summary>
        public static string m_customerInUse {
            get {
                return ResourceManager.GetString("m_customerInUse", resourceCulture);
            }
        }

        public static string m_customerManualOnHoldOnVerificacationWarning {
            get {
                return ResourceManager.GetString("m_customerManualOnHoldOnVerificacationWarning", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Please select a customer..
        /// </summary>
        public static string m_customerMustBeSelected {
            get {
                return ResourceManager.GetString("m_customerMustBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Customer main email field is invalid, find and fill from contact card!.
        /// </summary>
        public static string m_customerSetupMainEmailFromContactCard {
            get {
                return ResourceManager.GetString("m_customerSetupMainEmailFromContactCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Some of the rows in possition {0} have a customer that doesn&apos;t exist in the system..
        /// </summary>
        public static string m_CustomersInExcelFileAreNoExistingInTheSystem {
            get {
                return ResourceManager.GetString("m_CustomersInExcelFileAreNoExistingInTheSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This customer type value is used by some customers, are you sure you want to delete this. Customer will be set null after delete..
        /// </summary>
        public static string m_CustomerTypeIsUsed {
            get {
                return ResourceManager.GetString("m_CustomerTypeIsUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Deletion all tasks for {0}?.
        /// </summary>
        public static string m_deletAllTasksFor {
            get {
                return ResourceManager.GetString("m_deletAllTasksFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The selected register is opened by another user. Do you really want to delete it?.
        /// </summary>
        public static string m_DeleteAssignedRegister {
            get {
                return ResourceManager.GetString("m_DeleteAssignedRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete selected bill?.
        /// </summary>
        public static string m_deleteBill {
            get {
                return ResourceManager.GetString("m_deleteBill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на One or more bills in the selection have associated commissions. Are you sure you want to proceed?.
        /// </summary>
        public static string m_deleteBillHasCommissions {
            get {
                return ResourceManager.GetString("m_deleteBillHasCommissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete these brand request(s)?.
        /// </summary>
        public static string m_deleteBrandCustomerRequest {
            get {
                return ResourceManager.GetString("m_deleteBrandCustomerRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на There are checks in Store Credits linked to this bill, please move or delete these checks first!.
        /// </summary>
        public static string m_deleteCheckWithMerchant {
            get {
                return ResourceManager.GetString("m_deleteCheckWithMerchant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete selected settings?.
        /// </summary>
        public static string m_deleteCLT {
            get {
                return ResourceManager.GetString("m_deleteCLT", resourceCulture);
            }
        }

        public static string m_deleteCustomAssemblyGroup {
            get {
                return ResourceManager.GetString("m_deleteCustomAssemblyGroup", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete selected customer?.
        /// </summary>
        public static string m_deleteCustomer {
            get {
                return ResourceManager.GetString("m_deleteCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete selected deposit?.
        /// </summary>
        public static string m_deleteDeposit {
            get {
                return ResourceManager.GetString("m_deleteDeposit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Deletion all draft autoflow tasks?.
        /// </summary>
        public static string m_deleteDraftAutoflow {
            get {
                return ResourceManager.GetString("m_deleteDraftAutoflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete selected gift card?.
        /// </summary>
        public static string m_deleteGriftCard {
            get {
                return ResourceManager.GetString("m_deleteGriftCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на In use, cannot be deleted!.
        /// </summary>
        public static string m_DeleteInUse {
            get {
                return ResourceManager.GetString("m_DeleteInUse", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Some inventory count request(s) cannot be deleted because its status is different from Draft. Are you sure you want to delete this requests?.
        /// </summary>
        public static string m_deleteInventoryCountRequest {
            get {
                return ResourceManager.GetString("m_deleteInventoryCountRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bill linked to invoice, can&apos;t be deleted because it will delete linked invoices!.
        /// </summary>
        public static string m_deleteInvoiceOnSHOSplit {
            get {
                return ResourceManager.GetString("m_deleteInvoiceOnSHOSplit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t delete tickets referenced by a production material receipt, please delete the production material receipt first!.
        /// </summary>
        public static string m_deleteItemReceiptBeforeWorkOrder {
            get {
                return ResourceManager.GetString("m_deleteItemReceiptBeforeWorkOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The selected register is opened. Do you really want to delete it?.
        /// </summary>
        public static string m_DeleteOpenRegister {
            get {
                return ResourceManager.GetString("m_DeleteOpenRegister", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete this pallet?.
        /// </summary>
        public static string m_deletePallet {
            get {
                return ResourceManager.GetString("m_deletePallet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Payment with related deposits can not be deleted.
        ///Please, remove related deposits or change them to other payments.
        ///Related payments: {0}.
        /// </summary>
        public static string m_DeletePaymentWithRelatedDeposits {
            get {
                return ResourceManager.GetString("m_DeletePaymentWithRelatedDeposits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The pick order item is in the Cut List, and cannot be deleted, because is either picked or shipped!.
        /// </summary>
        public static string m_DeletePickOrderItemAlreadyPicked {
            get {
                return ResourceManager.GetString("m_DeletePickOrderItemAlreadyPicked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The pick order item is in the Cut List, and cannot be deleted, because is either picked or shipped!.
        /// </summary>
        public static string m_DeletePickOrderItemAlreadyShipped {
            get {
                return ResourceManager.GetString("m_DeletePickOrderItemAlreadyShipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The pick order item is in the Cut List, and cannot be deleted..
        /// </summary>
        public static string m_DeletePickOrderItemCannotBeDeleted {
            get {
                return ResourceManager.GetString("m_DeletePickOrderItemCannotBeDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The pick order item is in the Cut List, and cannot be deleted, because there are more than one pick orders!.
        /// </summary>
        public static string m_DeletePickOrderItemCannotDeleteManyOrders {
            get {
                return ResourceManager.GetString("m_DeletePickOrderItemCannotDeleteManyOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The pick order item is in the Cut List, and cannot be deleted, because is in a ship order!.
        /// </summary>
        public static string m_DeletePickOrderItemOnShipOrder {
            get {
                return ResourceManager.GetString("m_DeletePickOrderItemOnShipOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The pick order item is in the Cut List, and cannot be deleted, because it has also a shipment pending closure!.
        /// </summary>
        public static string m_DeletePickOrderItemPendingShipment {
            get {
                return ResourceManager.GetString("m_DeletePickOrderItemPendingShipment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete the whole ponumber{0} .
        /// </summary>
        public static string m_DeletePickOrderItemRemainingPrefix {
            get {
                return ResourceManager.GetString("m_DeletePickOrderItemRemainingPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {1} deletion?.
        /// </summary>
        public static string m_DeletePickOrderItemRemainingSuffix {
            get {
                return ResourceManager.GetString("m_DeletePickOrderItemRemainingSuffix", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete selected register?.
        /// </summary>
        public static string m_DeleteRegister {
            get {
                return ResourceManager.GetString("m_DeleteRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selected settings set is active. Do you really want to delete it?.
        /// </summary>
        public static string m_DeleteSetInUse {
            get {
                return ResourceManager.GetString("m_DeleteSetInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to delete all ship order items?.
        /// </summary>
        public static string m_DeleteShipOrder {
            get {
                return ResourceManager.GetString("m_DeleteShipOrder", resourceCulture);
            }
        }
    }
}

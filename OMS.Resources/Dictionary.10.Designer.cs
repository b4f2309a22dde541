namespace OMS.Resources {
    public partial class Dictionary {

        public static string l_outgoingEmailPreviewBcc {
            get {
                return ResourceManager.GetString("l_outgoingEmailPreviewBcc", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailDocSaleOrder {
            get {
                return ResourceManager.GetString("l_outgoingEmailDocSaleOrder", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailDocPayment {
            get {
                return ResourceManager.GetString("l_outgoingEmailDocPayment", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailDocVendorPayment {
            get {
                return ResourceManager.GetString("l_outgoingEmailDocVendorPayment", resourceCulture);
            }
        }
        
        public static string l_OverrideFromCompanySettings {
            get {
                return ResourceManager.GetString("l_OverrideFromCompanySettings", resourceCulture);
            }
        }
        
        public static string l_useOutgoingEmailDefault {
            get {
                return ResourceManager.GetString("l_useOutgoingEmailDefault", resourceCulture);
            }
        }
        
        public static string l_editInOutgoingEmails {
            get {
                return ResourceManager.GetString("l_editInOutgoingEmails", resourceCulture);
            }
        }
        
        public static string l_sendsFromResolved {
            get {
                return ResourceManager.GetString("l_sendsFromResolved", resourceCulture);
            }
        }
        
        public static string l_sendEmailFromHelpUnlocked {
            get {
                return ResourceManager.GetString("l_sendEmailFromHelpUnlocked", resourceCulture);
            }
        }
        
        public static string l_sendEmailFooterServer {
            get {
                return ResourceManager.GetString("l_sendEmailFooterServer", resourceCulture);
            }
        }
        
        public static string l_sendEmailFooterMine {
            get {
                return ResourceManager.GetString("l_sendEmailFooterMine", resourceCulture);
            }
        }
        
        public static string l_sendsFromResolvedBccApplies {
            get {
                return ResourceManager.GetString("l_sendsFromResolvedBccApplies", resourceCulture);
            }
        }
        
        public static string l_sendsFromUnset {
            get {
                return ResourceManager.GetString("l_sendsFromUnset", resourceCulture);
            }
        }
        
        public static string l_tagSenderHelp {
            get {
                return ResourceManager.GetString("l_tagSenderHelp", resourceCulture);
            }
        }
        
        public static string v_tagNotificationNoRuleToValidate {
            get {
                return ResourceManager.GetString("v_tagNotificationNoRuleToValidate", resourceCulture);
            }
        }
        
        public static string v_tagNotificationSelectDocumentType {
            get {
                return ResourceManager.GetString("v_tagNotificationSelectDocumentType", resourceCulture);
            }
        }
        
        public static string v_tagNotificationSelectTag {
            get {
                return ResourceManager.GetString("v_tagNotificationSelectTag", resourceCulture);
            }
        }
        
        public static string v_tagNotificationEventNotSupported {
            get {
                return ResourceManager.GetString("v_tagNotificationEventNotSupported", resourceCulture);
            }
        }
        
        public static string v_tagNotificationRoleNotAvailableForDocumentType {
            get {
                return ResourceManager.GetString("v_tagNotificationRoleNotAvailableForDocumentType", resourceCulture);
            }
        }
        
        public static string v_tagNotificationSelectEmailTemplate {
            get {
                return ResourceManager.GetString("v_tagNotificationSelectEmailTemplate", resourceCulture);
            }
        }
        
        public static string v_tagNotificationSelectSmsTemplate {
            get {
                return ResourceManager.GetString("v_tagNotificationSelectSmsTemplate", resourceCulture);
            }
        }
        
        public static string v_tagNotificationNoRecipientOnEnabledChannel {
            get {
                return ResourceManager.GetString("v_tagNotificationNoRecipientOnEnabledChannel", resourceCulture);
            }
        }
        
        public static string v_tagNotificationRuleAlreadyExists {
            get {
                return ResourceManager.GetString("v_tagNotificationRuleAlreadyExists", resourceCulture);
            }
        }
        
        public static string l_profitAndLoss {
            get {
                return ResourceManager.GetString("l_profitAndLoss", resourceCulture);
            }
        }

        public static string l_billItemSummary { get { return ResourceManager.GetString("l_billItemSummary", resourceCulture); } }
        public static string l_selectedItemInvoiceDetail { get { return ResourceManager.GetString("l_selectedItemInvoiceDetail", resourceCulture); } }
        public static string l_totalBillCost { get { return ResourceManager.GetString("l_totalBillCost", resourceCulture); } }
        public static string l_quantityReceived { get { return ResourceManager.GetString("l_quantityReceived", resourceCulture); } }
        public static string l_quantitySold { get { return ResourceManager.GetString("l_quantitySold", resourceCulture); } }
        public static string l_quantityRemaining { get { return ResourceManager.GetString("l_quantityRemaining", resourceCulture); } }
        public static string l_costOfSoldItems { get { return ResourceManager.GetString("l_costOfSoldItems", resourceCulture); } }
        public static string l_totalSaleCost { get { return ResourceManager.GetString("l_totalSaleCost", resourceCulture); } }
        public static string l_profitOrLoss { get { return ResourceManager.GetString("l_profitOrLoss", resourceCulture); } }
        public static string l_profitPercent { get { return ResourceManager.GetString("l_profitPercent", resourceCulture); } }
        public static string l_soldPercent { get { return ResourceManager.GetString("l_soldPercent", resourceCulture); } }
        public static string l_quantitySoldFromThisBill { get { return ResourceManager.GetString("l_quantitySoldFromThisBill", resourceCulture); } }
        public static string l_item { get { return ResourceManager.GetString("l_item", resourceCulture); } }
        public static string l_sales { get { return ResourceManager.GetString("l_sales", resourceCulture); } }
        public static string l_customer { get { return ResourceManager.GetString("l_customer", resourceCulture); } }
        public static string l_invoiceDate { get { return ResourceManager.GetString("l_invoiceDate", resourceCulture); } }
        public static string l_invoiceNumber { get { return ResourceManager.GetString("l_invoiceNumber", resourceCulture); } }
        public static string l_cost { get { return ResourceManager.GetString("l_cost", resourceCulture); } }
        public static string l_exportExcel { get { return ResourceManager.GetString("l_exportExcel", resourceCulture); } }
        public static string l_close { get { return ResourceManager.GetString("l_close", resourceCulture); } }
        public static string l_invoiceHasNoFreightPacking { get { return ResourceManager.GetString("l_invoiceHasNoFreightPacking", resourceCulture); } }
        public static string l_noMatchingFreightPacking { get { return ResourceManager.GetString("l_noMatchingFreightPacking", resourceCulture); } }
        public static string l_received { get { return ResourceManager.GetString("l_received", resourceCulture); } }

        public static string l_filesTabHeader { get { return ResourceManager.GetString("l_filesTabHeader", resourceCulture); } }
        public static string l_fromEmailTabHeader { get { return ResourceManager.GetString("l_fromEmailTabHeader", resourceCulture); } }
        public static string l_size { get { return ResourceManager.GetString("l_size", resourceCulture); } }
        public static string l_fromEmail { get { return ResourceManager.GetString("l_fromEmail", resourceCulture); } }
        public static string l_emailDate { get { return ResourceManager.GetString("l_emailDate", resourceCulture); } }
        public static string l_file { get { return ResourceManager.GetString("l_file", resourceCulture); } }
        public static string l_uploadedBy { get { return ResourceManager.GetString("l_uploadedBy", resourceCulture); } }
        public static string l_type { get { return ResourceManager.GetString("l_type", resourceCulture); } }
        public static string l_notes { get { return ResourceManager.GetString("l_notes", resourceCulture); } }
        public static string l_attachFile { get { return ResourceManager.GetString("l_attachFile", resourceCulture); } }
        public static string l_attachFileWithType { get { return ResourceManager.GetString("l_attachFileWithType", resourceCulture); } }
        public static string l_scan { get { return ResourceManager.GetString("l_scan", resourceCulture); } }

        public static string l_sold { get { return ResourceManager.GetString("l_sold", resourceCulture); } }
        public static string l_remaining { get { return ResourceManager.GetString("l_remaining", resourceCulture); } }
        public static string l_billCostPerPiece { get { return ResourceManager.GetString("l_billCostPerPiece", resourceCulture); } }
        public static string l_salesPerPiece { get { return ResourceManager.GetString("l_salesPerPiece", resourceCulture); } }
        public static string l_profitOrLossPerPiece { get { return ResourceManager.GetString("l_profitOrLossPerPiece", resourceCulture); } }
        public static string l_costPerPiece { get { return ResourceManager.GetString("l_costPerPiece", resourceCulture); } }
        public static string l_totals { get { return ResourceManager.GetString("l_totals", resourceCulture); } }
        public static string l_saleOrderNumber { get { return ResourceManager.GetString("l_saleOrderNumber", resourceCulture); } }
        public static string l_saleOrderDate { get { return ResourceManager.GetString("l_saleOrderDate", resourceCulture); } }
        public static string l_viewProfitAndLoss { get { return ResourceManager.GetString("l_viewProfitAndLoss", resourceCulture); } }
        public static string l_customersBoughtFromThisBill { get { return ResourceManager.GetString("l_customersBoughtFromThisBill", resourceCulture); } }
        public static string t_customersBoughtFromThisBill { get { return ResourceManager.GetString("t_customersBoughtFromThisBill", resourceCulture); } }

        public static string l_billCostPieceTotalHeader { get { return ResourceManager.GetString("l_billCostPieceTotalHeader", resourceCulture); } }
        public static string l_quantitySoldRemainingHeader { get { return ResourceManager.GetString("l_quantitySoldRemainingHeader", resourceCulture); } }
        public static string l_totalSaleCostPieceTotalHeader { get { return ResourceManager.GetString("l_totalSaleCostPieceTotalHeader", resourceCulture); } }
        public static string l_salesPieceTotalHeader { get { return ResourceManager.GetString("l_salesPieceTotalHeader", resourceCulture); } }
        public static string l_profitPieceTotalHeader { get { return ResourceManager.GetString("l_profitPieceTotalHeader", resourceCulture); } }
        public static string l_costPieceTotalHeader { get { return ResourceManager.GetString("l_costPieceTotalHeader", resourceCulture); } }

        public static string l_vendorReturnQtyAmountHeader { get { return ResourceManager.GetString("l_vendorReturnQtyAmountHeader", resourceCulture); } }
        public static string l_vendorCreditNumber { get { return ResourceManager.GetString("l_vendorCreditNumber", resourceCulture); } }
        public static string l_creditDate { get { return ResourceManager.GetString("l_creditDate", resourceCulture); } }
        public static string l_status { get { return ResourceManager.GetString("l_status", resourceCulture); } }
        public static string l_returnedQuantity { get { return ResourceManager.GetString("l_returnedQuantity", resourceCulture); } }
        public static string l_returnAmount { get { return ResourceManager.GetString("l_returnAmount", resourceCulture); } }
        public static string l_returnAmountPerPiece { get { return ResourceManager.GetString("l_returnAmountPerPiece", resourceCulture); } }
        public static string l_averageReturnPerPiece { get { return ResourceManager.GetString("l_averageReturnPerPiece", resourceCulture); } }
        public static string l_quantityReturned { get { return ResourceManager.GetString("l_quantityReturned", resourceCulture); } }
        public static string l_netAvailableQuantity { get { return ResourceManager.GetString("l_netAvailableQuantity", resourceCulture); } }
        public static string l_vendorReturnAmount { get { return ResourceManager.GetString("l_vendorReturnAmount", resourceCulture); } }
        public static string v_returnedMoreThanReceived { get { return ResourceManager.GetString("v_returnedMoreThanReceived", resourceCulture); } }
        public static string v_negativeRemainingQty { get { return ResourceManager.GetString("v_negativeRemainingQty", resourceCulture); } }

        public static string l_vendorReturn { get { return ResourceManager.GetString("l_vendorReturn", resourceCulture); } }
        public static string l_averageSalePricePerPiece { get { return ResourceManager.GetString("l_averageSalePricePerPiece", resourceCulture); } }
        public static string l_itemNameDescriptionHeader { get { return ResourceManager.GetString("l_itemNameDescriptionHeader", resourceCulture); } }
        public static string l_customerSaleGroupSummary { get { return ResourceManager.GetString("l_customerSaleGroupSummary", resourceCulture); } }
        public static string l_noCustomerSalesForBill { get { return ResourceManager.GetString("l_noCustomerSalesForBill", resourceCulture); } }
        public static string l_noCustomerSalesForItem { get { return ResourceManager.GetString("l_noCustomerSalesForItem", resourceCulture); } }
        public static string l_remainingCost { get { return ResourceManager.GetString("l_remainingCost", resourceCulture); } }
        public static string l_customersWithCount { get { return ResourceManager.GetString("l_customersWithCount", resourceCulture); } }
        public static string l_byItem { get { return ResourceManager.GetString("l_byItem", resourceCulture); } }
        public static string l_selectItemForCustomerSales { get { return ResourceManager.GetString("l_selectItemForCustomerSales", resourceCulture); } }
        public static string l_returned { get { return ResourceManager.GetString("l_returned", resourceCulture); } }
        public static string l_remainingPercent { get { return ResourceManager.GetString("l_remainingPercent", resourceCulture); } }
        public static string l_byCustomer { get { return ResourceManager.GetString("l_byCustomer", resourceCulture); } }
        public static string l_date { get { return ResourceManager.GetString("l_date", resourceCulture); } }
        public static string l_quantity { get { return ResourceManager.GetString("l_quantity", resourceCulture); } }
        public static string l_salePrice { get { return ResourceManager.GetString("l_salePrice", resourceCulture); } }
        public static string l_loadMoreRows { get { return ResourceManager.GetString("l_loadMoreRows", resourceCulture); } }
        public static string l_description { get { return ResourceManager.GetString("l_description", resourceCulture); } }
        public static string l_applyECommerceSafetyStockToChildItems { get { return ResourceManager.GetString("l_applyECommerceSafetyStockToChildItems", resourceCulture); } }
        public static string l_eCommerceSafetyStockManagedByParentItem { get { return ResourceManager.GetString("l_eCommerceSafetyStockManagedByParentItem", resourceCulture); } }
        public static string m_applyECommerceSafetyStockToChildItemsConfirm { get { return ResourceManager.GetString("m_applyECommerceSafetyStockToChildItemsConfirm", resourceCulture); } }
        public static string m_stopApplyingECommerceSafetyStockToChildItems { get { return ResourceManager.GetString("m_stopApplyingECommerceSafetyStockToChildItems", resourceCulture); } }
        public static string m_eCommerceSafetyStockAppliedToChildItems { get { return ResourceManager.GetString("m_eCommerceSafetyStockAppliedToChildItems", resourceCulture); } }
        public static string m_eCommerceSafetyStockChildItemsKept { get { return ResourceManager.GetString("m_eCommerceSafetyStockChildItemsKept", resourceCulture); } }
        public static string m_eCommerceSafetyStockRemovedFromChildItems { get { return ResourceManager.GetString("m_eCommerceSafetyStockRemovedFromChildItems", resourceCulture); } }
        public static string v_eCommerceSafetyStockPolicyConflict { get { return ResourceManager.GetString("v_eCommerceSafetyStockPolicyConflict", resourceCulture); } }
        public static string v_eCommerceSafetyStockManagedChildOverride { get { return ResourceManager.GetString("v_eCommerceSafetyStockManagedChildOverride", resourceCulture); } }
        public static string m_removeECommerceSafetyStockFromChildItems { get { return ResourceManager.GetString("m_removeECommerceSafetyStockFromChildItems", resourceCulture); } }
        public static string t_boxLabel { get { return ResourceManager.GetString("t_boxLabel", resourceCulture); } }
        public static string t_boxAllocation { get { return ResourceManager.GetString("t_boxAllocation", resourceCulture); } }
        public static string v_boxLabelTotalQtyMustBePositive { get { return ResourceManager.GetString("v_boxLabelTotalQtyMustBePositive", resourceCulture); } }
        public static string v_boxLabelNumberOfBoxesMustBePositive { get { return ResourceManager.GetString("v_boxLabelNumberOfBoxesMustBePositive", resourceCulture); } }
        public static string v_boxLabelBoxQtyMustBePositive { get { return ResourceManager.GetString("v_boxLabelBoxQtyMustBePositive", resourceCulture); } }
        public static string v_boxLabelUnderallocated { get { return ResourceManager.GetString("v_boxLabelUnderallocated", resourceCulture); } }
        public static string v_boxLabelOverallocated { get { return ResourceManager.GetString("v_boxLabelOverallocated", resourceCulture); } }
        public static string v_boxLabelCompactNotAllocated { get { return ResourceManager.GetString("v_boxLabelCompactNotAllocated", resourceCulture); } }
        public static string v_boxLabelCompactAllocatedOfTotal { get { return ResourceManager.GetString("v_boxLabelCompactAllocatedOfTotal", resourceCulture); } }
        public static string v_boxLabelCompactRemaining { get { return ResourceManager.GetString("v_boxLabelCompactRemaining", resourceCulture); } }
        public static string v_boxLabelCompactOverBy { get { return ResourceManager.GetString("v_boxLabelCompactOverBy", resourceCulture); } }
        public static string v_boxLabelAllocationRowCountMismatch { get { return ResourceManager.GetString("v_boxLabelAllocationRowCountMismatch", resourceCulture); } }
        public static string v_boxLabelRangeIncomplete { get { return ResourceManager.GetString("v_boxLabelRangeIncomplete", resourceCulture); } }
        public static string v_boxLabelRangeOutsideAvailableBoxes { get { return ResourceManager.GetString("v_boxLabelRangeOutsideAvailableBoxes", resourceCulture); } }
        public static string v_boxLabelRangeQtyMustBePositive { get { return ResourceManager.GetString("v_boxLabelRangeQtyMustBePositive", resourceCulture); } }
        public static string v_boxLabelNoRowsSelectedForPrinting { get { return ResourceManager.GetString("v_boxLabelNoRowsSelectedForPrinting", resourceCulture); } }
        public static string v_boxLabelSelectedRowsHaveInvalidAllocations { get { return ResourceManager.GetString("v_boxLabelSelectedRowsHaveInvalidAllocations", resourceCulture); } }
        public static string m_boxLabelDefaultQtyManualAllocation { get { return ResourceManager.GetString("m_boxLabelDefaultQtyManualAllocation", resourceCulture); } }
        public static string m_boxLabelBulkDefaultQtyManualAllocation { get { return ResourceManager.GetString("m_boxLabelBulkDefaultQtyManualAllocation", resourceCulture); } }
        public static string m_boxLabelShrinkDiscardsManualBoxes { get { return ResourceManager.GetString("m_boxLabelShrinkDiscardsManualBoxes", resourceCulture); } }
        public static string m_boxLabelDeleteBoxDiscardsQty { get { return ResourceManager.GetString("m_boxLabelDeleteBoxDiscardsQty", resourceCulture); } }
        public static string v_boxLabelCannotDeleteLastBox { get { return ResourceManager.GetString("v_boxLabelCannotDeleteLastBox", resourceCulture); } }
        public static string l_printBoxLabel { get { return ResourceManager.GetString("l_printBoxLabel", resourceCulture); } }
        public static string v_boxLabelNoEligibleSourceLines { get { return ResourceManager.GetString("v_boxLabelNoEligibleSourceLines", resourceCulture); } }
        public static string v_boxLabelCouldNotBePrepared { get { return ResourceManager.GetString("v_boxLabelCouldNotBePrepared", resourceCulture); } }
        public static string v_boxLabelPrintFailed { get { return ResourceManager.GetString("v_boxLabelPrintFailed", resourceCulture); } }
        public static string v_boxLabelPrintCancelled { get { return ResourceManager.GetString("v_boxLabelPrintCancelled", resourceCulture); } }
        public static string m_exportDirectoryUnavailable { get { return ResourceManager.GetString("m_exportDirectoryUnavailable", resourceCulture); } }
        public static string m_exportDirectoryInvalid { get { return ResourceManager.GetString("m_exportDirectoryInvalid", resourceCulture); } }
        public static string l_exportDirectory { get { return ResourceManager.GetString("l_exportDirectory", resourceCulture); } }
        public static string l_exportDirectoryNotSet { get { return ResourceManager.GetString("l_exportDirectoryNotSet", resourceCulture); } }
        public static string l_browse { get { return ResourceManager.GetString("l_browse", resourceCulture); } }
        public static string l_resetToDocuments { get { return ResourceManager.GetString("l_resetToDocuments", resourceCulture); } }
        public static string l_quantityColumn { get { return ResourceManager.GetString("l_quantityColumn", resourceCulture); } }
        public static string l_offeredQuantity { get { return ResourceManager.GetString("l_offeredQuantity", resourceCulture); } }
        public static string l_suggestedQuantity { get { return ResourceManager.GetString("l_suggestedQuantity", resourceCulture); } }
        public static string l_categoryOrder { get { return ResourceManager.GetString("l_categoryOrder", resourceCulture); } }
        public static string l_categoryOrderAlphabetical { get { return ResourceManager.GetString("l_categoryOrderAlphabetical", resourceCulture); } }
        public static string l_categoryOrderPriority { get { return ResourceManager.GetString("l_categoryOrderPriority", resourceCulture); } }
        public static string l_savedCatalogs { get { return ResourceManager.GetString("l_savedCatalogs", resourceCulture); } }
        public static string l_offerSheet { get { return ResourceManager.GetString("l_offerSheet", resourceCulture); } }
        public static string l_includeIncomingPos { get { return ResourceManager.GetString("l_includeIncomingPos", resourceCulture); } }
        public static string l_saveMsrpToItems { get { return ResourceManager.GetString("l_saveMsrpToItems", resourceCulture); } }
        public static string l_exportFolderTooltip { get { return ResourceManager.GetString("l_exportFolderTooltip", resourceCulture); } }
        public static string l_clearOfferedQuantityOverrideTooltip { get { return ResourceManager.GetString("l_clearOfferedQuantityOverrideTooltip", resourceCulture); } }
        public static string l_dragToReorder { get { return ResourceManager.GetString("l_dragToReorder", resourceCulture); } }
        public static string l_columnSettings { get { return ResourceManager.GetString("l_columnSettings", resourceCulture); } }
        public static string l_resetColumnOrder { get { return ResourceManager.GetString("l_resetColumnOrder", resourceCulture); } }
        public static string m_resetColumnOrderConfirm { get { return ResourceManager.GetString("m_resetColumnOrderConfirm", resourceCulture); } }

        public static string m_journalEntryCustomerAccountsNotConfigured { get { return ResourceManager.GetString("m_journalEntryCustomerAccountsNotConfigured", resourceCulture); } }
        public static string m_journalEntryVendorAccountsNotConfigured { get { return ResourceManager.GetString("m_journalEntryVendorAccountsNotConfigured", resourceCulture); } }
        public static string l_inventoryCountCycleFigureEligible { get { return ResourceManager.GetString("l_inventoryCountCycleFigureEligible", resourceCulture); } }
        public static string l_inventoryCountCycleFigureRows { get { return ResourceManager.GetString("l_inventoryCountCycleFigureRows", resourceCulture); } }
        public static string l_inventoryCountCycleFigurePositive { get { return ResourceManager.GetString("l_inventoryCountCycleFigurePositive", resourceCulture); } }
        public static string l_inventoryCountCycleFigureZero { get { return ResourceManager.GetString("l_inventoryCountCycleFigureZero", resourceCulture); } }
        public static string l_inventoryCountCycleFigureNegative { get { return ResourceManager.GetString("l_inventoryCountCycleFigureNegative", resourceCulture); } }
        public static string l_inventoryCountCycleFigureNeverCounted { get { return ResourceManager.GetString("l_inventoryCountCycleFigureNeverCounted", resourceCulture); } }
        public static string l_inventoryCountCycleFigureAlreadyCounting { get { return ResourceManager.GetString("l_inventoryCountCycleFigureAlreadyCounting", resourceCulture); } }
        public static string l_inventoryCountCycleFigureAttention { get { return ResourceManager.GetString("l_inventoryCountCycleFigureAttention", resourceCulture); } }
        public static string m_inventoryCountCyclePreviewRowsShown { get { return ResourceManager.GetString("m_inventoryCountCyclePreviewRowsShown", resourceCulture); } }
        public static string m_inventoryCountCyclePreviewRowsNone { get { return ResourceManager.GetString("m_inventoryCountCyclePreviewRowsNone", resourceCulture); } }
        public static string l_inventoryCountCycleFigureNextUnits { get { return ResourceManager.GetString("l_inventoryCountCycleFigureNextUnits", resourceCulture); } }
        public static string l_inventoryCountCycleFigureNextRows { get { return ResourceManager.GetString("l_inventoryCountCycleFigureNextRows", resourceCulture); } }
        public static string l_inventoryCountAutomationUnsavedChanges { get { return ResourceManager.GetString("l_inventoryCountAutomationUnsavedChanges", resourceCulture); } }
        public static string m_inventoryCountAutomationSaveBeforeGenerating { get { return ResourceManager.GetString("m_inventoryCountAutomationSaveBeforeGenerating", resourceCulture); } }
        public static string m_inventoryCountAutomationUnsavedPrompt { get { return ResourceManager.GetString("m_inventoryCountAutomationUnsavedPrompt", resourceCulture); } }
        public static string l_inventoryCountSheetRuleGenerateNow { get { return ResourceManager.GetString("l_inventoryCountSheetRuleGenerateNow", resourceCulture); } }
        public static string l_inventoryCountRuleFigureItems { get { return ResourceManager.GetString("l_inventoryCountRuleFigureItems", resourceCulture); } }
        public static string l_inventoryCountRuleFigureUnknownLocation { get { return ResourceManager.GetString("l_inventoryCountRuleFigureUnknownLocation", resourceCulture); } }
        public static string l_inventoryCountRuleFigureSheets { get { return ResourceManager.GetString("l_inventoryCountRuleFigureSheets", resourceCulture); } }
        public static string l_inventoryCountRowStatusNeedsLocation { get { return ResourceManager.GetString("l_inventoryCountRowStatusNeedsLocation", resourceCulture); } }
        public static string l_inventoryCountRuleFigureLines { get { return ResourceManager.GetString("l_inventoryCountRuleFigureLines", resourceCulture); } }
        public static string l_inventoryCountRuleFigureWithStock { get { return ResourceManager.GetString("l_inventoryCountRuleFigureWithStock", resourceCulture); } }
        public static string l_inventoryCountRuleFigureZeroStock { get { return ResourceManager.GetString("l_inventoryCountRuleFigureZeroStock", resourceCulture); } }
        public static string l_inventoryCountRuleFigureNewShelfLines { get { return ResourceManager.GetString("l_inventoryCountRuleFigureNewShelfLines", resourceCulture); } }
        public static string l_inventoryCountRuleFigureFindItemTasks { get { return ResourceManager.GetString("l_inventoryCountRuleFigureFindItemTasks", resourceCulture); } }
        public static string l_inventoryCountRuleFigureNegative { get { return ResourceManager.GetString("l_inventoryCountRuleFigureNegative", resourceCulture); } }
        public static string l_inventoryCountRuleFigureAlreadyCounting { get { return ResourceManager.GetString("l_inventoryCountRuleFigureAlreadyCounting", resourceCulture); } }
        public static string l_inventoryCountRuleFigureNeedsLocation { get { return ResourceManager.GetString("l_inventoryCountRuleFigureNeedsLocation", resourceCulture); } }
        public static string l_inventoryCountRuleFigureRowsToGenerate { get { return ResourceManager.GetString("l_inventoryCountRuleFigureRowsToGenerate", resourceCulture); } }
        public static string l_inventoryCountRuleFigureSheetsToGenerate { get { return ResourceManager.GetString("l_inventoryCountRuleFigureSheetsToGenerate", resourceCulture); } }
        public static string m_inventoryCountRuleNoteKnownLocationRemaining { get { return ResourceManager.GetString("m_inventoryCountRuleNoteKnownLocationRemaining", resourceCulture); } }
        public static string m_inventoryCountRuleNoteUnknownSearched { get { return ResourceManager.GetString("m_inventoryCountRuleNoteUnknownSearched", resourceCulture); } }
        public static string m_inventoryCountRuleNoteUnknownQueued { get { return ResourceManager.GetString("m_inventoryCountRuleNoteUnknownQueued", resourceCulture); } }
        public static string m_inventoryCountRuleNoteZeroStockExcluded { get { return ResourceManager.GetString("m_inventoryCountRuleNoteZeroStockExcluded", resourceCulture); } }
    }
}

namespace OMS.Resources {
    public partial class Dictionary {
        
        public static string m_inventoryCountRuleNoteZeroStockFindItem {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleNoteZeroStockFindItem", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRuleNoteZeroStockPlaced {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleNoteZeroStockPlaced", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRuleExplainLinesAllCounted {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleExplainLinesAllCounted", resourceCulture);
            }
        }
        
        public static string l_inventoryCountRuleWordLine {
            get {
                return ResourceManager.GetString("l_inventoryCountRuleWordLine", resourceCulture);
            }
        }
        
        public static string l_inventoryCountRuleWordLines {
            get {
                return ResourceManager.GetString("l_inventoryCountRuleWordLines", resourceCulture);
            }
        }
        
        public static string l_inventoryCountRuleWordSheet {
            get {
                return ResourceManager.GetString("l_inventoryCountRuleWordSheet", resourceCulture);
            }
        }
        
        public static string l_inventoryCountRuleWordSheets {
            get {
                return ResourceManager.GetString("l_inventoryCountRuleWordSheets", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRuleExplainMatch {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleExplainMatch", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRuleExplainNoLocationSearched {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleExplainNoLocationSearched", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRuleExplainNoLocationQueued {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleExplainNoLocationQueued", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRuleExplainLines {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleExplainLines", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRuleExplainOutput {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleExplainOutput", resourceCulture);
            }
        }
        
        public static string m_inventoryCountSheetRuleEnabled {
            get {
                return ResourceManager.GetString("m_inventoryCountSheetRuleEnabled", resourceCulture);
            }
        }
        
        public static string m_inventoryCountSheetRulePaused {
            get {
                return ResourceManager.GetString("m_inventoryCountSheetRulePaused", resourceCulture);
            }
        }
        
        public static string v_inventoryCountSheetRuleRunTimeRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountSheetRuleRunTimeRequired", resourceCulture);
            }
        }
        
        public static string v_inventoryCountSheetRuleDayOfWeekRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountSheetRuleDayOfWeekRequired", resourceCulture);
            }
        }
        
        public static string v_inventoryCountSheetRuleDayOfMonthRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountSheetRuleDayOfMonthRequired", resourceCulture);
            }
        }
        
        public static string m_inventoryCountSheetRuleNoValueAssignedHint {
            get {
                return ResourceManager.GetString("m_inventoryCountSheetRuleNoValueAssignedHint", resourceCulture);
            }
        }
        
        public static string m_inventoryCountAutomationRunRulesPaused {
            get {
                return ResourceManager.GetString("m_inventoryCountAutomationRunRulesPaused", resourceCulture);
            }
        }
        
        public static string m_inventoryCountPreviewRowsLoading {
            get {
                return ResourceManager.GetString("m_inventoryCountPreviewRowsLoading", resourceCulture);
            }
        }
        
        public static string m_inventoryCountPreviewRowsEmpty {
            get {
                return ResourceManager.GetString("m_inventoryCountPreviewRowsEmpty", resourceCulture);
            }
        }
        
        public static string m_inventoryCountPreviewRowsFailed {
            get {
                return ResourceManager.GetString("m_inventoryCountPreviewRowsFailed", resourceCulture);
            }
        }
        
        public static string m_inventoryCountPreviewRowsNoRequest {
            get {
                return ResourceManager.GetString("m_inventoryCountPreviewRowsNoRequest", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRuleSheetsPickOne {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleSheetsPickOne", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRuleSheetsRowsOn {
            get {
                return ResourceManager.GetString("m_inventoryCountRuleSheetsRowsOn", resourceCulture);
            }
        }
        
        public static string m_noThreePlExportFieldsEnabled {
            get {
                return ResourceManager.GetString("m_noThreePlExportFieldsEnabled", resourceCulture);
            }
        }
        
        public static string m_noEligibleItemsToExport {
            get {
                return ResourceManager.GetString("m_noEligibleItemsToExport", resourceCulture);
            }
        }
        
        public static string l_locationTagAddNewTag {
            get {
                return ResourceManager.GetString("l_locationTagAddNewTag", resourceCulture);
            }
        }
        
        public static string m_createListingsCompleted {
            get {
                return ResourceManager.GetString("m_createListingsCompleted", resourceCulture);
            }
        }
        
        public static string l_locationTagAddNewZone {
            get {
                return ResourceManager.GetString("l_locationTagAddNewZone", resourceCulture);
            }
        }
        
        public static string m_createListingsNoResult {
            get {
                return ResourceManager.GetString("m_createListingsNoResult", resourceCulture);
            }
        }
        
        public static string l_locationTagAdjustQty {
            get {
                return ResourceManager.GetString("l_locationTagAdjustQty", resourceCulture);
            }
        }
        
        public static string l_createListingsPreparingData {
            get {
                return ResourceManager.GetString("l_createListingsPreparingData", resourceCulture);
            }
        }
        
        public static string l_locationTagAdjustment {
            get {
                return ResourceManager.GetString("l_locationTagAdjustment", resourceCulture);
            }
        }
        
        public static string l_locationTagAfter {
            get {
                return ResourceManager.GetString("l_locationTagAfter", resourceCulture);
            }
        }
        
        public static string l_locationTagAllZones {
            get {
                return ResourceManager.GetString("l_locationTagAllZones", resourceCulture);
            }
        }
        
        public static string l_locationTagBoxes {
            get {
                return ResourceManager.GetString("l_locationTagBoxes", resourceCulture);
            }
        }
        
        public static string l_locationTagConfirmPick {
            get {
                return ResourceManager.GetString("l_locationTagConfirmPick", resourceCulture);
            }
        }
        
        public static string l_locationTagCurrent {
            get {
                return ResourceManager.GetString("l_locationTagCurrent", resourceCulture);
            }
        }
        
        public static string l_locationTagCurrentBoxes {
            get {
                return ResourceManager.GetString("l_locationTagCurrentBoxes", resourceCulture);
            }
        }
        
        public static string l_locationTagMove {
            get {
                return ResourceManager.GetString("l_locationTagMove", resourceCulture);
            }
        }
        
        public static string l_locationTagMoveTo {
            get {
                return ResourceManager.GetString("l_locationTagMoveTo", resourceCulture);
            }
        }
        
        public static string l_locationTagMoveToNewZone {
            get {
                return ResourceManager.GetString("l_locationTagMoveToNewZone", resourceCulture);
            }
        }
        
        public static string l_locationTagNewOrderTotal {
            get {
                return ResourceManager.GetString("l_locationTagNewOrderTotal", resourceCulture);
            }
        }
        
        public static string l_locationTagNewZoneQty {
            get {
                return ResourceManager.GetString("l_locationTagNewZoneQty", resourceCulture);
            }
        }
        
        public static string l_locationTagNote {
            get {
                return ResourceManager.GetString("l_locationTagNote", resourceCulture);
            }
        }
        
        public static string l_locationTagPrintCustomerLabel {
            get {
                return ResourceManager.GetString("l_locationTagPrintCustomerLabel", resourceCulture);
            }
        }
        
        public static string l_locationTagPrintLabels {
            get {
                return ResourceManager.GetString("l_locationTagPrintLabels", resourceCulture);
            }
        }
        
        public static string l_locationTagPrintPalletLabels {
            get {
                return ResourceManager.GetString("l_locationTagPrintPalletLabels", resourceCulture);
            }
        }
        
        public static string l_locationTagQtyToMove {
            get {
                return ResourceManager.GetString("l_locationTagQtyToMove", resourceCulture);
            }
        }
        
        public static string l_locationTagReduce {
            get {
                return ResourceManager.GetString("l_locationTagReduce", resourceCulture);
            }
        }
        
        public static string l_locationTagReduceFromZone {
            get {
                return ResourceManager.GetString("l_locationTagReduceFromZone", resourceCulture);
            }
        }
        
        public static string l_locationTagSelectNewZone {
            get {
                return ResourceManager.GetString("l_locationTagSelectNewZone", resourceCulture);
            }
        }
        
        public static string l_locationTagSelectedTag {
            get {
                return ResourceManager.GetString("l_locationTagSelectedTag", resourceCulture);
            }
        }
        
        public static string l_locationTagTotalBoxes {
            get {
                return ResourceManager.GetString("l_locationTagTotalBoxes", resourceCulture);
            }
        }
        
        public static string l_locationTagZoneAlreadyOnOrder {
            get {
                return ResourceManager.GetString("l_locationTagZoneAlreadyOnOrder", resourceCulture);
            }
        }
        
        public static string l_locationTags {
            get {
                return ResourceManager.GetString("l_locationTags", resourceCulture);
            }
        }
        
        public static string l_save {
            get {
                return ResourceManager.GetString("l_save", resourceCulture);
            }
        }
        
        public static string v_locationTagNotEnoughBoxes {
            get {
                return ResourceManager.GetString("v_locationTagNotEnoughBoxes", resourceCulture);
            }
        }
        
        public static string v_locationTagQtyCannotBeNegative {
            get {
                return ResourceManager.GetString("v_locationTagQtyCannotBeNegative", resourceCulture);
            }
        }
        
        public static string l_locationTagZones {
            get {
                return ResourceManager.GetString("l_locationTagZones", resourceCulture);
            }
        }
        
        public static string l_createListingsProgress {
            get {
                return ResourceManager.GetString("l_createListingsProgress", resourceCulture);
            }
        }
        
        public static string l_CarryForwardHeader {
            get {
                return ResourceManager.GetString("l_CarryForwardHeader", resourceCulture);
            }
        }
        
        public static string l_CarryForwardNoDestinations {
            get {
                return ResourceManager.GetString("l_CarryForwardNoDestinations", resourceCulture);
            }
        }
        
        public static string l_CarryForwardLinkedTo {
            get {
                return ResourceManager.GetString("l_CarryForwardLinkedTo", resourceCulture);
            }
        }
        
        public static string m_CarryForwardSharedSettings {
            get {
                return ResourceManager.GetString("m_CarryForwardSharedSettings", resourceCulture);
            }
        }
        
        public static string l_CarryForwardLinkedTagName {
            get {
                return ResourceManager.GetString("l_CarryForwardLinkedTagName", resourceCulture);
            }
        }
        
        public static string l_CarryForwardLinksHeader {
            get {
                return ResourceManager.GetString("l_CarryForwardLinksHeader", resourceCulture);
            }
        }
        
        public static string l_CarryForwardLinkRow {
            get {
                return ResourceManager.GetString("l_CarryForwardLinkRow", resourceCulture);
            }
        }
        
        public static string m_CarryForwardLinkRenameNote {
            get {
                return ResourceManager.GetString("m_CarryForwardLinkRenameNote", resourceCulture);
            }
        }
        
        public static string m_CarryForwardLinkedDelete {
            get {
                return ResourceManager.GetString("m_CarryForwardLinkedDelete", resourceCulture);
            }
        }
        
        public static string m_CarryForwardNameConflict {
            get {
                return ResourceManager.GetString("m_CarryForwardNameConflict", resourceCulture);
            }
        }
        
        public static string m_restockingFeeCouldNotBeApplied {
            get {
                return ResourceManager.GetString("m_restockingFeeCouldNotBeApplied", resourceCulture);
            }
        }

        public static string l_CrmCreateCatalogRatesAsEntered {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesAsEntered", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesHaveRateOne {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesHaveRateOne", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesHaveRateMany {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesHaveRateMany", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesNoRateOne {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesNoRateOne", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesNoRateMany {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesNoRateMany", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesUseCurrentOne {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesUseCurrentOne", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesUseCurrentMany {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesUseCurrentMany", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesPreservedOne {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesPreservedOne", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesPreservedMany {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesPreservedMany", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesNoPriceOne {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesNoPriceOne", resourceCulture); }
        }

        public static string l_CrmCreateCatalogRatesNoPriceMany {
            get { return ResourceManager.GetString("l_CrmCreateCatalogRatesNoPriceMany", resourceCulture); }
        }

        public static string l_CrmCatalogItemCountOne {
            get { return ResourceManager.GetString("l_CrmCatalogItemCountOne", resourceCulture); }
        }

        public static string l_CrmCatalogItemCountMany {
            get { return ResourceManager.GetString("l_CrmCatalogItemCountMany", resourceCulture); }
        }

        public static string l_CrmCatalogIncomingPosIncluded {
            get { return ResourceManager.GetString("l_CrmCatalogIncomingPosIncluded", resourceCulture); }
        }

        public static string l_CrmCatalogIncomingPosNone {
            get { return ResourceManager.GetString("l_CrmCatalogIncomingPosNone", resourceCulture); }
        }

        public static string v_CrmCatalogNameRequired {
            get { return ResourceManager.GetString("v_CrmCatalogNameRequired", resourceCulture); }
        }

        public static string v_CrmCatalogNoItems {
            get { return ResourceManager.GetString("v_CrmCatalogNoItems", resourceCulture); }
        }

        public static string v_CrmCatalogNameDuplicate {
            get { return ResourceManager.GetString("v_CrmCatalogNameDuplicate", resourceCulture); }
        }

        public static string l_CrmSavePriceHeaderOne {
            get { return ResourceManager.GetString("l_CrmSavePriceHeaderOne", resourceCulture); }
        }

        public static string l_CrmSavePriceHeaderMany {
            get { return ResourceManager.GetString("l_CrmSavePriceHeaderMany", resourceCulture); }
        }

        public static string l_CrmSavePriceItemCountOne {
            get { return ResourceManager.GetString("l_CrmSavePriceItemCountOne", resourceCulture); }
        }

        public static string l_CrmSavePriceItemCountMany {
            get { return ResourceManager.GetString("l_CrmSavePriceItemCountMany", resourceCulture); }
        }

        public static string l_CrmSavePriceExplanation {
            get { return ResourceManager.GetString("l_CrmSavePriceExplanation", resourceCulture); }
        }

        public static string l_CrmSavePriceSheetOnlyTitle {
            get { return ResourceManager.GetString("l_CrmSavePriceSheetOnlyTitle", resourceCulture); }
        }

        public static string l_CrmSavePriceSheetOnlyDescription {
            get { return ResourceManager.GetString("l_CrmSavePriceSheetOnlyDescription", resourceCulture); }
        }

        public static string l_CrmSavePriceAndPriceATitle {
            get { return ResourceManager.GetString("l_CrmSavePriceAndPriceATitle", resourceCulture); }
        }

        public static string l_CrmSavePriceAndPriceADescription {
            get { return ResourceManager.GetString("l_CrmSavePriceAndPriceADescription", resourceCulture); }
        }

        public static string l_CrmSavePriceHideChanges {
            get { return ResourceManager.GetString("l_CrmSavePriceHideChanges", resourceCulture); }
        }

        public static string l_CrmSavePriceReviewOne {
            get { return ResourceManager.GetString("l_CrmSavePriceReviewOne", resourceCulture); }
        }

        public static string l_CrmSavePriceReviewMany {
            get { return ResourceManager.GetString("l_CrmSavePriceReviewMany", resourceCulture); }
        }

        public static string l_CrmSavePriceDefaultTarget {
            get { return ResourceManager.GetString("l_CrmSavePriceDefaultTarget", resourceCulture); }
        }

        public static string l_CrmSavePriceCatalogTarget {
            get { return ResourceManager.GetString("l_CrmSavePriceCatalogTarget", resourceCulture); }
        }

        public static string m_CrmCatalogSaved {
            get { return ResourceManager.GetString("m_CrmCatalogSaved", resourceCulture); }
        }

        public static string m_CrmCatalogSavedAlsoUpdated {
            get { return ResourceManager.GetString("m_CrmCatalogSavedAlsoUpdated", resourceCulture); }
        }

        public static string m_CrmCatalogSaveItemUpdatesFailed {
            get { return ResourceManager.GetString("m_CrmCatalogSaveItemUpdatesFailed", resourceCulture); }
        }

        public static string m_CrmCatalogSaveItemUpdatesFailedHint {
            get { return ResourceManager.GetString("m_CrmCatalogSaveItemUpdatesFailedHint", resourceCulture); }
        }

        public static string m_CrmCatalogSaveItemUpdatesUnknown {
            get { return ResourceManager.GetString("m_CrmCatalogSaveItemUpdatesUnknown", resourceCulture); }
        }

        public static string m_CrmCatalogSaveItemUpdatesUnknownHint {
            get { return ResourceManager.GetString("m_CrmCatalogSaveItemUpdatesUnknownHint", resourceCulture); }
        }

        public static string m_CrmCatalogSaveRetryHint {
            get { return ResourceManager.GetString("m_CrmCatalogSaveRetryHint", resourceCulture); }
        }

        public static string l_CrmPricingSourceColumnDefault {
            get { return ResourceManager.GetString("l_CrmPricingSourceColumnDefault", resourceCulture); }
        }

        public static string l_CrmPricingTabWillUpdate {
            get { return ResourceManager.GetString("l_CrmPricingTabWillUpdate", resourceCulture); }
        }

        public static string l_CrmPricingTabAlreadyMatch {
            get { return ResourceManager.GetString("l_CrmPricingTabAlreadyMatch", resourceCulture); }
        }

        public static string l_CrmPricingTabCannotUpdate {
            get { return ResourceManager.GetString("l_CrmPricingTabCannotUpdate", resourceCulture); }
        }

        public static string l_CrmPricingTabItemRecord {
            get { return ResourceManager.GetString("l_CrmPricingTabItemRecord", resourceCulture); }
        }

        public static string l_CrmPricingShowFirst {
            get { return ResourceManager.GetString("l_CrmPricingShowFirst", resourceCulture); }
        }

        public static string l_CrmPricingViewAll {
            get { return ResourceManager.GetString("l_CrmPricingViewAll", resourceCulture); }
        }

        public static string l_CrmPricingContinueOne {
            get { return ResourceManager.GetString("l_CrmPricingContinueOne", resourceCulture); }
        }

        public static string l_CrmPricingContinueMany {
            get { return ResourceManager.GetString("l_CrmPricingContinueMany", resourceCulture); }
        }

        public static string l_CrmPricingContinueAlreadyMatch {
            get { return ResourceManager.GetString("l_CrmPricingContinueAlreadyMatch", resourceCulture); }
        }

        public static string l_CrmPricingContinueSkipped {
            get { return ResourceManager.GetString("l_CrmPricingContinueSkipped", resourceCulture); }
        }
        public static string l_CrmIncomingPoSelectedCount {
            get { return ResourceManager.GetString("l_CrmIncomingPoSelectedCount", resourceCulture); }
        }
        public static string l_CrmIncomingPoSingular {
            get { return ResourceManager.GetString("l_CrmIncomingPoSingular", resourceCulture); }
        }
        public static string l_CrmIncomingPoPlural {
            get { return ResourceManager.GetString("l_CrmIncomingPoPlural", resourceCulture); }
        }
        public static string l_CrmIncomingPoSelectAllMatching {
            get { return ResourceManager.GetString("l_CrmIncomingPoSelectAllMatching", resourceCulture); }
        }
        public static string l_CrmIncomingPoSelectAll {
            get { return ResourceManager.GetString("l_CrmIncomingPoSelectAll", resourceCulture); }
        }
        public static string l_CrmIncomingPoQuickViewTitle {
            get { return ResourceManager.GetString("l_CrmIncomingPoQuickViewTitle", resourceCulture); }
        }
        public static string m_CrmIncomingPoLoadFailed {
            get { return ResourceManager.GetString("m_CrmIncomingPoLoadFailed", resourceCulture); }
        }
        public static string m_CrmSelectAllFailed {
            get { return ResourceManager.GetString("m_CrmSelectAllFailed", resourceCulture); }
        }
        public static string l_CrmItemSelectedOne {
            get { return ResourceManager.GetString("l_CrmItemSelectedOne", resourceCulture); }
        }
        public static string l_CrmItemSelectedMany {
            get { return ResourceManager.GetString("l_CrmItemSelectedMany", resourceCulture); }
        }
        public static string l_CrmColumnLandedCost {
            get { return ResourceManager.GetString("l_CrmColumnLandedCost", resourceCulture); }
        }
        public static string l_CrmColumnTotalCost {
            get { return ResourceManager.GetString("l_CrmColumnTotalCost", resourceCulture); }
        }
        public static string l_CrmColumnMsrpDiscountPercent {
            get { return ResourceManager.GetString("l_CrmColumnMsrpDiscountPercent", resourceCulture); }
        }
        public static string l_CrmColumnLastCustomerPrice {
            get { return ResourceManager.GetString("l_CrmColumnLastCustomerPrice", resourceCulture); }
        }
        public static string m_CrmCatalogCreatedButPriceAFailed {
            get { return ResourceManager.GetString("m_CrmCatalogCreatedButPriceAFailed", resourceCulture); }
        }
        public static string m_CrmCatalogPriceAFailedDetail {
            get { return ResourceManager.GetString("m_CrmCatalogPriceAFailedDetail", resourceCulture); }
        }
        public static string m_CrmCatalogPriceAFailedRetryHint {
            get { return ResourceManager.GetString("m_CrmCatalogPriceAFailedRetryHint", resourceCulture); }
        }
        public static string l_CrmCatalogCreatedHeadline {
            get { return ResourceManager.GetString("l_CrmCatalogCreatedHeadline", resourceCulture); }
        }
        public static string m_CrmLinkedFilesMissing {
            get { return ResourceManager.GetString("m_CrmLinkedFilesMissing", resourceCulture); }
        }
        public static string m_CrmAttachmentsTooLarge {
            get { return ResourceManager.GetString("m_CrmAttachmentsTooLarge", resourceCulture); }
        }
        public static string l_CrmCatalogHideRemoved {
            get { return ResourceManager.GetString("l_CrmCatalogHideRemoved", resourceCulture); }
        }
        public static string l_CrmCatalogShowRemoved {
            get { return ResourceManager.GetString("l_CrmCatalogShowRemoved", resourceCulture); }
        }
        public static string t_CrmCatalogArchiveTitle {
            get { return ResourceManager.GetString("t_CrmCatalogArchiveTitle", resourceCulture); }
        }
        public static string m_CrmCatalogArchiveQuestion {
            get { return ResourceManager.GetString("m_CrmCatalogArchiveQuestion", resourceCulture); }
        }
        public static string m_CrmCatalogArchiveDetail {
            get { return ResourceManager.GetString("m_CrmCatalogArchiveDetail", resourceCulture); }
        }
        public static string l_CrmCatalogArchiveAction {
            get { return ResourceManager.GetString("l_CrmCatalogArchiveAction", resourceCulture); }
        }
        public static string t_CrmCatalogRestoreTitle {
            get { return ResourceManager.GetString("t_CrmCatalogRestoreTitle", resourceCulture); }
        }
        public static string m_CrmCatalogRestoreQuestion {
            get { return ResourceManager.GetString("m_CrmCatalogRestoreQuestion", resourceCulture); }
        }
        public static string m_CrmCatalogRestoreDetail {
            get { return ResourceManager.GetString("m_CrmCatalogRestoreDetail", resourceCulture); }
        }
        public static string l_CrmCatalogRestoreAction {
            get { return ResourceManager.GetString("l_CrmCatalogRestoreAction", resourceCulture); }
        }
        public static string t_CrmCatalogDeleteTitle {
            get { return ResourceManager.GetString("t_CrmCatalogDeleteTitle", resourceCulture); }
        }
        public static string m_CrmCatalogDeleteQuestion {
            get { return ResourceManager.GetString("m_CrmCatalogDeleteQuestion", resourceCulture); }
        }
        public static string m_CrmCatalogDeleteDetail {
            get { return ResourceManager.GetString("m_CrmCatalogDeleteDetail", resourceCulture); }
        }
        public static string l_CrmCatalogDeleteAction {
            get { return ResourceManager.GetString("l_CrmCatalogDeleteAction", resourceCulture); }
        }
        public static string m_CrmCatalogDiscardUnsavedEdits {
            get { return ResourceManager.GetString("m_CrmCatalogDiscardUnsavedEdits", resourceCulture); }
        }
        public static string l_CrmBulkGroupUseExistingPrice {
            get { return ResourceManager.GetString("l_CrmBulkGroupUseExistingPrice", resourceCulture); }
        }
        public static string l_CrmBulkGroupCalculateFromCost {
            get { return ResourceManager.GetString("l_CrmBulkGroupCalculateFromCost", resourceCulture); }
        }
        public static string l_CrmBulkGroupAdjustPrice {
            get { return ResourceManager.GetString("l_CrmBulkGroupAdjustPrice", resourceCulture); }
        }
        public static string l_CrmBulkGroupCalculateFromMsrp {
            get { return ResourceManager.GetString("l_CrmBulkGroupCalculateFromMsrp", resourceCulture); }
        }
        public static string l_CrmBulkNoAmountNeeded {
            get { return ResourceManager.GetString("l_CrmBulkNoAmountNeeded", resourceCulture); }
        }
        public static string l_CrmBulkSavingFields {
            get { return ResourceManager.GetString("l_CrmBulkSavingFields", resourceCulture); }
        }
        public static string l_CrmBulkNoPermanentChanges {
            get { return ResourceManager.GetString("l_CrmBulkNoPermanentChanges", resourceCulture); }
        }
        public static string l_CrmBulkDirectionNearest {
            get { return ResourceManager.GetString("l_CrmBulkDirectionNearest", resourceCulture); }
        }
        public static string l_CrmBulkDirectionUp {
            get { return ResourceManager.GetString("l_CrmBulkDirectionUp", resourceCulture); }
        }
        public static string l_CrmBulkDirectionDown {
            get { return ResourceManager.GetString("l_CrmBulkDirectionDown", resourceCulture); }
        }
        public static string l_CrmBulkItemNoun {
            get { return ResourceManager.GetString("l_CrmBulkItemNoun", resourceCulture); }
        }
        public static string l_CrmBulkRowsOne {
            get { return ResourceManager.GetString("l_CrmBulkRowsOne", resourceCulture); }
        }
        public static string l_CrmBulkRowsMany {
            get { return ResourceManager.GetString("l_CrmBulkRowsMany", resourceCulture); }
        }
        public static string l_CrmBulkItemMasterIntro {
            get { return ResourceManager.GetString("l_CrmBulkItemMasterIntro", resourceCulture); }
        }
        public static string l_CrmBulkAppliedBanner {
            get { return ResourceManager.GetString("l_CrmBulkAppliedBanner", resourceCulture); }
        }
        public static string l_CrmBulkPluralOne {
            get { return ResourceManager.GetString("l_CrmBulkPluralOne", resourceCulture); }
        }
        public static string l_CrmBulkPluralMany {
            get { return ResourceManager.GetString("l_CrmBulkPluralMany", resourceCulture); }
        }
        public static string l_CrmBulkApplyOfferRateOnly {
            get { return ResourceManager.GetString("l_CrmBulkApplyOfferRateOnly", resourceCulture); }
        }
        public static string l_CrmBulkApplyFields {
            get { return ResourceManager.GetString("l_CrmBulkApplyFields", resourceCulture); }
        }
        public static string l_CrmBulkPricingWord {
            get { return ResourceManager.GetString("l_CrmBulkPricingWord", resourceCulture); }
        }
        public static string t_CrmBulkConfirmationTitle {
            get { return ResourceManager.GetString("t_CrmBulkConfirmationTitle", resourceCulture); }
        }
        public static string m_CrmBulkExplainCopyPrice {
            get { return ResourceManager.GetString("m_CrmBulkExplainCopyPrice", resourceCulture); }
        }
        public static string m_CrmBulkExplainCostPlus {
            get { return ResourceManager.GetString("m_CrmBulkExplainCostPlus", resourceCulture); }
        }
        public static string m_CrmBulkExplainCostPlusLanded {
            get { return ResourceManager.GetString("m_CrmBulkExplainCostPlusLanded", resourceCulture); }
        }
        public static string m_CrmBulkExplainAddPercent {
            get { return ResourceManager.GetString("m_CrmBulkExplainAddPercent", resourceCulture); }
        }
        public static string m_CrmBulkExplainDeductPercent {
            get { return ResourceManager.GetString("m_CrmBulkExplainDeductPercent", resourceCulture); }
        }
        public static string m_CrmBulkExplainMsrpDiscount {
            get { return ResourceManager.GetString("m_CrmBulkExplainMsrpDiscount", resourceCulture); }
        }
        public static string m_CrmBulkExplainDefault {
            get { return ResourceManager.GetString("m_CrmBulkExplainDefault", resourceCulture); }
        }
        public static string l_CrmBulkSourceCost {
            get { return ResourceManager.GetString("l_CrmBulkSourceCost", resourceCulture); }
        }
        public static string l_CrmBulkSourceTotalCost {
            get { return ResourceManager.GetString("l_CrmBulkSourceTotalCost", resourceCulture); }
        }
    }
}

namespace OMS.Resources {
    
    
    public partial class Dictionary {
        
        public static string l_PalletOverview_NoProductionInformation {
            get {
                return ResourceManager.GetString("l_PalletOverview_NoProductionInformation", resourceCulture);
            }
        }
        
        public static string l_PalletOverview_NoReceiptInformation {
            get {
                return ResourceManager.GetString("l_PalletOverview_NoReceiptInformation", resourceCulture);
            }
        }
        
        public static string l_PalletOverview_NoInventoryInformation {
            get {
                return ResourceManager.GetString("l_PalletOverview_NoInventoryInformation", resourceCulture);
            }
        }
        
        public static string l_PalletOverview_NoCustomerInformation {
            get {
                return ResourceManager.GetString("l_PalletOverview_NoCustomerInformation", resourceCulture);
            }
        }
        
        public static string m_unableToSaveCustomerCarrierOverride {
            get {
                return ResourceManager.GetString("m_unableToSaveCustomerCarrierOverride", resourceCulture);
            }
        }
        
        public static string v_salesRepCarrierHistoryRequiresCarrier {
            get {
                return ResourceManager.GetString("v_salesRepCarrierHistoryRequiresCarrier", resourceCulture);
            }
        }
        
        public static string l_customerItemHistory {
            get {
                return ResourceManager.GetString("l_customerItemHistory", resourceCulture);
            }
        }
        
        public static string l_customerItemHistorySeeAll {
            get {
                return ResourceManager.GetString("l_customerItemHistorySeeAll", resourceCulture);
            }
        }
        
        public static string l_customerItemHistorySelectedCarriersOnly {
            get {
                return ResourceManager.GetString("l_customerItemHistorySelectedCarriersOnly", resourceCulture);
            }
        }
        
        public static string l_selectCarrier {
            get {
                return ResourceManager.GetString("l_selectCarrier", resourceCulture);
            }
        }
        
        public static string l_addCarrier {
            get {
                return ResourceManager.GetString("l_addCarrier", resourceCulture);
            }
        }
        
        public static string l_remove {
            get {
                return ResourceManager.GetString("l_remove", resourceCulture);
            }
        }
        
        public static string l_carrierAssignedToGroup {
            get {
                return ResourceManager.GetString("l_carrierAssignedToGroup", resourceCulture);
            }
        }
        
        public static string v_carrierAlreadyInAnotherGroup {
            get {
                return ResourceManager.GetString("v_carrierAlreadyInAnotherGroup", resourceCulture);
            }
        }
        
        public static string m_inventoryCountExpectedQtyChangedDuringCount {
            get {
                return ResourceManager.GetString("m_inventoryCountExpectedQtyChangedDuringCount", resourceCulture);
            }
        }
        
        public static string m_inventoryCountExpectedQtyChangedNoAdjustment {
            get {
                return ResourceManager.GetString("m_inventoryCountExpectedQtyChangedNoAdjustment", resourceCulture);
            }
        }
        
        public static string l_expectedWhenCreated {
            get {
                return ResourceManager.GetString("l_expectedWhenCreated", resourceCulture);
            }
        }
        
        public static string l_currentExpected {
            get {
                return ResourceManager.GetString("l_currentExpected", resourceCulture);
            }
        }
        
        public static string l_countedAt {
            get {
                return ResourceManager.GetString("l_countedAt", resourceCulture);
            }
        }
        
        public static string t_inventoryCountInventoryChangedDuringCount {
            get {
                return ResourceManager.GetString("t_inventoryCountInventoryChangedDuringCount", resourceCulture);
            }
        }
        
        public static string l_saveSheetRule {
            get {
                return ResourceManager.GetString("l_saveSheetRule", resourceCulture);
            }
        }
        
        public static string t_inventoryCountSheetRule {
            get {
                return ResourceManager.GetString("t_inventoryCountSheetRule", resourceCulture);
            }
        }
        
        public static string l_sheetRuleName {
            get {
                return ResourceManager.GetString("l_sheetRuleName", resourceCulture);
            }
        }
        
        public static string l_sheetRuleGroupBy {
            get {
                return ResourceManager.GetString("l_sheetRuleGroupBy", resourceCulture);
            }
        }
        
        public static string l_sheetRuleMaxRowsPerOrder {
            get {
                return ResourceManager.GetString("l_sheetRuleMaxRowsPerOrder", resourceCulture);
            }
        }
        
        public static string t_sheetRuleMaxRowsPerOrder {
            get {
                return ResourceManager.GetString("t_sheetRuleMaxRowsPerOrder", resourceCulture);
            }
        }
        
        public static string l_sheetRuleAssignedUser {
            get {
                return ResourceManager.GetString("l_sheetRuleAssignedUser", resourceCulture);
            }
        }
        
        public static string l_sheetRuleAssignedUserPlaceholder {
            get {
                return ResourceManager.GetString("l_sheetRuleAssignedUserPlaceholder", resourceCulture);
            }
        }
        
        public static string l_sheetRuleSelectedValues {
            get {
                return ResourceManager.GetString("l_sheetRuleSelectedValues", resourceCulture);
            }
        }
        
        public static string l_sheetRuleValue {
            get {
                return ResourceManager.GetString("l_sheetRuleValue", resourceCulture);
            }
        }
        
        public static string l_sheetRuleIncludeNoValueAssigned {
            get {
                return ResourceManager.GetString("l_sheetRuleIncludeNoValueAssigned", resourceCulture);
            }
        }
        
        public static string t_sheetRuleIncludeNoValueAssigned {
            get {
                return ResourceManager.GetString("t_sheetRuleIncludeNoValueAssigned", resourceCulture);
            }
        }
        
        public static string l_sheetRuleInactive {
            get {
                return ResourceManager.GetString("l_sheetRuleInactive", resourceCulture);
            }
        }
        
        public static string t_sheetRuleInactive {
            get {
                return ResourceManager.GetString("t_sheetRuleInactive", resourceCulture);
            }
        }
        
        public static string v_inventoryCountSheetRuleNameRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountSheetRuleNameRequired", resourceCulture);
            }
        }
        
        public static string v_inventoryCountSheetRuleDimensionRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountSheetRuleDimensionRequired", resourceCulture);
            }
        }
        
        public static string v_inventoryCountSheetRuleValuesRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountSheetRuleValuesRequired", resourceCulture);
            }
        }
        
        public static string m_deleteInventoryCountSheetRule {
            get {
                return ResourceManager.GetString("m_deleteInventoryCountSheetRule", resourceCulture);
            }
        }
        
        public static string m_inventoryCountAutomationRunCreated {
            get {
                return ResourceManager.GetString("m_inventoryCountAutomationRunCreated", resourceCulture);
            }
        }
        
        public static string m_inventoryCountAutomationRunFailed {
            get {
                return ResourceManager.GetString("m_inventoryCountAutomationRunFailed", resourceCulture);
            }
        }

        public static string m_inventoryCountAutomationRunCompletedWithErrors {
            get {
                return ResourceManager.GetString("m_inventoryCountAutomationRunCompletedWithErrors", resourceCulture);
            }
        }

        public static string m_inventoryCountAutomationRunAlreadyRan {
            get {
                return ResourceManager.GetString("m_inventoryCountAutomationRunAlreadyRan", resourceCulture);
            }
        }

        public static string m_inventoryCountAutomationRunNoSourceRecords {
            get {
                return ResourceManager.GetString("m_inventoryCountAutomationRunNoSourceRecords", resourceCulture);
            }
        }

        public static string m_inventoryCountAutomationRunNothingClaimed {
            get {
                return ResourceManager.GetString("m_inventoryCountAutomationRunNothingClaimed", resourceCulture);
            }
        }
        
        public static string m_inventoryCountSavedWithoutMoving {
            get {
                return ResourceManager.GetString("m_inventoryCountSavedWithoutMoving", resourceCulture);
            }
        }
        
        public static string b_inventoryCountSaveWithoutMoving {
            get {
                return ResourceManager.GetString("b_inventoryCountSaveWithoutMoving", resourceCulture);
            }
        }
        
        public static string m_inventoryCountTriggerPicked {
            get {
                return ResourceManager.GetString("m_inventoryCountTriggerPicked", resourceCulture);
            }
        }
        
        public static string m_inventoryCountTriggerDetails {
            get {
                return ResourceManager.GetString("m_inventoryCountTriggerDetails", resourceCulture);
            }
        }
        
        public static string l_inventoryCountCycleItemsPerDay {
            get {
                return ResourceManager.GetString("l_inventoryCountCycleItemsPerDay", resourceCulture);
            }
        }
        
        public static string l_inventoryCountCycleLocationsPerDay {
            get {
                return ResourceManager.GetString("l_inventoryCountCycleLocationsPerDay", resourceCulture);
            }
        }
        
        public static string l_inventoryCountCycleItem {
            get {
                return ResourceManager.GetString("l_inventoryCountCycleItem", resourceCulture);
            }
        }
        
        public static string l_inventoryCountCycleItems {
            get {
                return ResourceManager.GetString("l_inventoryCountCycleItems", resourceCulture);
            }
        }
        
        public static string l_inventoryCountCycleLocation {
            get {
                return ResourceManager.GetString("l_inventoryCountCycleLocation", resourceCulture);
            }
        }
        
        public static string l_inventoryCountCycleLocations {
            get {
                return ResourceManager.GetString("l_inventoryCountCycleLocations", resourceCulture);
            }
        }
        
        public static string m_inventoryCountCycleItemBasisHint {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleItemBasisHint", resourceCulture);
            }
        }
        
        public static string m_inventoryCountCycleLocationBasisHint {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleLocationBasisHint", resourceCulture);
            }
        }

        public static string m_inventoryCountCycleZeroStockItemHint {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleZeroStockItemHint", resourceCulture);
            }
        }

        public static string m_inventoryCountCycleZeroStockLocationHint {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleZeroStockLocationHint", resourceCulture);
            }
        }

        public static string m_inventoryCountCycleChooseRotation {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleChooseRotation", resourceCulture);
            }
        }
        
        public static string v_inventoryCountCycleRotationBasisRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountCycleRotationBasisRequired", resourceCulture);
            }
        }
        
        public static string m_inventoryCountCycleHolds {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleHolds", resourceCulture);
            }
        }
        
        public static string m_inventoryCountCycleAtThisRate {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleAtThisRate", resourceCulture);
            }
        }
        
        public static string m_inventoryCountCycleWithinPeriod {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleWithinPeriod", resourceCulture);
            }
        }
        
        public static string m_inventoryCountCycleNextRun {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleNextRun", resourceCulture);
            }
        }
        
        public static string m_inventoryCountCycleBreakdown {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleBreakdown", resourceCulture);
            }
        }
        
        public static string m_inventoryCountCycleAttention {
            get {
                return ResourceManager.GetString("m_inventoryCountCycleAttention", resourceCulture);
            }
        }
        
        public static string m_inventoryCountCyclePreviewUnavailable {
            get {
                return ResourceManager.GetString("m_inventoryCountCyclePreviewUnavailable", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRecountRunOutcome {
            get {
                return ResourceManager.GetString("m_inventoryCountRecountRunOutcome", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRecountRunCreatedPart {
            get {
                return ResourceManager.GetString("m_inventoryCountRecountRunCreatedPart", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRecountRunLinkedPart {
            get {
                return ResourceManager.GetString("m_inventoryCountRecountRunLinkedPart", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRecountRunAttentionPart {
            get {
                return ResourceManager.GetString("m_inventoryCountRecountRunAttentionPart", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRecountRunNothingToDo {
            get {
                return ResourceManager.GetString("m_inventoryCountRecountRunNothingToDo", resourceCulture);
            }
        }
        
        public static string m_inventoryCountRecountRunNoDiscrepancies {
            get {
                return ResourceManager.GetString("m_inventoryCountRecountRunNoDiscrepancies", resourceCulture);
            }
        }
        
        public static string m_inventoryCountAutomationSaveSettingsFirst {
            get {
                return ResourceManager.GetString("m_inventoryCountAutomationSaveSettingsFirst", resourceCulture);
            }
        }
        
        public static string m_inventoryCountAttentionAssigned {
            get {
                return ResourceManager.GetString("m_inventoryCountAttentionAssigned", resourceCulture);
            }
        }

        public static string m_inventoryCountAttentionAssignedPartial {
            get {
                return ResourceManager.GetString("m_inventoryCountAttentionAssignedPartial", resourceCulture);
            }
        }

        public static string m_inventoryCountAttentionDismissConfirm {
            get {
                return ResourceManager.GetString("m_inventoryCountAttentionDismissConfirm", resourceCulture);
            }
        }

        public static string m_inventoryCountAttentionDismissed {
            get {
                return ResourceManager.GetString("m_inventoryCountAttentionDismissed", resourceCulture);
            }
        }

        public static string m_inventoryCountAttentionGenerated {
            get {
                return ResourceManager.GetString("m_inventoryCountAttentionGenerated", resourceCulture);
            }
        }

        public static string m_inventoryCountAttentionGeneratedWithErrors {
            get {
                return ResourceManager.GetString("m_inventoryCountAttentionGeneratedWithErrors", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAttentionNeedsAttention {
            get {
                return ResourceManager.GetString("l_inventoryCountAttentionNeedsAttention", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAttentionResolved {
            get {
                return ResourceManager.GetString("l_inventoryCountAttentionResolved", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAttentionCounted {
            get {
                return ResourceManager.GetString("l_inventoryCountAttentionCounted", resourceCulture);
            }
        }

        public static string l_inventoryCountAttentionDismissed {
            get {
                return ResourceManager.GetString("l_inventoryCountAttentionDismissed", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAttentionOldestWaiting {
            get {
                return ResourceManager.GetString("l_inventoryCountAttentionOldestWaiting", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAttentionAssignLocation {
            get {
                return ResourceManager.GetString("l_inventoryCountAttentionAssignLocation", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAttentionExcludeReason {
            get {
                return ResourceManager.GetString("l_inventoryCountAttentionExcludeReason", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAttentionGenerateCounts {
            get {
                return ResourceManager.GetString("l_inventoryCountAttentionGenerateCounts", resourceCulture);
            }
        }
        
        public static string t_inventoryCountAttention {
            get {
                return ResourceManager.GetString("t_inventoryCountAttention", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAutomationUnassigned {
            get {
                return ResourceManager.GetString("l_inventoryCountAutomationUnassigned", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAutomationPause {
            get {
                return ResourceManager.GetString("l_inventoryCountAutomationPause", resourceCulture);
            }
        }
        
        public static string l_inventoryCountAutomationResume {
            get {
                return ResourceManager.GetString("l_inventoryCountAutomationResume", resourceCulture);
            }
        }
        
        public static string m_inventoryCountAutomationSettingsSaved {
            get {
                return ResourceManager.GetString("m_inventoryCountAutomationSettingsSaved", resourceCulture);
            }
        }
        
        public static string t_inventoryCountAutomation {
            get {
                return ResourceManager.GetString("t_inventoryCountAutomation", resourceCulture);
            }
        }
        
        public static string v_inventoryCountCycleCountTargetModeRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountCycleCountTargetModeRequired", resourceCulture);
            }
        }
        
        public static string v_inventoryCountCycleCountDailyCountRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountCycleCountDailyCountRequired", resourceCulture);
            }
        }
        
        public static string v_inventoryCountCycleCountTargetPeriodRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountCycleCountTargetPeriodRequired", resourceCulture);
            }
        }
        
        public static string l_finalExpectedUsed {
            get {
                return ResourceManager.GetString("l_finalExpectedUsed", resourceCulture);
            }
        }
        
        public static string l_generatedByProgram {
            get {
                return ResourceManager.GetString("l_generatedByProgram", resourceCulture);
            }
        }
        
        public static string l_generatedByRunId {
            get {
                return ResourceManager.GetString("l_generatedByRunId", resourceCulture);
            }
        }
        
        public static string v_inventoryCountSheetRuleWarehouseRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountSheetRuleWarehouseRequired", resourceCulture);
            }
        }
        
        public static string v_inventoryCountSheetRuleFrequencyRequired {
            get {
                return ResourceManager.GetString("v_inventoryCountSheetRuleFrequencyRequired", resourceCulture);
            }
        }
        
        public static string l_inventoryCountSheetRulePreview {
            get {
                return ResourceManager.GetString("l_inventoryCountSheetRulePreview", resourceCulture);
            }
        }
        
        public static string l_inventoryCountSheetRulePreviewSaveFirst {
            get {
                return ResourceManager.GetString("l_inventoryCountSheetRulePreviewSaveFirst", resourceCulture);
            }
        }
        
        public static string m_inventoryCountSheetRuleDeleteConfirm {
            get {
                return ResourceManager.GetString("m_inventoryCountSheetRuleDeleteConfirm", resourceCulture);
            }
        }
        
        public static string m_inventoryCountGeneratedDeleteConfirm {
            get {
                return ResourceManager.GetString("m_inventoryCountGeneratedDeleteConfirm", resourceCulture);
            }
        }
        
        public static string m_inventoryCountGeneratedDeleteConfirmWithDate {
            get {
                return ResourceManager.GetString("m_inventoryCountGeneratedDeleteConfirmWithDate", resourceCulture);
            }
        }
        
        public static string m_inventoryCountBatchDeleteConfirmTwo {
            get {
                return ResourceManager.GetString("m_inventoryCountBatchDeleteConfirmTwo", resourceCulture);
            }
        }
        
        public static string t_inventoryCountDeleteGenerated {
            get {
                return ResourceManager.GetString("t_inventoryCountDeleteGenerated", resourceCulture);
            }
        }

        public static string m_inventoryCountOrderDeleteConfirm {
            get {
                return ResourceManager.GetString("m_inventoryCountOrderDeleteConfirm", resourceCulture);
            }
        }
        
        public static string m_inventoryCountBatchDeleteConfirm {
            get {
                return ResourceManager.GetString("m_inventoryCountBatchDeleteConfirm", resourceCulture);
            }
        }
        
        public static string m_inventoryCountBatchDeleteFreesDate {
            get {
                return ResourceManager.GetString("m_inventoryCountBatchDeleteFreesDate", resourceCulture);
            }
        }
        
        public static string l_inventoryCountDeleteEntireBatch {
            get {
                return ResourceManager.GetString("l_inventoryCountDeleteEntireBatch", resourceCulture);
            }
        }
        
        public static string l_inventoryCountDeleteCount {
            get {
                return ResourceManager.GetString("l_inventoryCountDeleteCount", resourceCulture);
            }
        }
        
        public static string t_inventoryCountDelete {
            get {
                return ResourceManager.GetString("t_inventoryCountDelete", resourceCulture);
            }
        }
        
        public static string t_inventoryCountMarkNotFound {
            get {
                return ResourceManager.GetString("t_inventoryCountMarkNotFound", resourceCulture);
            }
        }
        
        public static string m_inventoryCountMarkNotFoundOne {
            get {
                return ResourceManager.GetString("m_inventoryCountMarkNotFoundOne", resourceCulture);
            }
        }
        
        public static string m_inventoryCountMarkNotFoundMany {
            get {
                return ResourceManager.GetString("m_inventoryCountMarkNotFoundMany", resourceCulture);
            }
        }
        
        public static string m_inventoryCountMarkNotFoundMessage {
            get {
                return ResourceManager.GetString("m_inventoryCountMarkNotFoundMessage", resourceCulture);
            }
        }
        
        public static string l_inventoryCountMarkAllNotFound {
            get {
                return ResourceManager.GetString("l_inventoryCountMarkAllNotFound", resourceCulture);
            }
        }
        
        public static string l_inventoryCountUnnamedItem {
            get {
                return ResourceManager.GetString("l_inventoryCountUnnamedItem", resourceCulture);
            }
        }
        
        public static string v_creditCardRequiresConfiguredMerchant {
            get {
                return ResourceManager.GetString("v_creditCardRequiresConfiguredMerchant", resourceCulture);
            }
        }
        
        public static string t_itemReceiptConfirmReceiveDateTitle {
            get {
                return ResourceManager.GetString("t_itemReceiptConfirmReceiveDateTitle", resourceCulture);
            }
        }
        
        public static string m_itemReceiptConfirmReceiveDate {
            get {
                return ResourceManager.GetString("m_itemReceiptConfirmReceiveDate", resourceCulture);
            }
        }
        
        public static string l_itemReceiptKeepReceiveDate {
            get {
                return ResourceManager.GetString("l_itemReceiptKeepReceiveDate", resourceCulture);
            }
        }
        
        public static string l_itemReceiptChangeReceiveDateToToday {
            get {
                return ResourceManager.GetString("l_itemReceiptChangeReceiveDateToToday", resourceCulture);
            }
        }
        
        public static string l_invoiceFreightManagedOnShipOrder {
            get {
                return ResourceManager.GetString("l_invoiceFreightManagedOnShipOrder", resourceCulture);
            }
        }
        
        public static string l_TagNotificationsIntro {
            get {
                return ResourceManager.GetString("l_TagNotificationsIntro", resourceCulture);
            }
        }
        
        public static string l_EnableTagNotifications {
            get {
                return ResourceManager.GetString("l_EnableTagNotifications", resourceCulture);
            }
        }
        
        public static string l_SendEmailFrom {
            get {
                return ResourceManager.GetString("l_SendEmailFrom", resourceCulture);
            }
        }
        
        public static string l_SearchTagName {
            get {
                return ResourceManager.GetString("l_SearchTagName", resourceCulture);
            }
        }
        
        public static string l_AddRule {
            get {
                return ResourceManager.GetString("l_AddRule", resourceCulture);
            }
        }
        
        public static string l_NoRulesConfiguredForDocumentType {
            get {
                return ResourceManager.GetString("l_NoRulesConfiguredForDocumentType", resourceCulture);
            }
        }
        
        public static string l_NoMatchingRules {
            get {
                return ResourceManager.GetString("l_NoMatchingRules", resourceCulture);
            }
        }
        
        public static string l_Edit {
            get {
                return ResourceManager.GetString("l_Edit", resourceCulture);
            }
        }
        
        public static string l_Add {
            get {
                return ResourceManager.GetString("l_Add", resourceCulture);
            }
        }
        
        public static string l_OK {
            get {
                return ResourceManager.GetString("l_OK", resourceCulture);
            }
        }
        
        public static string l_RuleAlreadyConfigured {
            get {
                return ResourceManager.GetString("l_RuleAlreadyConfigured", resourceCulture);
            }
        }
        
        public static string l_DocumentType {
            get {
                return ResourceManager.GetString("l_DocumentType", resourceCulture);
            }
        }
        
        public static string l_SelectTag {
            get {
                return ResourceManager.GetString("l_SelectTag", resourceCulture);
            }
        }
        
        public static string l_TagNoLongerAvailable {
            get {
                return ResourceManager.GetString("l_TagNoLongerAvailable", resourceCulture);
            }
        }
        
        public static string l_Event {
            get {
                return ResourceManager.GetString("l_Event", resourceCulture);
            }
        }
        
        public static string l_TagAssignedEvent {
            get {
                return ResourceManager.GetString("l_TagAssignedEvent", resourceCulture);
            }
        }
        
        public static string l_TagAssignedEventDescription {
            get {
                return ResourceManager.GetString("l_TagAssignedEventDescription", resourceCulture);
            }
        }
        
        public static string l_Channels {
            get {
                return ResourceManager.GetString("l_Channels", resourceCulture);
            }
        }
        
        public static string l_SelectInAppTemplateOptional {
            get {
                return ResourceManager.GetString("l_SelectInAppTemplateOptional", resourceCulture);
            }
        }
        
        public static string l_SelectEmailTemplate {
            get {
                return ResourceManager.GetString("l_SelectEmailTemplate", resourceCulture);
            }
        }
        
        public static string l_SelectSmsTemplate {
            get {
                return ResourceManager.GetString("l_SelectSmsTemplate", resourceCulture);
            }
        }
        
        public static string l_RecipientRoles {
            get {
                return ResourceManager.GetString("l_RecipientRoles", resourceCulture);
            }
        }
        
        public static string l_Role {
            get {
                return ResourceManager.GetString("l_Role", resourceCulture);
            }
        }
        
        public static string l_SpecificUsers {
            get {
                return ResourceManager.GetString("l_SpecificUsers", resourceCulture);
            }
        }
        
        public static string l_User {
            get {
                return ResourceManager.GetString("l_User", resourceCulture);
            }
        }
        
        public static string l_TagNotificationSettings {
            get {
                return ResourceManager.GetString("l_TagNotificationSettings", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailsTabHeader {
            get {
                return ResourceManager.GetString("l_outgoingEmailsTabHeader", resourceCulture);
            }
        }
        
        public static string l_SendEmailWindow {
            get {
                return ResourceManager.GetString("l_SendEmailWindow", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailsDescription {
            get {
                return ResourceManager.GetString("l_outgoingEmailsDescription", resourceCulture);
            }
        }
        
        public static string l_defaultSendFrom {
            get {
                return ResourceManager.GetString("l_defaultSendFrom", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailDetailTitle {
            get {
                return ResourceManager.GetString("l_outgoingEmailDetailTitle", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailDetailSubtitle {
            get {
                return ResourceManager.GetString("l_outgoingEmailDetailSubtitle", resourceCulture);
            }
        }
        
        public static string l_senderNotSetSubline {
            get {
                return ResourceManager.GetString("l_senderNotSetSubline", resourceCulture);
            }
        }
        
        public static string l_specificUserSubline {
            get {
                return ResourceManager.GetString("l_specificUserSubline", resourceCulture);
            }
        }
        
        public static string l_defaultBcc {
            get {
                return ResourceManager.GetString("l_defaultBcc", resourceCulture);
            }
        }
        
        public static string l_senderNotSet {
            get {
                return ResourceManager.GetString("l_senderNotSet", resourceCulture);
            }
        }
        
        public static string l_companyMailbox {
            get {
                return ResourceManager.GetString("l_companyMailbox", resourceCulture);
            }
        }
        
        public static string l_companyDefault {
            get {
                return ResourceManager.GetString("l_companyDefault", resourceCulture);
            }
        }
        
        public static string l_notificationSenderBlockLabel {
            get {
                return ResourceManager.GetString("l_notificationSenderBlockLabel", resourceCulture);
            }
        }
        
        public static string l_notificationSenderBlockBcc {
            get {
                return ResourceManager.GetString("l_notificationSenderBlockBcc", resourceCulture);
            }
        }
        
        public static string l_linkedBccHelp {
            get {
                return ResourceManager.GetString("l_linkedBccHelp", resourceCulture);
            }
        }
        
        public static string l_specificUser {
            get {
                return ResourceManager.GetString("l_specificUser", resourceCulture);
            }
        }
        
        public static string l_mailboxSignInRequired {
            get {
                return ResourceManager.GetString("l_mailboxSignInRequired", resourceCulture);
            }
        }
        
        public static string l_existingAutoBcc {
            get {
                return ResourceManager.GetString("l_existingAutoBcc", resourceCulture);
            }
        }
        
        public static string l_existingAutoBccHelp {
            get {
                return ResourceManager.GetString("l_existingAutoBccHelp", resourceCulture);
            }
        }
        
        public static string l_allowUserToChangeSender {
            get {
                return ResourceManager.GetString("l_allowUserToChangeSender", resourceCulture);
            }
        }
        
        public static string l_allowUserToChangeBcc {
            get {
                return ResourceManager.GetString("l_allowUserToChangeBcc", resourceCulture);
            }
        }
        
        public static string l_senderToggleHelpDisabled {
            get {
                return ResourceManager.GetString("l_senderToggleHelpDisabled", resourceCulture);
            }
        }
        
        public static string l_senderToggleHelpUnlocked {
            get {
                return ResourceManager.GetString("l_senderToggleHelpUnlocked", resourceCulture);
            }
        }
        
        public static string l_senderToggleHelpLocked {
            get {
                return ResourceManager.GetString("l_senderToggleHelpLocked", resourceCulture);
            }
        }
        
        public static string l_bccToggleHelpUnlocked {
            get {
                return ResourceManager.GetString("l_bccToggleHelpUnlocked", resourceCulture);
            }
        }
        
        public static string l_bccToggleHelpLocked {
            get {
                return ResourceManager.GetString("l_bccToggleHelpLocked", resourceCulture);
            }
        }
        
        public static string l_whenSendingDoc {
            get {
                return ResourceManager.GetString("l_whenSendingDoc", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailPreviewFootnote {
            get {
                return ResourceManager.GetString("l_outgoingEmailPreviewFootnote", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailRowSummary {
            get {
                return ResourceManager.GetString("l_outgoingEmailRowSummary", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailFromPreviewUnset {
            get {
                return ResourceManager.GetString("l_outgoingEmailFromPreviewUnset", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailFromPreviewUnlocked {
            get {
                return ResourceManager.GetString("l_outgoingEmailFromPreviewUnlocked", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailFromPreviewLocked {
            get {
                return ResourceManager.GetString("l_outgoingEmailFromPreviewLocked", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailBccPreviewEditable {
            get {
                return ResourceManager.GetString("l_outgoingEmailBccPreviewEditable", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailBccPreviewEditableSingular {
            get {
                return ResourceManager.GetString("l_outgoingEmailBccPreviewEditableSingular", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailBccPreviewLocked {
            get {
                return ResourceManager.GetString("l_outgoingEmailBccPreviewLocked", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailBccPreviewLockedSingular {
            get {
                return ResourceManager.GetString("l_outgoingEmailBccPreviewLockedSingular", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailSummaryBcc {
            get {
                return ResourceManager.GetString("l_outgoingEmailSummaryBcc", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailSummaryBccLocked {
            get {
                return ResourceManager.GetString("l_outgoingEmailSummaryBccLocked", resourceCulture);
            }
        }
        
        public static string l_outgoingEmailPreviewFrom {
            get {
                return ResourceManager.GetString("l_outgoingEmailPreviewFrom", resourceCulture);
            }
        }
    }
}

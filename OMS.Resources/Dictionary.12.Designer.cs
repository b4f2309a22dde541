namespace OMS.Resources;

public partial class Dictionary
{
    public static string l_CrmBulkSourceMsrp
    {
        get => ResourceManager.GetString("l_CrmBulkSourceMsrp", resourceCulture);
    }

    public static string l_CrmBulkSourcePriceA
    {
        get => ResourceManager.GetString("l_CrmBulkSourcePriceA", resourceCulture);
    }

    public static string l_CrmBulkSourceValueCost
    {
        get => ResourceManager.GetString("l_CrmBulkSourceValueCost", resourceCulture);
    }

    public static string l_CrmBulkSourceValueTotalCost
    {
        get => ResourceManager.GetString("l_CrmBulkSourceValueTotalCost", resourceCulture);
    }

    public static string l_CrmBulkSourceValueMsrp
    {
        get => ResourceManager.GetString("l_CrmBulkSourceValueMsrp", resourceCulture);
    }

    public static string l_CrmBulkSourceValuePrice
    {
        get => ResourceManager.GetString("l_CrmBulkSourceValuePrice", resourceCulture);
    }

    public static string l_CrmBulkWillUpdateCopy
    {
        get => ResourceManager.GetString("l_CrmBulkWillUpdateCopy", resourceCulture);
    }

    public static string l_CrmBulkWillUpdateCalc
    {
        get => ResourceManager.GetString("l_CrmBulkWillUpdateCalc", resourceCulture);
    }

    public static string l_CrmBulkAlreadyMatchCopy
    {
        get => ResourceManager.GetString("l_CrmBulkAlreadyMatchCopy", resourceCulture);
    }

    public static string l_CrmBulkAlreadyMatchCalc
    {
        get => ResourceManager.GetString("l_CrmBulkAlreadyMatchCalc", resourceCulture);
    }

    public static string l_CrmBulkCannotUpdateCopy
    {
        get => ResourceManager.GetString("l_CrmBulkCannotUpdateCopy", resourceCulture);
    }

    public static string l_CrmBulkCannotUpdateCalc
    {
        get => ResourceManager.GetString("l_CrmBulkCannotUpdateCalc", resourceCulture);
    }

    public static string l_CrmBulkLineCostToListCost
    {
        get => ResourceManager.GetString("l_CrmBulkLineCostToListCost", resourceCulture);
    }

    public static string l_CrmBulkLineMsrpToMsrp
    {
        get => ResourceManager.GetString("l_CrmBulkLineMsrpToMsrp", resourceCulture);
    }

    public static string l_CrmBulkLineRateToPriceA
    {
        get => ResourceManager.GetString("l_CrmBulkLineRateToPriceA", resourceCulture);
    }

    public static string l_CrmBulkItemRecordChangeOne
    {
        get => ResourceManager.GetString("l_CrmBulkItemRecordChangeOne", resourceCulture);
    }

    public static string l_CrmBulkItemRecordChangeMany
    {
        get => ResourceManager.GetString("l_CrmBulkItemRecordChangeMany", resourceCulture);
    }

    public static string l_CrmBulkItemRecordUnchangedOne
    {
        get => ResourceManager.GetString("l_CrmBulkItemRecordUnchangedOne", resourceCulture);
    }

    public static string l_CrmBulkItemRecordUnchangedMany
    {
        get => ResourceManager.GetString("l_CrmBulkItemRecordUnchangedMany", resourceCulture);
    }

    public static string l_CrmBulkItemRecordUnknownOne
    {
        get => ResourceManager.GetString("l_CrmBulkItemRecordUnknownOne", resourceCulture);
    }

    public static string l_CrmBulkItemRecordUnknownMany
    {
        get => ResourceManager.GetString("l_CrmBulkItemRecordUnknownMany", resourceCulture);
    }

    public static string l_CrmBulkItemRecordSeparateNote
    {
        get => ResourceManager.GetString("l_CrmBulkItemRecordSeparateNote", resourceCulture);
    }

    public static string l_CrmBulkConfirmUpdateItems
    {
        get => ResourceManager.GetString("l_CrmBulkConfirmUpdateItems", resourceCulture);
    }

    public static string m_CrmBulkPreviewStale
    {
        get => ResourceManager.GetString("m_CrmBulkPreviewStale", resourceCulture);
    }

    public static string l_CrmBulkFieldListCost
    {
        get => ResourceManager.GetString("l_CrmBulkFieldListCost", resourceCulture);
    }

    public static string l_CrmBulkFieldMsrp
    {
        get => ResourceManager.GetString("l_CrmBulkFieldMsrp", resourceCulture);
    }

    public static string l_CrmBulkFieldRegularPriceA
    {
        get => ResourceManager.GetString("l_CrmBulkFieldRegularPriceA", resourceCulture);
    }

    public static string l_itemPricingKeepCustomPrice
    {
        get => ResourceManager.GetString("l_itemPricingKeepCustomPrice", resourceCulture);
    }

    public static string l_itemPricingKeepLevel
    {
        get => ResourceManager.GetString("l_itemPricingKeepLevel", resourceCulture);
    }

    public static string l_itemPricingLevelDifference
    {
        get => ResourceManager.GetString("l_itemPricingLevelDifference", resourceCulture);
    }

    public static string l_itemPricingNoOwnValues
    {
        get => ResourceManager.GetString("l_itemPricingNoOwnValues", resourceCulture);
    }

    public static string l_itemPricingAssignmentId
    {
        get => ResourceManager.GetString("l_itemPricingAssignmentId", resourceCulture);
    }

    public static string l_itemPricingCreatedOn
    {
        get => ResourceManager.GetString("l_itemPricingCreatedOn", resourceCulture);
    }

    public static string l_itemPricingLastChange
    {
        get => ResourceManager.GetString("l_itemPricingLastChange", resourceCulture);
    }

    public static string l_itemPricingLastChangeBy
    {
        get => ResourceManager.GetString("l_itemPricingLastChangeBy", resourceCulture);
    }

    public static string l_itemPricingUseParentPrice
    {
        get => ResourceManager.GetString("l_itemPricingUseParentPrice", resourceCulture);
    }

    public static string l_itemPricingFollowsParent
    {
        get => ResourceManager.GetString("l_itemPricingFollowsParent", resourceCulture);
    }

    public static string l_itemPricingResolvesThroughParent
    {
        get => ResourceManager.GetString("l_itemPricingResolvesThroughParent", resourceCulture);
    }

    public static string l_itemPricingDiscountPart
    {
        get => ResourceManager.GetString("l_itemPricingDiscountPart", resourceCulture);
    }

    public static string l_itemPricingMarginPart
    {
        get => ResourceManager.GetString("l_itemPricingMarginPart", resourceCulture);
    }

    public static string l_itemPricingWindowPart
    {
        get => ResourceManager.GetString("l_itemPricingWindowPart", resourceCulture);
    }

    public static string l_itemPricingCustomPriceLevel
    {
        get => ResourceManager.GetString("l_itemPricingCustomPriceLevel", resourceCulture);
    }

    public static string l_itemPricingNamedPriceLevel
    {
        get => ResourceManager.GetString("l_itemPricingNamedPriceLevel", resourceCulture);
    }

    public static string l_itemPricingValueNotSet
    {
        get => ResourceManager.GetString("l_itemPricingValueNotSet", resourceCulture);
    }

    public static string l_itemPricingValueNone
    {
        get => ResourceManager.GetString("l_itemPricingValueNone", resourceCulture);
    }

    public static string l_itemPricingChildOfParent
    {
        get => ResourceManager.GetString("l_itemPricingChildOfParent", resourceCulture);
    }

    public static string l_itemPricingNeedsReview
    {
        get => ResourceManager.GetString("l_itemPricingNeedsReview", resourceCulture);
    }

    public static string m_itemPricingConflictsLoadFailed
    {
        get => ResourceManager.GetString("m_itemPricingConflictsLoadFailed", resourceCulture);
    }

    public static string m_itemPricingConflictsAllResolved
    {
        get => ResourceManager.GetString("m_itemPricingConflictsAllResolved", resourceCulture);
    }

    public static string m_itemPricingConflictsSummary
    {
        get => ResourceManager.GetString("m_itemPricingConflictsSummary", resourceCulture);
    }

    public static string l_itemPricingConflictsApplyWithCount
    {
        get => ResourceManager.GetString("l_itemPricingConflictsApplyWithCount", resourceCulture);
    }

    public static string l_itemPricingConflictsApply
    {
        get => ResourceManager.GetString("l_itemPricingConflictsApply", resourceCulture);
    }

    public static string m_itemPricingConflictsLoadError
    {
        get => ResourceManager.GetString("m_itemPricingConflictsLoadError", resourceCulture);
    }

    public static string l_itemPricingConflictsSaving
    {
        get => ResourceManager.GetString("l_itemPricingConflictsSaving", resourceCulture);
    }

    public static string l_itemPricingConflictsRefreshing
    {
        get => ResourceManager.GetString("l_itemPricingConflictsRefreshing", resourceCulture);
    }

    public static string m_itemPricingConflictsRefreshFailed
    {
        get => ResourceManager.GetString("m_itemPricingConflictsRefreshFailed", resourceCulture);
    }

    public static string m_itemPricingConflictsUpdatedOne
    {
        get => ResourceManager.GetString("m_itemPricingConflictsUpdatedOne", resourceCulture);
    }

    public static string m_itemPricingConflictsUpdatedMany
    {
        get => ResourceManager.GetString("m_itemPricingConflictsUpdatedMany", resourceCulture);
    }

    public static string m_itemPricingConflictsAlreadyOne
    {
        get => ResourceManager.GetString("m_itemPricingConflictsAlreadyOne", resourceCulture);
    }

    public static string m_itemPricingConflictsAlreadyMany
    {
        get => ResourceManager.GetString("m_itemPricingConflictsAlreadyMany", resourceCulture);
    }

    public static string m_itemPricingConflictsFailedOne
    {
        get => ResourceManager.GetString("m_itemPricingConflictsFailedOne", resourceCulture);
    }

    public static string m_itemPricingConflictsFailedMany
    {
        get => ResourceManager.GetString("m_itemPricingConflictsFailedMany", resourceCulture);
    }

    public static string m_itemPricingConflictsRetryHint
    {
        get => ResourceManager.GetString("m_itemPricingConflictsRetryHint", resourceCulture);
    }

    public static string m_itemPricingConflictsChoiceLost
    {
        get => ResourceManager.GetString("m_itemPricingConflictsChoiceLost", resourceCulture);
    }

    public static string m_itemPricingConflictsRemainingOne
    {
        get => ResourceManager.GetString("m_itemPricingConflictsRemainingOne", resourceCulture);
    }

    public static string m_itemPricingConflictsRemainingMany
    {
        get => ResourceManager.GetString("m_itemPricingConflictsRemainingMany", resourceCulture);
    }

    public static string l_itemTabGeneral
    {
        get => ResourceManager.GetString("l_itemTabGeneral", resourceCulture);
    }

    public static string l_itemTabPricingAndUom
    {
        get => ResourceManager.GetString("l_itemTabPricingAndUom", resourceCulture);
    }

    public static string l_itemTabCustomers
    {
        get => ResourceManager.GetString("l_itemTabCustomers", resourceCulture);
    }

    public static string l_itemTabVendors
    {
        get => ResourceManager.GetString("l_itemTabVendors", resourceCulture);
    }

    public static string l_itemTabItemVariations
    {
        get => ResourceManager.GetString("l_itemTabItemVariations", resourceCulture);
    }

    public static string l_itemTabBarcodes
    {
        get => ResourceManager.GetString("l_itemTabBarcodes", resourceCulture);
    }

    public static string l_itemTabRelatedItems
    {
        get => ResourceManager.GetString("l_itemTabRelatedItems", resourceCulture);
    }

    public static string l_itemTabSubstitutedItems
    {
        get => ResourceManager.GetString("l_itemTabSubstitutedItems", resourceCulture);
    }

    public static string l_itemTabWarehouses
    {
        get => ResourceManager.GetString("l_itemTabWarehouses", resourceCulture);
    }

    public static string l_itemTabPackaging
    {
        get => ResourceManager.GetString("l_itemTabPackaging", resourceCulture);
    }

    public static string l_itemTabCustomDictionaries
    {
        get => ResourceManager.GetString("l_itemTabCustomDictionaries", resourceCulture);
    }

    public static string l_itemTabCustomFields
    {
        get => ResourceManager.GetString("l_itemTabCustomFields", resourceCulture);
    }

    public static string l_itemTabCartonCbmRules
    {
        get => ResourceManager.GetString("l_itemTabCartonCbmRules", resourceCulture);
    }

    public static string l_itemTabGroupItems
    {
        get => ResourceManager.GetString("l_itemTabGroupItems", resourceCulture);
    }

    public static string l_itemTabHeaderWithErrors
    {
        get => ResourceManager.GetString("l_itemTabHeaderWithErrors", resourceCulture);
    }

    public static string v_itemSaveNotLoaded
    {
        get => ResourceManager.GetString("v_itemSaveNotLoaded", resourceCulture);
    }

    public static string v_itemSaveDetailsInvalid
    {
        get => ResourceManager.GetString("v_itemSaveDetailsInvalid", resourceCulture);
    }

    public static string v_itemSavePriceLevelsNotLoaded
    {
        get => ResourceManager.GetString("v_itemSavePriceLevelsNotLoaded", resourceCulture);
    }

    public static string v_itemSavePriceLevelsInvalid
    {
        get => ResourceManager.GetString("v_itemSavePriceLevelsInvalid", resourceCulture);
    }

    public static string v_itemSaveUomIncomplete
    {
        get => ResourceManager.GetString("v_itemSaveUomIncomplete", resourceCulture);
    }

    public static string v_itemSaveCustomerRowInvalid
    {
        get => ResourceManager.GetString("v_itemSaveCustomerRowInvalid", resourceCulture);
    }

    public static string v_itemSavePricingConflict
    {
        get => ResourceManager.GetString("v_itemSavePricingConflict", resourceCulture);
    }

    public static string l_itemSavePricingConflictLead
    {
        get => ResourceManager.GetString("l_itemSavePricingConflictLead", resourceCulture);
    }

    public static string l_itemSavePricingConflictMore
    {
        get => ResourceManager.GetString("l_itemSavePricingConflictMore", resourceCulture);
    }

    public static string l_itemSaveReviewPricing
    {
        get => ResourceManager.GetString("l_itemSaveReviewPricing", resourceCulture);
    }

    public static string v_itemSaveVendorRowInvalid
    {
        get => ResourceManager.GetString("v_itemSaveVendorRowInvalid", resourceCulture);
    }

    public static string v_itemSaveVariationInvalid
    {
        get => ResourceManager.GetString("v_itemSaveVariationInvalid", resourceCulture);
    }

    public static string v_itemSaveBarcodeInvalid
    {
        get => ResourceManager.GetString("v_itemSaveBarcodeInvalid", resourceCulture);
    }

    public static string v_itemSaveRelatedItemInvalid
    {
        get => ResourceManager.GetString("v_itemSaveRelatedItemInvalid", resourceCulture);
    }

    public static string v_itemSaveSubstitutedItemInvalid
    {
        get => ResourceManager.GetString("v_itemSaveSubstitutedItemInvalid", resourceCulture);
    }

    public static string v_itemSaveWarehouseRowInvalid
    {
        get => ResourceManager.GetString("v_itemSaveWarehouseRowInvalid", resourceCulture);
    }

    public static string v_itemSavePackagingRowInvalid
    {
        get => ResourceManager.GetString("v_itemSavePackagingRowInvalid", resourceCulture);
    }

    public static string v_itemSaveCustomDictionaryInvalid
    {
        get => ResourceManager.GetString("v_itemSaveCustomDictionaryInvalid", resourceCulture);
    }

    public static string v_itemSaveCustomFieldInvalid
    {
        get => ResourceManager.GetString("v_itemSaveCustomFieldInvalid", resourceCulture);
    }

    public static string v_itemSaveCartonCbmRuleInvalid
    {
        get => ResourceManager.GetString("v_itemSaveCartonCbmRuleInvalid", resourceCulture);
    }

    public static string v_itemSaveGroupItemInvalid
    {
        get => ResourceManager.GetString("v_itemSaveGroupItemInvalid", resourceCulture);
    }

    public static string m_itemSaveNotSaved
    {
        get => ResourceManager.GetString("m_itemSaveNotSaved", resourceCulture);
    }

    public static string l_itemSaveProblemLine
    {
        get => ResourceManager.GetString("l_itemSaveProblemLine", resourceCulture);
    }

    public static string m_itemSaveOpenActionPrompt
    {
        get => ResourceManager.GetString("m_itemSaveOpenActionPrompt", resourceCulture);
    }

    public static string m_itemPricingConflictsNotApplied
    {
        get => ResourceManager.GetString("m_itemPricingConflictsNotApplied", resourceCulture);
    }

    public static string t_relatedOrderWarningTitle
    {
        get => ResourceManager.GetString("t_relatedOrderWarningTitle", resourceCulture);
    }

    public static string m_relatedPurchaseOrderClosedWarning
    {
        get => ResourceManager.GetString("m_relatedPurchaseOrderClosedWarning", resourceCulture);
    }

    public static string m_systemToSystemCloseExplanation
    {
        get => ResourceManager.GetString("m_systemToSystemCloseExplanation", resourceCulture);
    }

    public static string m_systemToSystemVoidExplanation
    {
        get => ResourceManager.GetString("m_systemToSystemVoidExplanation", resourceCulture);
    }

    public static string m_systemToSystemDeleteExplanation
    {
        get => ResourceManager.GetString("m_systemToSystemDeleteExplanation", resourceCulture);
    }

    public static string l_relatedPurchaseOrder
    {
        get => ResourceManager.GetString("l_relatedPurchaseOrder", resourceCulture);
    }

    public static string l_relatedSaleOrder
    {
        get => ResourceManager.GetString("l_relatedSaleOrder", resourceCulture);
    }

    public static string l_otherSystem
    {
        get => ResourceManager.GetString("l_otherSystem", resourceCulture);
    }

    public static string m_systemToSystemBulkAffects
    {
        get => ResourceManager.GetString("m_systemToSystemBulkAffects", resourceCulture);
    }

    public static string t_relatedOrderWarningTitleForOrder
    {
        get => ResourceManager.GetString("t_relatedOrderWarningTitleForOrder", resourceCulture);
    }

    public static string t_relatedOrderWarningTitleProgress
    {
        get => ResourceManager.GetString("t_relatedOrderWarningTitleProgress", resourceCulture);
    }

    public static string m_receiptSellerShippedTooltip
    {
        get => ResourceManager.GetString("m_receiptSellerShippedTooltip", resourceCulture);
    }

    public static string m_relatedOrderListIndicator
    {
        get => ResourceManager.GetString("m_relatedOrderListIndicator", resourceCulture);
    }

    public static string m_relatedOrderBulkProcessSummaryClosed
    {
        get => ResourceManager.GetString("m_relatedOrderBulkProcessSummaryClosed", resourceCulture);
    }

    public static string m_relatedOrderBulkProcessSummarySkipped
    {
        get => ResourceManager.GetString("m_relatedOrderBulkProcessSummarySkipped", resourceCulture);
    }

    public static string t_relatedOrderBulkProcessSummary
    {
        get => ResourceManager.GetString("t_relatedOrderBulkProcessSummary", resourceCulture);
    }

    public static string m_relatedOrderBulkProcessNothingToDo
    {
        get => ResourceManager.GetString("m_relatedOrderBulkProcessNothingToDo", resourceCulture);
    }

    public static string l_locationTagAddNewZoneFormat
    {
        get => ResourceManager.GetString("l_locationTagAddNewZoneFormat", resourceCulture);
    }

    public static string l_locationTagSelectNewZoneFormat
    {
        get => ResourceManager.GetString("l_locationTagSelectNewZoneFormat", resourceCulture);
    }

    public static string l_locationTagNewZoneQtyFormat
    {
        get => ResourceManager.GetString("l_locationTagNewZoneQtyFormat", resourceCulture);
    }

    public static string l_locationTagMoveFromZoneFormat
    {
        get => ResourceManager.GetString("l_locationTagMoveFromZoneFormat", resourceCulture);
    }

    public static string l_locationTagMoveToZoneFormat
    {
        get => ResourceManager.GetString("l_locationTagMoveToZoneFormat", resourceCulture);
    }

    public static string l_locationTagReduceFromZoneFormat
    {
        get => ResourceManager.GetString("l_locationTagReduceFromZoneFormat", resourceCulture);
    }

    public static string l_locationTagAllZonesFormat
    {
        get => ResourceManager.GetString("l_locationTagAllZonesFormat", resourceCulture);
    }

    public static string l_locationTagCurrentBoxesFormat
    {
        get => ResourceManager.GetString("l_locationTagCurrentBoxesFormat", resourceCulture);
    }

    public static string l_locationTagTotalBoxesFormat
    {
        get => ResourceManager.GetString("l_locationTagTotalBoxesFormat", resourceCulture);
    }

    public static string l_locationTagZoneAlreadyOnOrderFormat
    {
        get => ResourceManager.GetString("l_locationTagZoneAlreadyOnOrderFormat", resourceCulture);
    }

    public static string l_locationTagManageTagFormat
    {
        get => ResourceManager.GetString("l_locationTagManageTagFormat", resourceCulture);
    }

    public static string t_locationTagPrintLabels
    {
        get => ResourceManager.GetString("t_locationTagPrintLabels", resourceCulture);
    }

    public static string l_locationTagCopiesPerBoxFormat
    {
        get => ResourceManager.GetString("l_locationTagCopiesPerBoxFormat", resourceCulture);
    }

    public static string l_locationTagLabelsToPrint
    {
        get => ResourceManager.GetString("l_locationTagLabelsToPrint", resourceCulture);
    }

    public static string v_locationTagCopiesMustBePositive
    {
        get => ResourceManager.GetString("v_locationTagCopiesMustBePositive", resourceCulture);
    }

    public static string v_locationTagPalletLabelNoData
    {
        get => ResourceManager.GetString("v_locationTagPalletLabelNoData", resourceCulture);
    }

    public static string l_locationTagQuickViewEmpty
    {
        get => ResourceManager.GetString("l_locationTagQuickViewEmpty", resourceCulture);
    }

    public static string l_none
    {
        get => ResourceManager.GetString("l_none", resourceCulture);
    }

    public static string l_locationTagZoneSingularDefault
    {
        get => ResourceManager.GetString("l_locationTagZoneSingularDefault", resourceCulture);
    }

    public static string l_locationTagBoxSingularDefault
    {
        get => ResourceManager.GetString("l_locationTagBoxSingularDefault", resourceCulture);
    }

    public static string l_locationTagBoxLabelFormat
    {
        get => ResourceManager.GetString("l_locationTagBoxLabelFormat", resourceCulture);
    }

    public static string v_locationTagPrintNoShipOrder
    {
        get => ResourceManager.GetString("v_locationTagPrintNoShipOrder", resourceCulture);
    }

    public static string l_locationTagHistory
    {
        get => ResourceManager.GetString("l_locationTagHistory", resourceCulture);
    }

    public static string t_locationTagHistory
    {
        get => ResourceManager.GetString("t_locationTagHistory", resourceCulture);
    }

    public static string l_locationTagHistoryAction
    {
        get => ResourceManager.GetString("l_locationTagHistoryAction", resourceCulture);
    }

    public static string l_locationTagHistoryPrevQty
    {
        get => ResourceManager.GetString("l_locationTagHistoryPrevQty", resourceCulture);
    }

    public static string l_locationTagHistoryChangeQty
    {
        get => ResourceManager.GetString("l_locationTagHistoryChangeQty", resourceCulture);
    }

    public static string l_locationTagHistoryNewQty
    {
        get => ResourceManager.GetString("l_locationTagHistoryNewQty", resourceCulture);
    }

    public static string l_locationTagHistorySource
    {
        get => ResourceManager.GetString("l_locationTagHistorySource", resourceCulture);
    }

    public static string l_locationTagHistoryDest
    {
        get => ResourceManager.GetString("l_locationTagHistoryDest", resourceCulture);
    }

    public static string l_locationTagHistoryDocument
    {
        get => ResourceManager.GetString("l_locationTagHistoryDocument", resourceCulture);
    }

    public static string l_locationTagHistoryEmpty
    {
        get => ResourceManager.GetString("l_locationTagHistoryEmpty", resourceCulture);
    }

    public static string l_ignoreCompanyDepositTerms
    {
        get => ResourceManager.GetString("l_ignoreCompanyDepositTerms", resourceCulture);
    }

    public static string m_ignoreCompanyDepositTermsHint
    {
        get => ResourceManager.GetString("m_ignoreCompanyDepositTermsHint", resourceCulture);
    }

    public static string l_ignorePastDue
    {
        get => ResourceManager.GetString("l_ignorePastDue", resourceCulture);
    }

    public static string m_ignorePastDueHint
    {
        get => ResourceManager.GetString("m_ignorePastDueHint", resourceCulture);
    }

    public static string t_turnOnIgnorePastDue
    {
        get => ResourceManager.GetString("t_turnOnIgnorePastDue", resourceCulture);
    }

    public static string t_turnOffIgnorePastDue
    {
        get => ResourceManager.GetString("t_turnOffIgnorePastDue", resourceCulture);
    }

    public static string l_scopeSelectedRelatedAccounts
    {
        get => ResourceManager.GetString("l_scopeSelectedRelatedAccounts", resourceCulture);
    }

    public static string l_scopeAllRelatedAccounts
    {
        get => ResourceManager.GetString("l_scopeAllRelatedAccounts", resourceCulture);
    }

    public static string v_reasonIsRequired
    {
        get => ResourceManager.GetString("v_reasonIsRequired", resourceCulture);
    }

    public static string m_confirmIgnorePastDueChange
    {
        get => ResourceManager.GetString("m_confirmIgnorePastDueChange", resourceCulture);
    }

    public static string l_turnOn
    {
        get => ResourceManager.GetString("l_turnOn", resourceCulture);
    }

    public static string l_turnOff
    {
        get => ResourceManager.GetString("l_turnOff", resourceCulture);
    }

    public static string m_ignorePastDueNothingChanged
    {
        get => ResourceManager.GetString("m_ignorePastDueNothingChanged", resourceCulture);
    }

    public static string l_requireDepositBeforeProcessing
    {
        get => ResourceManager.GetString("l_requireDepositBeforeProcessing", resourceCulture);
    }

    public static string l_creditApprovalAdministrators
    {
        get => ResourceManager.GetString("l_creditApprovalAdministrators", resourceCulture);
    }

    public static string m_creditApprovalAdministratorsHint
    {
        get => ResourceManager.GetString("m_creditApprovalAdministratorsHint", resourceCulture);
    }

    public static string l_depositRequired
    {
        get => ResourceManager.GetString("l_depositRequired", resourceCulture);
    }

    public static string l_required
    {
        get => ResourceManager.GetString("l_required", resourceCulture);
    }

    public static string l_paidAmount
    {
        get => ResourceManager.GetString("l_paidAmount", resourceCulture);
    }

    public static string l_takeDepositPayment
    {
        get => ResourceManager.GetString("l_takeDepositPayment", resourceCulture);
    }

    public static string l_requestAdminApproval
    {
        get => ResourceManager.GetString("l_requestAdminApproval", resourceCulture);
    }

    public static string t_requestAdminApproval
    {
        get => ResourceManager.GetString("t_requestAdminApproval", resourceCulture);
    }

    public static string m_adminOverrideExplanationPlaceholder
    {
        get => ResourceManager.GetString("m_adminOverrideExplanationPlaceholder", resourceCulture);
    }

    public static string l_reject
    {
        get => ResourceManager.GetString("l_reject", resourceCulture);
    }

    public static string l_creditApprovals
    {
        get => ResourceManager.GetString("l_creditApprovals", resourceCulture);
    }

    public static string m_noCreditApprovalAdministrators
    {
        get => ResourceManager.GetString("m_noCreditApprovalAdministrators", resourceCulture);
    }

    public static string m_soTermsAutoApplied
    {
        get => ResourceManager.GetString("m_soTermsAutoApplied", resourceCulture);
    }

    public static string l_waitingForAdminApproval
    {
        get => ResourceManager.GetString("l_waitingForAdminApproval", resourceCulture);
    }

    public static string m_saveOrderBeforeRequestingApproval
    {
        get => ResourceManager.GetString("m_saveOrderBeforeRequestingApproval", resourceCulture);
    }

    public static string m_approvalApproved
    {
        get => ResourceManager.GetString("m_approvalApproved", resourceCulture);
    }

    public static string m_approvalRejected
    {
        get => ResourceManager.GetString("m_approvalRejected", resourceCulture);
    }

    public static string m_depositOnlyVerificationHeader
    {
        get => ResourceManager.GetString("m_depositOnlyVerificationHeader", resourceCulture);
    }

    public static string m_holdOverriddenProcessingAllowed
    {
        get => ResourceManager.GetString("m_holdOverriddenProcessingAllowed", resourceCulture);
    }

    public static string l_requestedBy
    {
        get => ResourceManager.GetString("l_requestedBy", resourceCulture);
    }

    public static string l_decidedBy
    {
        get => ResourceManager.GetString("l_decidedBy", resourceCulture);
    }

    public static string m_waitingForAdminApprovalNote
    {
        get => ResourceManager.GetString("m_waitingForAdminApprovalNote", resourceCulture);
    }

    public static string l_decisionReason
    {
        get => ResourceManager.GetString("l_decisionReason", resourceCulture);
    }

    public static string l_explanationForAdministrator
    {
        get => ResourceManager.GetString("l_explanationForAdministrator", resourceCulture);
    }

    public static string v_depositOverrideReasonRequired
    {
        get => ResourceManager.GetString("v_depositOverrideReasonRequired", resourceCulture);
    }

    public static string l_creditHoldRestriction
    {
        get => ResourceManager.GetString("l_creditHoldRestriction", resourceCulture);
    }

    public static string l_restrictionsToOverride
    {
        get => ResourceManager.GetString("l_restrictionsToOverride", resourceCulture);
    }

    public static string l_unpaidSuffix
    {
        get => ResourceManager.GetString("l_unpaidSuffix", resourceCulture);
    }
}

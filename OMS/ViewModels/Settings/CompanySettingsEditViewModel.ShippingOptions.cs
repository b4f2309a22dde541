/*
 * Backs the company settings editor: most of its members are read-only views of flags and values
 * on the current Model, and the rest move edited state back into Model and persist it. Save first
 * runs SaveInternal, which copies the editor's selections, notification rows, rule lists and times
 * into Model, saves the price levels and then the settings. Only when that succeeds does Save
 * apply image changes, refresh the theme, clear the hub's cached settings, broadcast the saved
 * Model and close the window. Both steps wrap their work in Wait(true) and Wait(false) inside
 * finally blocks, so the busy state is cleared on success, on an early false and on an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Security;
using System.Windows;
using DevExpress.Xpf.Core.Native;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Enums.ProductionLine;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Settings;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Managers;
using SimpleInjector;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Settings;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Address;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Dashboard;
using OMS.ViewModels.Item;
using OMS.ViewModels.PointOfSale;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.Settings;
using OMS.ViewModels.Warehouse;
using Flurl.Http;
using DevExpress.Xpf.Core;
using ZXing;
using OMS.Models.Shared.SaleOrder.Questions;
using OMS.ViewModels;

namespace OMS.ViewModels.Settings;

public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto> {
    /// <summary>
    /// Each of these getters reads Model when called and keeps no copy, so replacing Model changes
    /// what they return. None has a setter, so the edits these names describe are not made through
    /// these properties.
    /// </summary>
    public bool DoNotUpdateItemsInBulkOnComparison => Model.DoNotUpdateItemsInBulkOnComparison;

    public bool RateQuoteIsDefaultOnComparison => Model.RateQuoteIsDefaultOnComparison;

    public bool DoNotSetupOrderModeOnComparison => Model.DoNotSetupOrderModeOnComparison;

    public bool SearchItemOnSoOnlyByName => Model.SearchItemOnSoOnlyByName;

    /// <summary>
    /// Passes the enum value through unchanged, including any value that has no named member.
    /// </summary>
    public ItemType DefaultItemListBucket => Model.DefaultItemListBucket;

    public bool DoNotShowUserAsSalesRepOnSalesOrder => Model.DoNotShowUserAsSalesRepOnSalesOrder;

    public bool SaleOrderUseCustomerSalesRepByDefault => Model.SaleOrderUseCustomerSalesRepByDefault;

    public bool ShowDriverOnPOS => Model.ShowDriverOnPOS;

    public bool SalesRepOnSalesOrderMandatory => Model.SalesRepOnSalesOrderMandatory;

    public bool DontShowInventoryItemsOnSalesOrder => Model.DontShowInventoryItemsOnSalesOrder;

    public bool DontShowNonInventoryItemsOnSalesOrder => Model.DontShowNonInventoryItemsOnSalesOrder;

    public bool DontShowServiceItemsOnSalesOrder => Model.DontShowServiceItemsOnSalesOrder;

    public bool DontShowGroupItemsOnSalesOrder => Model.DontShowGroupItemsOnSalesOrder;

    public bool DontShowAssemblyItemsOnSalesOrder => Model.DontShowAssemblyItemsOnSalesOrder;

    public bool DontShowInventoryItemsOnSalesOrderMobile => Model.DontShowInventoryItemsOnSalesOrderMobile;

    public bool DontShowNonInventoryItemsOnSalesOrderMobile => Model.DontShowNonInventoryItemsOnSalesOrderMobile;

    public bool DontShowServiceItemsOnSalesOrderMobile => Model.DontShowServiceItemsOnSalesOrderMobile;

    public bool DontShowGroupItemsOnSalesOrderMobile => Model.DontShowGroupItemsOnSalesOrderMobile;

    public bool DontShowAssemblyItemsOnSalesOrderMobile => Model.DontShowAssemblyItemsOnSalesOrderMobile;

    public bool SaveSaleOrderAsPointOfSaleMobile => Model.SaveSaleOrderAsPointOfSaleMobile;

    public bool SortCaseLabelsByFullCase => Model.SortCaseLabelsByFullCase;

    public bool ShipOrderPrintPackingSlip => Model.ShipOrderPrintPackingSlip;

    public bool ShipOrderPrintInvoice => Model.ShipOrderPrintInvoice;

    public bool ShipOrderPrintPallets => Model.ShipOrderPrintPallets;

    public bool ShipOrderPrintSoPoAddressLabel => Model.ShipOrderPrintSoPoAddressLabel;

    public bool ShipOrderSendEmail => Model.ShipOrderSendEmail;

    public bool HideReceivedButtonOnQuote => Model.HideReceivedButtonOnQuote;

    public bool QuoteRequestCarrierIsRequired => Model.QuoteRequestCarrierIsRequired;

    public bool QuoteRequestSCACNumberIsRequired => Model.QuoteRequestSCACNumberIsRequired;

    public bool QuoteRequestPalletsIsRequired => Model.QuoteRequestPalletsIsRequired;

    public bool QuoteRequestWeightIsRequired => Model.QuoteRequestWeightIsRequired;

    public bool QuoteRequestShipOrderIsRequired => Model.QuoteRequestShipOrderIsRequired;

    public bool QuoteRequestTrackingNumberIsRequired => Model.QuoteRequestTrackingNumberIsRequired;

    public bool QuoteRequestPickupNumberIsRequired => Model.QuoteRequestPickupNumberIsRequired;

    public bool QuoteRequestShipDateIsRequired => Model.QuoteRequestShipDateIsRequired;

    /// <summary>
    /// Unlike the neighbouring flags, this value is stored on the view model itself, not read from
    /// Model, and SaveInternal does not write it to Model.
    /// </summary>
    public bool IsSystemUsesUom { get; set; }

    public bool FreightItemRequiredOnEachSaleOrder => Model.FreightItemRequiredOnEachSaleOrder;

    public bool AutoSelectLtlCarrier => Model.AutoSelectLtlCarrier;

    /// <summary>
    /// Nullable: a null count on Model is passed through as null, not turned into zero.
    /// </summary>
    public int? NumCasesToSelectLtlCarrier => Model.NumCasesToSelectLtlCarrier;

    /// <summary>
    /// Nullable percentage passed through as stored; null stays null, and no rounding or range
    /// check happens here.
    /// </summary>
    public decimal? BillFreightCostMarkupPercent => Model.BillFreightCostMarkupPercent;

    public bool BillFreightRoundToNearestDollar => Model.BillFreightRoundToNearestDollar;

    public bool SyncUpdatedInventoryAdjustments => Model.SyncUpdatedInventoryAdjustments;

    public bool ShowQbSyncStatus => Model.ShowQbSyncStatus;

    public bool AllowCreditCardOverpayment => Model.AllowCreditCardOverpayment;

    public bool AllowAuthorizeOnCreditCardCharge => Model.AllowAuthorizeOnCreditCardCharge;

    public bool ShowMessageAboutTheSimilarPayments => Model.ShowMessageAboutTheSimilarPayments;

    /// <summary>
    /// Nullable like the other optional numbers here; no default is substituted when Model holds
    /// null.
    /// </summary>
    public int? MaxTimeToDisplayMessage => Model.MaxTimeToDisplayMessage;

    public bool DisplayPayByCcTotalsOnPdf => Model.DisplayPayByCcTotalsOnPdf;

    public bool UseCreditCardFee => Model.UseCreditCardFee;

    /// <summary>
    /// Nullable fee percentage, returned exactly as Model stores it.
    /// </summary>
    public decimal? CreditCardFeePercent => Model.CreditCardFeePercent;



    public bool UseCreditCardFeeOnPaymentLink => Model.UseCreditCardFeeOnPaymentLink;

    /// <summary>
    /// Nullable decimal fee read straight from Model; no unit or range is enforced at this layer.
    /// </summary>
    public decimal? PublicPageCreditCardFee => Model.PublicPageCreditCardFee;

    public bool PaymentLinkDisplayPaymentOptions => Model.PaymentLinkDisplayPaymentOptions;

    public bool PaymentLinkDisplayMessageForPayingByCCFee => Model.PaymentLinkDisplayMessageForPayingByCCFee;

    /// <summary>
    /// May return null or an empty string if Model holds one; nothing here substitutes a default
    /// name.
    /// </summary>
    public string PaymentLinkProcessingFeeName => Model.PaymentLinkProcessingFeeName;

    public bool PaymentLinkDoNotDisplayAmountDue => Model.PaymentLinkDoNotDisplayAmountDue;

    public bool ViewDepositToDropdownOnPaymentPart => Model.ViewDepositToDropdownOnPaymentPart;

    public bool ViewPayNowViaSecureLinkButtonOnPdf => Model.ViewPayNowViaSecureLinkButtonOnPdf;

    public bool SubCustomerCanPayInvoicesForChildren => Model.SubCustomerCanPayInvoicesForChildren;

    public PublicPagePreparedByType PublicPagePreparedBy => Model.PublicPagePreparedBy;

    public bool ShowCustomerNameWithParentInDropdown => Model.ShowCustomerNameWithParentInDropdown;

    public bool AllowApplyLandedCostToNonInventoryOrServiceItems => Model.AllowApplyLandedCostToNonInventoryOrServiceItems;

    public bool VendorFlowShowCostChangeIndicatorsIconOnTheListForms => Model.VendorFlowShowCostChangeIndicatorsIconOnTheListForms;

    public bool TaxableDiscountByDefault => Model.TaxableDiscountByDefault;

    public bool ShowAllocationStoreOnSaleOrderAndInvoice => Model.ShowAllocationStoreOnSaleOrderAndInvoice;

    public bool ViewDiscountAsHorizontalLine => Model.ViewDiscountAsHorizontalLine;

    public bool ShowWarehouseTypeStoreInStoreDropdown => Model.ShowWarehouseTypeStoreInStoreDropdown;

    public bool ShowSalesTypeStoreInAllocationStoreDropdown => Model.ShowSalesTypeStoreInAllocationStoreDropdown;


    public bool ShowOnlyLtlOnShippingSchedule => Model.ShowOnlyLtlOnShippingSchedule;

    public bool ShowOnlySmallParcelOnShippingScheduleForEcommerce => Model.ShowOnlySmallParcelOnShippingScheduleForEcommerce;

    public bool ShipOrderDisallowShipPartially => Model.ShipOrderDisallowShipPartially;

    public bool PickingIsRequiredBeforeShipping => Model.PickingIsRequiredBeforeShipping;

    public bool DoNotAskForTransferOrderReceiving => Model.DoNotAskForTransferOrderReceiving;

    public bool ShowMessageToLinkOpenedTransferRequestOnShipOrder => Model.ShowMessageToLinkOpenedTransferRequestOnShipOrder;

    public bool ScheduleShoAfterFillingEstimateShippingDateAndTimeOnSo => Model.ScheduleShoAfterFillingEstimateShippingDateAndTimeOnSo;

    public bool ScheduleShoAfterFillingEstimateShippingDateAndTimeOnPOS => Model.ScheduleShoAfterFillingEstimateShippingDateAndTimeOnPOS;

    public bool ShipOrderPrefillRequestedShipDateBasedOnSODate => Model.ShipOrderPrefillRequestedShipDateBasedOnSODate;

    public bool EnableCarrierBasedOrderSplitting => Model.EnableCarrierBasedOrderSplitting;

    /// <summary>
    /// Enum pass-through; its effect depends on EnableCarrierBasedOrderSplitting only where other
    /// code combines the two.
    /// </summary>
    public CarrierSplitOutputMode CarrierSplitOutputMode => Model.CarrierSplitOutputMode;

    public bool ShipOrderCannotShipWithoutTrackingNumber => Model.ShipOrderCannotShipWithoutTrackingNumber;

    public bool AllowToPrintBlindShippingLabelForCases => Model.AllowToPrintBlindShippingLabelForCases;

    public bool DoNotUpdateShipQtyAfterReceivingLinkedPO => Model.DoNotUpdateShipQtyAfterReceivingLinkedPO;

    public bool AwaitingPOReceivedTimeWindowEnabled => Model.AwaitingPOReceivedTimeWindowEnabled;

    /// <summary>
    /// Nullable hour count returned as stored, whatever the value of
    /// AwaitingPOReceivedTimeWindowEnabled.
    /// </summary>
    public int? AwaitingPOReceivedTimeWindowHours => Model.AwaitingPOReceivedTimeWindowHours;

    public bool ShowAwaitingPOYellowFlag => Model.ShowAwaitingPOYellowFlag;

    public bool ClearZoneTruckAndDriverOnSplitOrPartiallyShippedOrders => Model.ClearZoneTruckAndDriverOnSplitOrPartiallyShippedOrders;

    public bool ShowZoneAssignmentPopupOnSplit => Model.ShowZoneAssignmentPopupOnSplit;

    public bool ShowParentCustomersInDropDown => Model.ShowParentCustomersInDropDown;

    public bool ViewParentForSelectedCustomerInDropDown => Model.ViewParentForSelectedCustomerInDropDown;

    public bool ShareBetweenCustomersByDefaultForNewContact => Model.ShareBetweenCustomersByDefaultForNewContact;

    public bool ViewParentForSelectedCustomerInTheBillToBlock => Model.ViewParentForSelectedCustomerInTheBillToBlock;

    public bool SendEmailWithPaymentReceiptAutomatically => Model.SendEmailWithPaymentReceiptAutomatically;

    public bool DefaultPosSkipSync => Model.DefaultPosSkipSync;

    public bool DefaultWholesaleSkipSync => Model.DefaultWholesaleSkipSync;

    public bool CustomerIsVariableTaxByDefault => Model.CustomerIsVariableTaxByDefault;

    /// <summary>
    /// Enum that selects the aging basis for statements, passed through from Model unchanged.
    /// </summary>
    public CompanySettingCustomerStatementAgingType ShowAgingBasedOnThe => Model.ShowAgingBasedOnThe;

    public bool ShowCustomerPONumberOnStatementDocument => Model.ShowCustomerPONumberOnStatementDocument;

    public bool ShowShipDateOnStatementDocument => Model.ShowShipDateOnStatementDocument;

    public bool GroupParentWithChildStatementsOnStatementDocument => Model.GroupParentWithChildStatementsOnStatementDocument;

    public bool ShowAppliedDocumentsOnStatement => Model.ShowAppliedDocumentsOnStatement;

    public bool CopyCustomerNameFromBillToIntoShipTo => Model.CopyCustomerNameFromBillToIntoShipTo;

    public bool MakeNotesNotToAllByDefaultOnPos => Model.MakeNotesNotToAllByDefaultOnPos;

    public bool ShowTaxItemOnlyFromStoreOnPos => Model.ShowTaxItemOnlyFromStoreOnPos;

    public bool SuggestPaymentRefundOnSoVoidDelete => Model.SuggestPaymentRefundOnSoVoidDelete;

    public bool CreateVendorCreditAfterReturn => Model.CreateVendorCreditAfterReturn;

    public bool OverwriteSalesRepPopupBeforeSave => Model.OverwriteSalesRepPopupBeforeSave;

    public bool SupportWindowsVirtualKeyboardOnPosKiosk => Model.SupportWindowsVirtualKeyboardOnPosKiosk;

    public bool POSShipDateEqualOrderDate => Model.POSShipDateEqualOrderDate;

    public bool HideCheckOtherStoresCheckBoxOnPos => Model.HideCheckOtherStoresCheckBoxOnPos;

    public bool ShowCustomerInItemStoreInfoOnPurchaseOrder => Model.ShowCustomerInItemStoreInfoOnPurchaseOrder;

    public bool BulkPurchasingDateFilterTillToday => Model.BulkPurchasingDateFilterTillToday;

    public bool BulkPurchasingDateFilterTillTomorrow => Model.BulkPurchasingDateFilterTillTomorrow;

    public bool BulkPurchasingDateFilterTillYesterday => Model.BulkPurchasingDateFilterTillYesterday;


    public bool NeverUpdateSoNumberOnCustomerChange => Model.NeverUpdateSoNumberOnCustomerChange;

    public bool CantEditSoWithLinkedPickOrder => Model.CantEditSoWithLinkedPickOrder;

    public bool CanAddNewItemToSaleOrderIfPickOrderIsPicked => Model.CanAddNewItemToSaleOrderIfPickOrderIsPicked;

    public bool DoNotCloseSaleOrderOnSaveAndProcess => Model.DoNotCloseSaleOrderOnSaveAndProcess;

    public bool HideSupportChat => Model.HideSupportChat;

    public bool TrackQuickBooksStatus => Model.TrackQuickBooksStatus;

    public bool EnableFastPosSave => Model.EnableFastPosSave;

    public bool DisplayOrderNotePopupAfterShippingOnPOS => Model.DisplayOrderNotePopupAfterShippingOnPOS;

    public bool OpenDiscountCampaignPopUpAutomatically => Model.OpenDiscountCampaignPopUpAutomatically;

    public bool DisplayBrandOnPosSearchAndScan => Model.DisplayBrandOnPosSearchAndScan;

    public bool ShowSpecialOrdersOnPos => Model.ShowSpecialOrdersOnPos;

    public bool ShowNotShippedSpecialOrdersOnPosByDefault => Model.ShowNotShippedSpecialOrdersOnPosByDefault;

    public bool ShowReadySpecialOrdersOnPosByDefault => Model.ShowReadySpecialOrdersOnPosByDefault;

    public bool SupportTwoFactorAuth => Model.SupportTwoFactorAuth;

    public bool ViewItemWithParentName => Model.ViewItemWithParentName;

    public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated => Model.DoNotRecalculateQtyAfterUnitPerCaseUpdated;

    public bool SaleOrderShipOrderDoNotRecalculateQtyAfterUnitPerCaseUpdated => Model.SaleOrderShipOrderDoNotRecalculateQtyAfterUnitPerCaseUpdated;

    public bool AutomaticallyTaxRecalculationOnSaleOrder => Model.AutomaticallyTaxRecalculationOnSaleOrder;

    public bool ExtendedHeaderViewOnSalesOrderByDefault => Model.ExtendedHeaderViewOnSalesOrderByDefault;

    public bool ShowExistingSalesOrderForCustomerOnSO => Model.ShowExistingSalesOrderForCustomerOnSO;

    public bool PODoNotRecalculateQtyAfterUnitPerCaseUpdated => Model.PODoNotRecalculateQtyAfterUnitPerCaseUpdated;

    public bool UseListCostAsThePOPriceByDefault => Model.UseListCostAsThePOPriceByDefault;

    public bool AutoUpdateSellingPriceIfItemPriceIsBasedOnListCost => Model.AutoUpdateSellingPriceIfItemPriceIsBasedOnListCost;

    public bool BillDoNotRecalculateQtyAfterUnitPerCaseUpdated => Model.BillDoNotRecalculateQtyAfterUnitPerCaseUpdated;

    public bool BillShowZeroReceivedPOLinesOnTheBill => Model.BillShowZeroReceivedPOLinesOnTheBill;

    public bool EnableBillTags => Model.EnableBillTags;

    public bool BillClearDateOnMerge => Model.BillClearDateOnMerge;

    public bool EnablePurchaseOrderTags => Model.EnablePurchaseOrderTags;

    public bool EnableSaleOrderTags => Model.EnableSaleOrderTags;

    public bool EnableShipOrderTags => Model.EnableShipOrderTags;

    public bool EnableInvoiceTags => Model.EnableInvoiceTags;

    public bool EnableCustomerCreditTags => Model.EnableCustomerCreditTags;

    public bool EnableVendorCreditTags => Model.EnableVendorCreditTags;

    public bool EnableSltTags => Model.EnableSltTags;

    public bool EnableCustomerCreditRoutePickupWorkflow => Model.EnableCustomerCreditRoutePickupWorkflow;

    public bool EnablePurchaseOrderRoutePickupWorkflow => Model.EnablePurchaseOrderRoutePickupWorkflow;

    public bool EnableVendorCreditRoutePickupWorkflow => Model.EnableVendorCreditRoutePickupWorkflow;

    public bool CreateItemReceiptDraftsWhenRouteInTransit => Model.CreateItemReceiptDraftsWhenRouteInTransit;

    public bool EnableLeadTags => Model.EnableLeadTags;

    public bool DoNotAskUserToCreateInventoryAdjustmentAfterItemCreationListingMapping => Model.DoNotAskUserToCreateInventoryAdjustmentAfterItemCreationListingMapping;

    public bool DoNotCopyInfoFromParentItem => Model.DoNotCopyInfoFromParentItem;

    /// <summary>
    /// A settable collection of row view models; assigning a new collection replaces the instance
    /// that bindings hold, rather than changing its contents.
    /// </summary>
    public ObservableRangeCollection<ReturnTermSettingViewModel> ReturnTerms { get; set; }



    public bool PreventPurchaseOrderRequestForProductionLineItems => Model.PreventPurchaseOrderRequestForProductionLineItems;

    /// <summary>
    /// Enum scope for safety-stock purchase requests, read straight from Model.
    /// </summary>
    public SafetyStockPoRequestScope SafetyStockPoRequestScope => Model.SafetyStockPoRequestScope;

    public ProductionLineTicketLabelType ProductionLineTicketLabelType => Model.ProductionLineTicketLabelType;

    /// <summary>
    /// Stores a buffer as a time of day on DateTime's default date. If both parts are null, Model's
    /// value becomes null and the two backing fields keep their earlier values. Otherwise the raw
    /// inputs, nulls included, go into the fields, and each null counts as zero in Model. For
    /// example, hours 2 with minutes null stores 2 and null in the fields and 02:00 on the default
    /// date in Model. Hours 25 with minutes 0 gives 01:00 on the following day, because TimeSpan
    /// rolls whole days into the date.
    /// </summary>
    public void SetDeliveryBufferTime(int? hours, int? minutes) {
        if (hours == null && minutes == null) {
            Model.DeliveryBufferTime = null;
            return;
        }
        // The fields receive the inputs before the null-to-zero step below, so they can still tell
        // a missing part from a zero.
        _deliveryBufferTimeHours = hours;
        _deliveryBufferTimeMinutes = minutes;
        hours ??= 0;
        minutes ??= 0;
        // TimeSpan normalises overflow, so 0 hours and 90 minutes become 01:30. A total below zero
        // would fall before DateTime.MinValue and make Add throw.
        Model.DeliveryBufferTime = default(DateTime).Date.Add(new TimeSpan(hours.Value, minutes.Value, 0));
    }

    /// <summary>
    /// Returns the same empty-string id whatever viewParams holds, so every instance of this editor
    /// reports one identical id.
    /// </summary>
    public override object GetHashId(ViewParams viewParams) {
        return string.Empty;
    }

    /// <summary>
    /// The parameterless overload matches the one above and also returns an empty string.
    /// </summary>
    public override object GetHashId() {
        return string.Empty;
    }

    /// <summary>
    /// Resolves the three deposit account ids on Model into account objects with one batched
    /// service call. Ids that are null are skipped, and their account properties are left as they
    /// were, not cleared.
    /// </summary>
    public async Task InitDepositToChartOfAccounts() {
        // If two deposit ids are equal, the id appears twice here and both properties resolve to
        // the same loaded account.
        List<long> ids = [];
        if (Model.DepositCashToId.HasValue) {
            ids.Add(Model.DepositCashToId.Value);
        }
        if (Model.DepositCheckToId.HasValue) {
            ids.Add(Model.DepositCheckToId.Value);
        }
        if (Model.DepositCreditCardToId.HasValue) {
            ids.Add(Model.DepositCreditCardToId.Value);
        }
        // With no id set there is nothing to look up, so the service is not called at all.
        if (ids.Count == 0) {
            return;
        }
        // One call loads every needed account; the matches below pick rows out of this result by
        // Id.
        var depositCharOfAccounts = await _chartOfAccountService.LoadForDepositPayment(ids);
        if (Model.DepositCashToId.HasValue) {
            // FirstOrDefault yields null when the service returned no row with this id, so the
            // property becomes null even though Model still holds the id.
            DepositCashToAccount = depositCharOfAccounts.FirstOrDefault(x => x.Id == Model.DepositCashToId.Value);
        }

        if (Model.DepositCheckToId.HasValue) {
            DepositCheckToAccount = depositCharOfAccounts.FirstOrDefault(x => x.Id == Model.DepositCheckToId.Value);
        }

        if (Model.DepositCreditCardToId.HasValue) {
            DepositCreditCardToAccount = depositCharOfAccounts.FirstOrDefault(x => x.Id == Model.DepositCreditCardToId.Value);
        }
    }

    /// <summary>
    /// Copies the notification, user-task, outgoing-email, tag notification and rule rows and the times into Model, saves the changed
    /// price levels and then the settings themselves. False when a step is rejected.
    /// </summary>
    private async Task<bool> SaveInternal() {
        // Wait(true) raises the busy state, and the finally block lowers it again after a normal
        // return, after the early false from price levels, or after an exception.
        try {
            Wait(true);
            // Packaging is written into Model before any of the other values are copied.
            SetPackagingToModel();
            // The picks the start loaded from the model go back to it.
            Model.DefaultTaxItemId = SelectedTaxItem?.Id;
            // For the tax item, warehouse and shipping method, both the id and the object go into
            // Model. Later assignments copy only the id.
            Model.DefaultTaxItem = SelectedTaxItem;
            Model.DefaultWarehouseId = SelectedWarehouse?.Id;
            Model.DefaultWarehouse = SelectedWarehouse;
            Model.DefaultShippingMethodId = SelectedShippingMethod?.Id;
            Model.DefaultShippingMethod = SelectedShippingMethod;
            // Only ids are written for these pickers; a null selection clears the stored id.
            Model.DefaultDropShipVendorId = DefaultDropShipVendor?.Id;
            Model.DefaultBankChartOfAccountId = DefaultBankChartOfAccount?.Id;
            Model.DepositCashToId = DepositCashToAccount?.Id;
            Model.DepositCheckToId = DepositCheckToAccount?.Id;
            Model.DepositCreditCardToId = DepositCreditCardToAccount?.Id;
            Model.CreditCardFeeItemId = SelectedCreditCardFeeItem?.Id;
            Model.DefaultReplaceOnSyncItemId = SelectedReplaceOnSyncItem?.Id;
            // A null CurrentTimeZone clears all three time zone fields together, so title, offset
            // and id stay consistent with each other.
            Model.CurrentTimeZoneTitle = CurrentTimeZone?.Title;
            Model.CurrentTimeZoneOffset = CurrentTimeZone?.Offset;
            Model.CurrentTimeZoneId = CurrentTimeZone?.Id;
            // The template id is set on the CustomerOrderUpdates object, not on Model directly.
            CustomerOrderUpdates.EmailTemplateId = CustomerOrderUpdatesEmailTemplate?.Id;
            // The internal users' and roles' frequencies go back into the recipients the settings send.
            RebuildCustomerOrderUpdatesRecipients();
            // As with the order updates above, the digest template id goes onto the SafetyStock
            // object; null when no template is picked.
            SafetyStock.EmailTemplateId = SafetyStockDigestEmailTemplate?.Id;
            // These two pickers are bound to the model's objects, so their ids are taken from them here.
            Model.DefaultCustomerTypeId = Model.DefaultCustomerType?.Id;
            Model.DefaultPalletPackageItemId = Model.DefaultPalletPackageItem?.Id;
            // These four helpers write notification, user-task, outgoing email and tag
            // notification state into Model before the rule lists are copied.
            MapSaveModelNotifications();
            MapSaveModelUserTaskNotifications();
            ApplyOutgoingEmailSettings();
            ApplyTagNotificationSettings();
            // Each list is rebuilt from the row view models' Models in their current order, so
            // rows removed in the editor drop out and new rows are included.
            Model.ShippingSettings = ShippingSettings.Select(x => x.Model).ToList();
            Model.StoreAllocateSettings = StoreAllocateSettings.Select(x => x.Model).ToList();
            Model.OrderPaymentTermRules = OrderPaymentTermRules.Select(x => x.Model).ToList();
            Model.PresetTimes = PresetTimes.Select(x => x.Model).ToList();
            // Times are mapped last, after every list has been copied.
            MapSaveModelTimes();
            // Price levels are saved before the settings. If that step returns false, the settings
            // save is never attempted and the caller gets false.
            if (!await SavePriceLevels()) {
                return false;
            }
            // The final result is whatever the settings service returns for saving the fully
            // populated Model.
            return await _settingsService.Save(Model);
        } finally {
            Wait(false);
        }
    }

    /// <summary>
    /// Copies the times and periods edited through their time view models into Model; a time
    /// without both hours and minutes is stored as null.
    /// </summary>
    private void MapSaveModelTimes() {
        // The daily reminder is kept as a DateTime, while the remaining values become second
        // counts. A null time view model leaves the matching Model field null.
        Model.DailyReminderAlertsAt = DailyReminderAlertsAt?.AsDateTime();
        // The working-hours bounds are stored as separate second counts; this code does not check
        // that From comes before To.
        Model.RemindersWorkingHoursFrom = RemindersWorkingHoursFrom?.AsSeconds();
        Model.RemindersWorkingHoursTo = RemindersWorkingHoursTo?.AsSeconds();
        Model.ReminderPeriod = ReminderPeriod?.AsSeconds();
        Model.TaskDuePeriod = TaskDuePeriod?.AsSeconds();
        Model.InvoiceCutOffTime = InvoiceCutOffTime?.AsSeconds();
        Model.ShippingScheduleTimeOfEndDay = ShippingScheduleTimeOfEndDay?.AsSeconds();
        Model.SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue = SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue?.AsSeconds();
        Model.ScheduleRouteForTomorrowTime = ScheduleRouteForTomorrowTime?.AsSeconds();
        Model.BulkPurchasingDateFilterTimeOfEndDay = BulkPurchasingDateFilterTimeOfEndDay?.AsSeconds();
    }

    /// <summary>
    /// Settings are persisted first. If SaveInternal returns false, nothing below runs, no image
    /// changes are applied and the window stays open.
    /// </summary>
    protected override async Task<bool> Save(OMS.View.Core.UserControls.Base.BaseChildControl window) {
        var isSaved = await SaveInternal();
        if (!isSaved) {
            return false;
        }
        // SaveInternal has already lowered the busy state in its finally, so it is raised again
        // for the follow-up steps.
        try {
            Wait(true);
            // Image changes are applied one at a time: the company image, then each customer
            // entry, then each vendor entry. An exception stops the remaining uploads, skips the
            // close and propagates to the caller.
            await UploadImageViewModel.ApplyChangesAsync();
            foreach (var item in CustomerCompanyDataViewModel.Items) {
                await item.UploadImageViewModel.ApplyChangesAsync();
            }
            foreach (var item in VendorCompanyDataViewModel.Items) {
                await item.UploadImageViewModel.ApplyChangesAsync();
            }
            // The theme refresh and the hub call run only after the settings save has succeeded.
            await _themeManager.UpdateTheme();
            await _clearCompanySettingsHub.ClearCompanySettings();
            // Open screens that follow the company settings (the shipping schedule, settings and
            // price level bindings) read them again.
            Messenger.Send(EventMessageTypes.CompanySettingsSaved, Model);
            Messenger.Send(EventMessageTypes.ReloadResourcesCompanySettings, Model);
            // The window closes only after every earlier step has completed without throwing, and
            // then true is returned.
            _navigationExplorer.CloseWindow(window, null);
            return true;
        } finally {
            Wait(false);
        }
    }

    /// <summary>
    /// The base cleanup runs first. The panel is then destroyed and set to null, so a second call
    /// skips it.
    /// </summary>
    protected override void DestroyInternal() {
        base.DestroyInternal();
        if (TransactionLogsDetailedPanel != null) {
            TransactionLogsDetailedPanel.Destroy();
            TransactionLogsDetailedPanel = null;
        }
    }

    /// <summary>
    /// CancelInternalAsync is started without being awaited, so base.Cancel runs straight away
    /// while that work may still be in progress. Its exceptions are not observed here.
    /// </summary>
    protected override void Cancel(OMS.View.Core.UserControls.Base.BaseChildControl window) {
        CancelInternalAsync().Forget();
        base.Cancel(window);
    }
}

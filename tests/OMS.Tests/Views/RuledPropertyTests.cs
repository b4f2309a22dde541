using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each property of OMS.dll that carries a validation rule ([RequiredRule], [StringLengthRule] and the other
/// …Rule attributes) sets its value through SetProperty, or through a method of its own class that calls
/// SetProperty: SetProperty re-validates the property and raises CanExecuteChanged, a plain setter does
/// neither, so a command that checks the errors never comes on. Read from OMS.dll's metadata and the setters'
/// IL, since loading the view models needs WPF.
/// </summary>
public class RuledPropertyTests
{
    /// <summary>
    /// Ruled properties with plain setters outside the start area (type.property), whose mends land from other
    /// branches; emptied once those are merged.
    /// </summary>
    private static readonly HashSet<string> Known =
    [
        "AccountTransactionListItemViewModel.NewDate",
        "ActionReasonDialogViewModel.Reason",
        "AddCustomDictionaryValueViewModel.Name",
        "AdditionalChargeViewModel.Cost",
        "AddressItemViewModel.Address", "AddressItemViewModel.Address2", "AddressItemViewModel.Address3",
        "AddressItemViewModel.City", "AddressItemViewModel.Country", "AddressItemViewModel.Name",
        "AddressItemViewModel.State", "AddressItemViewModel.Zip",
        "AllocatePackageViewModel.PackagesCount",
        "ArchiveItemEditViewModel.Name",
        "AssemblyOrderActionsManagerPanelViewModel.Reason",
        "AssemblyOrderItemViewModel.Ordered",
        "AssignContactGroupItemViewModel.SelectedGroup",
        "AssignItemToPalletDialogViewModel.CasesQty", "AssignItemToPalletDialogViewModel.Qty",
        "AssignPriceDetailedPanelViewModel`2.AssignCustomSellingPrice",
        "AssignPriceDetailedPanelViewModel`2.DiscountValue",
        "AssignVendorContactGroupItemViewModel.SelectedGroup",
        "BanquestAccessSettingViewModel.ApiPin", "BanquestAccessSettingViewModel.ApiSourceKey",
        "BanquestAccessSettingViewModel.BaseUrl", "BanquestAccessSettingViewModel.Name",
        "BillActionsManagerPanelViewModel.Reason",
        "BillItemViewModel.Amount", "BillItemViewModel.ItemCost", "BillItemViewModel.Qty",
        "BillItemViewModel.SelectedItem", "BillItemViewModel.SelectedLocation",
        "BulkCreateCustomerStatementDetailedPanelViewModel.StatementDate",
        "BulkCreateCustomerStatementDetailedPanelViewModel.StatementPeriodFrom",
        "BulkCreateCustomerStatementDetailedPanelViewModel.StatementPeriodTo",
        "BulkIncreasePickOrderItemsPanelItemViewModel.IncreaseQty",
        "BulkInviteCustomerToMarketplaceDetailedPanelViewModel.SelectedRoleGroup",
        "BulkPriceUpdateItemPricingViewModel.DiscountA", "BulkPriceUpdateItemPricingViewModel.DiscountB",
        "BulkPriceUpdateItemPricingViewModel.DiscountC", "BulkPriceUpdateItemPricingViewModel.DiscountDateRange",
        "BulkPriceUpdateItemPricingViewModel.RoundupOptionA", "BulkPriceUpdateItemPricingViewModel.RoundupOptionB",
        "BulkPriceUpdateItemPricingViewModel.RoundupOptionC",
        "BulkSendEmailOrSmsDialogViewModel.MessageText", "BulkSendEmailOrSmsDialogViewModel.Subject",
        "CartonCBMRuleViewModel.EditQtyInBaseUom", "CartonCBMRuleViewModel.QtyInCaseUom",
        "CaseAllocationItemViewModel.Qty",
        "CaseAllocationViewModel.Qty",
        "ChartOfAccountEditViewModel.SelectedAccountType", "ChartOfAccountEditViewModel.SelectedActionType",
        "CheckViewModel.Amount", "CheckViewModel.CheckDate", "CheckViewModel.Number",
        "CheckViewModel.SelectedBankAccount", "CheckViewModel.SelectedChartOfAccount",
        "CheckViewModel.SelectedCustomerCredit", "CheckViewModel.SelectedType", "CheckViewModel.SelectedWarehouse",
        "ChooseCashRegisterViewModel.SelectedRegister",
        "CloseCashRegisterViewModel.Deposit", "CloseCashRegisterViewModel.OpeningBalance",
        "CommissionPenaltyRuleItemViewModel.OverdueDaysFrom", "CommissionPenaltyRuleItemViewModel.OverdueDaysTo",
        "CommissionPenaltyRuleItemViewModel.Value",
        "CommissionReportItemViewModel.Commission",
        "CommissionSettingsRuleItemViewModel.CommissionBase", "CommissionSettingsRuleItemViewModel.CommissionType",
        "CommissionSettingsRuleItemViewModel.StartProfitPercent",
        "CommissionSettingsRuleItemViewModel.UpToProfitPercent", "CommissionSettingsRuleItemViewModel.Value",
        "CompanySettingsEditViewModel.AutoApproveDropshipInvoicesEmailTemplate",
        "CompanySettingsEditViewModel.AutoEmailUserWithPaymentReceiptEmailTemplate",
        "CompanySettingsEditViewModel.CompanyDefaultNotReserveType",
        "CompanySettingsEditViewModel.NewCustomerOrderUpdatesExternalEmail",
        "CompanySettingsEditViewModel.NotifyCustomerAfterPayingByLinkEmailTemplate",
        "CompanySettingsEditViewModel.NotifyCustomerIfItemShippingWasSavedEmailTemplate",
        "CompanySettingsEditViewModel.NotifyCustomerWhenSaleOrderIsShippedEmailTemplate",
        "CompanySettingsEditViewModel.NotifySalesRepAfterPayingByLinkEmailTemplate",
        "CompanySettingsEditViewModel.NotifyUserAfterPayingByLinkEmailTemplate",
        "CompanySettingsEditViewModel.NotifyUserAfterPayingByLinkUser",
        "CompanySettingsEditViewModel.PickOderDefaultActionOnTheUnReserve",
        "CompanySettingsEditViewModel.PickOrderDefaultActionOnReserveInventory",
        "CompanySettingsEditViewModel.PickOrderDefaultActionOnReserveInventoryForPartialPick",
        "CompanySettingsEditViewModel.SelectedCreditCardFeeItem",
        "CompanySettingsEditViewModel.SelectedMobileSaleOrderPartialAllocationType",
        "CompanySettingsEditViewModel.ShippingAddress", "CompanySettingsEditViewModel.ShippingAddressCity",
        "CompanySettingsEditViewModel.ShippingAddressCountry", "CompanySettingsEditViewModel.ShippingAddressState",
        "CompanySettingsEditViewModel.ShippingAddressZipCode",
        "CompanySettingsEditViewModel.UserToNotifyItemReceiptWithDamagedGoodsUser",
        "CompanySettingsEditViewModel.UserToNotifyPoRequestCreated",
        "CompanySettingsEditViewModel.UserToNotifyReadyToShip",
        "ConsignmentListItemViewModel.SellingQty",
        "ContainerLoadTrackingItemViewModel.CltQty",
        "ContainerLoadTrackingViewModel.Warehouse",
        "CreateCustomerStatementViewModel.StatementDate", "CreateCustomerStatementViewModel.StatementPeriodFrom",
        "CreateCustomerStatementViewModel.StatementPeriodTo",
        "CreateLtlPalletsDialogItemViewModel.Height", "CreateLtlPalletsDialogItemViewModel.Length",
        "CreateLtlPalletsDialogItemViewModel.Weight", "CreateLtlPalletsDialogItemViewModel.Width",
        "CreateLtlPalletsDialogViewModel.ScacCode", "CreateLtlPalletsDialogViewModel.SelectedVendor",
        "CreateLtlPalletsDialogViewModel.TrackingNumber",
        "CreateOrUpdateJournalEntryViewModel.Amount", "CreateOrUpdateJournalEntryViewModel.JournalDate",
        "CreateOrUpdateJournalEntryViewModel.Memo", "CreateOrUpdateJournalEntryViewModel.Number",
        "CreateOrUpdateJournalEntryViewModel.SelectedEntityFrom",
        "CreateOrUpdateJournalEntryViewModel.SelectedEntityTo",
        "CreatePackingTaskDialogViewModel.SelectedUser",
        "CreateProductionRequestViewModel.Qty", "CreateProductionRequestViewModel.SelectedItem",
        "CreditPaymentsViewModel.VendorBankChartOfAccount",
        "CRMInventoryCreateOfferDetailedPanelViewModel.OfferName",
        "CustomerContactCardEditViewModel.ContactName",
        "CustomerCreditApplyViewModel.TotalApplied",
        "CustomerCreditItemViewModel.ItemCost", "CustomerCreditItemViewModel.SelectedItem",
        "CustomerCreditViewModel.SelectedCustomer",
        "CustomerEditViewModel.CompanyName", "CustomerEditViewModel.CustomerName", "CustomerEditViewModel.FirstName",
        "CustomerEditViewModel.JobTitle", "CustomerEditViewModel.LastName", "CustomerEditViewModel.MiddleName",
        "CustomerEditViewModel.SelectedParentCustomer", "CustomerEditViewModel.SelectedWarehouse",
        "CustomerInformationViewModel.Value",
        "CustomerItemSummaryListItemViewModel.QtyToOrder",
        "CustomerPaymentPanel.PaymentDate",
        "CustomerQuickViewDetailedPanelViewModel.SelectedParentCustomer",
        "CustomerTypeEditViewModel.Name",
        "DailyTransactionTypeSettingsViewModel.SelectedWarehouse",
        "DeletionReasonDialogViewModel.SelectedReason",
        "DimensionItemViewModel.SelectedUnitOfMeasure",
        "DiscountCampaignViewModel.CompanyName", "DiscountCampaignViewModel.CouponNumber",
        "DiscountCampaignViewModel.DiscountValue",
        "DiscountPriceViewModel.Amount", "DiscountPriceViewModel.Percent",
        "EndOfRegisterDayViewModel.SelectedAccount", "EndOfRegisterDayViewModel.SelectedCashRegister",
        "FreePaymentViewModel.AppliedAmount",
        "GiftCardEditViewModel.Amount", "GiftCardEditViewModel.Number",
        "GoogleAddressSearchViewModel.SearchQuery",
        "InventoryAdjustmentItemViewModel.SelectedUnitOfMeasure",
        "InventoryCountOrderAddItemsPanelViewModel.FilterLocations",
        "InventoryCountOrderEditViewModel.Warehouse",
        "InventoryCountOrderItemViewModel.CountedQty", "InventoryCountOrderItemViewModel.Location",
        "InventoryCountOrderMoveItemsItemViewModel.Counted",
        "InventoryCountSheetRuleDialogViewModel.DayOfWeek", "InventoryCountSheetRuleDialogViewModel.Name",
        "InventoryCountSheetRuleDialogViewModel.RunDayOfMonth", "InventoryCountSheetRuleDialogViewModel.RunTime",
        "InvoiceActionsManagerPanelViewModel.Reason",
        "InvoiceBulkPaymentsItemViewModel.WriteOffAmount",
        "InvoiceItemViewModel.SelectedItem",
        "ItemEditViewModel.Height", "ItemEditViewModel.Length", "ItemEditViewModel.SelectedUnitOfMeasureSet",
        "ItemEditViewModel.TotalCBM", "ItemEditViewModel.WeightLb", "ItemEditViewModel.WeightOz",
        "ItemEditViewModel.Width",
        "ItemReceiptActionsManagerPanelViewModel.Reason",
        "ItemReceiptItemWarehouseInfoItemViewModel.Qty", "ItemReceiptItemWarehouseInfoItemViewModel.SelectedLocation",
        "ItemReceiptPrintPreviewOrderItemViewModel.ReceiptCount",
        "ItemReceiptPrintPreviewShipOrderCaseItemViewModel.PrintCount",
        "ItemReceiptScanViewModel.SearchItemQuery", "ItemReceiptScanViewModel.SelectedItemReceipt",
        "ItemShippingOrderItemViewModel.ItemCost", "ItemShippingOrderItemViewModel.ShippedQty",
        "ItemShippingOrderItemViewModel.UnitOfMeasure",
        "LandedCostAddFromOrderItemViewModel.AmountToAllocate",
        "LandedCostAddToOrderItemBaseViewModel.LandedCost", "LandedCostAddToOrderItemBaseViewModel.Percent",
        "LinkedItemVendorItemBaseViewModel`1.SelectedVendor",
        "LinkedVendorItemViewModel.SelectedLinkedItemVendorModel",
        "ListFilterCustomerRequiredViewModel.SelectedCustomer",
        "ListFilterDateRangeRequiredViewModel.DateRange",
        "ListFilterDateRequiredViewModel.SelectedDate",
        "LocationMovementListItemViewModel.UnitOfMeasure", "LocationMovementListItemViewModel.WarehouseTo",
        "LotsHistoryViewModel.SelectedCustomer", "LotsHistoryViewModel.SelectedItem",
        "MarkAttentionNeededDialogViewModel.SelectedReason",
        "MerchantOnlineTransactionFilterViewModel.SelectedAccessSetting",
        "MerchantOnlineTransactionReportItemViewModel.Customer",
        "MerchantStoreSettingsItemViewModel.ProviderType", "MerchantStoreSettingsItemViewModel.Settings",
        "MerchantStoreSettingsItemViewModel.Warehouse",
        "NetColorSelectorEditViewModel.SelectedColor",
        "NumberedSerialViewModel.SerialNumber",
        "NumberGenerationSettingViewModel.Prefix",
        "OpenBillListItemViewModel.CreditAmount",
        "OpenInvoiceViewModel.AmountApplied",
        "OrderAddressEditViewModel.SelectedContactCard", "OrderAddressEditViewModel.SelectedZone",
        "OrderListViewItemsPanelItemViewModel.AdjustmentQty", "OrderListViewItemsPanelItemViewModel.AllocateQty",
        "OrderListViewItemsPanelItemViewModel.ReserveItemAction", "OrderListViewItemsPanelItemViewModel.ReservePoQty",
        "OrderListViewItemsPanelItemViewModel.SelectedLocation",
        "OrderNoteEditViewModel.Text",
        "OrderPaymentTermEditViewModel.OrderTerm",
        "PackageUnitEditViewModel.Name",
        "PalletEditViewModel.Type",
        "PaymentCashViewModel.CheckNumber",
        "PaymentCheckViewModel.CheckNumber",
        "PaymentCreditCardViewModel.CardType",
        "PaymentPartBaseViewModel`1.Amount",
        "PaymentTermEditViewModel.Days", "PaymentTermEditViewModel.Discount", "PaymentTermEditViewModel.Name",
        "PayOutsViewModel.CashRegister", "PayOutsViewModel.ChartOfAccount", "PayOutsViewModel.SelectedVendorOrCustomer",
        "PercentSelectorViewModel.Percent",
        "PerformerEditViewModel.Capacity", "PerformerEditViewModel.Name",
        "PerformerEditViewModel.SelectedPerformerType",
        "PhoneNumbersItemViewModel.Number",
        "PickOrderEditViewModel.Date",
        "PickOrderItemViewModel.InventoryLocation", "PickOrderItemViewModel.PickedQty",
        "PickOrderItemViewModel.SelectedItem",
        "PointOfSaleAllocationManagementItemViewModel.SelectedWarehouse",
        "PointOfSaleCustomerEditDialogPopularItemsItemViewModel.Rate",
        "PointOfSaleCustomerEditDialogViewModel.CompanyName", "PointOfSaleCustomerEditDialogViewModel.CustomerName",
        "PointOfSaleCustomerEditDialogViewModel.FirstName", "PointOfSaleCustomerEditDialogViewModel.LastName",
        "PointOfSaleCustomerEditDialogViewModel.MiddleName",
        "PointOfSaleCustomerEditDialogViewModel.SelectedParentCustomer",
        "PointOfSaleCustomerTaxIdWarningDialogViewModel.TaxId",
        "PointOfSaleOverwriteSalesRepDialogViewModel.SalesRep",
        "PointOfSalePayOnAccountDialogViewModel.PaymentDate",
        "PointOfSaleReceiveTransferOrderDialogItemViewModel.ReceiveQty",
        "PointOfSaleReceiveTransferOrderDialogItemViewModel.SelectedLocation",
        "PointOfSaleReturnOrderDialogItemViewModel.ReturnQty", "PointOfSaleReturnOrderDialogItemViewModel.VoidQty",
        "PosSpecialOrderSaleOrderListItemViewModel.QtyToAllocate",
        "ProductionMarkeredRequestAddStoreDialogViewModel.SelectedWarehouse",
        "PurchaseOrderActionsManagerPanelViewModel.Reason",
        "PurchaseOrderExpenseAmountViewModel.Amount",
        "PurchaseOrderItemViewModel.SelectedItem",
        "PurchaseOrderItemWarehousesInfoViewModel.Qty", "PurchaseOrderItemWarehousesInfoViewModel.Warehouse",
        "PurchaseOrderViewModel.SelectedVendor",
        "QuickAddItemReceiptViewModel.ReceiveDate",
        "QuickAddItemViewModel.SelectedTaxCode",
        "ReportNotificationSettingItemViewModel.CCEmails",
        "SaleOrderActionsManagerPanelViewModel.Reason",
        "SaleOrderActionsManagerViewModel.Reason",
        "SaleOrderAllocationManagementInStockItemViewModel.ReservedQty",
        "SaleOrderAllocationManagementItemViewModel.AdjustmentCost",
        "SaleOrderAllocationManagementItemViewModel.AdjustmentQty",
        "SaleOrderAllocationManagementItemViewModel.SelectedAdjustmentLocation",
        "SaleOrderAllocationManagementItemViewModel.SelectedSyncAdjustmentQBType",
        "SaleOrderAllocationManagementOtherWarehouseStockItemViewModel.ReservedQty",
        "SaleOrderAllocationManagementProductionLineRequestItemViewModel.ReservedQty",
        "SaleOrderAllocationManagementPurchaseOrderItemViewModel.ReservedQty",
        "SaleOrderCommissionsDetailedPanelViewModel.Commission",
        "SaleOrderCommissionsDetailedPanelViewModel.CommissionBaseProp",
        "SaleOrderEstimatedCostItemsDetailedPanelViewModel.EstimatedCost",
        "SaleOrderExpenseAllocationItemViewModel.Qty", "SaleOrderExpenseAllocationItemViewModel.SelectedItem",
        "SaleOrderItemExpenseItemViewModel.ActualCost",
        "SaleOrderItemVariationViewModel.SelectedItem",
        "SaleOrderItemViewModel.SelectedItemShortModel",
        "SaleOrderProfitAndLossItemViewModel.SalePrice",
        "SaleOrderQuickViewPanelViewModel.ShipOrderDate", "SaleOrderQuickViewPanelViewModel.ShipmentDate",
        "SaleOrderQuickViewPanelViewModel.ShippingZone", "SaleOrderQuickViewPanelViewModel.TruckType",
        "SaleOrderSplitDistributeItemsCompanyValueViewModel.Value",
        "SaleOrderSplitShippingViewModel.SelectedAllocationWarehouse",
        "SaleOrderSplitShippingViewModel.SelectedSplitShippingSaleActionType",
        "SalesRepresentativeEditViewModel.Name",
        "SendCustomerInviteEmailViewModel.From", "SendCustomerInviteEmailViewModel.SelectedRoleGroup",
        "SendEmailViewModel.EmailText", "SendEmailViewModel.Subject",
        "ShipmentPortEditViewModel.Description", "ShipmentPortEditViewModel.Name",
        "ShipOrderItemViewModel.Qty",
        "ShipOrderViewModel.ScacCode", "ShipOrderViewModel.ShippingZone",
        "ShippingInstructionsEditViewModel.Description", "ShippingInstructionsEditViewModel.Name",
        "SimpleWorkOrderEditViewModel.Name",
        "SplitSaleOrderComparisonCustomerItemViewModel.Qty",
        "SplitShipOrderListByItemsDetailedPanelItemViewModel.SplitQty",
        "SplitShipOrderListByItemsDetailedPanelItemViewModel.SplitWeight",
        "SuggestStockItemViewModel.OrderQty", "SuggestStockItemViewModel.Rate",
        "TagEditViewModel.Name",
        "TimeRangeViewModel.From", "TimeRangeViewModel.To",
        "TransferOrderActionsManagerPanelViewModel.Reason",
        "TransferOrderPalletReassignmentRowViewModel.Qty", "TransferOrderPalletReassignmentRowViewModel.SelectedPallet",
        "UnitOfMeasureSetEditViewModel.DefaultUnitOfMeasure", "UnitOfMeasureSetEditViewModel.Name",
        "UnitOfMeasureSetEditViewModel.Type",
        "UnreserveOrderItemsPanelItemViewModel.Action", "UnreserveOrderItemsPanelItemViewModel.UnreservedQty",
        "USAePayAccessSettingViewModel.BaseUrl", "USAePayAccessSettingViewModel.Key",
        "USAePayAccessSettingViewModel.Name", "USAePayAccessSettingViewModel.Pin",
        "UserEditViewModel.Name",
        "UserTaskEditViewModel.Customer", "UserTaskEditViewModel.Name", "UserTaskEditViewModel.Type",
        "VendorContactCardEditViewModel.ContactName",
        "VendorCreditItemViewModel.Amount", "VendorCreditItemViewModel.ItemCost", "VendorCreditItemViewModel.Qty",
        "VendorCreditItemViewModel.SelectedItem", "VendorCreditItemViewModel.SelectedLocation",
        "VendorCreditItemViewModel.SelectedUnitOfMeasure",
        "VendorEditViewModel.BillingAddressCity", "VendorEditViewModel.BillingAddressCountry",
        "VendorEditViewModel.BillingAddressState", "VendorEditViewModel.BillingAddressStreet",
        "VendorEditViewModel.BillingAddressStreet2", "VendorEditViewModel.BillingAddressStreet3",
        "VendorEditViewModel.BillingAddressZip", "VendorEditViewModel.DisplayName",
        "VendorEditViewModel.SelectedWarehouse", "VendorEditViewModel.ShippingAddressCity",
        "VendorEditViewModel.ShippingAddressCountry", "VendorEditViewModel.ShippingAddressState",
        "VendorEditViewModel.ShippingAddressStreet", "VendorEditViewModel.ShippingAddressStreet2",
        "VendorEditViewModel.ShippingAddressStreet3", "VendorEditViewModel.ShippingAddressZip",
        "VoucherBulkCreateItemViewModel.ExpirationDate", "VoucherBulkCreateItemViewModel.Number",
        "VoucherBulkCreateViewModel.Qty",
        "VoucherViewModel.ExpirationDate", "VoucherViewModel.Number",
        "WarehouseCustomerOrderUpdatesNotificationSettingsEditViewModel.NewCustomerOrderUpdatesExternalEmail",
        "WorkOrderEditViewModel.DisplayQty", "WorkOrderEditViewModel.DisplayUnitOfMeasure",
        "WorkOrderProductionFlowItemViewModel.Qty"
    ];

    private static readonly Dictionary<short, OpCode> OpCodesByValue = typeof(OpCodes).GetFields()
        .Select(field => (OpCode)field.GetValue(null)!).ToDictionary(code => code.Value);

    [Fact]
    public void Every_ruled_property_sets_its_value_through_SetProperty()
    {
        using var pe = new PEReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "OMS.dll")));
        var reader = pe.GetMetadataReader();
        var plain = new List<string>();
        foreach (var typeHandle in reader.TypeDefinitions)
        {
            var type = reader.GetTypeDefinition(typeHandle);
            foreach (var property in type.GetProperties().Select(reader.GetPropertyDefinition))
            {
                var setter = property.GetAccessors().Setter;
                if (!setter.IsNil && property.GetCustomAttributes().Any(a => AttributeName(reader, a).EndsWith("RuleAttribute"))
                    && !CallsSetProperty(pe, reader, setter, typeHandle))
                {
                    plain.Add($"{reader.GetString(type.Name)}.{reader.GetString(property.Name)}");
                }
            }
        }

        Assert.Empty(plain.Except(Known));
    }

    private static string AttributeName(MetadataReader reader, CustomAttributeHandle handle)
    {
        var constructor = reader.GetCustomAttribute(handle).Constructor;
        if (constructor.Kind == HandleKind.MethodDefinition)
        {
            var declaring = reader.GetMethodDefinition((MethodDefinitionHandle)constructor).GetDeclaringType();
            return reader.GetString(reader.GetTypeDefinition(declaring).Name);
        }

        var parent = reader.GetMemberReference((MemberReferenceHandle)constructor).Parent;
        return parent.Kind == HandleKind.TypeReference ? reader.GetString(reader.GetTypeReference((TypeReferenceHandle)parent).Name) : "";
    }

    /// <summary>
    /// Whether the method calls SetProperty, or (when own is given) a method of that class which calls it; an
    /// async method's body stands in its state machine, a class nested in own named after the method.
    /// </summary>
    private static bool CallsSetProperty(PEReader pe, MetadataReader reader, MethodDefinitionHandle method, TypeDefinitionHandle? own)
    {
        foreach (var token in MethodTokens(pe, reader.GetMethodDefinition(method)))
        {
            var callee = MetadataTokens.EntityHandle(token);
            if (callee.Kind == HandleKind.MethodSpecification)
            {
                callee = reader.GetMethodSpecification((MethodSpecificationHandle)callee).Method;
            }

            var name = reader.GetString(callee.Kind == HandleKind.MethodDefinition
                ? reader.GetMethodDefinition((MethodDefinitionHandle)callee).Name
                : reader.GetMemberReference((MemberReferenceHandle)callee).Name);
            if (name == "SetProperty")
            {
                return true;
            }

            if (own is { } type && callee.Kind == HandleKind.MethodDefinition
                && reader.GetMethodDefinition((MethodDefinitionHandle)callee).GetDeclaringType() == type)
            {
                var stateMachines = reader.GetTypeDefinition(type).GetNestedTypes().Select(reader.GetTypeDefinition)
                    .Where(nested => reader.GetString(nested.Name).StartsWith($"<{name}>"));
                if (stateMachines.SelectMany(nested => nested.GetMethods()).Prepend((MethodDefinitionHandle)callee)
                    .Any(body => CallsSetProperty(pe, reader, body, null)))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The method tokens (of call, callvirt and the other method opcodes) in the method's IL, in order.
    /// </summary>
    private static IEnumerable<int> MethodTokens(PEReader pe, MethodDefinition method)
    {
        if (method.RelativeVirtualAddress == 0)
        {
            yield break;
        }

        var il = pe.GetMethodBody(method.RelativeVirtualAddress).GetILBytes()!;
        for (var i = 0; i < il.Length;)
        {
            var code = il[i] == 0xFE ? OpCodesByValue[(short)(0xFE00 | il[i + 1])] : OpCodesByValue[il[i]];
            i += code.Size;
            if (code.OperandType == OperandType.InlineMethod)
            {
                yield return BitConverter.ToInt32(il, i);
            }

            i += code.OperandType switch
            {
                OperandType.InlineNone => 0,
                OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
                OperandType.InlineVar => 2,
                OperandType.InlineI8 or OperandType.InlineR => 8,
                OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, i),
                _ => 4,
            };
        }
    }
}

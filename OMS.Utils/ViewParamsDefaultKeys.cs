/*
 * Holds string constants to be used as keys, so code that stores a value and code that reads it
 * share one spelling. They are const, so their values are copied into each compiled caller, and
 * changing one means recompiling every assembly that uses it. Keys are plain case-sensitive
 * strings, and most values repeat the constant's name.
 */
using System;
using System.Threading.Tasks;

namespace OMS.Utils
{
    public class ViewParamsDefaultKeys
    {
        /// <summary>
        /// Id and Ids are distinct keys even though one name is the plural of the other; a value
        /// stored under one is not found under the other.
        /// </summary>
        public const string Id = "Id";
        public const string Ids = "Ids";
        public const string OrderItemIds = "OrderItemIds";
        public const string InputParameter = "InputParameter";
        public const string IsAnonymousCustomer = "IsAnonymousCustomer";
        public const string Permissions = "Permissions";
        public const string InputModel = "InputModel";
        public const string AdditionalData = "AdditionalData";
        public const string OutputParameter = "OutputParameter";
        public const string AddNewSearch = "AddNewSearch";
        public const string InputFilterParams = "InputFilterParams";
        public const string SelectedTab = "SelectedTab";
        public const string SelectedBucket = "SelectedBucket";
        public const string SelectedStatuses = "SelectedStatuses";
        public const string SelectedInventoryStatus = "SelectedInventoryStatus";
        public const string SelectedInventoryStatuses = "SelectedInventoryStatuses";
        public const string SalesRepModel = "SalesRepModel";
        public const string SearchNumber = "SearchNumber";

        public const string OrderType = "OrderType";
        public const string ViewMode = "ViewMode";
        public const string LinkedOrderId = "LinkedOrderId";
        public const string OrderIds = "OrderIds";
        public const string ActionsManagerResult = "ActionsManagerResult";
        public const string SplitOrderResult = "SplitOrderResult";
        public const string SplitOrderDraftJson = "SplitOrderDraftJson";
        public const string ItemId = "ItemId";
        public const string WarehouseId = "WarehouseId";
        public const string ExpenseOutputActions = "ExpenseOutputActions";
        public const string Action = "Action";
        public const string OpenInvoiceCustomerId = "OpenInvoiceCustomerId";
        public const string OpenCustomerListName = "OpenCustomerListName";
        /// <summary>
        /// The value "OpenCustomerLisPhone" differs from the constant's name. Code that uses the
        /// raw string must spell it this way, and editing the value changes the key for every user.
        /// </summary>
        public const string OpenCustomerListPhone = "OpenCustomerLisPhone";
        public const string Email = "Email";
        public const string OpenVendorListName = "OpenVendorListName";
        public const string BackToParentWindow = "BackToParentWindow";
        public const string LinkOrderItemIds = "LinkOrderItemIds";
        public const string PopularItems = "PopularItems";
        public const string CustomerId = "CustomerId";
        public const string ResultModel = "ResultModel";
        public const string Total = "Total";

        //New
        public const string ItemCopyId = "ItemCopyId";
        public const string IsCopyItem = "IsCopyItem";

        //For Task Item Name
        public const string Warehouse = "Warehouse";
        public const string Number = "Number";
        public const string ImageId = "ImageId";
        public const string Name = "Name";
        public const string IsMultiple = "IsMultiple";
        /// <summary>
        /// The value "ParetModel" differs from the name ParentModel, so callers must use the
        /// constant or this exact string.
        /// </summary>
        public const string ParentModel = "ParetModel";
        public const string ItemsCount = "ItemsCount";
        public const string ItemsType = "ItemsType";
        public const string Items = "Items";
        public const string IsPos = "IsPos";

        public const string OpenScanItems = "OpenScanItems";

        public const string SendEmailModel = "SendEmailModel";

        //For CustomerHoldOn Message
        public const string CustomerHoldOnReasons = "CustomerHoldOnReasons";

        public const string IsSms = "IsSms";

        /// <summary>
        /// ItemIds, OrderItemIds and LinkOrderItemIds are three separate keys, and exact matching
        /// means none falls back to another.
        /// </summary>
        public const string ItemIds = "ItemIds";
        public const string ShowAsQty = "ShowAsQty";

        public const string WorkflowEventType = "WorkflowEventType";

        public const string WorkflowChannelType = "WorkflowChannelType";
        public const string TagNotificationTemplate = "TagNotificationTemplate";

        // Inventory Count preview
        public const string InventoryCountPreviewRows = "InventoryCountPreviewRows";

        public const string OutgoingEmailDocumentType = "OutgoingEmailDocumentType";

        public const string ItemDefinedPriceLevels = "ItemDefinedPriceLevels";

        public const string InventoryAdjustmentBasedCost = "InventoryAdjustmentBasedCost";
        public const string DepositRestriction = "DepositRestriction";

        public const string HasHoldRestrictions = "HasHoldRestrictions";
        /// <summary>
        /// Customer and CustomerId, like Warehouse and WarehouseId, are separate keys whose values
        /// differ only by the suffix.
        /// </summary>
        public const string Customer = "Customer";
        public const string CashRegisterId = "CashRegisterId";
        public const string ContainsReturn = "ContainsReturn";
        public const string FullReturn = "FullReturn";

        /// <summary>
        /// Tab and SelectedTab are separate keys with separate values.
        /// </summary>
        public const string Tab = "Tab";

	}
}

/*
 * Edits one custom field record and its per-document settings. InitViewParamsInternal takes the
 * record Id from the view parameters. InitializeInternal then loads the record when that Id is
 * non-null, builds the fixed list of setting rows and copies the stored settings onto them.
 * Setting Name starts a server check, and its reply is written to IsNameUnique before the Name
 * rules run again. SaveModelAsync sends the model with only the ticked setting rows and, on
 * success, broadcasts AddOrDeleteField.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services.Dictionaries;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.Attributes;

using System.Threading.Tasks;
using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.ViewModels.Core.Locators;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CustomField;
using System.Linq;
using System.Windows;
using OMS.View.Core.UserControls.Base;
using OMS.Models.Shared.Extensions;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Helpers;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Filter.CustomField;
using OMS.Resources;

namespace OMS.ViewModels.Dictionary.CustomField;


/// <summary>
/// Edits one custom field: its name, which is checked for uniqueness on the server, and the
/// per-document placement settings.
/// </summary>
public class CustomFieldEditViewModel : EditViewModel<CustomFieldDto>
{
    /// <summary>
    /// Starts false, and for a new record it stays false until Name is set, because
    /// InitializeInternal checks uniqueness only after loading an existing record.
    /// </summary>
    private bool _isNameUnique;
    private readonly CustomFieldService _customFieldService;
    private readonly MessageDialog _messageDialog;
    /// <summary>
    /// Null until InitializeInternal builds the rows, and replaced on each initialization;
    /// SaveModelAsync reads it, so saving needs a finished initialization.
    /// </summary>
    public List<CustomFieldSettingViewModel> Settings { get; set; }

    /// <summary>
    /// Only stores the services; nothing is loaded until InitializeInternal runs.
    /// </summary>
    public CustomFieldEditViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomFieldService customFieldService,
            MessageDialog messageDialog
    ) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customFieldService = customFieldService;
        _messageDialog = messageDialog;
    }

    /// <summary>
    /// A plain setter with no change notification: changing the flag alone does not run the rules
    /// again, which is why ValidateNameUnique calls Validate after assigning it.
    /// </summary>
    public bool IsNameUnique { get => _isNameUnique; set => _isNameUnique = value; }
    /// <summary>
    /// Rules run in order: the name is required, then unique (read from IsNameUnique), then at most
    /// 50 characters.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(50, Order = 2)]
    public string Name
    {
        // Reads and writes go straight to Model, so Model must be set before anything reads Name.
        get => Model.Name;
        set
        {
            // SetProperty writes the value into Model.Name first, so the uniqueness check below
            // sends the new name.
            SetProperty(() => Name, () => Model.Name, Model, value);
            // Not awaited: the setter returns at once, and the uniqueness result arrives later
            // through ValidateNameUnique.
            ValidateNameUnique();
        }
    }
    public int? Index => Model.Index;
    public CustomFieldType Type => Model.Type;
    public bool IsInactive => Model.IsInactive;
    /// <summary>
    /// IsLocked feeds CanEdit, which CanSave checks before anything else.
    /// </summary>
    public bool IsLocked => Model.IsLocked;
    /// <summary>
    /// A locked field is read-only, and CanSave refuses to save it.
    /// </summary>
    public bool CanEdit => !IsLocked;
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();
        // A null Id means a new record, and InitializeInternal then skips loading.
        Id = ViewParams.Get<long?>(nameof(Id));
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Short-circuits on a locked field, so base.CanSave is not consulted for it.
        return CanEdit && base.CanSave(window);
    }

    /// <summary>
    /// The default setting rows are built first, and the loaded settings are then copied onto the
    /// row with the same entity type, which is ticked so that Save sends it again.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var b = await base.InitializeInternal();
        // If the base initialization fails, nothing is loaded and Settings keeps whatever it held
        // before, possibly null.
        if (!b)
        {
            return false;
        }

        if (Id.HasValue)
        {
            // Replaces the whole model with the stored record, including the Settings collection
            // read by the loop below.
            Model = await _customFieldService.Get(Id.Value);
            // Runs after loading, so IsNameUnique reflects the stored name rather than its initial
            // false.
            ValidateNameUnique();
        }

        // Must run before the loop, which searches Settings; it also discards rows from any
        // earlier initialization.
        InitDefaultSettings();
        // A null Settings collection is treated as empty, so every row stays unticked. Example:
        // stored settings for Invoice and Item tick those two rows and leave the other nineteen at
        // their defaults.
        foreach (var settingDto in Model.Settings ?? Enumerable.Empty<CustomFieldSettingDto>())
        {
            // A stored setting whose entity type has no default row is dropped and never shown; a
            // duplicate entity type overwrites the earlier one.
            var setting = Settings.FirstOrDefault(x => x.EntityType == settingDto.EntityType);
            if (setting != null)
            {
                // The row now edits the stored DTO itself, so changes to DisplayOnPdf or
                // IsRequired go into the same object that SaveModelAsync sends.
                setting.Model = settingDto;
                setting.Selected = true;
            }
        }
        // Returns true after a successful base initialization, whether or not a record was loaded.
        return true;
    }

    /// <summary>
    /// Builds one row per document area in display order. Column-level areas cannot be required,
    /// and most of them can be shown on the PDF.
    /// </summary>
    private void InitDefaultSettings()
    {
        // Twenty-one rows are added. Nine rows set neither flag, counting the unnamed Customer
        // row. Ten column rows set both CanNotBeRequired and CanDisplayOnPdf, and the Item and
        // Item List rows set only CanNotBeRequired. Every row starts unticked.
        Settings = new List<CustomFieldSettingViewModel>();
        // Each row is resolved from the dependency locator and then given a new model that holds
        // only its entity type.
        var varSaleOrderInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varSaleOrderInfoField.Model = new() { EntityType = BusinessObjectType.ClientOrder };
        varSaleOrderInfoField.OverrideName = "Sale Order Info";
        Settings.Add(varSaleOrderInfoField);

        var varSaleOrderColumnsField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varSaleOrderColumnsField.Model = new() { EntityType = BusinessObjectType.ClientOrderLine };       
        varSaleOrderColumnsField.CanNotBeRequired = true;
        varSaleOrderColumnsField.CanDisplayOnPdf = true;
        varSaleOrderColumnsField.OverrideName = "Sale Order Columns";
        Settings.Add(varSaleOrderColumnsField);

        var varInvoiceInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varInvoiceInfoField.Model = new() { EntityType = BusinessObjectType.Invoice };
        varInvoiceInfoField.OverrideName = "Invoice Info";
        Settings.Add(varInvoiceInfoField);

        var varInvoicesColumnsField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varInvoicesColumnsField.Model = new() { EntityType = BusinessObjectType.InvoiceLine };
        varInvoicesColumnsField.CanNotBeRequired = true;
        varInvoicesColumnsField.CanDisplayOnPdf = true;
        varInvoicesColumnsField.OverrideName = "Invoice Columns";
        Settings.Add(varInvoicesColumnsField);

        var varShipOrderInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varShipOrderInfoField.Model = new() { EntityType = BusinessObjectType.IssueTransaction };
        varShipOrderInfoField.OverrideName = "Ship Order Info";
        Settings.Add(varShipOrderInfoField);

        var varShipOrderColumnsField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varShipOrderColumnsField.Model = new() { EntityType = BusinessObjectType.IssueLine };
        varShipOrderColumnsField.CanNotBeRequired = true;
        varShipOrderColumnsField.OverrideName = "Ship Order Columns";
        varShipOrderColumnsField.CanDisplayOnPdf = true;
        Settings.Add(varShipOrderColumnsField);

        // PickTransaction has no info row; its single row is labelled and flagged as a columns
        // row.
        var varPickOrderInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varPickOrderInfoField.Model = new() { EntityType = BusinessObjectType.PickTransaction };
        varPickOrderInfoField.CanNotBeRequired = true;
        varPickOrderInfoField.CanDisplayOnPdf = true;
        varPickOrderInfoField.OverrideName = "Pick Order Columns";
        Settings.Add(varPickOrderInfoField);

        var varShipmentLoadTrackingInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        // Shipment is the info row here and ShipmentLoadTracking the matching columns row.
        varShipmentLoadTrackingInfoField.Model = new() { EntityType = BusinessObjectType.Shipment };
        varShipmentLoadTrackingInfoField.OverrideName = "Shipment Load Tracking Info";
        Settings.Add(varShipmentLoadTrackingInfoField);

        var varShipmentLoadTrackingColumnsField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varShipmentLoadTrackingColumnsField.Model = new() { EntityType = BusinessObjectType.ShipmentLoadTracking };
        varShipmentLoadTrackingColumnsField.CanNotBeRequired = true;
        varShipmentLoadTrackingColumnsField.CanDisplayOnPdf = true;
        varShipmentLoadTrackingColumnsField.OverrideName = "Shipment Load Tracking Columns";
        Settings.Add(varShipmentLoadTrackingColumnsField);

        var varItemReceiptInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varItemReceiptInfoField.Model = new() { EntityType = BusinessObjectType.ReceiptTransaction };
        varItemReceiptInfoField.OverrideName = "Item Receipt Info";
        Settings.Add(varItemReceiptInfoField);

        var varItemReceiptColumnsField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varItemReceiptColumnsField.Model = new() { EntityType = BusinessObjectType.ReceiptLine };
        varItemReceiptColumnsField.CanNotBeRequired = true;
        varItemReceiptColumnsField.CanDisplayOnPdf = true;
        varItemReceiptColumnsField.OverrideName = "Item Receipt Columns";
        Settings.Add(varItemReceiptColumnsField);

        var varBillInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varBillInfoField.Model = new() { EntityType = BusinessObjectType.VendorInvoice };
        varBillInfoField.OverrideName = "Bill Info";
        Settings.Add(varBillInfoField);

        var varBillColumnsField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varBillColumnsField.Model = new() { EntityType = BusinessObjectType.VendorInvoiceLine };
        varBillColumnsField.CanNotBeRequired = true;
        varBillColumnsField.CanDisplayOnPdf = true;
        varBillColumnsField.OverrideName = "Bill Columns";
        Settings.Add(varBillColumnsField);

        var varVendorCreditInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varVendorCreditInfoField.Model = new() { EntityType = BusinessObjectType.VendorCredit };
        varVendorCreditInfoField.OverrideName = "Vendor Credit Info";
        Settings.Add(varVendorCreditInfoField);

        var varVendorCreditColumnsField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varVendorCreditColumnsField.Model = new() { EntityType = BusinessObjectType.VendorCreditLine };
        varVendorCreditColumnsField.CanNotBeRequired = true;
        varVendorCreditColumnsField.CanDisplayOnPdf = true;
        varVendorCreditColumnsField.OverrideName = "Vendor Credit Columns";
        Settings.Add(varVendorCreditColumnsField);

        // Customer credits likewise have only a columns row.
        var varCustomerCreditColumnsField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varCustomerCreditColumnsField.Model = new() { EntityType = BusinessObjectType.CustomerCreditLine };
        varCustomerCreditColumnsField.CanNotBeRequired = true;
        varCustomerCreditColumnsField.CanDisplayOnPdf = true;
        varCustomerCreditColumnsField.OverrideName = "Customer Credit Columns";
        Settings.Add(varCustomerCreditColumnsField);

        var varPurchaseOrderInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varPurchaseOrderInfoField.Model = new() { EntityType = BusinessObjectType.Order };
        varPurchaseOrderInfoField.OverrideName = "Purchase Order Info";
        Settings.Add(varPurchaseOrderInfoField);
        var varPurchaseOrderColumnsField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varPurchaseOrderColumnsField.Model = new() { EntityType = BusinessObjectType.OrderLine };
        varPurchaseOrderColumnsField.CanNotBeRequired = true;
        varPurchaseOrderColumnsField.CanDisplayOnPdf = true;
        varPurchaseOrderColumnsField.OverrideName = "Purchase Order Columns";
        Settings.Add(varPurchaseOrderColumnsField);

        // The Item row cannot be required but, unlike the column rows, gets no PDF option.
        var varItemInfoField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varItemInfoField.Model = new() { EntityType = BusinessObjectType.Item };
        varItemInfoField.CanNotBeRequired = true;
        varItemInfoField.OverrideName = "Item Info";
        Settings.Add(varItemInfoField);

        var varItemListField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varItemListField.Model = new() { EntityType = BusinessObjectType.ItemDatabase };
        varItemListField.CanNotBeRequired = true;
        varItemListField.OverrideName = "Item List";
        Settings.Add(varItemListField);

        // This row has no display name set, so it shows the enum name of its entity type.
        var varConsigneeListField = DependencyLocatorBase.Resolve<CustomFieldSettingViewModel>();
        varConsigneeListField.Model = new() { EntityType = BusinessObjectType.Customer };
        Settings.Add(varConsigneeListField);
    }

    /// <summary>
    /// An empty name counts as unique, so the required rule reports it rather than the uniqueness
    /// rule. The call is async void, so a failed server call is not seen by any caller.
    /// </summary>
    async void ValidateNameUnique()
    {
        // Name here is the value already written to Model, so an empty or null name skips the
        // server call.
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
            // Returns before Validate and RaiseCanExecuteChanged, so nothing here runs the rules
            // again for the empty name.
            return;
        }
        // Both the current Id and the name are sent, and the flag is set from the awaited reply.
        IsNameUnique = await _customFieldService.NameUnique(Id, Name);
        // Running the Name rules again lets ServerUniqueRule see the new flag, and refreshing
        // command states lets Save follow the result.
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Adds nothing to the base save; the storing itself happens in SaveModelAsync.
        return await base.Save(window);
    }

    /// <summary>
    /// Stores the field with its selected settings, as the custom dictionary editor does, and
    /// tells the field list.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // Only ticked rows are sent, so rows left at their defaults are not stored. If the service
        // returns false, no message goes out.
        if (!await _customFieldService.Save(Model, Settings.Where(x => x.Selected).Select(x => x.Model).ToList(), false))
        {
            return false;
        }

        // The field list reloads on this message, so the saved field appears there without a
        // manual refresh.
        Messenger.Send(EventMessageTypes.AddOrDeleteField, true);

        return true;
    }
}

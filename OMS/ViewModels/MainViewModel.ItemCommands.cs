/*
 * The partial MainViewModel exposes menu commands that open item, inventory count, tax, task,
 * reference-data, work order and finance screens. Each property returns a DelegateCommand from
 * GetCommand, paired with an action that calls a navigation method on _explorer,
 * _transactionNavigationHelper or _quotingNavigationExplorer. Simple list commands navigate
 * straight away. Other commands first write entries into the shared ViewParams dictionary and only
 * then navigate, so the values are in place by the time the screen is opened. Because ViewParams
 * is shared by every command here, each command that depends on a key assigns it itself rather
 * than relying on an earlier command.
 */
using MireDex.Client.Commands;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Settings;
using OMS.Navigation;
using OMS.Quoting;
using OMS.Quoting.Models;
using OMS.Quoting.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Windows;
using OMS.Models.Schedule;
using OMS.Domain.Models;
using OMS.Shared.Common;
using NavigationParams = OMS.Utils.ViewParamsDefaultKeys;

namespace OMS.ViewModels;

public partial class MainViewModel : BaseViewModel
{
    /// <summary>
    /// GetCommand takes an expression naming the property itself, followed by the action to run,
    /// and every command in this class uses the same shape.
    /// </summary>
    public DelegateCommand ShowInventoryCountListCommand => GetCommand(() => ShowInventoryCountListCommand, () => _explorer.ShowInventoryCountList());
    /// <summary>
    /// This starts a new inventory count order through the transaction helper rather than the
    /// explorer, and the value OpenTransaction returns is not used.
    /// </summary>
    public DelegateCommand ShowNewInventoryCountOrderCommand => GetCommand(() => ShowNewInventoryCountOrderCommand, () => _transactionNavigationHelper.OpenTransaction(BusinessObjectType.InventoryCountOrder));
    /// <summary>
    /// All five item list commands open the same ShowItemsList screen and differ only in the
    /// ItemType stored in the filter model.
    /// </summary>
    public DelegateCommand ShowInventoryItemsCommand => GetCommand(() => ShowInventoryItemsCommand, () =>
    {
        // A new filter model is built on every execution, so one run's filter object is never
        // shared with the next run.
        var inputParam = new ItemFilterModel { Type = ItemType.InventoryItem };
        // The filter is stored under the shared InputFilterParams key before navigating; otherwise
        // the list would find whatever filter was last written there.
        ViewParams[NavigationParams.InputFilterParams] = inputParam;

        _explorer.ShowItemsList();
    });
    /// <summary>
    /// This is the same pattern as the inventory item list, but with ItemType.NonInventoryItem, so
    /// only the type in the filter changes.
    /// </summary>
    public DelegateCommand ShowNonInventoryItemsCommand => GetCommand(() => ShowNonInventoryItemsCommand, () =>
    {
        var inputParam = new ItemFilterModel { Type = ItemType.NonInventoryItem };
        ViewParams[NavigationParams.InputFilterParams] = inputParam;

        _explorer.ShowItemsList();
    });

    /// <summary>
    /// This is the same pattern with ItemType.Service.
    /// </summary>
    public DelegateCommand ShowServiceItemsCommand => GetCommand(() => ShowServiceItemsCommand, () =>
    {
        var inputParam = new ItemFilterModel { Type = ItemType.Service };
        ViewParams[NavigationParams.InputFilterParams] = inputParam;
        _explorer.ShowItemsList();
    });
    /// <summary>
    /// This is the same pattern with ItemType.Group.
    /// </summary>
    public DelegateCommand ShowGroupsCommand => GetCommand(() => ShowGroupsCommand, () =>
    {
        var inputParam = new ItemFilterModel { Type = ItemType.Group };
        ViewParams[NavigationParams.InputFilterParams] = inputParam;
        _explorer.ShowItemsList();
    });
    /// <summary>
    /// This is the same pattern with ItemType.AssemblyItem.
    /// </summary>
    public DelegateCommand ShowAssembliesCommand => GetCommand(() => ShowAssembliesCommand, () =>
    {
        var inputParam = new ItemFilterModel { Type = ItemType.AssemblyItem };
        ViewParams[NavigationParams.InputFilterParams] = inputParam;
        _explorer.ShowItemsList();
    });

    /// <summary>
    /// All five new-item commands open the same BusinessObjectType.Item transaction, and the
    /// "ItemType" entry set first is the only thing that tells them apart.
    /// </summary>
    public DelegateCommand ShowNewInventoryItemCommand => GetCommand(() => ShowNewInventoryItemCommand, () =>
    {
        // The key here is the string literal "ItemType", not a constant from
        // ViewParamsDefaultKeys, so any reader of this value must use the same literal spelling.
        ViewParams["ItemType"] = ItemType.InventoryItem;

        // The discard makes explicit that the value OpenTransaction returns is not awaited or
        // inspected.
        _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item);
    });

    /// <summary>
    /// This is identical to the inventory item command except that it passes
    /// ItemType.NonInventoryItem.
    /// </summary>
    public DelegateCommand ShowNewNonInventoryItemCommand => GetCommand(() => ShowNewNonInventoryItemCommand, () =>
    {
        ViewParams["ItemType"] = ItemType.NonInventoryItem;

        _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item);
    });

    /// <summary>
    /// This is identical except that it passes ItemType.Service.
    /// </summary>
    public DelegateCommand ShowNewServiceItemCommand => GetCommand(() => ShowNewServiceItemCommand, () =>
    {
        ViewParams["ItemType"] = ItemType.Service;

        _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item);
    });

    /// <summary>
    /// This is identical except that it passes ItemType.Group.
    /// </summary>
    public DelegateCommand ShowNewGroupCommand => GetCommand(() => ShowNewGroupCommand, () =>
    {
        ViewParams["ItemType"] = ItemType.Group;

        _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item);
    });

    /// <summary>
    /// This is identical except that it passes ItemType.AssemblyItem.
    /// </summary>
    public DelegateCommand ShowNewAssemblyCommand => GetCommand(() => ShowNewAssemblyCommand, () =>
    {
        ViewParams["ItemType"] = ItemType.AssemblyItem;

        _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item);
    });
    /// <summary>
    /// This opens the print item labels dialog and sets no ViewParams entries.
    /// </summary>
    public DelegateCommand ShowPrintItemLabelsCommand => GetCommand(() => ShowPrintItemLabelsCommand, () => _explorer.ShowPrintItemLabelsDialog());

    public DelegateCommand ShowBulkItemPriceUpdateCommand => GetCommand(() => ShowBulkItemPriceUpdateCommand, () => _explorer.ShowBulkItemPriceUpdate());
    public DelegateCommand ShowCategoryListCommand => GetCommand(() => ShowCategoryListCommand, () => _explorer.ShowCategoryList());

    /// <summary>
    /// Like the other "new" and edit commands below, this sets Id to null before opening the edit
    /// screen, so no existing record id is handed over.
    /// </summary>
    public DelegateCommand ShowNewCategoryCommand => GetCommand(() => ShowNewCategoryCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowCategoryEdit();
    });

    public DelegateCommand ShowBrandListCommand => GetCommand(() => ShowBrandListCommand, () => _explorer.ShowBrandList());

    public DelegateCommand ShowTaxItemListCommand => GetCommand(() => ShowTaxItemListCommand, () => _explorer.ShowTaxItemList());

    /// <summary>
    /// Despite the Edit name, this command clears Id first, so it opens the tax item editor without
    /// an existing record.
    /// </summary>
    public DelegateCommand ShowTaxItemEditCommand => GetCommand(() => ShowTaxItemEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowTaxItemEdit();
    });

    public DelegateCommand ShowTaxCodeListCommand => GetCommand(() => ShowTaxCodeListCommand, () => _explorer.ShowTaxCodeList());

    /// <summary>
    /// This follows the same pattern as the tax item editor: Id is cleared, then the tax code
    /// editor is opened.
    /// </summary>
    public DelegateCommand ShowTaxCodeEditCommand => GetCommand(() => ShowTaxCodeEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowTaxCodeEdit();
    });
    public DelegateCommand ShowTaxCodeSettingsCommand => GetCommand(() => ShowTaxCodeSettingsCommand, () => _explorer.ShowTaxCodeSettings());

    /// <summary>
    /// The explorer method called here is TermsAndConditionsSettingsList, which has no Show prefix.
    /// </summary>
    public DelegateCommand ShowTermsAndConditionsSettingsCommand => GetCommand(() => ShowTermsAndConditionsSettingsCommand, () => _explorer.TermsAndConditionsSettingsList());

    public DelegateCommand ShowNetColorSelectorsCommand => GetCommand(() => ShowNetColorSelectorsCommand, () => _explorer.ShowNetColorSelectorList());

    public DelegateCommand ShowNetColorSelectorEditCommand => GetCommand(() => ShowNetColorSelectorEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowNetColorSelectorEdit();
    });

    /// <summary>
    /// The explorer method called here is DiscountCampaignList, which also has no Show prefix.
    /// </summary>
    public DelegateCommand ShowDiscountCampaignCommand => GetCommand(() => ShowDiscountCampaignCommand, () => _explorer.DiscountCampaignList());


    /// <summary>
    /// The task list and edit commands open the user task type screens.
    /// </summary>
    public DelegateCommand ShowUserTaskListCommand => GetCommand(() => ShowUserTaskListCommand, () => _explorer.ShowUserTaskTypeList());
    public DelegateCommand ShowUserTaskEditCommand => GetCommand(() => ShowUserTaskEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowUserTaskTypeEdit();
    });

    public DelegateCommand ShowManualTaskListCommand => GetCommand(() => ShowManualTaskListCommand, () => _explorer.ShowManualTaskList());
    public DelegateCommand ShowNewManualTaskCommand => GetCommand(() => ShowNewManualTaskCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowManualTaskEdit();
    });          
    /// <summary>
    /// This command opens the approval reason list through ShowApprovalReasonList.
    /// </summary>
    public DelegateCommand ShowAcknowledgementReasonListCommand => GetCommand(() => ShowAcknowledgementReasonListCommand, () => _explorer.ShowApprovalReasonList());
    public DelegateCommand ShowAttentionNeededReasonListCommand => GetCommand(() => ShowAttentionNeededReasonListCommand, () => _explorer.ShowAttentionNeededReasonList());
    public DelegateCommand ShowDeletionReasonListCommand => GetCommand(() => ShowDeletionReasonListCommand, () => _explorer.ShowDeletionReasonList());
    public DelegateCommand ShowPerformerListCommand => GetCommand(() => ShowPerformerListCommand, () => _explorer.ShowPerformerList());
    /// <summary>
    /// Performer, sales representative and unit of measure set editing all use the same pair of
    /// steps: clear Id, then open the editor.
    /// </summary>
    public DelegateCommand ShowPerformerEditCommand => GetCommand(() => ShowPerformerEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowPerformerEdit();
    });
    public DelegateCommand ShowSalesRepresentativeListCommand => GetCommand(() => ShowSalesRepresentativeListCommand, () => _explorer.ShowSalesRepresentativeList());
    public DelegateCommand ShowSalesRepresentativeEditCommand => GetCommand(() => ShowSalesRepresentativeEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowSalesRepresentativeEdit();
    });

    public DelegateCommand ShowUnitOfMeasureSetListCommand => GetCommand(() => ShowUnitOfMeasureSetListCommand, () => _explorer.ShowUnitOfMeasureSetList());
    public DelegateCommand ShowUnitOfMeasureSetEditCommand => GetCommand(() => ShowUnitOfMeasureSetEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowUnitOfMeasureSetEdit();
    });

    public DelegateCommand ShowQuoteRejectionReasonListCommand => GetCommand(() => ShowQuoteRejectionReasonListCommand, () => _explorer.ShowQuoteRejectionReasonList());
    /// <summary>
    /// This is the only edit command that navigates through _quotingNavigationExplorer, even though
    /// the matching list command above uses _explorer.
    /// </summary>
    public DelegateCommand ShowQuoteRejectionReasonEditCommand => GetCommand(() => ShowQuoteRejectionReasonEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _quotingNavigationExplorer.ShowQuoteRejectReason();
    });
    public DelegateCommand ShowDepartmentListCommand => GetCommand(() => ShowDepartmentListCommand, () => _explorer.ShowDepartmentList());
    /// <summary>
    /// The dimension editor is opened with a cleared Id, in the same way as the other editors.
    /// </summary>
    public DelegateCommand ShowDimensionEditCommand => GetCommand(() => ShowDimensionEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowDimensionEdit();
    });
    public DelegateCommand ShowDimensionListCommand => GetCommand(() => ShowDimensionListCommand, () => _explorer.ShowDimensionList());
    public DelegateCommand ShowDriverListCommand => GetCommand(() => ShowDriverListCommand, () => _explorer.ShowDriverList());
    /// <summary>
    /// The driver editor is opened with a cleared Id.
    /// </summary>
    public DelegateCommand ShowDriverEditCommand => GetCommand(() => ShowDriverEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowDriverEdit();
    });
    public DelegateCommand ShowItemClassListCommand => GetCommand(() => ShowItemClassListCommand, () => _explorer.ShowItemClassList());
    /// <summary>
    /// The template list is passed as a method group rather than a lambda, so
    /// ShowWorkOrderTemplatesList must match the command action's signature directly.
    /// </summary>
    public DelegateCommand ShowWorkOrderTemplatesListCommand => GetCommand(() => ShowWorkOrderTemplatesListCommand, _explorer.ShowWorkOrderTemplatesList);
    /// <summary>
    /// Template editing reuses the general ShowWorkOrder screen, and the two ViewParams entries set
    /// first are what set it up for a new template.
    /// </summary>
    public DelegateCommand ShowWorkOrderTemplatesEditCommand => GetCommand(() => ShowWorkOrderTemplatesEditCommand, () =>
    {
        // WorkOrderType.Template is stored under InputParameter so the work order screen receives
        // the template type, not a regular work order type.
        ViewParams[NavigationParams.InputParameter] = WorkOrderType.Template;
        // Id is cleared next, so the screen is given no existing work order to load.
        ViewParams["Id"] = null;
        _explorer.ShowWorkOrder();
    });
    /// <summary>
    /// The station and assembly job lists also pass method groups, so they need methods whose
    /// signature matches the command action directly.
    /// </summary>
    public DelegateCommand ShowWorkOrderStationListCommand => GetCommand(() => ShowWorkOrderStationListCommand, _explorer.ShowWorkOrderStationListWindow);
    /// <summary>
    /// The station editor is opened with a cleared Id, while the station list above is bound
    /// through a method group.
    /// </summary>
    public DelegateCommand ShowWorkOrderStationEditCommand => GetCommand(() => ShowWorkOrderStationEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowWorkOrderStationEditWindow();
    });

    public DelegateCommand ShowAssemblyJobListCommand => GetCommand(() => ShowAssemblyJobListCommand, _explorer.ShowAssemblyJobListWindow);
    /// <summary>
    /// The assembly job editor is opened through a lambda because it must clear Id first, unlike
    /// the assembly job list, which binds its method group directly.
    /// </summary>
    public DelegateCommand ShowAssemblyJobEditCommand => GetCommand(() => ShowAssemblyJobEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowAssemblyJobEdit();
    });
    /// <summary>
    /// This opens the chart of account list; there is no matching edit command in this class.
    /// </summary>
    public DelegateCommand ShowChartOfAccountListCommand => GetCommand(() => ShowChartOfAccountListCommand, () => _explorer.ShowChartOfAccountList());

    /// <summary>
    /// Payment terms, currencies, tags and duty tariffs each have a list command that navigates
    /// directly and an edit command that clears Id before navigating.
    /// </summary>
    public DelegateCommand ShowPaymentTermListCommand => GetCommand(() => ShowPaymentTermListCommand, () => _explorer.ShowPaymentTermList());
    public DelegateCommand ShowPaymentTermEditCommand => GetCommand(() => ShowPaymentTermEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowPaymentTermEdit();
    });

    public DelegateCommand ShowCurrencyListCommand => GetCommand(() => ShowCurrencyListCommand, () => _explorer.ShowCurrencyList());
    public DelegateCommand ShowCurrencyEditCommand => GetCommand(() => ShowCurrencyEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowCurrencyEdit();
    });

    public DelegateCommand ShowTagListCommand => GetCommand(() => ShowTagListCommand, () => _explorer.ShowTagList());
    public DelegateCommand ShowTagEditCommand => GetCommand(() => ShowTagEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowTagEdit();
    });

    /// <summary>
    /// The duty tariff pair closes the class and follows the same list and edit pattern as the
    /// payment term, currency and tag pairs.
    /// </summary>
    public DelegateCommand ShowDutyTariffListCommand => GetCommand(() => ShowDutyTariffListCommand, () => _explorer.ShowDutyTariffList());
    public DelegateCommand ShowDutyTariffEditCommand => GetCommand(() => ShowDutyTariffEditCommand, () =>
    {
        ViewParams["Id"] = null;
        _explorer.ShowDutyTariffEdit();
    });

}

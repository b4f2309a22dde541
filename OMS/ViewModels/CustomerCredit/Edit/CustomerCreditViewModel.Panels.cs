/*
 * Holds the customer credit editor's panel, search, column-visibility and closing logic. The rep
 * and carrier searches page their results into bound collections. Each column rule combines a
 * view-model flag with the matching form builder setting. The sales-history and add-from-invoice
 * panels are coordinated so that a credit in view mode shows an error instead of accepting
 * returns. Every property set through SetProperty marks the credit as Changed. The close paths all
 * funnel through CloseOrder(window, handleEscape), which asks CheckChangedAndQuickSave before the
 * window is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Resources;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.ViewModels.CustomerCredit.DetailedPanels.CostOptions;
using OMS.ViewModels.CustomerCredit.Edit.Panels.CreateVendorCreditPanel.Models;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ChangeCustomerWithRate;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.UserControls.Orders.SaleOrder.Dialogs;


namespace OMS.ViewModels.CustomerCredit.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>,
    IDiscountableOrderModel, IHandleEscOrder, IAskAndQuickSaveViewModel<CustomerCreditModel>
{
    /// <summary>
    /// Enabled only when at least one non-empty line is selected; a null OrderItems gives null from
    /// the ?. chain, and comparing with true turns that into false.
    /// </summary>
    private bool CanLinkToCustomer()
    {
        return OrderItems?.Any(x => !x.IsEmptyItem && x.Selected) == true;
    }

    #region Search reps/carrier

    /// <summary>
    /// A Skip of 0 means a fresh search, so the collection is replaced; a later page is appended to
    /// the existing collection. The result tells whether this page returned any reps.
    /// </summary>
    private async Task<bool> SearchRepByName(SearchFilterModel filter)
    {
        var items = await _salesRepresentativeService.Search(filter.GetNameFilter());
        // Materializes the results once, so the same array feeds both the collection and the Any
        // check.
        var itemsArray = items as SalesRepresentativeDto[] ?? items.ToArray();
        if(filter.Skip == 0)
        {
            SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(itemsArray);
        }
        else
        {
            // Relies on an earlier first-page call having created SalesRepresentatives.
            SalesRepresentatives.AddRange(itemsArray);
        }

        return itemsArray.Any();
    }

    private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
    {
        // Passes an empty carrier-type list along with the name filter.
        var items = await _carrierService.Search(filter.GetNameFilter(), new List<CarrierType>());
        var itemsArray = items as CarrierDto[] ?? items.ToArray();
        if(filter.Skip == 0)
        {
            Carriers = new ObservableRangeCollection<CarrierDto>(itemsArray);
        }
        else
        {
            Carriers.AddRange(itemsArray);
        }

        return itemsArray.Any();
    }

    #endregion

    #region Fields visibility

    /// <summary>
    /// Every column rule below follows one pattern: the feature flag must be on, and the form
    /// builder setting must say to display it. A missing setting at any level makes the ?. chain
    /// null, which hides the column.
    /// </summary>
    private bool ShowAreaColumn()
    {
        return ShowArea && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Area?.DisplayOnUi == true;
    }

    private bool ShowBrandColumn()
    {
        return UseBrands && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Brand?.DisplayOnUi == true;
    }

    private bool ShowCategoryColumn()
    {
        return UseCategories && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Category?.DisplayOnUi == true;
    }

    private bool ShowUnitPerCaseColumn()
    {
        // Item-level case and pallet settings use a display selector instead of DisplayOnUi; the
        // column is shown only when a selected option has type Both.
        return UseCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Both) == true;
    }

    private bool ShowNumOfCasesColumn()
    {
        return UseCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Both) == true;
    }

    private bool ShowCasePerPalletColumn()
    {
        return UseCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Both) == true;
    }

    private bool ShowNumOfPalletsColumn()
    {
        return UseCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Both) == true;
    }

    private bool ShowOriginalQtyColumn()
    {
        return HasLinkedInvoiceItems && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.OriginalQty?.DisplayOnUi == true;
    }

    private bool ShowPreviouslyReturnedColumn()
    {
        return HasLinkedInvoiceItems && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.PreviouslyReturned?.DisplayOnUi == true;
    }

    private bool ShowUomColumn()
    {
        return HasUom && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.UOM?.DisplayOnUi == true;
    }

    private bool ShowItemCostColumn()
    {
        return NotTrackableInventoryOrder && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.ItemCost?.DisplayOnUi == true;
    }

    private bool ShowTotalCostColumn()
    {
        return NotTrackableInventoryOrder && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.TotalCost?.DisplayOnUi == true;
    }

    private bool ShowItemLocationColumn()
    {
        // The opposite of the two cost columns: location is shown only when the order tracks
        // inventory.
        return !NotTrackableInventoryOrder && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Location?.DisplayOnUi == true;
    }
    private bool ShowTaxColumn()
    {
        return ShowTax && _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Tax?.DisplayOnUi == true;
    }
    #endregion

    #region Invoice item history

    private void ViewInvoiceItemHistory()
    {
        CaptureSalesHistoryLinkTarget();
        // Hides the add-from-invoice panel first, so the history panel is not shown alongside it.
        AddFromInvoiceDetailedPanelViewModel.IsVisiblePanel = false;
        InvoiceItemHistoryDetailedPanelViewModel.Show(BuildSalesHistoryInputModel());
    }

    private bool CanViewInvoiceItemHistory()
    {
        return SelectedCustomer != null;
    }

    #endregion

    #region Item price history

    private void ViewItemPriceHistory(CustomerCreditItemViewModel item)
    {
        // A null item leaves the item and unit of measure ids null, so the panel gets only the
        // customer.
        var inputParams = new VendorPriceHistoryPanelInputParams
        {
            ItemId = item?.SelectedItem?.Id,
            CustomerId = SelectedCustomer?.Id,
            UnitOfMeasureId = item?.SelectedUnitOfMeasure?.Id,
            IsCustomerFlow = true,
        };
        PriceHistoryDetailedPanelViewModel.ShowTabMode(inputParams);
    }

    #endregion

    private void ShowLastCustomerSold()
    {
        var inputQueryParams = new CustomerLastSoldDetailedPanelInputModel
        {
            Customer = SelectedCustomer,
            IsOrderEdit = true,
            IsNotGrouped = true,
            UomType = UnitOfMeasureBusinessObjectType.CustomerCredit,
        };
        CustomerLastSoldDetailedPanelViewModel.Show(inputQueryParams);
    }

    /// <summary>
    /// Adding from invoices needs a customer and an editable credit.
    /// </summary>
    private bool CanShowAddFromInvoice()
    {
        return IsView == false &&
               SelectedCustomer != null;
    }

    private void ShowAddFromInvoice()
    {
        ShowAddFromInvoice(null);
    }

    /// <summary>
    /// Opens the add-from-invoice panel for this credit and its customer, searching with the
    /// given text.
    /// </summary>
    private void ShowAddFromInvoice(string initialSearchTerm)
    {
        // Model and customer ids may be null on a new or customer-less credit; the panel receives
        // them as they are.
        AddFromInvoiceDetailedPanelViewModel.Show(new AddFromInvoice.AddFromInvoiceDetailedPanelInputModel
        {
            CustomerCreditId = Model?.Id,
            CustomerId = SelectedCustomer?.Id,
            InitialSearchTerm = initialSearchTerm
        });
    }

    /// <summary>
    /// The sales history query of the credit's customer, preselecting the link target's item or,
    /// without one, the current line's item.
    /// </summary>
    private OMS.ViewModels.Item.DetailedPanels.List.InvoiceItemHistoryInputModel BuildSalesHistoryInputModel()
    {
        // Preselection order: with a link target on item 5 and the current line on item 7, item 5
        // is preselected; with no target, item 7 is; with neither, nothing is.
        return new OMS.ViewModels.Item.DetailedPanels.List.InvoiceItemHistoryInputModel
        {
            CustomerId = SelectedCustomer?.Id,
            CreditId = Model?.Id,
            PreselectItemId = _salesHistoryLinkTarget?.SelectedItem?.Id ?? SelectedOrderItem?.SelectedItem?.Id
        };
    }

    private void ShowSalesHistoryPanel()
    {
        // An already open history panel is left as is and not queried again.
        if(InvoiceItemHistoryDetailedPanelViewModel.IsVisiblePanel)
        {
            return;
        }

        InvoiceItemHistoryDetailedPanelViewModel.Show(BuildSalesHistoryInputModel());
    }

    /// <summary>
    /// Returns false when the credit is editable, so the caller goes on. In view mode it opens the
    /// history and add-from-invoice panels with the deleted-credit error and returns true to stop
    /// the change.
    /// </summary>
    private bool BlockReturnMutationIfNotEditable()
    {
        if(!IsView)
        {
            return false;
        }

        ShowSalesHistoryPanel();
        AddFromInvoiceDetailedPanelViewModel.IsVisiblePanel = true;
        AddFromInvoiceDetailedPanelViewModel.ErrorMessage = Resources.Dictionary.v_creditDeletedCannotBeChanged;

        return true;
    }

    private void ReturnItemsFromSalesHistory()
    {
        // The link target is captured before the view-mode check, so even the blocked path
        // preselects the right item in the history panel.
        CaptureSalesHistoryLinkTarget();

        if(BlockReturnMutationIfNotEditable())
        {
            return;
        }

        // Null Invoices means the panel was never loaded, so it is opened with a full input model;
        // otherwise it is only made visible again and keeps its loaded state.
        if(AddFromInvoiceDetailedPanelViewModel.Invoices == null)
        {
            ShowAddFromInvoice();
            return;
        }

        AddFromInvoiceDetailedPanelViewModel.IsVisiblePanel = true;
    }

    private async Task CreateVendorCredit()
    {
        // Filter eligible items: qty > 0, not damaged, can be returned, not fully allocated
        var eligibleItems = OrderItems
            .Where(x => !x.IsEmptyItem &&
                        !(x is CustomerCreditGroupFooterItemViewModel) &&
                        x.Qty > 0 &&
                        !(x.IsDamaged) &&
                        x.CanBeReturnedToVendor &&
                        x.AllocatedInventoriesQty < x.Qty)
            .ToList();

        // No eligible lines means no dialog is opened.
        if(eligibleItems.Count == 0)
        {
            return;
        }

        var items = GetItems(eligibleItems);

        await CreateVendorCreditPanelViewModel.ShowDialog(items);

        // The dialog hands back its result through ViewParams under "OutputParameter"; when no
        // result is stored there, CreateVendorCreditResult keeps its previous value.
        if(!ViewParams.HasValue<CreateVendorCreditPanelResult>("OutputParameter"))
        {
            return;
        }

        CreateVendorCreditResult = ViewParams.Get<CreateVendorCreditPanelResult>("OutputParameter");
    }

    private bool CanCreateVendorCredit()
    {
        // A null or empty line list disables the command whatever CreateVendorCreditVisibility
        // says.
        if(OrderItems == null || !OrderItems.Any())
        {
            return false;
        }

        return CreateVendorCreditVisibility;
    }

    private async void ShowCostSourceSelection(CustomerCreditItemViewModel item)
    {
        // Lines without a chosen item cannot have a cost source, so the panel is not opened for
        // them.
        if(item == null || item.IsEmptyItem || item.SelectedItem?.Id == null)
        {
            return;
        }

        await CostSourceSelectionPanel.InitializeAsync(
            item.ParentViewModel.Model.Id,
            item.SelectedItem.Id.Value,
            item.SelectedItem.Name,
            item.ParentViewModel.Model.ReturnDate,
            item.CustomerCreditCostSourceDto);

        // The line's cost source changes only when the panel approves an option; the chosen option
        // is converted to a DTO and stored on the line.
        CostSourceSelectionPanel.SetApproveCallback(selectedOption =>
        {
            item.CustomerCreditCostSourceDto = selectedOption.ToDto();
        });

        CostSourceSelectionPanel.Show();
    }

    private async Task UpdateTermsAndConditions()
    {
        if(SelectedCustomer?.Id is null)
        {
            return;
        }

        // Company data is looked up by customer, the optional sales rep and the credit business
        // type.
        var model = await _companySettingsProvider.LoadCompanyDataByCustomer(SelectedCustomer.Id.Value, SalesRepresentative?.Id, BusinessObjectType.CustomerCredit);

        // A missing model or empty terms keep the current TermsAndConditions.
        if(model is not null && !string.IsNullOrEmpty(model.TermsAndConditions))
        {
            TermsAndConditions = model.TermsAndConditions;
        }
    }

    private async Task<bool?> ShowChangeCustomerWithRateDialog(string oldCustomerName, string newCustomerName)
    {
        var parameters = new ChangeCustomerWithRateInputParam
        {
            OldCustomerName = oldCustomerName,
            NewCustomerName = newCustomerName,
        };
        var result = await new DialogControl<ChangeCustomerWithRateOutputParam>(typeof(ChangeCustomerWithRateControl)).ShowDialog(parameters);
        // Null when the dialog returns no output, which lets the caller tell a dismissed dialog
        // apart from a yes or no answer.
        return result?.ChangeRate;
    }

    protected override bool CloseWindowInternal()
    {
        // Starts the close without awaiting it and reports true at once; whether the window really
        // closes is decided later by the save prompt inside CloseOrder.
        CloseOrder(null, false).Forget();
        return true;
    }

    /// <summary>
    /// This returns false when the close fails or only hides a showing panel. The attachment panel is
    /// hidden only when CloseOrder succeeded and the panel was showing.
    /// </summary>
    public async Task<bool> CloseOrder(IBaseChildControl window)
    {
        if(!await CloseOrder(window, false))
        {
            return false;
        }

        if(AttachFilesList.IsDetailedPanelShowing)
        {
            AttachFilesList.IsDetailedPanelShowing = false;
            return false;
        }

        return true;
    }

    public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape)
    {
        // With escape handling, an open attachment panel is closed first and the window stays
        // open.
        if (handleEscape && EscapeHandle()) return false;

        // Cancel or a failed save keeps the window open.
        if (!await CheckChangedAndQuickSave())
            return false;

        // The window is closed as a cancel once changes have been saved or discarded.
        NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = true });

        return true;
    }

    protected override async Task<bool> CloseMdi(IBaseChildControl window)
    {
        if(!await CloseOrder(window, false))
        {
            return false;
        }

        // Teardown runs only after the close succeeded, so a cancelled prompt leaves the view
        // model intact.
        DestroyInternal();
        base.OnWindowClosing();
        return true;
    }

    public bool EscapeHandle()
    {
        if(AttachFilesList.IsVisiblePanel)
        {
            AttachFilesList.IsVisiblePanel = false;

            return true;
        }

        return false;
    }

    protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj,
        object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        // Changed is set after every call unless SuppressPropertyChange is on, whatever result the
        // base returned.
        if (!SuppressPropertyChange) Changed = true;

        return result;
    }

    public bool Changed { get; set; }

    async Task<bool> SavePromptedChanges()
    {
        // A saved credit goes through the full save, where a non-null result counts as success;
        // any other status is saved as a draft.
        if (Status == CustomerCreditStatus.Saved) return await SaveInternal() != null;

        return await SaveDraftInternal(false, true);
    }

    public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false)
    {
        // The default message depends on whether the prompt comes from printing or emailing; it is
        // chosen even when nothing changed.
        if (string.IsNullOrWhiteSpace(message)) message = isPrintingOrEmailing ? Resources.Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing : Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosing;
        // Without changes no prompt is shown and the caller may proceed.
        if (!Changed) return true;

        var result = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);
        // Cancel stops the caller and No lets it proceed without saving; only Yes falls through to
        // the checks and the save.
        switch (result)
        {
            case MessageBoxResult.Cancel:
                return false;
            case MessageBoxResult.No:
                return true;
        }

        // Checks run in order: customer, then at least one non-empty line, then CanSave. Each
        // failure shows its message and returns false, keeping Changed set.
        if (SelectedCustomer == null)
        {
            _messageDialog.Show(Dictionary.CustomerFieldIsRequired);
            return false;
        }

        if (OrderItems.All(x => x.IsEmptyItem))
        {
            _messageDialog.Show(Resources.Dictionary.m_atleastOneItemMustBeAddedErrorMessage, MessageType.Warning);
            return false;
        }

        if (!CanSave(null))
        {
            _messageDialog.Show(Resources.Dictionary.m_InvalidModel);
            return false;
        }

        if (!await SavePromptedChanges()) return false;

        // Cleared only after a successful save, so a failed save prompts again next time.
        Changed = false;
        return true;
    }
}

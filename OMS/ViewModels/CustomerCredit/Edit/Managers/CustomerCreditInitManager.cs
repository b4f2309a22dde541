/*
 * Loads a customer credit into a CustomerCreditViewModel so the editor can show it. Company
 * settings are copied onto the view model first; then a stored credit is fetched by id, or a new
 * draft is built with a generated number. Custom field data is attached to the model, and the
 * stored lines become row view models with grouped lines ordered under their group. An empty entry
 * line, the attachment list, a filtered grid view and the transaction panel are wired in that
 * order, and totals are refreshed last. LoadCustomDataAsync needs viewModel.Model set before it
 * runs, because it writes into that model.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.TransactionPanel;
using OMS.Domain.Models.CustomerCredit;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.CustomerCredit.Edit.Managers;

public class CustomerCreditInitManager(
    LoggerFactory logger,
    CompanySettingsProvider companySettingsProvider,
    Remote.Services.Orders.CustomerCredit.CustomerCreditService customerCreditService,
    BrandService brandService,
    CategoryService categoryService,
    WarehouseService warehouseService,
    OMS.Core.Managers.SyncEntityManager syncEntityManager,
    Remote.Services.Customer.CustomerService customerService,
    DynamicDictionaryService dynamicDictionaryService,
    SalesRepresentativeService salesRepresentativeService,
    CustomFieldService customFieldService)
    : BaseViewModelManager<CustomerCreditViewModel>
{
    /// <summary>
    /// Returns true when either setting is on, and false only when both are off.
    /// </summary>
    public bool ResolveDefaultVisibleInfoPanel(CompanySettingsDto settings)
    {
        return settings.CustomerCreditSalesRepIsMandatory || settings.ExtendedHeaderViewOnSalesOrderByDefault;
    }

    /// <summary>
    /// Loads the credit with the given id, or a new credit when id is null, into the view model:
    /// the settings that shape the editor, the header, the lines with their group rows, an empty
    /// entry line and the transaction panel. Returns false when a stored credit cannot be loaded.
    /// </summary>
    public async Task<bool> Init(CustomerCreditViewModel viewModel, long? id)
    {
        // The settings are copied onto the view model before any line view model is built below.
        var settings = await companySettingsProvider.Get();
        viewModel.CompanySettings = settings;
        viewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated = settings.DoNotRecalculateQtyAfterUnitPerCaseUpdated;
        viewModel.SupportTax = settings.SupportTax;
        viewModel.UseBrands = settings.CustomerUseBrands;
        viewModel.UseCategories = settings.CustomerUseCategories;
        viewModel.UseCases = settings.CustomerUseCases;
        viewModel.UsePallets = settings.CustomerUsePallets;
        viewModel.AutomaticallyRoundUpQty = settings.AutomaticallyRoundUpQty;
        viewModel.ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
        viewModel.ShowTax = settings.ShowTaxOnTransactions;

        CustomerCreditModel model;
        if (id.HasValue)
        {
            // A null result counts as not found. The method returns false here with the settings
            // already applied but Model, the lines and the panels left as they were.
            model = await customerCreditService.Get(id.Value);
            if (model == null)
            {
                return false;
            }
        }
        else
        {
            // The customer comes from InitCustomerModel, which can be null, and GenerateNumber is
            // awaited before the draft exists.
            model = new CustomerCreditModel
            {
                IsNew = true,
                Status = CustomerCreditStatus.Draft,
                ReturnDate = DateTime.Now,
                Customer = viewModel.InitCustomerModel,
                Number = await customerCreditService.GenerateNumber(),
                Notes = new System.Collections.ObjectModel.ObservableCollection<OMS.Domain.Models.Note.OrderNoteModel>()
            };
        }

        viewModel.Model = model;
        viewModel.Id = model.Id;
        // IsNew follows whether the model has an Id, not the model's own IsNew flag.
        viewModel.IsNew = !model.Id.HasValue;
        // A deleted credit opens for viewing only.
        viewModel.IsView = model.IsDeleted;

        // This must follow the Model assignment above, since the loaded data is stored on
        // viewModel.Model.
        await LoadCustomDataAsync(viewModel);

        // A null line list is treated as empty, so a new credit starts with no rows before
        // CheckAddNewEmptyOrderItem runs.
        viewModel.OrderItems = new ObservableRangeCollection<CustomerCreditItemViewModel>(
            await InitItems(model.OrderItems ?? new List<CustomerCreditItemModel>(), viewModel));
        viewModel.CheckAddNewEmptyOrderItem();

        viewModel.AttachFilesList.StorageSourceType = StorageSourceType.CustomerCredit;
        viewModel.AttachFilesList.SourceId = viewModel.Id;
        // The attachment load is not awaited; it continues while the rest of Init runs. For a new
        // credit, SourceId is null here.
        viewModel.AttachFilesList.Initialize().Forget();

        // GetDefaultView returns the collection's shared default view, so FilterItems applies
        // wherever that default view is used.
        var itemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(viewModel.OrderItems);
        itemsView.Filter = viewModel.FilterItems;
        viewModel.OrderItemsView = itemsView;

        // Removed first so a reload does not attach the handler twice.
        viewModel.TransactionPanel.Initialized.Remove(TransactionPanel_Initialized);
        viewModel.TransactionPanel.Initialized.Add(TransactionPanel_Initialized);
        await viewModel.TransactionPanel.Initialize();
        // Delivery totals and the UOM, total and vendor-credit updates run only after the lines
        // and the transaction panel have been initialized.
        await viewModel.InitDeliveryTotals();

        viewModel.UpdateUom();
        viewModel.UpdateTotal();
        viewModel.UpdateCanCreateVendorCredit();
        return true;
    }

    /// <summary>
    /// Builds the grid rows: a group line is followed by its footer and its sub-lines are placed
    /// under it, in their stored order; every other line is a plain row.
    /// </summary>
    private static async Task<List<CustomerCreditItemViewModel>> InitItems(IList<CustomerCreditItemModel> items, CustomerCreditViewModel viewModel)
    {
        var result = new List<CustomerCreditItemViewModel>();

        foreach (var orderItem in items)
        {
            // A line with a null Item is never a group line; it becomes a sub-line if it has a
            // GroupId and a plain row otherwise.
            if (orderItem.Item?.Type == ItemType.Group)
            {
                var groupVm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerCreditGroupItemViewModel>();
                groupVm.ParentViewModel = viewModel;
                await groupVm.Initialize();
                groupVm.Map(orderItem, orderItem.Item);
                result.Add(groupVm);

                var footerVm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerCreditGroupFooterItemViewModel>();
                footerVm.ParentViewModel = viewModel;
                footerVm.HeaderItem = groupVm;
                groupVm.FooterItem = footerVm;
                await footerVm.Initialize();
                result.Add(footerVm);
            }
            else if (orderItem.GroupId != null)
            {
                var subVm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerCreditGroupSubItemViewModel>();
                subVm.ParentViewModel = viewModel;
                await subVm.Initialize();
                subVm.Map(orderItem, orderItem.Item);

                // Only rows already built are searched, so a sub-line listed before its group is
                // added at the end as a plain position with no HeaderItem.
                var header = result.OfType<CustomerCreditGroupItemViewModel>().FirstOrDefault(x => x.Id == orderItem.GroupId);
                if (header == null)
                {
                    result.Add(subVm);
                    continue;
                }

                subVm.HeaderItem = header;
                header.GroupItems.Add(subVm);
                // The sub-line goes after the group's last line, before its footer.
                var lastOfGroup = (CustomerCreditItemViewModel)header.GroupItems.Where(x => x != subVm).LastOrDefault() ?? header;
                // Example: with result [G, F], the first sub-line S1 finds no other group items,
                // so lastOfGroup is G at index 0 and the list becomes [G, S1, F]. A second
                // sub-line S2 then follows S1, giving [G, S1, S2, F].
                result.Insert(result.IndexOf(lastOfGroup) + 1, subVm);
                // Header and footer amounts are recalculated after every attached sub-line, not
                // once per group.
                header.UpdateFooterAndHeaderAmount(false);
            }
            else
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerCreditItemViewModel>();
                vm.ParentViewModel = viewModel;
                await vm.Initialize();
                vm.Map(orderItem, orderItem.Item);
                result.Add(vm);
            }
        }

        return result;
    }

    /// <summary>
    /// Senders that are not a TransactionPanelViewModel, or whose parent is not a
    /// CustomerCreditViewModel, are ignored.
    /// </summary>
    private async void TransactionPanel_Initialized(object sender, System.EventArgs e)
    {
        if (sender is TransactionPanelViewModel transactionViewModel)
        {
            if (transactionViewModel.ParentViewModel is not CustomerCreditViewModel viewModel)
            {
                return;
            }

            // ParentId and Customer are set before the refresh is awaited. ItemName is set only
            // after the refresh completes.
            transactionViewModel.ParentId = viewModel.Model.Id;
            transactionViewModel.Customer = viewModel.SelectedCustomer;
            await viewModel.TransactionPanel.RefreshDataAsync(initNew: true);
            transactionViewModel.OrderInfo.ItemName = viewModel.Model.Number;
        }
    }

    protected async Task LoadCustomDataAsync(CustomerCreditViewModel viewModel)
    {
        // The custom data is loaded for the CustomerCredit business object type, and the awaited
        // result replaces any CustomDataInfoModel already on the model.
        var customDataTask = customFieldService.LoadParentOrderItemCustomData(BusinessObjectType.CustomerCredit);

        viewModel.Model.CustomDataInfoModel = await customDataTask;
    }
}

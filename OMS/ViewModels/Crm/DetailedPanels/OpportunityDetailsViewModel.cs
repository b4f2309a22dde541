/*
 * Shows and edits one brand opportunity in a detail panel. InitData reads the opportunity id from
 * the panel parameter, loads the opportunity through the service and appends its notes from the
 * note factory. NoteList is the factory's own collection, so the add and delete note commands
 * change the same list the view binds to. Save asks for confirmation of the status change before
 * it persists. Creating a sale order goes through a dialog whose callback has the server create
 * the order and then opens it. An edited-sale-order message reloads the opportunity by MainId, and
 * ClearDataInternal resets the panel state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Client.Data;
using OMS.Domain.Models;
using OMS.Domain.Models.Crm;
using OMS.Domain.Models.Note;
using OMS.Helpers;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.BrandOpportunity;
using OMS.Models.Shared.Contact;
using OMS.Models.Shared.Crm;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.Storage;
using OMS.Quoting;
using OMS.Remote.Services.BrandOpportunity;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Crm.Brand;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Email.Models;
using OMS.ViewModels.CrmInventoryOverview;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Crm.Opportunities;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.Crm.DetailedPanels;

public class OpportunityDetailsViewModel : DetailedPanelViewModel<BrandOpportunityDto>
{
    private readonly BrandOpportunityService _brandOpportunityService;
    private readonly CustomerService _customerService;
    private readonly NoteFactory _notesFactory;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private OpportunityDetailTabMenu _selectedTab;
    private List<SheetInfo> _priceSheetItems;

    private WeakReferenceEx<OpportunitiesListViewModel>
        _parentViewModel;

    private IList<BrandOpportunityStatus> _statuses;
    private ObservableCollection<AttachFileViewModel> _files;
    /// <summary>
    /// Set back to null by ClearDataInternal.
    /// </summary>
    protected long? LastSaleOrderId { get; set; }

    /// <summary>
    /// Id of the opportunity the panel was shown for.
    /// </summary>
    protected long? MainId { get; set; }


    #region Properties

    public OpportunityDetailsViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, BrandOpportunityService brandOpportunityService,
        CustomerService customerService, ITransactionNavigationHelper transactionNavigationHelper, NoteFactory notesFactory)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _brandOpportunityService = brandOpportunityService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _notesFactory = notesFactory;
        _customerService = customerService;
    }

    /// <summary>
    /// The sale order command starts CreateSaleOrder as fire-and-forget, because that method is
    /// async void.
    /// </summary>
    public DelegateCommand CreateSaleOrderCommand => GetCommand(() => CreateSaleOrderCommand, CreateSaleOrder);

    public DelegateCommand OpenRelatedOrderCommand =>
        GetCommand<DelegateCommand, RecentTransactionItemDto>(() => OpenRelatedOrderCommand, OpenRelatedOrder);

    /// <summary>
    /// The note commands pass their parameter straight to the note factory, which owns NoteList.
    /// </summary>
    public DelegateCommand AddNoteCommand => GetCommand<DelegateCommand, string>(() => AddNoteCommand, _notesFactory.AddNote);

    public DelegateCommand DeleteNoteCommand => GetCommand<DelegateCommand, NoteShortModel>(() => DeleteNoteCommand, _notesFactory.DeleteNote);

    /// <summary>
    /// The getter returns null when no parent has been set.
    /// </summary>
    public OpportunitiesListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<OpportunitiesListViewModel>(value);
    }

    /// <summary>
    /// Customer and Brand return null when the model has no customer or brand.
    /// </summary>
    public string Customer => Model.Customer?.DisplayName;

    public string Brand => Model.Brand?.Name;


    public IList<BrandOpportunityStatus> Statuses => _statuses;

    /// <summary>
    /// The setter replaces the factory's collection, so the view and the factory always share one
    /// instance.
    /// </summary>
    public ObservableRangeCollection<NoteShortModel> NoteList
    {
        get => _notesFactory.NoteList;
        set => _notesFactory.NoteList = value;
    }


    /// <summary>
    /// SetProperty writes the value into Model.Status. Save reads it back to build the confirmation
    /// text.
    /// </summary>
    public BrandOpportunityStatus SelectedStatus { get => Model.Status; set => SetProperty(() => SelectedStatus, () => Model.Status, Model, value); }

    public string Request => Model.RequestMessage;
    public string Response => Model.ResponseMessage;

    public OpportunityDetailTabMenu SelectedTab => _selectedTab;

    public List<SheetInfo> PriceSheetItems => _priceSheetItems;
    public ObservableCollection<AttachFileViewModel> Files => _files;

    public IList<RecentTransactionItemDto> RelatedOrders => Model.RelatedOrders;

    #endregion

    #region Protected Methods

    #region Internal

    protected override void AttachEvents()
    {
        base.AttachEvents();
        // Every CRMOpportunitySaleOrderEdited message reloads the opportunity through
        // UpdateSaleOrder.
        Messenger.Register<long?>(EventMessageTypes.CRMOpportunitySaleOrderEdited, UpdateSaleOrder, this);
    }


    /// <inheritdoc />
    protected override async Task InitData(object param)
    {
        // The enum member whose value is 0 is left out, so it cannot be chosen as a status.
        _statuses = Enum.GetValues<BrandOpportunityStatus>().Where(x => x != 0).ToList();
        // The parameter must be a boxed long. Any other value leaves MainId null, and the next
        // line then throws InvalidOperationException.
        MainId = param as long?;

        Model = await _brandOpportunityService.GetById(MainId.Value);

        // If the service returned no model, null is passed as the owner id.
        var notes = await _notesFactory.LoadNotes(BusinessObjectType.BrandOpportunity, Model?.Id);
        // AddRange appends to the current list. Notes from an earlier load stay in it unless
        // ClearDataInternal has first swapped in an empty collection.
        NoteList.AddRange(notes);
    }


    protected override void ClearDataInternal()
    {
        _statuses = null;
        LastSaleOrderId = null;
        _selectedTab = OpportunityDetailTabMenu.General;
        // A new empty collection is assigned through the setter, so the note factory gets it as
        // well.
        NoteList = new ObservableRangeCollection<NoteShortModel>();
    }

    /// <inheritdoc />
    protected override async Task Save()
    {
        // The && short-circuits. Answering No skips the service call, and base.Save runs only when
        // the service reports success.
        if (await DXMessageBoxHelper.ShowYesNoDialog("Save", $"Are you sure you want to change the status to {SelectedStatus.GetEnumDescription()}?")
            && await _brandOpportunityService.Save(Model))
        {
            await base.Save();
        }
    }

    #endregion

    #endregion

    #region Private Methods

    #region Command Methods

    /// <summary>
    /// The method is async void, so an exception after the first await is not returned to the
    /// command that called it.
    /// </summary>
    private async void CreateSaleOrder()
    {
        // The customer is loaded again by id for its type and invoice address. The null-forgiving
        // casts throw if the opportunity has no customer or the customer has no id.
        var customer = await _customerService.Get((long)Model!.Customer!.Id!);
        var customerType = customer.Type;

        var customerName = $"{customer.Name} {customer.InvoiceAddress?.Address}";

        // The supplier account type comes from casting the customer to BrandCustomerShortDto. A
        // customer of another runtime type, or one without an account type, makes this throw.
        OrderBrandInfoBase orderBrandInfo = new SaleOrderBrandInfo
        {
            Brand = (BrandShortDto)Model!.Brand!,
            BrandSupplierAccountType = (CustomerBrandSupplierAccountType)((BrandCustomerShortDto)Model.Customer!)
                .BrandSupplierAccount!.Type!
        };

        // The dialog gets a callback rather than an order, so CreateEmptySaleOrder runs only if
        // the dialog calls it.
        var dialog = new LastSaleOrderHandlerDialogViewModel(() => CreateEmptySaleOrder(customerName, orderBrandInfo));

        dialog.LastSaleOrderAddedMessage = nameof(EventMessageTypes.CRMOpportunitySaleOrderAdded);

        // This takes the id of the first related order that is a sale order, or the default value
        // when there is none.
        dialog.OrderId = (from items in Model.RelatedOrders
            where items.BusinessObjectType == BusinessObjectType.SaleOrder
            select items.Id).FirstOrDefault();
        dialog.RelatedOrderId = Model.Id;

        // Offer type and packaging method are copied from the opportunity's existing sale order.
        // Both stay null when it has none.
        var orderBrandInfoEditModel = new OrderBrandInfoDialogEditModel
        {
            OrderBrandInfo = orderBrandInfo,
            OfferType = (OrderOfferType?)Model.SaleOrder?.OfferType,
            PackagingMethod = (OrderPackagingMethod?)Model.SaleOrder?.PackagingMethod
        };

       await dialog.Show(false, customerType, orderBrandInfoEditModel);
    }

    /// <summary>
    /// Has the server make the sale order of this opportunity and opens it.
    /// </summary>
    private async Task CreateEmptySaleOrder(string customerName, OrderBrandInfoBase orderBrandInfo)
    {
        // The server creates the order from the opportunity id, which must be set. The returned id
        // is then opened as a sale order transaction.
        var saleOrderId = await _brandOpportunityService.CreateSaleOrder(Model!.Id!.Value);
        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, saleOrderId);
    }

    private void OpenRelatedOrder(RecentTransactionItemDto dto)
    {
        _transactionNavigationHelper.OpenTransaction(dto.BusinessObjectType, dto.Id);
    }


    private async void UpdateSaleOrder(long? saleOrderId)
    {
        // The whole model is fetched again by MainId, so related orders and status show the
        // server's current state.
        Model = await _brandOpportunityService.GetById(MainId!.Value);
    }

    /// <summary>
    /// Initialize runs before the parent and the file model are set on the resolved view model.
    /// </summary>
    private AttachFileViewModel CreateFileViewModel(FileModel file)
    {
        var fileViewModel = DependencyLocatorBase.DependencyContainer.Resolve<AttachFileViewModel>();
        fileViewModel.Initialize();
        fileViewModel.ParentViewModel = this;
        fileViewModel.Model = file;
        fileViewModel.UseSmallIcons = true;
        return fileViewModel;
    }

    #endregion

    #endregion

}

/*
 * Edits the form-builder settings as one FormBuilderSettingsModel split across many child section
 * view models, each owning one section of it. On open, InitializeInternal reads the
 * MeasurementOfArea dictionary to set ShowArea and AreaName, initializes every child in turn, and
 * then calls LoadData. LoadData clears the provider cache, fetches the settings and hands each
 * child its section, using a new empty section model when the fetched one is null. Saving reverses
 * the flow: SaveModelAsync copies each child's GetModel result back into Model and sends the whole
 * model to the settings service. While the screen is attached it listens to the cache-clear hub,
 * and each notice reruns LoadData and then raises RaiseDisplayNameEvent. Cancel clears the
 * provider cache.
 */
using OMS.ViewModels.Core.Base;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Remote.Hubs.Interfaces;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.View.Core.UserControls.Base;
using System;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Settings.FormBuilder;

/// <summary>
/// Root view model of the form-builder settings screen. It holds one child view model per form
/// section and feeds each child its part of FormBuilderSettingsModel.
/// </summary>
public class
    FormBuilderSettingsViewModel : EditViewModel<FormBuilderSettingsModel>, IFormBuilderSettingsViewModel
{
    #region Private Properties

    /// <summary>
    /// Raised after a cache-clear reload so that views can refresh their display names. The weak
    /// event means subscribers do not keep this view model alive.
    /// </summary>
    private readonly FastSmartWeakEvent<EventHandler> _raiseDisplayNameEvent = new();
    /// <summary>
    /// Used only by SaveModelAsync to send the assembled model to the server. Loading goes through
    /// _formBuilderSettingsProvider instead, so reads and writes take separate paths.
    /// </summary>
    private readonly ISettingsService _settingsService;
    /// <summary>
    /// The cached source of the settings. LoadData and Cancel both call Clean on it, so the
    /// Get(true) call in LoadData, the only read in this class, always follows a cleared cache.
    /// </summary>
    private readonly FormBuilderSettingsProvider _formBuilderSettingsProvider;
    /// <summary>
    /// The source of the cache-clear notice. AttachEvents adds the handler and DestroyInternal
    /// removes it through this same reference, so both calls reach the same hub instance.
    /// </summary>
    private readonly IClearCompanySettingsHub _clearCompanySettingsHub;
    /// <summary>
    /// Queried once per InitializeInternal for the MeasurementOfArea dictionary. That result alone
    /// decides ShowArea and AreaName.
    /// </summary>
    private readonly DynamicDictionaryService _dynamicDictionaryService;

    /// <summary>
    /// Backing fields for the child section view models. They are filled from the constructor
    /// arguments and read by InitializeInternal, LoadData and SaveModelAsync. A child swapped in
    /// later through a public setter is not initialized by this class unless InitializeInternal
    /// runs again, and it gets no ParentViewModel.
    /// </summary>
    private IItemFormBuilderSettingsViewModel _item;
    private IItemListFormBuilderSettingsViewModel _itemList;
    private IItemEditFormBuilderSettingsViewModel _itemEdit;
    private IItemUploadFormBuilderSettingsViewModel _itemUpload;
    private ISaleOrderFormBuilderSettingsViewModel _saleOrder;
    private IPointOfSaleFormBuilderSettingsViewModel _pointOfSale;
    private IShipOrderFormBuilderSettingsViewModel _shipOrder;
    private IShippingScheduleFormBuilderSettingsViewModel _shippingSchedule;
    private IPurchaseOrderFormBuilderSettingsViewModel _purchaseOrder;
    private IItemReceiptFormBuilderSettingsViewModel _itemReceipt;
    private IAssemblyOrderFormBuilderSettingsViewModel _assemblyOrder;
    private IPickOrderFormBuilderSettingsViewModel _pickOrder;
    private IInvoiceFormBuilderSettingsViewModel _invoice;
    private IInvoiceCostFormBuilderSettingsViewModel _invoiceCost;
    private IPaymentLinkInvoiceQuickViewFormBuilderSettingsViewModel _paymentLinkInvoiceQuickView;
    private ICustomerCreditFormBuilderSettingsViewModel _customerCredit;
    private IWorkOrderFormBuilderSettingsViewModel _workOrder;
    private ILabelsFormBuilderSettingsViewModel _labels;
    private IPalletLabelFormBuilderSettingsViewModel _palletLabel;
    private IEcommerceShipOrderLabelFormBuilderSettingsViewModel _ecommerceShipOrderLabel;
    private IGenericLabelFormBuilderSettingsViewModel _genericLabel;
    private IInventoryOverviewFormBuilderSettingsViewModel _inventoryOverview;
    private IInventoryAdjustmentFormBuilderSettingsViewModel _inventoryAdjustment;
    private ISaleOrderCostFormBuilderSettingsViewModel _saleOrderCost;
    private ISaleOrderPackingSlipPaymentTermPdfSettingsViewModel _saleOrderPackingSlipPaymentTermPdf;
    private IItemReceiptScanFormBuilderSettingsViewModel _itemReceiptScan;
    private IManagePalletLotFormBuilderSettingsViewModel _manageLotPallet;
    private ILeadEditFormBuilderSettingsViewModel _leadEdit;
    private ILeadListFormBuilderSettingsViewModel _leadList;
    private IBillPaymentEditFormBuilderSettingsViewModel _billPaymentEdit;
    private ISendEmailFormBuilderSettingsViewModel _sendEmail;
    private IDocumentTagsFormBuilderSettingsViewModel _documentTags;
    private ILocationTagsFormBuilderSettingsViewModel _locationTags;

    #endregion

    #region Constructor

    /// <summary>
    /// Every child view model arrives through injection, and none is created here. The base
    /// constructor receives only the validation, view-parameter, navigation and messenger services.
    /// The argument order differs from the property order, so match arguments by name, not
    /// position, when adding a section.
    /// </summary>
    public FormBuilderSettingsViewModel(
        IValidationManager validationManager,
        ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        ISettingsService settingsService,
        FormBuilderSettingsProvider formBuilderSettingsProvider,
        IClearCompanySettingsHub clearCompanySettingsHub,
        DynamicDictionaryService dynamicDictionaryService,
        IItemFormBuilderSettingsViewModel itemFormBuilderSettingsViewModel,
        IItemListFormBuilderSettingsViewModel itemListFormBuilderSettingsViewModel,
        IItemEditFormBuilderSettingsViewModel itemEditFormBuilderSettingsViewModel,
        IItemUploadFormBuilderSettingsViewModel itemUploadFormBuilderSettingsViewModel,
        ISaleOrderFormBuilderSettingsViewModel saleOrderFormBuilderSettingsViewModel,
        IShipOrderFormBuilderSettingsViewModel shipOrderFormBuilderSettingsViewModel,
        IShippingScheduleFormBuilderSettingsViewModel scheduleFormBuilderSettingsViewModel,
        IPurchaseOrderFormBuilderSettingsViewModel purchaseOrderFormBuilderSettingsViewModel,
        IItemReceiptFormBuilderSettingsViewModel itemReceiptFormBuilderSettingsViewModel,
        IAssemblyOrderFormBuilderSettingsViewModel assemblyOrderFormBuilderSettingsViewModel,
        IItemReceiptScanFormBuilderSettingsViewModel itemReceiptScanFormBuilderSettingsViewModel,
        IPickOrderFormBuilderSettingsViewModel pickOrderFormBuilderSettingsViewModel,
        IInvoiceFormBuilderSettingsViewModel invoiceFormBuilderSettingsViewModel,
        ICustomerCreditFormBuilderSettingsViewModel customerCreditFormBuilderSettingsViewModel,
        IWorkOrderFormBuilderSettingsViewModel workOrderFormBuilderSettingsViewModel,
        ILabelsFormBuilderSettingsViewModel labelsFormBuilderSettingsViewModel,
        IPalletLabelFormBuilderSettingsViewModel palletLabelFormBuilderSettingsViewModel,
        IInventoryOverviewFormBuilderSettingsViewModel inventoryOverview,
        IInventoryAdjustmentFormBuilderSettingsViewModel inventoryAdjustmentFormBuilderSettingsViewModel,
        IEcommerceShipOrderLabelFormBuilderSettingsViewModel ecommerceShipOrderLabelFormBuilderSettingsViewModel,
        IGenericLabelFormBuilderSettingsViewModel genericLabelFormBuilderSettingsViewModel,
        ISaleOrderCostFormBuilderSettingsViewModel saleOrderCost,
        ISaleOrderPackingSlipPaymentTermPdfSettingsViewModel saleOrderPackingSlipPaymentTermPdf,
        IInvoiceCostFormBuilderSettingsViewModel invoiceCost,
        IPaymentLinkInvoiceQuickViewFormBuilderSettingsViewModel paymentLinkInvoiceQuickView,
        ILeadEditFormBuilderSettingsViewModel leadEdit, ILeadListFormBuilderSettingsViewModel leadList,
        IPointOfSaleFormBuilderSettingsViewModel pointOfSaleFormBuilderSettingsViewModel,
        IManagePalletLotFormBuilderSettingsViewModel managePalletLotFormBuilderSettingsViewModel,
        IBillPaymentEditFormBuilderSettingsViewModel billPaymentEditFormBuilderSettingsViewModel,
        ISendEmailFormBuilderSettingsViewModel sendEmailFormBuilderSettingsViewModel,
        IDocumentTagsFormBuilderSettingsViewModel documentTagsFormBuilderSettingsViewModel,
        ILocationTagsFormBuilderSettingsViewModel locationTagsFormBuilderSettingsViewModel
    ) : base(validationManager, viewParams, navigationManager,
        messenger)
    {
        // The four services are only stored here and not called. Any work that needs the server or
        // the dictionaries begins in InitializeInternal.
        _settingsService = settingsService;
        _formBuilderSettingsProvider = formBuilderSettingsProvider;
        _clearCompanySettingsHub = clearCompanySettingsHub;
        _dynamicDictionaryService = dynamicDictionaryService;

        // Children are assigned through their properties rather than their fields. Each setter
        // only writes its backing field, so both paths have the same effect.
        Item = itemFormBuilderSettingsViewModel;
        ItemList = itemListFormBuilderSettingsViewModel;
        ItemEdit = itemEditFormBuilderSettingsViewModel;
        ItemUpload = itemUploadFormBuilderSettingsViewModel;
        SaleOrder = saleOrderFormBuilderSettingsViewModel;
        // Only some children receive ParentViewModel, namely sale order, ship order, shipping
        // schedule, pick order, invoice, customer credit, purchase order, item receipt, assembly
        // order and document tags. The others never get a back-reference to this screen.
        SaleOrder.ParentViewModel = this;
        PointOfSale = pointOfSaleFormBuilderSettingsViewModel;
        ShipOrder = shipOrderFormBuilderSettingsViewModel;
        ShipOrder.ParentViewModel = this;
        ShippingSchedule = scheduleFormBuilderSettingsViewModel;
        ShippingSchedule.ParentViewModel = this;
        PickOrder = pickOrderFormBuilderSettingsViewModel;
        PickOrder.ParentViewModel = this;
        Invoice = invoiceFormBuilderSettingsViewModel;
        Invoice.ParentViewModel = this;
        CustomerCredit = customerCreditFormBuilderSettingsViewModel;
        CustomerCredit.ParentViewModel = this;
        PurchaseOrder = purchaseOrderFormBuilderSettingsViewModel;
        PurchaseOrder.ParentViewModel = this;
        ItemReceipt = itemReceiptFormBuilderSettingsViewModel;
        ItemReceipt.ParentViewModel = this;
        AssemblyOrder = assemblyOrderFormBuilderSettingsViewModel;
        AssemblyOrder.ParentViewModel = this;
        ItemReceiptScan = itemReceiptScanFormBuilderSettingsViewModel;
        ManageLotPallet = managePalletLotFormBuilderSettingsViewModel;
        WorkOrder = workOrderFormBuilderSettingsViewModel;
        Labels = labelsFormBuilderSettingsViewModel;
        PalletLabel = palletLabelFormBuilderSettingsViewModel;
        EcommerceShipOrderLabel = ecommerceShipOrderLabelFormBuilderSettingsViewModel;
        GenericLabel = genericLabelFormBuilderSettingsViewModel;
        InventoryOverview = inventoryOverview;
        InventoryAdjustment = inventoryAdjustmentFormBuilderSettingsViewModel;
        SaleOrderCost = saleOrderCost;
        SaleOrderPackingSlipPaymentTermPdf = saleOrderPackingSlipPaymentTermPdf;
        InvoiceCost = invoiceCost;
        PaymentLinkInvoiceQuickView = paymentLinkInvoiceQuickView;
        LeadEdit = leadEdit;
        LeadList = leadList;
        BillPaymentEdit = billPaymentEditFormBuilderSettingsViewModel;
        SendEmail = sendEmailFormBuilderSettingsViewModel;
        DocumentTags = documentTagsFormBuilderSettingsViewModel;
        DocumentTags.ParentViewModel = this;
        LocationTags = locationTagsFormBuilderSettingsViewModel;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Exposes the weak event object itself instead of add/remove accessors, so subscribers
    /// register on the returned instance. In this class it is raised only from
    /// CleanFromBuilderCache.
    /// </summary>
    public FastSmartWeakEvent<EventHandler> RaiseDisplayNameEvent => _raiseDisplayNameEvent;

    /// <summary>
    /// Each section property is a plain get/set over its field and raises no change notification. A
    /// view bound to one of these properties does not see a replacement through this setter alone.
    /// </summary>
    public IItemFormBuilderSettingsViewModel Item
    {
        get => _item;
        set => _item = value;
    }

    public IItemListFormBuilderSettingsViewModel ItemList
    {
        get => _itemList;
        set => _itemList = value;
    }

    public IItemEditFormBuilderSettingsViewModel ItemEdit
    {
        get => _itemEdit;
        set => _itemEdit = value;
    }

    public IItemUploadFormBuilderSettingsViewModel ItemUpload
    {
        get => _itemUpload;
        set => _itemUpload = value;
    }

    public ISaleOrderFormBuilderSettingsViewModel SaleOrder
    {
        get => _saleOrder;
        set => _saleOrder = value;
    }

    public ISaleOrderCostFormBuilderSettingsViewModel SaleOrderCost
    {
        get => _saleOrderCost;
        set => _saleOrderCost = value;
    }
    
    public ISaleOrderPackingSlipPaymentTermPdfSettingsViewModel SaleOrderPackingSlipPaymentTermPdf {
        get => _saleOrderPackingSlipPaymentTermPdf; set => _saleOrderPackingSlipPaymentTermPdf = value;
    }

    public IPointOfSaleFormBuilderSettingsViewModel PointOfSale
    {
        get => _pointOfSale;
        set => _pointOfSale = value;
    }

    public IShipOrderFormBuilderSettingsViewModel ShipOrder
    {
        get => _shipOrder;
        set => _shipOrder = value;
    }

    public IShippingScheduleFormBuilderSettingsViewModel ShippingSchedule
    {
        get => _shippingSchedule;
        set => _shippingSchedule = value;
    }

    public IPurchaseOrderFormBuilderSettingsViewModel PurchaseOrder { get => _purchaseOrder; set => _purchaseOrder = value; }

    public IAssemblyOrderFormBuilderSettingsViewModel AssemblyOrder { get => _assemblyOrder; set => _assemblyOrder = value; }

    public IItemReceiptFormBuilderSettingsViewModel ItemReceipt { get => _itemReceipt; set => _itemReceipt = value; }

    public IItemReceiptScanFormBuilderSettingsViewModel ItemReceiptScan {
        get => _itemReceiptScan; set => _itemReceiptScan = value;
    }

    /// <summary>
    /// The property is named ManageLotPallet, but LoadData and SaveModelAsync map it to
    /// Model.ManagePalletLot. The word order differs between the view model and the model, so a
    /// search by one name misses the other.
    /// </summary>
    public IManagePalletLotFormBuilderSettingsViewModel ManageLotPallet {
        get => _manageLotPallet; set => _manageLotPallet = value;
    }

    public IPickOrderFormBuilderSettingsViewModel PickOrder
    {
        get => _pickOrder;
        set => _pickOrder = value;
    }

    public IInvoiceFormBuilderSettingsViewModel Invoice
    {
        get => _invoice;
        set => _invoice = value;
    }

    public IInvoiceCostFormBuilderSettingsViewModel InvoiceCost
    {
        get => _invoiceCost;
        set => _invoiceCost = value;
    }

    public IPaymentLinkInvoiceQuickViewFormBuilderSettingsViewModel PaymentLinkInvoiceQuickView
    {
        get => _paymentLinkInvoiceQuickView;
        set => _paymentLinkInvoiceQuickView = value;
    }

    public ICustomerCreditFormBuilderSettingsViewModel CustomerCredit
    {
        get => _customerCredit;
        set => _customerCredit = value;
    }

    public IWorkOrderFormBuilderSettingsViewModel WorkOrder
    {
        get => _workOrder;
        set => _workOrder = value;
    }

    public ILabelsFormBuilderSettingsViewModel Labels
    {
        get => _labels;
        set => _labels = value;
    }

    public IPalletLabelFormBuilderSettingsViewModel PalletLabel
    {
        get => _palletLabel;
        set => _palletLabel = value;
    }

    public IEcommerceShipOrderLabelFormBuilderSettingsViewModel EcommerceShipOrderLabel
    {
        get => _ecommerceShipOrderLabel;
        set => _ecommerceShipOrderLabel = value;
    }

    public IGenericLabelFormBuilderSettingsViewModel GenericLabel
    {
        get => _genericLabel;
        set => _genericLabel = value;
    }

    public IInventoryOverviewFormBuilderSettingsViewModel InventoryOverview
    {
        get => _inventoryOverview;
        set => _inventoryOverview = value;
    }

    public IInventoryAdjustmentFormBuilderSettingsViewModel InventoryAdjustment
    {
        get => _inventoryAdjustment;
        set => _inventoryAdjustment = value;
    }

    public ILeadEditFormBuilderSettingsViewModel LeadEdit
    {
        get => _leadEdit;
        set => _leadEdit = value;
    }

    public ILeadListFormBuilderSettingsViewModel LeadList
    {
        get => _leadList;
        set => _leadList = value;
    }
    
    public IBillPaymentEditFormBuilderSettingsViewModel BillPaymentEdit
    {
        get => _billPaymentEdit;
        set => _billPaymentEdit = value;
    }

    public ISendEmailFormBuilderSettingsViewModel SendEmail
    {
        get => _sendEmail;
        set => _sendEmail = value;
    }
    
    public IDocumentTagsFormBuilderSettingsViewModel DocumentTags
    {
        get => _documentTags;
        set => _documentTags = value;
    }

    public ILocationTagsFormBuilderSettingsViewModel LocationTags
    {
        get => _locationTags;
        set => _locationTags = value;
    }
    
    /// <summary>
    /// Set only during InitializeInternal. A later cache-clear reload does not recompute ShowArea
    /// or AreaName.
    /// </summary>
    public bool ShowArea { get; set; }
    /// <summary>
    /// Holds the Name of the MeasurementOfArea dictionary when ShowArea is true. Otherwise this
    /// class leaves it at its default of null.
    /// </summary>
    public string AreaName { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Runs once when the screen opens. Every child view model is initialized before LoadData, so
    /// each one is ready when SetModel hands it its section; moving LoadData earlier would push
    /// models into children that have not finished their own setup. The base initialization runs
    /// last, after Model has been assigned.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        // The area column is shown only when the MeasurementOfArea dictionary exists and has at
        // least one item. A null dictionary, null Items or an empty list all leave ShowArea false
        // and AreaName unset.
        var dynamicDictionaryMeasurement =
            await _dynamicDictionaryService.Get(DynamicDictionaryType.MeasurementOfArea);

        // Example: a dictionary whose Items holds 3 entries sets AreaName to its Name and ShowArea
        // to true. A dictionary whose Items is empty or null passes this outer test but fails the
        // inner one.
        if (dynamicDictionaryMeasurement is not null)
        {
            // The null-conditional turns a null Items into a null count, and a null int? compared
            // with > 0 is false in C#. This single test therefore rejects both a missing list and
            // an empty one.
            if (dynamicDictionaryMeasurement.Items?.Count > 0)
            {
                AreaName = dynamicDictionaryMeasurement.Name;
                ShowArea = true;
            }
        }

        // Children are awaited one at a time in this order, not in parallel. A child whose
        // Initialize throws stops the remaining children, skips LoadData and the base call, and
        // the exception propagates out of InitializeInternal.
        await Item.Initialize();
        await ItemList.Initialize();
        await ItemEdit.Initialize();
        await ItemUpload.Initialize();
        await SaleOrder.Initialize();
        await SaleOrderCost.Initialize();
        await SaleOrderPackingSlipPaymentTermPdf.Initialize();
        await PointOfSale.Initialize();
        await ShipOrder.Initialize();
        await ShippingSchedule.Initialize();
        await PurchaseOrder.Initialize();
        await ItemReceipt.Initialize();
        await AssemblyOrder.Initialize();
        await ItemReceiptScan.Initialize();
        await ManageLotPallet.Initialize();
        await PickOrder.Initialize();
        await Invoice.Initialize();
        await InvoiceCost.Initialize();
        await PaymentLinkInvoiceQuickView.Initialize();
        await CustomerCredit.Initialize();
        await WorkOrder.Initialize();
        await Labels.Initialize();
        await PalletLabel.Initialize();
        await EcommerceShipOrderLabel.Initialize();
        await GenericLabel.Initialize();
        await InventoryOverview.Initialize();
        await InventoryAdjustment.Initialize();
        await LeadEdit.Initialize();
        await LeadList.Initialize();
        await BillPaymentEdit.Initialize();
        await SendEmail.Initialize();
        await DocumentTags.Initialize();
        await LocationTags.Initialize();

        await LoadData();

        // The result is whatever the base initialization reports, since this method adds no
        // failure result of its own. Apart from exceptions, a false can only come from this call.
        return await base.InitializeInternal();
    }

    /// <summary>
    /// Cancelling clears the cached settings before the base class closes the window. Any edits
    /// held in the provider's cached model are therefore dropped, and the next open fetches fresh
    /// data from the server.
    /// </summary>
    protected override void Cancel(BaseChildControl window)
    {
        _formBuilderSettingsProvider.Clean();
        base.Cancel(window);
    }

    /// <summary>
    /// Returns the base result unchanged. A failed validation yields false, and any extra work
    /// added after saving belongs after the early return so it runs only when the save succeeded.
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl window)
    {
        var isValid = await base.Save(window);

        if (isValid is false)
            return false;

        return isValid;
    }

    /// <summary>
    /// Takes each tab's model, then stores the settings on the server.
    /// </summary>
    protected override Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // Each child's GetModel result replaces the matching section reference on Model, in the
        // same order LoadData handed them out. A section added to the model needs a line here as
        // well as in LoadData. Otherwise Model keeps the section it held after loading, and that
        // child's GetModel is never consulted.
        Model.Item = Item.GetModel();
        Model.ItemList = ItemList.GetModel();
        Model.ItemEdit = ItemEdit.GetModel();
        Model.ItemUpload = ItemUpload.GetModel();
        Model.SaleOrder = SaleOrder.GetModel();
        Model.SaleOrderCost = SaleOrderCost.GetModel();
        Model.SaleOrderPackingSlipPaymentTermPdf = SaleOrderPackingSlipPaymentTermPdf.GetModel();
        Model.PointOfSale = PointOfSale.GetModel();
        Model.ShipOrder = ShipOrder.GetModel();
        Model.ShippingSchedule = ShippingSchedule.GetModel();
        Model.PurchaseOrder = PurchaseOrder.GetModel();
        Model.ItemReceipt = ItemReceipt.GetModel();
        Model.AssemblyOrder = AssemblyOrder.GetModel();
        Model.ItemReceiptScan = ItemReceiptScan.GetModel();
        Model.ManagePalletLot = ManageLotPallet.GetModel();
        Model.PickOrder = PickOrder.GetModel();
        Model.Invoice = Invoice.GetModel();
        Model.InvoiceCost = InvoiceCost.GetModel();
        Model.PaymentLinkInvoiceQuickView = PaymentLinkInvoiceQuickView.GetModel();
        Model.CustomerCredit = CustomerCredit.GetModel();
        Model.WorkOrder = WorkOrder.GetModel();
        Model.Labels = Labels.GetModel();
        Model.PalletLabel = PalletLabel.GetModel();
        Model.EcommerceShipOrderLabel = EcommerceShipOrderLabel.GetModel();
        Model.GenericLabel = GenericLabel.GetModel();
        Model.InventoryOverview = InventoryOverview.GetModel();
        Model.InventoryAdjustment = InventoryAdjustment.GetModel();
        Model.LeadEdit = LeadEdit.GetModel();
        Model.LeadList = LeadList.GetModel();
        Model.BillPaymentEdit = BillPaymentEdit.GetModel();
        Model.SendEmail = SendEmail.GetModel();
        Model.DocumentTags = DocumentTags.GetModel();
        Model.LocationTags = LocationTags.GetModel();
        // The task is returned without being awaited, so its result is the settings service's
        // result. Any exception surfaces when the caller awaits it. If a cache-clear reload
        // finished before this point, Model and every child's section have already been replaced
        // by freshly fetched ones.
        return _settingsService.SaveFormBuilderSettings(Model);
    }

    /// <summary>
    /// The subscription is added here and removed in DestroyInternal; the two calls must stay
    /// paired. If the removal is lost, the hub keeps calling reloads on a screen that has already
    /// been destroyed.
    /// </summary>
    protected override void AttachEvents()
    {
        // The handler is a method group on this instance. The delegate built here and the one
        // built in DestroyInternal therefore refer to the same method and the same target.
        _clearCompanySettingsHub.CleanFromBuilderCacheEvent.Add(CleanFromBuilderCacheEventHandler);
        base.AttachEvents();
    }

    /// <summary>
    /// Unsubscribes from the hub before the base teardown runs, so no reload can start while the
    /// base class is releasing its state.
    /// </summary>
    protected override void DestroyInternal()
    {
        _clearCompanySettingsHub.CleanFromBuilderCacheEvent.Remove(CleanFromBuilderCacheEventHandler);
        base.DestroyInternal();
    }

    /// <summary>
    /// Only the event args are forwarded. The sender is dropped, and e travels through
    /// CleanFromBuilderCache to RaiseDisplayNameEvent unchanged.
    /// </summary>
    private void CleanFromBuilderCacheEventHandler(object sender, EventArgs e)
    {
        // Event handlers cannot be awaited, so the reload is started and detached with Forget. Its
        // failures do not surface to the hub that raised the event, and several cache-clear
        // messages arriving close together can start overlapping reloads.
        CleanFromBuilderCache(e).Forget();
    }

    /// <summary>
    /// Reloads the settings after the server reports that the cache was cleared, then raises
    /// RaiseDisplayNameEvent with the same event args, so listeners refresh their display names
    /// only after the new models are set.
    /// </summary>
    private async Task CleanFromBuilderCache(EventArgs e)
    {
        // This is the same LoadData used at open time. It clears the provider, refetches, and
        // replaces Model and every child's section. It does not rerun any child's Initialize.
        await LoadData();

        // Reached only if LoadData completes without throwing. If it throws, the exception stays
        // inside the task detached by Forget, and listeners receive no event.
        RaiseDisplayNameEvent.Raise(this, e);
    }

    /// <summary>
    /// Shared by InitializeInternal and CleanFromBuilderCache. It dereferences every child property
    /// without a null check, so every section must be assigned before it runs.
    /// </summary>
    private async Task LoadData()
    {
        // The provider cache is cleared before the fetch so that a reload after a cache-clear
        // message, or a reopen after an earlier session, never reuses a stale copy. Get is then
        // called with true, and a null result falls back to an empty settings model, so Model is
        // never null after this method.
        _formBuilderSettingsProvider.Clean();
        var settings = await _formBuilderSettingsProvider.Get(true);

        // Example: if the provider returns a model whose Item section is null, Model is that
        // returned object, and Item below receives a new ItemFormBuilderSettingsModel. That new
        // object is not written back, so Model.Item stays null until SaveModelAsync copies the
        // child's model into it.
        Model = settings ?? new FormBuilderSettingsModel();

        //item
        Item.SetModel(Model.Item ?? new ItemFormBuilderSettingsModel());

        //item list
        ItemList.SetModel(Model.ItemList ?? new ItemListFormBuilderSettingsModel());

        ItemEdit.SetModel(Model.ItemEdit ?? new ItemEditFormBuilderSettingsModel());

        ItemUpload.SetModel(Model.ItemUpload ?? new ItemUploadFormBuilderSettingsModel());

        SaleOrder.SetModel(Model.SaleOrder ?? new SaleOrderFormBuilderSettingsModel());
        
        SaleOrderCost.SetModel(Model.SaleOrderCost ?? new SaleOrderCostFormBuilderSettingsModel());
        
        SaleOrderPackingSlipPaymentTermPdf.SetModel(Model.SaleOrderPackingSlipPaymentTermPdf ?? new SaleOrderPackingSlipPaymentTermPdfSettingsModel());

        PointOfSale.SetModel(Model.PointOfSale ?? new PointOfSaleFormBuilderSettingsModel());

        ShipOrder.SetModel(Model.ShipOrder ?? new ShipOrderFormBuilderSettingsModel());

        ShippingSchedule.SetModel(Model.ShippingSchedule ?? new ShippingScheduleFormBuilderSettingsModel());

        PurchaseOrder.SetModel(Model.PurchaseOrder ?? new PurchaseOrderFormBuilderSettingsModel());

        ItemReceipt.SetModel(Model.ItemReceipt ?? new ItemReceiptFormBuilderSettingsModel());

        AssemblyOrder.SetModel(Model.AssemblyOrder ?? new AssemblyOrderFormBuilderSettingsModel());

        ItemReceiptScan.SetModel(Model.ItemReceiptScan ?? new ItemReceiptScanFormBuilderSettingsModel());

        ManageLotPallet.SetModel(Model.ManagePalletLot ?? new ManagePalletLotFormBuilderSettingsModel());

        PickOrder.SetModel(Model.PickOrder ?? new PickOrderFormBuilderSettingsModel());

        Invoice.SetModel(Model.Invoice ?? new InvoiceFormBuilderSettingsModel());

        InvoiceCost.SetModel(Model.InvoiceCost ?? new InvoiceCostFormBuilderSettingsModel());

        PaymentLinkInvoiceQuickView.SetModel(Model.PaymentLinkInvoiceQuickView ?? new PaymentLinkInvoiceQuickViewFormBuilderSettingsModel());

        CustomerCredit.SetModel(Model.CustomerCredit ?? new CustomerCreditFormBuilderSettingsModel());

        WorkOrder.SetModel(Model.WorkOrder ?? new WorkOrderFormBuilderSettingsModel());

        Labels.SetModel(Model.Labels ?? new LabelsFormBuilderSettingsModel());

        PalletLabel.SetModel(Model.PalletLabel ?? new PalletLabelFormBuilderSettingsModel());

        EcommerceShipOrderLabel.SetModel(
            Model.EcommerceShipOrderLabel ?? new EcommerceShipOrderLabelFormBuilderSettingsModel());

        GenericLabel.SetModel(Model.GenericLabel ?? new GenericLabelFormBuilderSettingsModel());

        InventoryOverview.SetModel(Model.InventoryOverview ?? new InventoryOverviewFormBuilderSettingsModel());

        InventoryAdjustment.SetModel(Model.InventoryAdjustment ?? new InventoryAdjustmentFormBuilderSettingsModel());

        LeadEdit.SetModel(Model.LeadEdit ?? new LeadEditFormBuilderSettingsModel());

        LeadList.SetModel(Model.LeadList ?? new LeadListFormBuilderSettingsModel());

        BillPaymentEdit.SetModel(Model.BillPaymentEdit ?? new BillPaymentEditFormBuilderSettingsModel());

        SendEmail.SetModel(Model.SendEmail ?? new SendEmailFormBuilderSettingsModel());
        
        DocumentTags.SetModel(Model.DocumentTags ?? new DocumentTagsFormBuilderSettingsModel());

        // The notification loop that follows runs only after every section has been set. Its
        // as-cast skips any child that is not a NotificationObject instead of throwing, so such a
        // child raises no property changes.
        LocationTags.SetModel(Model.LocationTags ?? new LocationTagsFormBuilderSettingsModel());

        // Each section filled its fields in its Initialize and here, after the tabs bound it, so
        // each announces its properties once the load ends.
        foreach (var section in new object[]
                 {
                     Item, ItemList, ItemEdit, ItemUpload, SaleOrder, SaleOrderCost, SaleOrderPackingSlipPaymentTermPdf,
                     PointOfSale, ShipOrder, ShippingSchedule, PurchaseOrder, ItemReceipt, AssemblyOrder, ItemReceiptScan,
                     ManageLotPallet, PickOrder, Invoice, InvoiceCost, PaymentLinkInvoiceQuickView, CustomerCredit, WorkOrder,
                     Labels, PalletLabel, EcommerceShipOrderLabel, GenericLabel, InventoryOverview, InventoryAdjustment,
                     LeadEdit, LeadList, BillPaymentEdit, SendEmail, DocumentTags, LocationTags,
                 })
        {
            (section as NotificationObject)?.RaisePropertiesChanged();
        }
    }

    #endregion
}

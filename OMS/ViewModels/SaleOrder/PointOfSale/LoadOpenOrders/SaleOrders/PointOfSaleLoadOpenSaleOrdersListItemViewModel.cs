/*
 * Backs one row of a point-of-sale list of open sale orders by wrapping a SaleOrderListItemModel
 * and exposing its fields as mostly read-only properties. The row keeps a weak link to its parent
 * list and tells that list when the row's selection changes through the Selected property. Its SMS
 * and email commands follow the same path. Each one fetches the full order and builds a
 * SendEmailModel, then stores it with an "IsSms" flag in the shared view params before opening
 * PosSendEmailOrSmsDialog. A non-null dialog result makes the parent's own parent refresh its sale
 * orders.
 */
namespace OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders.SaleOrders;
using Dictionary = OMS.Resources.Dictionary;

using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Base.Security;
using OMS.Domain.Enums;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Notes;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public class PointOfSaleLoadOpenSaleOrdersListItemViewModel : NotificationObject<SaleOrderListItemModel>, IBaseListItemModel
{
    #region Private Fields

    /// <summary>
    /// Shared key/value store: the commands write "IsSms" and "SendEmailModel" here just before
    /// creating the dialog, and ShowDialog itself receives null, so these entries are how the order
    /// reaches the dialog.
    /// </summary>
    private readonly ViewParams _viewParams;
    private readonly SaleOrderService _saleOrderService;
    private readonly SecurityManager _securityManager;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private bool _isAvailableOrder;
    private bool _selected;
    /// <summary>
    /// The parent list is held through a WeakReferenceEx wrapper rather than a direct reference,
    /// and the getter yields null while no parent has been set.
    /// </summary>
    private WeakReferenceEx<PointOfSaleLoadOpenSaleOrdersListViewModel> _parentViewModel;

    #endregion

    public PointOfSaleLoadOpenSaleOrdersListItemViewModel(ViewParams viewParams, SaleOrderService saleOrderService,
        SecurityManager securityManager, SaleOrderPrintService saleOrderPrintService)
    {
        _viewParams = viewParams;
        _saleOrderService = saleOrderService;
        _securityManager = securityManager;
        _saleOrderPrintService = saleOrderPrintService;
    }

    #region Commands

    /// <summary>
    /// Each command wraps the matching private method, and the lambda names the property the
    /// command belongs to.
    /// </summary>
    public SimpleAsyncDelegateCommand SendSmsCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SendSmsCommand, SendSms);

    public SimpleAsyncDelegateCommand SendEmailCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SendEmailCommand, SendEmail);

    #endregion Commands

    #region Properties

    /// <summary>
    /// The setter writes straight to the model and raises no change notification, unlike Notes and
    /// OrderNote.
    /// </summary>
    public long? Id
    {
        get { return Model.Id; }
        set { Model.Id = value; }
    }

    public PointOfSaleLoadOpenSaleOrdersListViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<PointOfSaleLoadOpenSaleOrdersListViewModel>(value); }
    }

    public string OrderNumber => Model.OrderNumber;
    public DateTime CreateDate => Model.CreateDate;
    public DateTime? OrderDate => Model.OrderDate;
    public DateTime? ShippingDate => Model.ShippingDate;
    public DateTime? DateOfProcessing => Model.DateOfProcessing;
    public string CustomerName => Model.CustomerName;
    public string CustomerDisplayName => Model.CustomerDisplayName;
    public string CustomerPhone => Model.CustomerPhone;
    public long CustomerId => Model.CustomerId;
    public string WarehouseName => Model.WarehouseName;
    public decimal Amount => Model.Amount;
    public SaleOrderBucket Bucket => Model.Bucket;
    public SaleOrderStatus SoStatus => Model.Status;
    public decimal? OpenBalance => Model.OpenBalance;
    public string Barcode => Model.Barcode;
    public IList<LabelDto> Labels => Model.Labels;
    public IList<OrderAddressDto> OrderAddresses => Model.OrderAddresses;
    public bool HasDeliveryItems => Model.HasDeliveryItems;
    public bool HasPickUpItems => Model.HasPickUpItems;
    public DateTime? LastEmailDate => Model.LastEmailDate;
    public DateTime? EmailScheduleDate => Model.EmailScheduleDate;
    public bool IsFailedEmail => Model.IsFailedEmail;
    public DateTime? LastSmsDate => Model.LastSmsDate;
    public IList<OrderNoteDto> Notes
    {
        get => Model.Notes;
        set
        {
            // Notes and OrderNote are the only writable model projections; SetProperty receives
            // the model as the object that holds the value.
            SetProperty(() => Notes, () => Model.Notes, Model, value);
        }
    }

    public bool ContainsReturn => Model.ContainsReturn;
    public bool FullReturn => Model.FullReturn;

    public string OrderNote
    {
        get => Model.OrderNote;
        set
        {
            SetProperty(() => OrderNote, () => Model.OrderNote, Model, value);
        }
    }
    public SaleOrderType SaleOrderType => Model.SaleOrderType;

    /// <summary>
    /// Only this setter informs the parent list; calling SetSelection directly updates the row's
    /// flag and notification but leaves the parent's SelectionChanged uncalled.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

    public long RowsCount => Model.RowsCount;
    public bool IsAvailableOrder => _isAvailableOrder;

    /// <summary>
    /// Builds a label from the two item flags: delivery only gives "Delivery", pick-up only gives
    /// "Pick up", both give "Delivery\Pick up" (the escaped backslash shows as one), and neither
    /// gives an empty string.
    /// </summary>
    public string ActionType
    {
        get
        {
            if (!HasDeliveryItems && !HasPickUpItems)
            {
                return string.Empty;
            }
            if (HasDeliveryItems && HasPickUpItems)
            {
                return "Delivery\\Pick up";
            }
            return HasDeliveryItems ? "Delivery" : "Pick up";
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The selection changes only through this method (the Selected setter calls it too) so the
    /// notification is raised with the flags this list expects.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected, false, true);
    }

    #endregion

    #region Private Methods

    private async Task SendSms()
    {
        // SMS sets the "IsSms" flag for the shared dialog, and SendEmail clears it.
        // The entry on the shared view params can persist, so SendEmail resets it before opening
        // the dialog.
        _viewParams["IsSms"] = true;
        // The parent's wait state is turned on before the fetch, and the finally block turns it
        // off again even if the fetch throws; in that case the exception propagates and no dialog
        // opens.
        ParentViewModel.Wait(true);
        SendEmailModel emailTemplateEntity;
        try
        {
            // A row without an id fetches order 0.
            var saleOrderModel = await _saleOrderService.Get(Id ?? 0);
            // The sender name comes from the current user and stays null when nobody is signed in.
            saleOrderModel.UserName = _securityManager.CurrentUser?.FullName;
            emailTemplateEntity = new SendEmailModel()
            {
                OrderId = saleOrderModel.Id,
                CustomerId = saleOrderModel.Customer?.Id,
                TemplateOrder = saleOrderModel,
                FilePaths = [],
                PageType = PageType.Screen,
                EmailTemplateActionType = EmailTemplateActionType.SaleOrder
            };

            // If the parent filters on delivery orders, that wins over the pick-up filter; with
            // neither filter on, the plain SaleOrder template type set above stays.
            if (ParentViewModel.ShowOnlyDeliveryOrders)
            {
                emailTemplateEntity.EmailTemplateActionType = EmailTemplateActionType.SaleOrderDelivery;
            }
            else if (ParentViewModel.ShowOnlyPickupOrders)
            {
                emailTemplateEntity.EmailTemplateActionType = EmailTemplateActionType.SaleOrderPickup;
            }
        }
        finally
        {
            ParentViewModel.Wait(false);
        }

        // The model is stored only after the wait state has been cleared, so the dialog opens with
        // the list no longer waiting.
        _viewParams["SendEmailModel"] = emailTemplateEntity;
        var dialog = new DialogControl<object>(typeof(PosSendEmailOrSmsDialog));
        if (await dialog.ShowDialog<object>(null, Resources.Dictionary.t_SendSms) != null)
        {
            // A null result from the dialog leaves the list as it is; any other result reloads the
            // orders so the row's LastSmsDate and similar columns can change.
            ParentViewModel?.ParentViewModel?.RefreshSaleOrders();
        }
    }

    private async Task SendEmail()
    {
        _viewParams["IsSms"] = false;
        ParentViewModel.Wait(true);
        SendEmailModel emailTemplateEntity;
        try
        {
            var saleOrderModel = await _saleOrderService.Get(Id ?? 0);
            saleOrderModel.UserName = _securityManager.CurrentUser?.FullName;
            // Formats the due amount for the template, for example 1234.5 becomes "$1,234.50"
            // under a culture with comma grouping and dot decimals; a null AmountDue leaves the
            // string null.
            saleOrderModel.AmountDueString =  saleOrderModel.AmountDue?.ToString("$#,##0.00");
            var fileName = _saleOrderPrintService.GetReceiptFileName(saleOrderModel);
            // Generates a receipt for this single order under the file name chosen just above; the
            // returned string is used below as the attachment path.
            var res = await _saleOrderPrintService.CreateSaleOrderReceiptReport(null, [Id ?? 0], saleOrderModel.ReceivePayment, fileName, false, false, true, true);

            emailTemplateEntity = new SendEmailModel()
            {
                OrderId = saleOrderModel.Id,
                CustomerId = saleOrderModel.Customer?.Id,
                TemplateOrder = saleOrderModel,
                FilePaths = [],
                PageType = PageType.Screen,
                EmailTemplateActionType = EmailTemplateActionType.SaleOrder,
                Email = saleOrderModel.ContactCards?.Where(c => !string.IsNullOrWhiteSpace(c.Email)).Select(c => c.Email).ToArray()
            };

            // With a null or empty report result the email goes out with no attachment, keeping
            // the empty FilePaths set above.
            if (!string.IsNullOrEmpty(res))
            {
                emailTemplateEntity.FilePaths = new List<string> { res }.ToArray();
            }

            // Same filter precedence as in SendSms: the delivery filter is checked before the
            // pick-up filter.
            if (ParentViewModel.ShowOnlyDeliveryOrders)
            {
                emailTemplateEntity.EmailTemplateActionType = EmailTemplateActionType.SaleOrderDelivery;
            }
            else if (ParentViewModel.ShowOnlyPickupOrders)
            {
                emailTemplateEntity.EmailTemplateActionType = EmailTemplateActionType.SaleOrderPickup;
            }
        }
        finally
        {
            ParentViewModel.Wait(false);
        }

        _viewParams["SendEmailModel"] = emailTemplateEntity;
        var dialog = new DialogControl<object>(typeof(PosSendEmailOrSmsDialog));
        // Same refresh rule as SendSms, with the dialog titled from the email text resource
        // instead.
        if (await dialog.ShowDialog<object>(null, Dictionary.tSendEmail) != null)
        {
            ParentViewModel?.ParentViewModel?.RefreshSaleOrders();
        }
    }
    #endregion

}

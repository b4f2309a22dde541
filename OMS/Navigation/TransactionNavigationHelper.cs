/*
 * Routes requests to open business documents to the matching screen. OpenTransaction first checks
 * the deleted log when an id is given, then switches on the document type. Most cases test a user
 * role, choosing the edit or view role when an id exists and the create role when it does not. On
 * success the id or an input model is written into the shared ViewParams bag under keys such as
 * "Id", "InputParameter" or "InputFilterParams", and then a Show method on a navigation explorer
 * opens the screen that reads those keys. A failed role check raises an access-denied error
 * notification instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Transfer;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Invoice;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.RecurringOrder.Model;

namespace OMS.Navigation
{
    /// <summary>
    /// Holds no per-call state of its own: everything a target screen needs travels through the
    /// injected ViewParams, so the writes in each case must happen before the Show call that
    /// follows them.
    /// </summary>
    public class TransactionNavigationHelper:ITransactionNavigationHelper
    {
        /// <summary>
        /// Shared parameter bag that the opened screens read; keys written here persist until
        /// something removes them, as CloseTransaction does for its three keys.
        /// </summary>
        private readonly ViewParams _viewParams;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
        /// <summary>
        /// Used only to fetch the type and bucket of an existing estimate or sale order, which
        /// decides between the point-of-sale screen and the sale order screen.
        /// </summary>
        private readonly SaleOrderService _saleOrderService;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly SecurityManager _securityManager;
        private readonly IAppConfig _appConfig;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Consulted before any numeric-id document is opened, so a deleted document shows a
        /// message instead of a screen.
        /// </summary>
        private readonly DeletedLogService _deletedLogService;
        private readonly RecurringOrderService _recurringOrderService;
        private readonly IEmailService _emailService;

        public NavigationInformationModel NavigationInformationModel { get; } = new NavigationInformationModel();

        /// <summary>
        /// Stores each dependency as given. In the role-checked cases the security manager is read
        /// through null-conditional access, so a null manager or user reads as a missing role and
        /// ends in access denied.
        /// </summary>
        public TransactionNavigationHelper(ViewParams viewParams,NavigationExplorer navigationExplorer, QuotingNavigationExplorer quotingNavigationExplorer, SaleOrderService saleOrderService, ISendNotificationManager sendNotificationManager, SecurityManager securityManager, IAppConfig appConfig, WebPortalNavigationHelper webPortalNavigationHelper, MessageDialog messageDialog, DeletedLogService deletedLogService, RecurringOrderService recurringOrderService, IEmailService emailService)
        {
            _viewParams = viewParams;
            _navigationExplorer = navigationExplorer;
            _quotingNavigationExplorer = quotingNavigationExplorer;
            _saleOrderService = saleOrderService;
            _sendNotificationManager = sendNotificationManager;
            _securityManager = securityManager;
            _appConfig = appConfig;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            _messageDialog = messageDialog;
            _deletedLogService = deletedLogService;
            _recurringOrderService = recurringOrderService;
            _emailService = emailService;
        }

        /// <summary>
        /// Wraps the arguments into a RecentTransactionItemModel with canView set to true. Name
        /// stays unset, so a ProjectOpportunity opened this way reaches the web portal with no
        /// name.
        /// </summary>
        public Task OpenTransaction(BusinessObjectType businessObjectType, long? businessObjectId = null, long? ownerId = null,
                    long? parentId = null)
        {
            return OpenTransaction(new RecentTransactionItemModel
            {
                TransactionDocumentType = businessObjectType,
                Id = businessObjectId,
                ParentId = parentId
            },true,ownerId);
        }

        /// <summary>
        /// Returns once the chosen screen has been asked to open, or after a message. Types with no
        /// case in the switch fall through and do nothing at all.
        /// </summary>
        public async Task OpenTransaction(RecentTransactionItemModel model, bool canView = true, long? ownerId = null)
        {
            // A null model or canView false ends the call silently, with no message shown.
            if (model == null || !canView)
            {
                return;
            }

            // Only documents with an id are checked for deletion; a request for a new document (no
            // id) skips the lookup. For example, Id 42 of type SaleOrder found in the deleted log
            // shows m_OrderDeleted and opens nothing.
            if (model.Id.HasValue)
            {
                var isDeleted = await _deletedLogService.IsDeleted(model.Id.Value, model.TransactionDocumentType);
                if (isDeleted)
                {
                    _messageDialog.Show(Resources.Dictionary.m_OrderDeleted);
                    return;
                }
            }

            switch (model.TransactionDocumentType)
            {
                case BusinessObjectType.ProjectOpportunity:
                    // Without an id nothing happens for a project. With an id, a false result from
                    // the web portal navigation is reported as access denied.
                    if (model.Id.HasValue && !_webPortalNavigationHelper.NavigateToProject(model.ParentId, model.Id, model.Name))
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.Estimate:
                case BusinessObjectType.SaleOrder:
                    var appMode = _appConfig.AppMode;
                    var canOpen = false;
                    // Falls back to an empty role list so a missing manager, user or role list
                    // leaves canOpen false.
                    var roles = _securityManager?.CurrentUser?.Roles ?? new List<UserRoles>();

                    // A new estimate or sale order needs EstimatePermission_Create in every app
                    // mode, even when the requested type is SaleOrder.
                    if (!model.Id.HasValue)
                    {
                        canOpen = roles.Contains(UserRoles.EstimatePermission_Create);
                    }
                    else if (appMode == ApplicationMode.Default)
                    {
                        // For an existing document, Default mode needs SaleOrderPermission,
                        // PointOfSale mode accepts either of two roles, and any other mode leaves
                        // canOpen false and ends in access denied.
                        canOpen = roles.Contains(UserRoles.SaleOrderPermission);
                    }
                    else if (appMode == ApplicationMode.PointOfSale)
                    {
                        canOpen = roles.Contains(UserRoles.SaleOrderPermission) || roles.Contains(UserRoles.RetailPOSPermission);
                    }
                    
                    if (canOpen)
                    {
                        // The id, null for a new document, is written before the screen is chosen,
                        // so both target screens read the same key.
                        _viewParams["Id"] = model.Id;

                        if (model.Id.HasValue)
                        {
                            // Asks the server which kind of order this is. A null answer breaks
                            // out with no screen and no message, while "Id" stays in the bag.
                            var orderType = await _saleOrderService.GetOrderType(model.Id.Value);

                            if (orderType == null)
                            {
                                break;
                            }

                            // Only a Sale in the Ordered or Actual bucket opens the point-of-sale
                            // screen. For example, Sale/Ordered goes to ShowNewPointOfSale, while
                            // Sale in any other bucket, or any other type, reaches ShowSaleOrder
                            // below.
                            if (orderType.Type == SaleOrderType.Sale &&
                               (orderType.Bucket == SaleOrderBucket.Ordered || orderType.Bucket == SaleOrderBucket.Actual))
                            {
                                _navigationExplorer.ShowNewPointOfSale();
                                break;
                            }
                        }
                        
                        // Reached for new documents and for existing orders that did not match the
                        // point-of-sale rule.
                        _navigationExplorer.ShowSaleOrder();

                        break;
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        break;
                    }

                case BusinessObjectType.ShipOrder:
                    // One role covers both new and existing ship orders.
                    if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.ShipOrderPermission) == true)
                    {
                        _viewParams["Id"] = model.Id;
                        _navigationExplorer.ShowShipOrder();
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.TenderOrder:
                // A row of the customer quoting management list is a customer tender order.
                case BusinessObjectType.CustomerTenderOrderManagement:
                    // Both tender types check SalesOrderPermission. The model's Id is read with
                    // .Value, so these types expect an id. Both pass TenderOrder as the type, and
                    // the editor treats them alike.
                    if (_securityManager?.CurrentUser?.Roles.Contains(UserRoles.SalesOrderPermission) == true)
                    {
                        var tenderOrderModel = new TenderOrderNavigationModel
                        {
                            TenderOrderId = model.Id.Value,
                            BusinessObjectType = BusinessObjectType.TenderOrder
                        };

                        // The quote request editor reads its input from "InputParameter" rather
                        // than "Id".
                        _viewParams["InputParameter"] = tenderOrderModel;

                        _quotingNavigationExplorer.ShowQuoteRequestEdit(Quoting.Resources.Dictionary.t_QuoteRequest);
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                // A request row of the vendor quoting management list opens in the quote request
                // editor under its own type, which loads the vendor quotes of that request.
                case BusinessObjectType.VendorRequestForQuoteManagement:
                    // Same role and editor as the tender case; only the type passed in the model
                    // differs.
                    if (_securityManager?.CurrentUser?.Roles.Contains(UserRoles.SalesOrderPermission) == true)
                    {
                        _viewParams["InputParameter"] = new TenderOrderNavigationModel
                        {
                            TenderOrderId = model.Id.Value,
                            BusinessObjectType = BusinessObjectType.VendorRequestForQuoteManagement
                        };

                        _quotingNavigationExplorer.ShowQuoteRequestEdit(Quoting.Resources.Dictionary.t_QuoteRequest);
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.Quote:
                // A quote row of the vendor quoting management list is a vendor quote.
                case BusinessObjectType.VendorQuoteManagement:
                case BusinessObjectType.VendorQuote:
                    // All three quote types open the same quote editor by id under one role.
                    if (_securityManager?.CurrentUser?.Roles.Contains(UserRoles.SalesOrderPermission) == true)
                    {
                        _viewParams["Id"] = model.Id;

                        _quotingNavigationExplorer.ShowQuoteEdit();
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.InventoryAdjustment:
                    {
                        // The required role depends on the app mode: PointOfSale swaps in
                        // InventoryAdjustmentIPermission_Create, and every other mode uses
                        // InventoryAdjustmentPermission_Create.
                        var roleAvailable = UserRoles.InventoryAdjustmentPermission_Create;
                        if (_appConfig.AppMode == ApplicationMode.PointOfSale)
                        {
                            roleAvailable = UserRoles.InventoryAdjustmentIPermission_Create;
                        }

                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowInventoryAdjustment();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.TransferOrder:
                    {
                        // An existing transfer order needs the edit role; a new one (no id) needs
                        // the create role.
                        var roleAvailable = model.Id.HasValue ? UserRoles.TransferOrderPermission_Edit : UserRoles.TransferOrderPermission_Create;
                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowTransferOrderEdit();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.TransferOrders:
                    // The transfer order list is guarded by the edit role.
                    if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.TransferOrderPermission_Edit) == true)
                    {
                        // With an id, the list opens filtered to that order's number, built by
                        // NumberGeneratorHelper from the id, the type and state New. Without an
                        // id, no filter is written here.
                        if (model.Id.HasValue)
                        {
                            _viewParams["InputFilterParams"] = new TransferFilter
                            {
                                OrderNumber = NumberGeneratorHelper.GetNumber(model.Id.Value,BusinessObjectType.TransferOrders,BusinessObjectState.New)
                            };
                        }

                        _navigationExplorer.ShowTransferOrders();
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.QuotingQuoteRequest:
                    // No role check here. Id.Value is read, so an id is expected. Bucket All keeps
                    // the request visible whatever bucket it is in, and the list is filtered to
                    // its generated number.
                    _viewParams["InputFilterParams"] = new QuoteRequestFilter
                    {
                        RequestNumber = NumberGeneratorHelper.GetNumber(model.Id.Value,BusinessObjectType.QuotingQuoteRequest,BusinessObjectState.New),
                        Bucket = OMS.Shared.Common.Enums.QuoteRequest.QuoteRequestBucket.All
                    };

                    _navigationExplorer.ShowQuoteRequestList();

                    break;
                case BusinessObjectType.Invoice:
                    if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.InvoicePermission) == true)
                    {
                        _viewParams["Id"] = model.Id;
                        _navigationExplorer.ShowInvoice();
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.PurchaseOrders:
                case BusinessObjectType.PurchaseOrder:
                    {
                        var roleAvailable = UserRoles.PurchaseOrderPermission_View;
                        // An existing purchase order needs the view role. A new one accepts either
                        // the view or the create role.
                        var hasAccess = model.Id.HasValue
                            ? _securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true
                            : _securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true || _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.PurchaseOrderPermission_Create) == true;
                        if (hasAccess)
                        {
                            // Purchase orders take their id from "InputParameter", not "Id".
                            _viewParams["InputParameter"] = model.Id;
                            _navigationExplorer.ShowPurchaseOrder();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.VendorCredit:
                    {
                        // Edit role for an existing vendor credit, create role for a new one.
                        var roleAvailable = model.Id.HasValue ? UserRoles.VendorCreditPermission_Edit : UserRoles.VendorCreditPermission_Create;
                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowVendorCredit();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.Customer:
                case BusinessObjectType.ManageCustomer:
                    {
                        // Customer and ManageCustomer share one editor and one edit/create role
                        // pair.
                        var roleAvailable = model.Id.HasValue ? UserRoles.ManageCustomerPermission_Edit : UserRoles.ManageCustomerPermission_Create;
                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowManageCustomerEdit();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.CustomerCredit:
                    {
                        // Same edit/create split as the other document editors.
                        var roleAvailable = model.Id.HasValue ? UserRoles.CustomerCreditPermission_Edit : UserRoles.CustomerCreditPermission_Create;
                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowCustomerCredit();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.AssemblyOrder:
                    // Assembly orders open without any role check.
                    _viewParams["Id"] = model.Id;
                    _navigationExplorer.ShowAssemblyOrderEdit();
                    break;
                case BusinessObjectType.ItemReceipt:
                    {
                        // An existing receipt needs only the view role, unlike most cases, which
                        // ask for edit.
                        var roleAvailable = model.Id.HasValue
                            ? UserRoles.ItemReceiptPermission_View
                            : UserRoles.ItemReceiptPermission_Create;
                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowItemReceipt();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.WorkOrder:
                    // Work orders open without any role check.
                    _viewParams["Id"] = model.Id;
                    _navigationExplorer.ShowWorkOrder();
                    break;
                case BusinessObjectType.Payment:
                    // Payments put the owner id under "Id" and the payment id under
                    // "InputParameter", the reverse of most cases. For example, ownerId 7 and Id
                    // 15 give Id=7 and InputParameter=15.
                    if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.CustomerPaymentPermission_Edit) == true)
                    {
                        _viewParams["Id"] = ownerId;
                        _viewParams["InputParameter"] = model.Id;
                        _navigationExplorer.ShowInvoiceBulkPayments();
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.VendorPayment:
                    if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.VendorPaymentPermission_Edit) == true)
                    {
                        // An input model already placed under "InputParameter" by the caller is
                        // kept. Only when none exists is one built from ownerId and the payment
                        // id.
                        if (!_viewParams.HasValue<BillBulkPaymentInputModel>("InputParameter"))
                        {
                            _viewParams["InputParameter"] = new BillBulkPaymentInputModel
                            {
                                VendorId = ownerId,
                                PaymentId = model.Id,
                                PaymentType = BusinessObjectType.VendorPayment
                            };
                        }

                        _navigationExplorer.ShowBillBulkPayments();
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.Bill:
                    {
                        var roleAvailable = model.Id.HasValue ? UserRoles.BillPermission_Edit : UserRoles.BillPermission_Create;
                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowBill();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.TransferOrderItem:
                // An item opens in the same item editor.
                case BusinessObjectType.Item:
                    // An existing item opens with no role check. A new one needs CanAddNewItem for
                    // Item, or TransferOrderItemPermission_Create for TransferOrderItem. For
                    // example, Item with no id and without CanAddNewItem is denied.
                    if (model.Id.HasValue || _securityManager?.CurrentUser?.Roles?.Contains(model.TransactionDocumentType == BusinessObjectType.Item ? UserRoles.CanAddNewItem : UserRoles.TransferOrderItemPermission_Create) == true)
                    {
                        _viewParams["Id"] = model.Id;
                        _navigationExplorer.ShowItemEdit();
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.ItemReceiptItem:
                    // Opens the same receipt screen as ItemReceipt, but without that case's role
                    // check.
                    _viewParams["Id"] = model.Id;
                    _navigationExplorer.ShowItemReceipt();
                    break;
                case BusinessObjectType.ShipOrderItem:
                    _viewParams["Id"] = model.Id;
                    // Ship order items open their own shipping screen, with no role check.
                    _navigationExplorer.ShowItemShippingOrder();
                    break;
                case BusinessObjectType.ShipmentContainer:
                    _viewParams["Id"] = model.Id;
                    // Shipment containers open by id with no role check.
                    _navigationExplorer.ShowShipmentContainerEdit();
                    break;
                case BusinessObjectType.InventoryCountOrder:
                    {
                        // Edit role for an existing count order, create role for a new one.
                        var roleAvailable = model.Id.HasValue ? UserRoles.InventoryCountOrderPermission_Edit : UserRoles.InventoryCountOrderPermission_Create;
                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowInventoryCountOrder();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.EmailTemplate:
                    // Email templates open by id with no role check.
                    _viewParams["Id"] = model.Id;
                    _navigationExplorer.ShowEmailTemplateEdit();
                    break;
                case BusinessObjectType.Payee:
                case BusinessObjectType.Vendor:
                    {
                        // Payee and Vendor share the vendor editor and its edit/create role pair.
                        var roleAvailable = model.Id.HasValue ? UserRoles.VendorPermission_Edit : UserRoles.VendorPermission_Create;
                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowVendorEdit();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.ContainerLoadTracking:
                // A container load order opens in the container load tracking screen.
                case BusinessObjectType.ContainerLoadOrder:
                    {
                        // Both container types share one editor, with edit or create role chosen
                        // by the presence of an id.
                        var roleAvailable = model.Id.HasValue ? UserRoles.ContainerLoadTrackingPermission_Edit : UserRoles.ContainerLoadTrackingPermission_Create;
                        if (_securityManager?.CurrentUser?.Roles?.Contains(roleAvailable) == true)
                        {
                            _viewParams["Id"] = model.Id;
                            _navigationExplorer.ShowContainerLoadTrackingEdit();
                        }
                        else
                        {
                            _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                        }

                        break;
                    }
                case BusinessObjectType.PickOrder:
                    // The create role guards pick orders whether or not an id is given.
                    if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.PickOrderPermission_Create) == true)
                    {
                        _viewParams["Id"] = model.Id;
                        _navigationExplorer.ShowPickOrderEdit();
                    }
                    else
                    {
                        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
                    }

                    break;
                case BusinessObjectType.Check:
                    // This case and the three after it open their dialogs by id with no role
                    // check.
                    _viewParams["Id"] = model.Id;
                    _navigationExplorer.ShowAddCheck();
                    break;
                case BusinessObjectType.SaleRep:
                    _viewParams["Id"] = model.Id;
                    _navigationExplorer.ShowSalesRepresentativeEdit();
                    break;
                case BusinessObjectType.JournalEntry:
                    _viewParams["Id"] = model.Id;
                    _navigationExplorer.ShowJournalEntryDialog();
                    break;
                case BusinessObjectType.Deposit:
                    _viewParams["Id"] = model.Id;
                    _navigationExplorer.ShowDepositDialog();
                    break;
                case BusinessObjectType.LoanRequest:
                    _viewParams["Id"] = model.Id;
                    // A loan request also passes its parent id under "InputParameter" for the
                    // invoice journal entry dialog.
                    _viewParams["InputParameter"] = model.ParentId;
                    _navigationExplorer.ShowInvoiceJournalEntryDialog();
                    break;
            }
        }

        /// <summary>
        /// Clears per-transaction parameters synchronously and returns an already completed task.
        /// </summary>
        public Task CloseTransaction(BusinessObjectType businessObjectType, Guid transactionGuid)
        {
            // Only the parameters of this transaction go; another transaction's are left alone.
            if (_viewParams.Get<Guid?>("TransactionGuid") == transactionGuid)
            {
                // Removes the guid together with the point-of-sale and notes-tab flags, so the
                // next screen opened does not inherit them.
                _viewParams.RemoveParams("TransactionGuid", "CurrentPointOfSale", "OpenOnNotesTab");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles documents keyed by a Guid. Only RecurringOrder has a case; every other type
        /// returns without doing anything.
        /// </summary>
        public async Task OpenGuidTransaction(BusinessObjectType businessObjectType, Guid? businessObjectId)
        {
            switch (businessObjectType)
            {
                case BusinessObjectType.RecurringOrder:
                    if (businessObjectId.HasValue)
                    {
                        // The deletion check runs only for an existing recurring order. A deleted
                        // one shows m_RecurDeleted and opens nothing.
                        if (await _recurringOrderService.IsDeleted(businessObjectId.Value))
                        {
                            _messageDialog.Show(Resources.Dictionary.m_RecurDeleted);
                            return;
                        }
                    }
                    
                    // A null id is passed through as-is, so the dialog receives an input model
                    // whose Id is null.
                    _viewParams["InputModel"] = new RecurringOrderInputModel
                    {
                        Id = businessObjectId
                    };
                    _navigationExplorer.ShowRecurringOrderDialog();
                    break;
            }
        }

        public void OpenInventoryAdjustmentJournalDialog(string adjustmentDate)
        {
            // A null or empty date returns without opening the dialog.
            if (string.IsNullOrEmpty(adjustmentDate))
            {
                return;
            }

            // The date string goes to the dialog unparsed, under "InputParameter".
            _viewParams["InputParameter"] = adjustmentDate;
            _navigationExplorer.ShowInventoryAdjustmentJournalDialog();
        }

        /// <summary>
        /// Asks in a plain edit-list window for the address the invoice was e-mailed to and logs
        /// that e-mail on the invoice, which is what marks it as e-mailed. A cancelled dialog or an
        /// empty address logs nothing.
        /// </summary>
        public async Task<bool> OpenMarkInvoiceAsEmailedAsync(IInvoiceListItemViewModel invoice, bool setSelection = false)
        {
            // An invoice that is null, or has no id, returns false before any dialog is shown.
            if (invoice?.Id == null)
            {
                return false;
            }

            var email = new EditListItemViewModel<string>();
            email.Name = "E-mail address";
            // The dialog reads the entered value back through this function, which returns the
            // item's own Value.
            email.GetValueFunc = () => email.Value;

            var request = new EditListRequestModel
            {
                Items = new List<EditListItemViewModel>() { email }
            };

            // Only an explicit true from the dialog continues, so a null or false result, like a
            // blank or whitespace-only entry, returns false.
            if (_messageDialog.ShowEditList(request) != true || string.IsNullOrWhiteSpace(email.Value))
            {
                return false;
            }

            // The address is trimmed before logging, and the service's result becomes this
            // method's return value.
            var logged = await _emailService.LogEmail(invoice.Id.Value, email.Value.Trim(), BusinessObjectType.Invoice);

            // Selection happens only when logging succeeded and the caller asked for it.
            if (logged && setSelection)
            {
                invoice.Select();
            }

            return logged;
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using DevExpress.Data;
using DevExpress.Mvvm.UI;
using Ganss.Xss;
using Microsoft.Win32;
using OMS.Core.Base;
using OMS.Remote.ClientApi.Base;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.MaintenanceTable.Calibrations;
using OMS.Models.Shared.MaintenanceTable.LaborCost;
using OMS.Models.Shared.MaintenanceTable.Relubrications;
using OMS.Models.Shared.MaintenanceTable.UnitConversion;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Quoting;
using OMS.Navigation;
using OMS.Utils;
using OMS.Utils.Resources;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.InvoiceForm;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Editor.ValidationVeryfyTextEdit;
using OMS.ViewModels.Managers.Core;
using OMS.ViewModels.Models;
using OMS.ViewModels.PostalProcessing.Control.SearchControl.BarcodeTextBox;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;
using OMS.ViewModels.Quoting.Control.ExternalOrderNumber;
using OMS.ViewModels.Quoting.Control.OverLogisticsTax;
using OMS.ViewModels.Quoting.Control.Tax.Selector;
using OMS.ViewModels.Selector.FirmRep;
using OMS.ViewModels.Shared.Base.Selector.Editor;
using OMS.ViewModels.Shared.Dictionaries.Brand.Selector;
using OMS.ViewModels.Shared.Dictionaries.TaxCode.Selector;
using OMS.ViewModels.Shared.Instruments.FormulaEdit;
using OMS.ViewModels.Shared.Models;
using OMS.ViewModels.UnitOfMeasure.UnitOfMeasureEditorViewModel;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.ViewModels.ViewModels.Vendor.DetailedPanels.VendorItem;
using OMS.ViewModels.Managers.StateManagers;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.Domain.Models.Vendors;
using OMS.ViewModels.Quoting.Models;
using Document = OMS.Domain.Models.Documents.Document;
using OMS.ViewModels.Core.Dictionaries.CustomField;
using OMS.Domain.Models.Vendors.Enums;
using OMS.ViewModels.Shared.Dictionaries.DynamicDictionaries.Editor;
using OMS.Routines;
using OMS.Models.Shared.Order;
using System.Threading.Tasks;
using System.Windows.Threading;
using DevExpress.Xpo.Helpers;
using OMS.Client.Data.PurchaseOrderlines.Models.Editors;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Order.Models.AttentionNeededReason;
using OMS.Models.Shared.Vendor;
using OMS.ViewModels.Customers;
using OMS.ViewModels.Models.Order.Common;
using OMS.ViewModels.Selector.CommoditySelector;
using OMS.ViewModels.Selector.Edit;
using OMS.ViewModels.ServerInfo;
using OMS.Shared.Common.Models;
using OMS.Utils.Extensions;
using OMS.View.Core.Converting;
using OMS.ViewModels.Models.Order;
using OMS.ViewModels.CustomShipMethods.CustomShipMethodSelect;
using OMS.ViewModels.Menu.MainPanel;
using OMS.ViewModels.Notifications;
using OMS.ViewModels.Models.PartSizeSelect;
using OMS.ViewModels.Models.PartWithNumberModel;
using OMS.ViewModels.Selector.TestProcedureEditorLookup;
using OMS.ViewModels.ViewModels.Assembly.BracketSelection;
using OMS.ViewModels.ViewModels.Order.ViewModel;
using OMS.ViewModels.ViewModels.PostalProcessing.Control.Commodity.PickingControl;
using OMS.ViewModels.Vendor.DetailedPanels.SalesOrder;
using OMS.Resources;
using OMS.Routines.exceptions;
using OMS.ViewModels.Activity.ActivitySystemLog;
using OMS.ViewModels.Controls.Routines.Messagin;
using OMS.ViewModels.ErrorEmail;
using OMS.ViewModels.Managers;
using OMS.ViewModels.Quoting.Controls.PriceList;
using OMS.ViewModels.Quoting.Controls.Rate;
using OMS.ViewModels.Quoting.Controls.TaxInfoDetailed;
using OMS.ViewModels.Quoting.Controls.UsersQualities;
using OMS.ViewModels.ShipExecution;
using OMS.Models.Shared.Base;
using OMS.ViewModels.UnitOfMeasure;
using OMS.Models.Shared.Validation;
using OMS.ViewModels.Commissions;
using OMS.ViewModels.CustomReports;
using OMS.ViewModels.Reports;
using OMS.ViewModels.ViewModels.Document;
using OMS.ViewModels.Vendor;
using DevExpress.Data.Async;
using OMS.Remote;
using OMS.ViewModels.PostalProcessing.Plugins.FBA;
using OMS.ViewModels.ViewModels.MaintenanceTables.UnitConversion;
using OMS.ViewModels.Selector.Taxes;
using OMS.Managers.Themes.Handlers;
using OMS.Managers.Themes;
using OMS.Models.Shared.SalesOrderDetails;
using OMS.ViewModels.Cash;
using OMS.Domain.Models.PurchaseOrders;
using OMS.ViewModels.Models.Order.PrintForm;
using System.Windows.Controls;
using AutoMapper;
using DevExpress.Xpo.DB;
using OMS.ViewModels.Customers.Unlockers.Time;
using OMS.ViewModels.Models.Dictionaries;
using OMS.ViewModels.Models.Validation;
using OMS.ViewModels.PurchaseOrder.Edit.OrderList.OrderListSearch.Models;
using OMS.ViewModels.Selector.Address;
using OMS.ViewModels.ViewModels.Vendor.DetailedPanels.Shared;
using DevExpress.Pdf.Native;
using Flurl.Http;
using Nest;
using OMS.Domain.Models.UserTask;
using Org.BouncyCastle.Bcpg;
using DevExpress.Mvvm;
using OMS.ViewModels.CommandDelayer;
using OMS.ViewModels.Customers.Addresses;
using OMS.ViewModels.Models.Order.Enums;
using OMS.ViewModels.Models.ShipMethod.ShipMethodCommandHandlers;
using OMS.ViewModels.PurchaseOrder.Edit.Services;
using OMS.ViewModels.PurchaseOrder.Edit.Validator;
using OMS.ViewModels.Reports.BarcodesAndLabels;
using OMS.ViewModels.Selector.WarehouseLocation;
using OMS.ViewModels.Vendor.Enums;
using OMS.Models.Shared.BrandService;
using OMS.Models.Shared.Dictionaries.Style;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Shared.Dictionaries.DynamicDictionaries;
using OMS.ViewModels.Shared.Dictionaries.Labor;
using OMS.Models.Shared.UnitOfMeasure;
using OMS.ViewModels.Customers.Notes;
using OMS.ViewModels.PurchaseOrder.BarcodeScanning;
using OMS.ViewModels.Selector.Editors.RevisionHistory;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.Edit;
using DevExpress.XtraRichEdit.Model.History;
using OMS.Models.Shared.Dictionaries.RequisitionStatus;
using OMS.Models.Shared.Dictionaries.OrderStatus;
using OMS.Models.Shared.DocumentModel;
using OMS.Models.Shared.Dictionaries.PaymentTerms;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.ViewModels.Assembly.BracketMainGroupSelect;
using OMS.ViewModels.Dictionaries.PaymentTerms;
using OMS.ViewModels.Quoting.Control.CommodityUid.UIDSField;
using OMS.ViewModels.Shared.Dictionaries.CustomShippingCode.Selector;
using OMS.ViewModels.Shared.Models.WarehousePositionInfoModel;
using OMS.ViewModels.Vendor.DetailedPanels.Invoices;
using OMS.Domain.Utils.ModelFactories;
using OMS.Models.ModelFactories;
using OMS.ViewModels.Controls.Routines.ShipWith;
using OMS.ViewModels.Formatters.Payment.PaymentMethod;
using OMS.ViewModels.Models.PostalProcessing.TrackingStatus;
using OMS.Models.Shared.PartReceiving;
using OMS.ViewModels.PurchaseOrder.Edit.OrderList.InvoiceOrder;
using OMS.ViewModels.Quoting.Control.ExternalOrderNumber.Editor;
using OMS.ViewModels.UserOrderPermission;
using OMS.ViewModels.Order.Control.MissingProcessDetailedPanel.MissingProcesses;
using OMS.ViewModels.Order.Control.MissingProcessDetailedPanel.MissingProcesses.Models;
using OMS.ViewModels.Quoting.Control.Tax;
using OMS.ViewModels.Quoting.Editor.CommonPriceDate;
using OMS.ViewModels.Customers.Selector;
using OMS.ViewModels.ECommerce.ECommerce;
using OMS.ViewModels.ECommerce.ECommerce.Temp;
using OMS.ViewModels.PurchaseOrder.Edit.Editor.PaymentTermsDropDown;
using OMS.ViewModels.PurchaseOrder.Edit.Validator.ChangeCommodityListItemValidation;
using OMS.ViewModels.Utils.ObservableCollection;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces.TabControl;
using Org.BouncyCastle.Math.EC.Rfc8032;
using OMS.ViewModels.Selector.PaymentTerms;
using OMS.ViewModels.Models.Order.MergeOrder;
using OMS.ViewModels.User;
using Exception = System.Exception;
using OMS.ViewModels.Core.CustomDictionary.Order.Interfaces;
using OMS.ViewModels.Sales.Edit.Editor.PurchaseOrderToMergeSelectCellEditor;
using OMS.ViewModels.Selector.ReleaseNumber;
using OMS.ViewModels.Shared.Models.AttentionNeededReason;
using OMS.Core;
using OMS.ViewModels.PurchaseOrder.Edit.Drawing.Slider;
using OMS.ViewModels.PurchaseOrder.Edit.Editor;
using OMS.ViewModels.PurchaseOrder.Edit.EditorCommandHandlers.AttentionNeededEditor;
using OMS.ViewModels.PurchaseOrder.Edit.OnPrintFilter;
using OMS.ViewModels.PurchaseOrder.Edit.RevisionHistory;
using OMS.ViewModels.Quoting.Control.BLAlert;
using OMS.ViewModels.Quoting.EditorControlBase;
using OMS.ViewModels.Quoting.Tables.Common.CommonHandlers;
using OMS.ViewModels.Shared.Dictionaries.CustomShippingCode.Table;
using OMS.ViewModels.Shared.Dictionaries.PaymentTerms.Selector;
using CommandTimer = OMS.Core.CommandTimer;
using Task = System.Threading.Tasks.Task;
using OMS.ViewModels.ViewModels.PostalProcessing.Plugins.USPS;
using OMS.ReportManagement.Shared.Models;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel: BaseOrderWithCustomDataViewModel<
    PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
{
    /// <summary>
    /// Replaces UserTasks with the tasks linked to this purchase order, then calls UpdateUserTasks.
    /// On failure the current list is kept and an error dialog is shown instead of the exception
    /// being thrown on.
    /// </summary>
    private async Task LoadUserTasks()
    {
        try
        {
            var userTasksList = await userTaskService.GetUserTasksByLinkAsync(Model.Id, DocumentType.PurchaseOrder);
            var userTasks = userTasksList.Select(utm => new UserTaskViewModel(utm)).ToList();
            // A new collection is assigned rather than filling the old one, so anything bound to
            // the old collection must pick up the property change.
            UserTasks = new ObservableCollection<UserTaskViewModel>(userTasks);
            UpdateUserTasks();
        }
        catch (Exception e)
        {
            await Messenger.Default.Send(new MessageDialog("Error", e.Message, e));
        }
    }

    /// <summary>
    /// Saves the order as a draft, then notifies other screens and optionally closes. skipLoading
    /// lets a caller that already shows its own busy indicator avoid toggling it here. If any step
    /// throws, nothing after it runs: no save messages are sent, IsView stays as it was and the
    /// window stays open, but the busy indicator is still cleared in finally.
    /// </summary>
    private async Task SaveDraftAsync(bool skipLoading, bool closeWindow, IBaseChildControl window)
    {
        try
        {
            if (!skipLoading)
            {
                Wait(true);
            }

            var companySettings = await _companySettingsProvider.Get();

            // Null-conditional: when there are no custom dictionaries or fields, the model gets
            // null rather than an empty list.
            Model.CustomDictionaries = CustomDictionaries?.Select(x => x.Model).ToList();
            Model.CustomFields = CustomFields?.Select(x => x.Model).ToList();

            // The item collection is replaced rather than edited in place, so the default view has
            // to be fetched again and its filter set again. The old view stays bound to the
            // discarded collection, and without these lines the grid would keep showing the old
            // items unfiltered.
            OrderItems = new ObservableRangeCollection<PurchaseOrderItemViewModel>(
                FilterOrderItems(OrderItems.ToList(), companySettings.MergePurchaseOrderRequestsToPurchaseOrder));
            OrderItemsView = CollectionViewSource.GetDefaultView(OrderItems);
            OrderItemsView.Filter = FilterItems;
            // Expenses is not replaced here, but its view filter is set again so the totals and
            // the saved list both go through FilterExpenses.
            ExpensesView = CollectionViewSource.GetDefaultView(Expenses);
            ExpensesView.Filter = FilterExpenses;
            // Totals are recalculated only after filtering, so they match the items that are
            // actually saved.
            UpdateTotal();

            // Vendor item assignment is checked against the same company settings used for
            // filtering, before the lines are gathered for saving.
            var assignVendorItems = CheckAssignVendorItems(companySettings);
            var orderItems = GerOrderItems();
            var expenses = GetExpenses();

            // The merge ids and the process validation flag go to the service along with the
            // order, so the draft and any merge are saved in one call.
            await _purchaseOrderService.SaveDraft(Model, orderItems, expenses, DraftPurchaseOrdersToMergeIds,
                HasProcessValidationErrors, assignVendorItems, Actions);

            // Switches the screen to view mode only after the save call has returned without
            // throwing.
            IsView = true;
            // Other screens are told about the saved order first, then asked to refresh their
            // purchase order lists.
            Messenger.Send(EventMessageTypes.PurchaseOrderSaved, Model);
            Messenger.Send(EventMessageTypes.PurchaseOrderListRefresh, true);
            // A merge message is sent only when there was at least one draft to merge; null and
            // empty arrays both skip it.
            if (DraftPurchaseOrdersToMergeIds != null && DraftPurchaseOrdersToMergeIds.Length != 0)
            {
                Messenger.Send(EventMessageTypes.DraftPurchaseOrdersMerged, DraftPurchaseOrdersToMergeIds);
            }

            // The model is given the saved lines and expenses after the save, so the Result passed
            // on close holds what was stored rather than the unfiltered collections.
            Model.OrderItems = orderItems;
            Model.PurchaseOrderExpenses = expenses;

            if (closeWindow)
            {
                // When a window is passed in, that window is closed. Otherwise the window that
                // owns this view model is closed. Either way the saved model is returned as the
                // result.
                if (window != null)
                {
                    _navigationExplorer.CloseWindow(window, new CloseParameter { Result = Model });
                }
                else
                {
                    _navigationExplorer.CloseOwnerByViewModel(this, new CloseParameter { Result = Model });
                }
            }
        }
        finally
        {
            // Mirrors the Wait(true) above, so the indicator is only cleared when this method set
            // it, and it is cleared even when the save throws.
            if (!skipLoading)
            {
                Wait(false);
            }
        }
    }
}

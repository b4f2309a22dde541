using DevExpress.Mvvm;
using OMS.Domain.Enums;
using OMS.Domain.Enums.Inventory;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Enums.Warehouse;
using OMS.Domain.Extensions;
using OMS.Domain.Models;
using OMS.Domain.Models.Inventory;
using OMS.Domain.Models.Item.CustomerArticleNumber;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Sale;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.TimeZone;
using OMS.Domain.Models.Users;
using OMS.Domain.Pieces;
using OMS.Models.Shared.Common.BundledBarcode;
using OMS.Models.Shared.Common.Response.Common;
using OMS.Models.Shared.Common.Response.Schedule.SaleOrder;
using OMS.Models.Shared.Common.Validation;
using OMS.Models.Shared.CustomerBalance;
using OMS.Models.Shared.CustomerNote;
using OMS.Models.Shared.Quoting;
using OMS.Models.Shared.Sale;
using OMS.Models.Shared.Sale.PartPayments;
using OMS.Models.Shared.Warehouse;
using OMS.Models.SlidePanel;
using OMS.Reports.Client.Interfaces.Dto.Brochure;
using OMS.Reports.Models;
using OMS.Reports.Models.OrderDocuments.PdfStream.Reports;
using OMS.Reports.Models.OrderDocuments.PdfStream.Reports.QuickBook;
using OMS.Reports.Models.OrderDocuments.PdfStream.Service;
using OMS.Reports.Service.Interfaces;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Base;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.CashRegisterSessions.ChangeDue;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem.BarcodeView;
using OMS.ViewModels.Core.Extensions;
using OMS.ViewModels.Core.References;
using OMS.ViewModels.Core.References.Manager;
using OMS.ViewModels.Core.Utils;
using OMS.ViewModels.Customers.CustomerBalance;
using OMS.ViewModels.Customers.Edit.CustomerDetailedPanel.WorkOrders;
using OMS.ViewModels.Customers.OpenCustomers.IoT;
using OMS.ViewModels.Employee;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.IR.Investigation.ShowDiscrepancies;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.Item.Warehouses.DetailedPanel.Models;
using OMS.ViewModels.PalletReceive.Models;
using OMS.ViewModels.PdfView;
using OMS.ViewModels.Project;
using OMS.ViewModels.Project.ColorSwatch;
using OMS.ViewModels.SaleOrder.ExternalSystem.Zaxus.CommunicationCenter;
using OMS.ViewModels.SaleOrder.Summary.Interfaces;
using OMS.ViewModels.SaleOrder.Summary.TotalWeight;
using OMS.ViewModels.SaleOrder.SummaryFinancial;
using OMS.ViewModels.SaleOrder.ValueChanged;
using OMS.ViewModels.TaskLight.Light;
using OMS.Domain.Models.Site;
using DevExpress.Xpo;
using OMS.ViewModels.MetaData.Loaders.DomainModel.Common;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Shared.Common.Helpers.Barcode;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Schedule.Appointments;
using Validation.Assets;
using OMS.ViewModels.Core.Base.Order.OrderItem.Interface;
using OMS.View.Quoting.SaleOrderImport;
using OMS.Quoting.Common;
using Warehouse = OMS.Domain.Models.Warehouse.Warehouse;
using OMS.ViewModels.SaleOrder.OMS.ViewModels.SaleOrder.Balance;
using System.Text.Json;
using OMS.Client.Data.Managers;
using OMS.Remote.Services.Serde;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.MoveAllocatedQuantity;
using OMS.ViewModels.Core.Calculator.Order;
using OMS.ViewModels.Item.Edit.Service.Validator;
using OMS.ViewModels.SaleOrder.Ap.ApOrderPayment;
using OMS.ViewModels.SaleOrder.ApInfo;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.ChangeParentCompany;
using OMS.ViewModels.SaleOrder.Concurrency;
using OMS.ViewModels.SaleOrder.Edit.CustomerBadge;
using OMS.ViewModels.SaleOrder.Edit.Enum;
using OMS.ViewModels.SaleOrder.Integrator;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.OrderItemActions;
using OMS.ViewModels.SaleOrder.OrderItemActions.OrderItemChoice;
using OMS.ViewModels.SaleOrder.OrderItemActions.VendorPoChoice.Models;
using OMS.ViewModels.SaleOrder.Payment.Helper;
using OMS.ViewModels.Vendor.Interface;
using OMS.ViewModels.ViewProvider.Code;
using OMS.Models.Shared.Remote;
using System.Windows;
using OMS.ViewModels.SaleOrder.CashRegisters;
using OMS.Core.Base.ViewProviders;
using OMS.Client.Data.Process;
using OMS.Client.Data.Requests.Emailing.Send;
using OMS.Client.Data.Responses.Emailing.Get;
using OMS.Domain.Models.Company;
using OMS.Quoting.Models.Building;
using OMS.Quoting.Remote;
using OMS.Remote.Requests.Quoting;
using OMS.ViewModels.Commissions.CommissionPerSaleOrder;
using OMS.ViewModels.Company;
using OMS.ViewModels.Core.Base.Order.DiscountSpiff;
using OMS.ViewModels.Core.DocumentEmailing;
using OMS.ViewModels.Customers.CreditCards;
using OMS.ViewModels.Customers.Edit;
using OMS.ViewModels.Customers.Edit.CustomerDetailedPanel;
using OMS.ViewModels.Employee.Managers;
using OMS.ViewModels.Item.Create.SmallItemCreate;
using OMS.ViewModels.ProjectSale;
using OMS.ViewModels.SaleOrder.Issue;
using OMS.ViewModels.SaleOrder.OrderItemActions.AddItem;
using OMS.ViewModels.SaleOrder.Payment;
using OMS.ViewModels.SaleOrder.Payment.Commands.Interfaces;
using OMS.ViewModels.SaleOrder.Payment.Receivable;
using OMS.ViewModels.SaleOrder.Payment.ReceivableHistory;
using OMS.ViewModels.SaleOrder.Print;
using OMS.ViewModels.SaleOrder.Shipment.ParcelTracker;
using OMS.ViewModels.SaleOrder.Shipment.OrderShiping.TrackingNumbers.PackingInfo.Providers;
using OMS.ViewModels.SaleOrder.Shipment.OrderShiping.TrackingNumbers.PackingInfo;
using OMS.ViewModels.SaleOrder.Shipment.OrderShiping.TrackingNumbers;
using OMS.ViewModels.SaleOrder.Shipment.OrderShiping;
using OMS.ViewModels.SaleOrder.Shipment.ShippingReceiving;
using OMS.ViewModels.SaleOrder.Shipment.ShippingScreen;
using OMS.ViewModels.SaleOrder.ShipViaValidation;
using OMS.ViewModels.SaleOrder.SummaryFinancial.PartPayments;
using OMS.ViewModels.SaleOrder.SummaryFinancial.SalesCommission;
using OMS.Remote.OrderItemAction.Client.BalanceOnHandItem;
using OMS.ViewModels.SaleOrder.InventoryTransfer;
using OMS.ViewModels.SaleOrder.SplitSaleOrderItem;
using OMS.ViewModels.Inventory;
using OMS.ViewModels.Item.Edit;
using OMS.ViewModels.Item.ItemIhDetails.Models;
using OMS.ViewModels.Item.Warehouses.DetailedPanel.Models.Adjustment;
using OMS.ViewModels.Item.Warehouses.DetailedPanel.Models.Transfer;
using OMS.ViewModels.Manufacturer;
using OMS.ViewModels.SaleOrder.Balance;
using OMS.ViewModels.SaleOrder.ChangeDueNotification;
using OMS.ViewModels.SaleOrder.CRMBadges;
using OMS.ViewModels.SaleOrder.Financials.OrderFinancialDetails;
using OMS.ViewModels.SaleOrder.LeadTimeOverride;
using OMS.ViewModels.SaleOrder.Payment.Tabs;
using OMS.ViewModels.SaleOrder.Shipment;
using OMS.ViewModels.SaleOrder.Tracking;
using OMS.ViewModels.SaleOrder.Views;
using OMS.ViewModels.Vendor.PriceHistoryAndPo.Interfaces;
using OMS.ViewModels.Web.EditWeb;
using OMS.Client.Data.ExternalIntegrator.EBay;
using OMS.Client.Data.ExternalIntegrator.EBay.Response;
using OMS.Client.Data.Processes;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Item.ItemIh;
using OMS.Domain.Models.Item.Online.Managers.Aws;
using OMS.Domain.Models.SaleOrders.Giftcard;
using OMS.Models.Shared.Item.Online.BreadCrumbOnlineCatalog;
using OMS.Models.Shared.ProjectItem.ColorSwatch.ColorSwatchDetails;
using OMS.Models.Shared.Sale.PartPayment;
using OMS.Models.WebSite.CustomerBadge;
using OMS.Remote.Processes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Item.Edit.Entities;
using OMS.ViewModels.Item.Warehouses;
using OMS.ViewModels.Item.Warehouses.Edit;
using OMS.ViewModels.SaleOrder.ChangeDescription;
using OMS.ViewModels.SaleOrder.MultiWarehouse;
using OMS.ViewModels.SaleOrder.OrderItemActions.PO.MiscPo;
using OMS.ViewModels.SaleOrder.Payment.ARLedger;
using OMS.ViewModels.SaleOrder.Payment.DetailsPayment;
using OMS.ViewModels.SaleOrder.Payment.OrderPayment;
using OMS.ViewModels.SaleOrder.Payment.OrderPayment.LayawayPlan;
using OMS.ViewModels.SaleOrder.Payment.Refund;
using OMS.ViewModels.SaleOrder.Shipment.OrderShiping.SplitSaleOrder.ShipOrderKit;
using OMS.ViewModels.SaleOrder.Tracking.TrackingImage;
using OMS.Measurements;
using OMS.Remote.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.View.Inventory.BarcodesForCew;
using OMS.View.Item.ItemIh.Documents;
using OMS.ViewModels.Commissions.CommissionPerOrderItem;
using OMS.ViewModels.Item.DetailedPanels.DetailedPanelHelper;
using OMS.ViewModels.LinkedFiles;
using OMS.ViewModels.Project.Calculation;
using OMS.ViewModels.SalePerson;
using OMS.ViewModels.SaleOrder.BuyApi.FlyingInventory;
using OMS.ViewModels.SaleOrder.OrderItemActions.PO.Common.MaterialList;
using OMS.ViewModels.SaleOrder.OrderItemActions.PO.PreOrderAlert;
using OMS.ViewModels.SaleOrder.Payment.DetailsPayment.AmazonPayment;
using OMS.ViewModels.SaleOrder.PrintOrder;
using OMS.ViewModels.SaleOrder.Shipment.OrderShiping.ShippingRequests.Models;
using OMS.ViewModels.SaleOrder.SummaryFinancial.Freight;
using OMS.ViewModels.Web.EditWeb.WebOrder;
using OMS.ViewModels.Shared;
using OMS.Client.Data.ExternalIntegrator.Marvin;
using OMS.Client.Data.ExternalIntegrator.Woo;
using OMS.Client.Data.ExternalIntegrator.Woo.Brand;
using OMS.Client.Data.Process.Messages.PaymentWebSocket.Models;
using OMS.Client.Data.ProcessesProperties;
using OMS.Client.Data.Processes.Quoting.Api;
using OMS.Domain.Models.Buyers;
using OMS.Domain.Models.Emailing;
using OMS.Domain.Models.Item.Classification;
using OMS.Domain.Models.Item.Inventory;
using OMS.Domain.Models.Item.Online;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Server.ApiResponse.Shared.Integrator;
using OMS.View.Core.Services;
using OMS.Remote.OrderItemAction.Client.CollectReceivibles;
using OMS.ViewModels.Core.Base.QuoteInvoice;
using OMS.ViewModels.Core.DocumentEmailing.PublicFiles;
using OMS.ViewModels.Customers.Edit.CustomerDetailedPanel.WorkOrders.Packaging;
using OMS.ViewModels.ExternalSystem.PackMecha;
using OMS.ViewModels.Item.DetailedPanels.CommissionPerItemPanel;
using OMS.ViewModels.Item.Edit.Edit.ItemIhInventoryStatus;
using OMS.ViewModels.Item.ShowProjectItemDiscrepancy;
using OMS.ViewModels.Project.ColorSwatch.BrowseColorSwatch;
using OMS.ViewModels.Project.Notepad;
using OMS.ViewModels.Project.PanoramicEstimation;
using OMS.ViewModels.Project.Shape;
using OMS.ViewModels.Project.Tiling;
using OMS.ViewModels.Project.Validators;
using OMS.ViewModels.Project.Walls;
using OMS.ViewModels.Sample.Manager;
using OMS.ViewModels.SaleOrder.DocumentsAndBuilds;
using OMS.ViewModels.SaleOrder.Financials.SalePrice;
using OMS.ViewModels.SaleOrder.InvoicingScreen;
using OMS.ViewModels.SaleOrder.OrderItemActions.PO.Common.FlowMaterial;
using OMS.ViewModels.SaleOrder.OrderItemActions.PO.Common.POInspectionAndRefurb;
using OMS.ViewModels.SaleOrder.Payment.Refund.OrderRefund;
using OMS.ViewModels.SaleOrder.Payment.VacationBalance;
using OMS.Models.Shared.SaleOrder.Edit;
using OMS.Remote.Services.RemoteProcess.SaleOrder;
using OMS.ViewModels.SaleOrder.SummaryFinancial.Fees;
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.SaleOrder.Financials.VendorDropdown;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.MetaData.Loaders.DomainModel;
using OMS.Valuechanged;
using OMS.ViewModels.Core.Base.Order.VendorDropdownChanged;
namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : 
    BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
    ISaleOrderViewModel
{
    /// <summary>
    /// Saves the order and asks the save manager to reload it afterwards, going through the same
    /// shipping-document check as any other save.
    /// </summary>
    protected async Task<bool> SaveAndRefresh(BaseChildControl window)
    {
        // The refresh happens inside the save manager after the save, so this method only picks
        // the next action and passes on its result.
        return await Save(window, SaveSaleOrderNextAction.Refresh);
    }

    /// <summary>
    /// Every save from this screen goes through here, so the shipping-document check always runs
    /// before the save manager is reached.
    /// </summary>
    protected async Task<bool> Save(BaseChildControl window, SaveSaleOrderNextAction nextAction)
    {
        // A true result from the check blocks the save. The order is not sent to the save manager,
        // and callers get false, the same result as a failed save.
        if (CheckOnAllShipOrderPrinted(false))
        {
            // Nothing has been written at this point, so the screen keeps its unsaved edits.
            return false;
        }

        // The result of the save manager is returned as is, so callers such as SaveAndRefresh can
        // tell whether the save went through.
        return await _saleOrderSaveManager.Save(window, nextAction, true);
    }

    /// <summary>
    /// Runs each time the selected order line changes. Only side panels that are currently visible
    /// are updated, so hidden panels do no work on each selection.
    /// </summary>
    protected override void SelectedItemChanged()
    {
        // The base handling runs first, so the panels below read the selection after the base
        // class has processed it.
        base.SelectedItemChanged();

        // Any of these ids may be null when no line is selected or the line has no item or unit of
        // measure. Refresh is still called, so the panel always follows the current selection,
        // even when the selection is empty.
        if (PriceHistoryDetailedPanelViewModel.IsVisiblePanel)
        {
            // IsCustomerFlow is set because the history is requested for this order's customer.
            var param = new VendorPriceHistoryPanelInputParams
            {
                ItemId = SelectedOrderItem?.SelectedItemShortModel?.Id,
                CustomerId = SelectedCustomer?.Id,
                UnitOfMeasureId = SelectedOrderItem?.SelectedUnitOfMeasure?.Id,
                IsCustomerFlow = true
            };

            PriceHistoryDetailedPanelViewModel.Refresh(param);
        }

        // The warehouse panel is only updated when the selected line has an item id. If the line
        // has no item, or nothing is selected, the panel keeps showing the previous line's stock.
        if (ItemWarehouseInfoDetailedViewModel.IsVisiblePanel && SelectedOrderItem?.Model.Item?.Id is { } itemId)
        {
            // WarehouseId may be null when the order has no warehouse set. The item id here is
            // never null because of the check above.
            var parameter = new ItemWarehouseInfoInputModel
            {
                ItemId = itemId,
                WarehouseId = Warehouse?.Id,
            };

            ItemWarehouseInfoDetailedViewModel.Show(parameter);
        }

        // This checks the whole OrderItems collection rather than SelectedOrderItem. Any line
        // flagged Selected with an item model is enough to refresh the panel, and a null
        // collection skips it.
        if (ItemAdditionInfo is { IsVisiblePanel: true } && OrderItems is not null && OrderItems.Any(x => x.Selected && x.SelectedItemShortModel is not null))
        {
            // The task is not awaited, so this handler returns before the panel finishes loading.
            // A quick change of selection can start a new load while an earlier one is still
            // running.
            ShowItemDetailPanel().Forget();
        }
    }
}

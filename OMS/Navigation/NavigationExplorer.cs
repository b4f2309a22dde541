/*
 * Sends the desktop client's screen requests to NavigationManager. Most methods choose a control
 * type and a title, then open it in one of two ways: as a non-modal tab through ShowMdi, whose
 * returned task is dropped, or as a modal dialog through ShowDialogContainer, whose DialogResult
 * carries the close outcome and any output value. Input reaches the opened screen through the
 * shared ViewParams bag, under keys such as "Id", "InputParameter" and "InputModel", so those
 * writes must come before the open call. Some methods also resolve services from the dependency
 * container to load, save or complete records around a dialog. The progress window and the mirror
 * window are built directly as windows.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Flurl.Http;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Measurements.UserControls;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UserControls;
using OMS.UserControls.AssemblyOrder;
using OMS.UserControls.Bill;
using OMS.UserControls.Bill.BulkPayments;
using OMS.UserControls.Bill.Dialogs;
using OMS.UserControls.BoxLabel;
using OMS.UserControls.CartonCBMRules;
using OMS.UserControls.CashRegister;
using OMS.UserControls.CommissionSettings;
using OMS.UserControls.CommissionSettings.Dialogs;
using OMS.UserControls.ContainerLoadTracking;
using OMS.UserControls.Crm;
using OMS.UserControls.Crm.Opportunities;
using OMS.UserControls.Crm.PurchaseSchedule;
using OMS.UserControls.CrmInventoryOverview;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.UserControls.Customer;
using OMS.UserControls.Customer.Controls;
using OMS.UserControls.Customer.DetailedPanels;
using OMS.UserControls.Customer.Dialogs;
using OMS.UserControls.Customer.ItemPricing;
using OMS.UserControls.CustomerCredit.Dialogs;
using OMS.UserControls.Dashboard.Quickbooks;
using OMS.UserControls.Deposit;
using OMS.UserControls.Dictionary;
using OMS.UserControls.Dictionary.ArchiveItem;
using OMS.UserControls.Dictionary.Brand;
using OMS.UserControls.Dictionary.Carrier;
using OMS.UserControls.Dictionary.CarrierGroup;
using OMS.UserControls.Dictionary.CashRegister;
using OMS.UserControls.Dictionary.Category;
using OMS.UserControls.Dictionary.ChartOfAccount;
using OMS.UserControls.Dictionary.Country;
using OMS.UserControls.Dictionary.CustomDictionary;
using OMS.UserControls.Dictionary.CustomDictionary.Dialogs;
using OMS.UserControls.Dictionary.CustomField;
using OMS.UserControls.Dictionary.CustomerType;
using OMS.UserControls.Dictionary.DamageType;
using OMS.UserControls.Dictionary.Department;
using OMS.UserControls.Dictionary.Dimension;
using OMS.UserControls.Dictionary.DocumentTag;
using OMS.UserControls.Dictionary.Driver;
using OMS.UserControls.Dictionary.DutyTariff;
using OMS.UserControls.Dictionary.DynamicDictionary;
using OMS.UserControls.Dictionary.EmailTemplate;
using OMS.UserControls.Dictionary.ExpenseTemplate;
using OMS.UserControls.Dictionary.FreightPacking;
using OMS.UserControls.Dictionary.InventoryLocation;
using OMS.UserControls.Dictionary.ItemClass;
using OMS.UserControls.Dictionary.Label;
using OMS.UserControls.Dictionary.LocationMovements;
using OMS.UserControls.Dictionary.ManualTask;
using OMS.UserControls.Dictionary.NetColorSelector;
using OMS.UserControls.Dictionary.OrderChecklist;
using OMS.UserControls.Dictionary.OrderPaymentTermTemplate;
using OMS.UserControls.Dictionary.PackageUnit;
using OMS.UserControls.Dictionary.PaymentTerm;
using OMS.UserControls.Dictionary.Performer;
using OMS.UserControls.Dictionary.Pallet;
using OMS.UserControls.Dictionary.Project;
using OMS.UserControls.Dictionary.RecurringOrder;
using OMS.UserControls.Dictionary.SalesRepresentatives;
using OMS.UserControls.Dictionary.ShipmentContainer;
using OMS.UserControls.Dictionary.ShipmentPort;
using OMS.UserControls.Dictionary.ShippingInstruction;
using OMS.UserControls.Dictionary.Tag;
using OMS.UserControls.Dictionary.TaxCode;
using OMS.UserControls.Dictionary.TaxItem;
using OMS.UserControls.Dictionary.TermsAndConditionsSettings;
using OMS.UserControls.Dictionary.TruckType;
using OMS.UserControls.Dictionary.UnitOfMeasureSet;
using OMS.UserControls.Dictionary.UserGroup;
using OMS.UserControls.Dictionary.UserTaskType;
using OMS.UserControls.Dictionary.VendorExpense;
using OMS.UserControls.Dictionary.VendorGroup;
using OMS.UserControls.Dictionary.VendorType;
using OMS.UserControls.Dictionary.Zone;
using OMS.UserControls.EcommerceShippingSchedule;
using OMS.UserControls.FileStorage;
using OMS.UserControls.FundTransfer;
using OMS.UserControls.Invoice;
using OMS.UserControls.Invoice.BulkPayments;
using OMS.UserControls.Invoice.Dialogs;
using OMS.UserControls.InventoryCount;
using OMS.UserControls.InventoryLocation;
using OMS.UserControls.ItemLocations;
using OMS.UserControls.ItemShippingOrder;
using OMS.UserControls.Items;
using OMS.UserControls.Items.ConsignmentReport;
using OMS.UserControls.Items.DetailedPanelContentControls;
using OMS.UserControls.Items.Dialogs;
using OMS.UserControls.Items.ScanLogHistory;
using OMS.UserControls.ItemReceipt;
using OMS.UserControls.ItemReceipt.Dialogs;
using OMS.UserControls.JournalEntry;
using OMS.UserControls.LandedCost;
using OMS.UserControls.MerchantSettings;
using OMS.UserControls.Notification;
using OMS.UserControls.Offline;
using OMS.UserControls.Orders;
using OMS.UserControls.Orders.OrderPaymentTerm;
using OMS.UserControls.Orders.PickOrder;
using OMS.UserControls.Orders.PickOrder.DetailedPanels;
using OMS.UserControls.Orders.PickOrder.Dialogs;
using OMS.UserControls.Orders.SaleOrder;
using OMS.UserControls.Orders.SaleOrder.AdditionalInfo.Expenses;
using OMS.UserControls.Orders.SaleOrder.ComparePrices;
using OMS.UserControls.Orders.SaleOrder.CreditHold;
using OMS.UserControls.Orders.SaleOrder.Dialogs;
using OMS.UserControls.Orders.SaleOrder.Edit.Cost;
using OMS.UserControls.Orders.SaleOrder.List;
using OMS.UserControls.Orders.SaleOrder.Lots;
using OMS.UserControls.Orders.SaleOrder.MirrorScreen;
using OMS.UserControls.Orders.SaleOrder.PointOfSale;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.DiscountCampaign;
using OMS.UserControls.Orders.TransferOrder.Edit;
using OMS.UserControls.Orders.TransferOrder.List;
using OMS.UserControls.Packing;
using OMS.UserControls.Payments;
using OMS.UserControls.Payments.Dialogs;
using OMS.UserControls.PointOfSale;
using OMS.UserControls.PurchaseOrder;
using OMS.UserControls.PurchaseOrder.Dialogs;
using OMS.UserControls.PurchaseOrder.PurchaseOrderCostInfo;
using OMS.UserControls.QuickSearch;
using OMS.UserControls.QuoteRequest.List;
using OMS.UserControls.Reports;
using OMS.UserControls.Reports.CashRegister;
using OMS.UserControls.Reports.Designer;
using OMS.UserControls.Reports.Inventory;
using OMS.UserControls.Reports.QuickBooks;
using OMS.UserControls.Reports.ReportChecker;
using OMS.UserControls.Reports.Settings;
using OMS.UserControls.SaleOrder.Dialogs;
using OMS.UserControls.Settings;
using OMS.UserControls.Settings.FormBuilder;
using OMS.UserControls.Ship;
using OMS.UserControls.Ship.Dialogs;
using OMS.UserControls.SuggestPurchaseOrder;
using OMS.UserControls.UnitOfMeasure;
using OMS.UserControls.User;
using OMS.UserControls.UserTasks;
using OMS.UserControls.VendorCredit;
using OMS.UserControls.VendorCredit.Dialogs;
using OMS.UserControls.Vendor.List;
using OMS.UserControls.Vendor;
using OMS.UserControls.Warehouse;
using OMS.UserControls.Workorder;
using OMS.UserControls.Workorder.AssemblyJob;
using OMS.UserControls.Workorder.ProductionLine;
using OMS.UserControls.Workorder.Simple;
using OMS.UserControls.Workorder.WorkOrderStation;
using OMS.UserControls.Workorder.WorkOrderTemplate;
using OMS.ViewModels.Core.Navigation;
using OMS.Windows;
using OMS.UserControls.CustomerCredit;
using OMS.Utils;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Locators;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.ViewModels.UserTask;
using OMS.ViewModels.Customer.ExcelUpload;
using OMS.ViewModels.Reports.DailyTransactionReport;
using OMS.Locators;
using OMS.Schedule.Production.UserControls.Dialogs;

namespace OMS.Navigation
{
    /// <summary>
    /// Implements INavigationExplorer; the NavigationManager the openers call is the one handed to
    /// the base constructor. Besides the shared view parameters, the only state kept here is the
    /// progress being shown and the CanUpdateItems flag, so one instance can serve many callers.
    /// </summary>
    public class NavigationExplorer : NavigationExplorerBase, INavigationExplorer
    {
        /// <summary>
        /// Read in two places: for the run mode when choosing a login window, and for the
        /// application name used as the unlock dialog title.
        /// </summary>
        private readonly IAppConfig _appConfig;
        /// <summary>
        /// Supplies the form-builder display names that replace fixed titles in the picker, lot
        /// history and manage-receiving dialogs.
        /// </summary>
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        /// <summary>
        /// The shared parameter bag that opened screens read their input from. Writes here are not
        /// undone after the screen opens, except the company-settings key, so a value stays until
        /// the next write to the same key and a later screen can still see it.
        /// </summary>
        private readonly ViewParams _viewParams;

        /// <summary>
        /// The messages the main view shows its user (warnings, information) for the screens it
        /// opens.
        /// </summary>
        public OMS.Utils.Helpers.DialogHelper ParentView { get; } = new();

        /// <summary>
        /// Stores the dependencies as given, with no null checks; a missing one fails only when a
        /// method that reads it runs.
        /// </summary>
        public NavigationExplorer(NavigationManager navigationManager,
            IAppConfig appConfig,
            IFormBuilderSettingsManager formBuilderSettingsManager, ViewParams viewParams) : base(navigationManager)
        {
            _appConfig = appConfig;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _viewParams = viewParams;
        }

        /// <summary>
        /// Generic entry point for any child control, with optional settings. A null dialogSettings
        /// is passed through as is.
        /// </summary>
        public View.Core.Models.DialogResult ShowDialogContainer<T>(View.Core.Models.OpenDialogSettings dialogSettings = null) where T : View.Core.IBaseChildControl
        {
            // The settings object, including its title and data context, is interpreted entirely
            // by NavigationManager; this method only fixes the control type.
            return NavigationManager.ShowDialogContainer<T>(dialogSettings);
        }

        /// <summary>
        /// Passes every argument through to the manager unchanged. The POS style flags pick the
        /// dialog's look.
        /// </summary>
        public Task<TResult> ShowDialogControl<TParam, TResult, TDialog>(TParam param = default,
            string title = null,
            string message = null, string subMessage = null, bool usePosStyle = false, bool usePosNoteStyle = false)
        {
            // The manager's task is returned without being awaited, so any exception surfaces to
            // whoever awaits it.
            return NavigationManager.ShowDialogControl<TParam, TResult, TDialog>
                (param, title, message, subMessage, usePosStyle, usePosNoteStyle);
        }

        /// <summary>
        /// Opens a modal dialog for the view model TViewModel: the given view params are put in the
        /// shared ones, the view model is taken from the container, and the value the dialog closes
        /// with is returned (default when it is closed without one of type TResult).
        /// </summary>
        public Task<TResult> ShowDialogAsync<TViewModel, TResult>(ViewParams viewParams) where TViewModel : class
        {
            // Caller keys are copied over the shared bag before the view model is resolved, so a
            // view model that reads them while it is created or initialized finds them. Keys with
            // the same name are overwritten and all other keys are kept.
            foreach (var pair in viewParams)
            {
                _viewParams[pair.Key] = pair.Value;
            }

            // Whether this is a new instance or a shared one depends on how TViewModel is
            // registered in the container.
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<TViewModel>();
            // As the other dialog openers do, the view model loads what it shows.
            _ = (viewModel as ViewModels.Core.Base.BaseViewModel)?.Initialize();

            // Modal: the call returns only after the dialog closes, so the result is already there
            // and is only wrapped in a completed task below.
            var result = NavigationManager.ShowDialogContainer<ViewModelDialogControl>(new View.Core.Models.OpenDialogSettings
            {
                DataContext = viewModel
            });

            // No output, or output of another type, gives default(TResult), e.g. null for a class
            // or 0 for int, so a cancelled dialog looks the same as a real default value.
            return Task.FromResult(result.OutputResult is TResult value ? value : default);
        }

        /// <summary>
        /// Opens the dimension list as a tab. As in the other void openers, the task ShowMdi
        /// returns is dropped, so this method returns before the tab has finished opening.
        /// </summary>
        public void ShowDimensionList()
        {
            var title = "Dimensions";
            NavigationManager.ShowMdi<DimensionListWindow>(title);
        }

        public void ShowDimensionEdit()
        {
            // Interpolating the empty string leaves exactly "Dimension: ", with a trailing space
            // and nothing after it.
            var title = $"Dimension: {string.Empty}";
            NavigationManager.ShowMdi<DimensionEditWindow>(title);
        }

        /// <summary>
        /// Returns the main window's modal bool? outcome unchanged.
        /// </summary>
        public bool? ShowMainWindowDialog()
        {
            return NavigationManager.ShowDialog<MainWindow>();
        }

        /// <summary>
        /// Scan-and-print items dialog; its title is read from the resource dictionary rather than
        /// written here.
        /// </summary>
        public View.Core.Models.DialogResult ShowScanShippingItemsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_ScanAndPrintItems
            };
            return NavigationManager.ShowDialogContainer<ScanShippingItemsControl>(dialogSettings);
        }

        /// <summary>
        /// Opens the box scanning control under the same resource title as the items dialog above;
        /// only the control type tells the two apart.
        /// </summary>
        public View.Core.Models.DialogResult ShowScanShippingBoxDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_ScanAndPrintItems
            };
            return NavigationManager.ShowDialogContainer<ScanShippingBoxControl>(dialogSettings);
        }

        /// <summary>
        /// Item selling price history, opened as a tab.
        /// </summary>
        public void ShowItemSellingPriceHistory()
        {
            NavigationManager.ShowMdi<ItemSellingPriceHistoryListControl>("Item Selling Price History");
        }

        /// <summary>
        /// Bulk price update tab; the next two methods open separate controls for item-level and
        /// customer-level pricing.
        /// </summary>
        public void ShowBulkItemPriceUpdate()
        {
            NavigationManager.ShowMdi<BulkPriceUpdateControl>("Bulk Price Update");
        }

        public void ShowBulkPriceUpdateItemPricing()
        {
            NavigationManager.ShowMdi<BulkPriceUpdateItemPricingControl>("Bulk Item Pricing");
        }

        public void ShowBulkPriceUpdateCustomerPricing()
        {
            NavigationManager.ShowMdi<BulkPriceUpdateCustomerPricingControl>("Bulk Customer Pricing");
        }

        /// <summary>
        /// Modal request for suggest-stock dates; ShowSuggestStock opens the full suggest-stock
        /// window as a tab instead.
        /// </summary>
        public View.Core.Models.DialogResult ShowShowSuggestStockDates()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Suggest Stock",
            };
            return NavigationManager.ShowDialogContainer<SuggestStockDatesRequestControl>(dialogSettings);
        }

        /// <summary>
        /// Chooses the login window by run mode. Desktop shows the full login and Server shows the
        /// point-of-sale login. Any other mode skips login and reports success as true, so callers
        /// treat it as already authenticated.
        /// </summary>
        public bool? ShowLoginWindowDialog()
        {
            // ApplicationMode.Default gets the full LoginWindow and ApplicationMode.PointOfSale
            // gets the PointOfSaleLoginWindow; each case returns that window's modal outcome as
            // is.
            switch (_appConfig.AppMode)
            {
                case ApplicationMode.Default:
                    return NavigationManager.ShowDialog<LoginWindow>();
                case ApplicationMode.PointOfSale:
                    return NavigationManager.ShowDialog<PointOfSaleLoginWindow>();
                default:
                    return true;
            }
        }

        /// <summary>
        /// The unlock dialog is titled with the configured application name, so its text comes from
        /// configuration rather than from this method.
        /// </summary>
        public View.Core.Models.DialogResult ShowUnLockScreenWindowDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = _appConfig.AppName,
            };

            return NavigationManager.ShowDialogContainer<UnLockWindow>(dialogSettings);
        }

        /// <summary>
        /// Opens the bulk brand and category assignment control modally and returns its outcome for
        /// the caller to act on.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkAssignBrandsCategoriesToOrdersItems()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Bulk Assign Brands / Categories to Order Items",
            };
            return NavigationManager.ShowDialogContainer<BulkAssignBrandsCategoriesToOrdersItemsControl>(dialogSettings);
        }

        /// <summary>
        /// Bulk item delete dialog; the same "Bulk Delete" title is used by the sale order and
        /// customer credit bulk deletes further down.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkDeleteItems()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Bulk Delete",
            };
            return NavigationManager.ShowDialogContainer<BulkDeleteItemsControl>(dialogSettings);
        }

        /// <summary>
        /// Item overview tab.
        /// </summary>
        public void ShowItemOverView()
        {
            NavigationManager.ShowMdi<ItemOverviewControl>("Item overview");
        }

        /// <summary>
        /// Purchase order window as a tab; ShowPurchaseOrderDialog opens the same window modally.
        /// </summary>
        public void ShowPurchaseOrder()
        {
            NavigationManager.ShowMdi<PurchaseOrderWindow>("Purchase Order");
        }

        /// <summary>
        /// maximized is only copied into the dialog setting of the same name and defaults to false;
        /// the title and window match the tab version.
        /// </summary>
        public View.Core.Models.DialogResult ShowPurchaseOrderDialog(bool maximized = false)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Purchase Order",
                Maximized = maximized,
            };

            return NavigationManager.ShowDialogContainer<PurchaseOrderWindow>(dialogSettings);
        }

        /// <summary>
        /// Opens the purchase order cost information control under a profit-and-loss title.
        /// </summary>
        public View.Core.Models.DialogResult ShowPurchaseOrderProfitAndLossDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Profit & Loss",
            };

            return NavigationManager.ShowDialogContainer<PurchaseOrderCostInfoControl>(dialogSettings);
        }

        /// <summary>
        /// Quantity entry dialog; the caller reads whatever CountControl returns from the
        /// DialogResult.
        /// </summary>
        public View.Core.Models.DialogResult ShowCountDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Enter Qty",
            };

            return NavigationManager.ShowDialogContainer<CountControl>(dialogSettings);
        }

        /// <summary>
        /// Sales order document as a tab; ShowSaleOrderDialog opens the same window modally.
        /// </summary>
        public void ShowSaleOrder()
        {
            NavigationManager.ShowMdi<SaleOrderDocumentWindow>("Sales Order");
        }

        /// <summary>
        /// String concatenation treats a null name as empty, so null gives "Expense: "; for example
        /// "Freight" gives "Expense: Freight".
        /// </summary>
        public View.Core.Models.DialogResult ShowSaleOrderExpenseAllocationDialog(string expenseName)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Expense: " + expenseName,
            };

            return NavigationManager.ShowDialogContainer<SaleOrderExpenseAllocationControl>(dialogSettings);
        }

        /// <summary>
        /// The point-of-sale tab opens in the size its user last left it: ShowMdi takes no maximize
        /// flag (its second parameter says whether the tab may be closed).
        /// </summary>
        public void ShowNewPointOfSale()
        {
            NavigationManager.ShowMdi<NewPointOfSaleWindow>("Point of Sale");
        }

        /// <summary>
        /// Modal form of the document window that ShowSaleOrder opens as a tab.
        /// </summary>
        public View.Core.Models.DialogResult ShowSaleOrderDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Sales Order",
            };

            return NavigationManager.ShowDialogContainer<SaleOrderDocumentWindow>(dialogSettings);
        }

        /// <summary>
        /// The availability dialogs for sale orders, point of sale, assembly orders and work orders
        /// share the "Current Availability" title; only the control differs.
        /// </summary>
        public View.Core.Models.DialogResult ShowSaleOrderAllocationManagmentDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Current Availability",
            };

            return NavigationManager.ShowDialogContainer<SaleOrderAllocationManagment>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowPointOfSaleAllocationManagementDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Current Availability",
            };

            return NavigationManager.ShowDialogContainer<PointOfSaleAllocationManagement>(dialogSettings);
        }

        /// <summary>
        /// Shows the lines of the given sale orders with their availability, in the order-lines
        /// panel the sale-order list uses, in a dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowItemAvailabilityForOrderList(IList<long> saleOrderIds)
        {
            // The panel is resolved and handed the order ids through Show before the dialog opens.
            // That same instance is then shown as the dialog's data context, so what Show set up
            // is what the user sees.
            var panel = DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Orders.ViewItemsPanel.OrderListViewItemsPanelViewModel>();
            panel.Show(new OMS.ViewModels.Orders.ViewItemsPanel.Models.OrderListViewItemsPanelModel { SaleOrderIds = saleOrderIds });

            // ViewModelDialogControl hosts the view model given as DataContext, as it also does in
            // ShowDialogAsync.
            return NavigationManager.ShowDialogContainer<ViewModelDialogControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Current Availability",
                DataContext = panel
            });
        }

        /// <summary>
        /// Assembly order counterpart of the availability dialogs above.
        /// </summary>
        public View.Core.Models.DialogResult ShowAssemblyOrderAllocationManagmentDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Current Availability",
            };

            return NavigationManager.ShowDialogContainer<AssemblyOrderAllocationManagment>(dialogSettings);
        }

        /// <summary>
        /// Opens the list screen of the records of type T; a type with no list screen opens nothing.
        /// </summary>
        public void NavigateTo<T>()
        {
            // The types are compared exactly, so a subclass of ShipOrderShortModel, or any other
            // T, falls through and nothing opens.
            if (typeof(T) == typeof(OMS.Models.Schedule.Shipping.ShipOrderShortModel))
            {
                ShowShippingOrders();
            }
        }

        /// <summary>
        /// Ship order window as a tab; its modal form follows.
        /// </summary>
        public void ShowShipOrder()
        {
            NavigationManager.ShowMdi<ShipWindow>("Ship Order");
        }

        /// <summary>
        /// The same ShipWindow opened modally, returning its outcome.
        /// </summary>
        public View.Core.Models.DialogResult ShowShipOrderDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Ship Order",
            };

            return NavigationManager.ShowDialogContainer<ShipWindow>(dialogSettings);
        }

        /// <summary>
        /// Customer list tab; the point-of-sale list below uses the same "Customers" title with a
        /// different window.
        /// </summary>
        public void ShowCustomerList()
        {
            NavigationManager.ShowMdi<CustomerListControl>("Customers");
        }

        /// <summary>
        /// Point-of-sale customer list; both customer lists appear as "Customers", so the tab title
        /// alone does not tell them apart.
        /// </summary>
        public void ShowPOSCustomerList()
        {
            NavigationManager.ShowMdi<PosCustomerListWindow>("Customers");
        }

        /// <summary>
        /// The title is passed with a literal "{0}" placeholder. This method never formats it.
        /// </summary>
        public void ShowPOSCustomerEdit()
        {
            NavigationManager.ShowMdi<PosCustomerEditWindow>("Customer: {0}");
        }

        /// <summary>
        /// Item list tab.
        /// </summary>
        public void ShowItemsList()
        {
            NavigationManager.ShowMdi<ItemListWindow>("Items");
        }

        /// <summary>
        /// Quick add-item dialog. NavigateToAddNewItem prepares its input and then reads an ItemDto
        /// from its output.
        /// </summary>
        public View.Core.Models.DialogResult ShowQuickItemEdit()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Items",
            };
            return NavigationManager.ShowDialogContainer<QuickAddItemControl>(dialogSettings);
        }

        /// <summary>
        /// Opens the quick add-item dialog with the typed name passed under "AddNewSearch" and gives the
        /// item created there; null when the dialog closes without one.
        /// </summary>
        public async Task<OMS.Models.Shared.Item.SellingItem.SellingItemModel> NavigateToAddNewItem(OMS.Domain.Base.NameModelEx name)
        {
            // The search model is created even for a null name object; its Name is then null,
            // rather than the dialog getting no model at all.
            _viewParams["AddNewSearch"] = new OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models.AddItemDialogModel { Name = name?.Name };
            // Cleared so the dialog does not pick up an id left by an earlier screen.
            _viewParams["Id"] = null;
            // Modal: the output is read only after the dialog has closed.
            var item = ShowQuickItemEdit().GetOutputResult<OMS.Models.Shared.Item.Item.ItemDto>();
            // No item and an item without an id both return null here, so the service is called
            // only for an item that has an id.
            if (item?.Id == null)
            {
                return null;
            }

            // The dialog gives the stored item; it is handed back as a selling item with the item's units.
            return await DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.Item.ItemService>().LoadSingleSellingItemById(new OMS.Models.Shared.Item.SellingItem.LoadSellingItemsByIdsModel
            {
                Ids = new List<long> { item.Id.Value },
                UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.Item
            });
        }

        /// <summary>
        /// A null itemName gives "Item: " with nothing after the colon. A name such as "Chair"
        /// gives "Item: Chair".
        /// </summary>
        public void ShowQuickItemEditMdi(string itemName = null)
        {
            var title = $"Item: {(itemName ?? string.Empty)}";
            NavigationManager.ShowMdi<QuickAddItemControl>(title);
        }
        /// <summary>
        /// Item and location search tab.
        /// </summary>
        public void ShowItemLocationSearchList()
        {
            NavigationManager.ShowMdi<ItemLocationSearchListWindow>("Item/Location Search");
        }

        /// <summary>
        /// Quick item search tab.
        /// </summary>
        public void ShowItemsQuickSearchList()
        {
            NavigationManager.ShowMdi<ItemQuickSearchListWindow>("Items Quick Search");
        }

        /// <summary>
        /// Opens the item locations list under the "Inventory Overview" title.
        /// </summary>
        public void ShowItemLocationsList()
        {
            NavigationManager.ShowMdi<ItemLocationsListWindow>("Inventory Overview");
        }

        /// <summary>
        /// Transfer order list tab; ShowTransferOrderEdit opens the editor.
        /// </summary>
        public void ShowTransferOrders()
        {
            NavigationManager.ShowMdi<TransferOrderListControl>("Transfer Orders");

        }

        /// <summary>
        /// Quote request list tab.
        /// </summary>
        public void ShowQuoteRequestList()
        {
            NavigationManager.ShowMdi<QuoteRequestListControl>("Quote Requests");
        }

        /// <summary>
        /// Suggest stock window as a tab; ShowSuggestStockDialog opens the same window modally.
        /// </summary>
        public void ShowSuggestStock()
        {
            NavigationManager.ShowMdi<SuggestStockWindow>("Suggest Stock");
        }

        /// <summary>
        /// A null or empty title both fall back to "Suggest Stock".
        /// </summary>
        public View.Core.Models.DialogResult ShowSuggestStockDialog(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                title = "Suggest Stock";
            }

            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = title,
            };
            return NavigationManager.ShowDialogContainer<SuggestStockWindow>(dialogSettings);
        }
        /// <summary>
        /// Interpolating the empty string leaves "Customer: "; the modal version further down uses
        /// the same title.
        /// </summary>
        public void ShowManageCustomerEdit()
        {
            var title = $"Customer: {string.Empty}";
            NavigationManager.ShowMdi<CustomerManagementControl>(title);
        }

        /// <summary>
        /// Sale order list tab.
        /// </summary>
        public void ShowSaleOrders()
        {
            NavigationManager.ShowMdi<SaleOrderListControl>("Sale Orders");
        }

        /// <summary>
        /// Invoices open in a tab-content control rather than a plain list, as bills do further
        /// down.
        /// </summary>
        public void ShowInvoices()
        {
            NavigationManager.ShowMdi<InvoiceTabContentControl>("Invoices");
        }

        /// <summary>
        /// Purchase order list tab.
        /// </summary>
        public void ShowPurchaseOrders()
        {
            NavigationManager.ShowMdi<PurchaseOrderListControl>("Purchase Orders");
        }

        /// <summary>
        /// Container load tracking list under the shipment load tracking title;
        /// ShowContainerLoadTrackingEdit opens the document with the same title.
        /// </summary>
        public void ShowContainerLoadTracking()
        {
            NavigationManager.ShowMdi<ContainerLoadTrackingListControl>("Shipment Load Tracking");
        }

        /// <summary>
        /// Item receipt list tab.
        /// </summary>
        public void ShowItemReceipts()
        {
            NavigationManager.ShowMdi<ItemReceiptListControl>("Item Receipts");
        }

        /// <summary>
        /// Vendor credit list tab.
        /// </summary>
        public void ShowVendorCredits()
        {
            NavigationManager.ShowMdi<VendorCreditListControl>("Vendor Credits");
        }

        /// <summary>
        /// Customer credit list tab.
        /// </summary>
        public void ShowCustomerCredits()
        {
            NavigationManager.ShowMdi<CustomerCreditListControl>("Customer Credits");
        }

        /// <summary>
        /// Create-or-update journal entry modal; ShowJournalEntryDialog opens a different control
        /// under the same "Journal Entry" title.
        /// </summary>
        public View.Core.Models.DialogResult ShowCreateOrUpdateJournalEntry()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Journal Entry",
            };

            return NavigationManager.ShowDialogContainer<CreateOrUpdateJournalEntryControl>(dialogSettings);
        }

        /// <summary>
        /// Bill tab-content control under the "Bills" title.
        /// </summary>
        public void ShowBills()
        {
            NavigationManager.ShowMdi<BillTabContentControl>("Bills");
        }

        /// <summary>
        /// Dashboard tab.
        /// </summary>
        public void ShowDashBoard()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dashboard.DashboardWindow>("Dashboard");
        }

        /// <summary>
        /// Welcome tab.
        /// </summary>
        public void ShowWelcome()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Welcome.WelcomeWindow>("Welcome");
        }

        /// <summary>
        /// User tasks dashboard tab.
        /// </summary>
        public void ShowUserTaskManagement()
        {
            NavigationManager.ShowMdi<UserTasksDashboardControl>("User Tasks");
        }

        /// <summary>
        /// Notification list tab.
        /// </summary>
        public void ShowNotificationList()
        {
            NavigationManager.ShowMdi<NotificationListControl>("Notifications");
        }

        /// <summary>
        /// File storage tab.
        /// </summary>
        public void ShowFileStorage()
        {
            NavigationManager.ShowMdi<FileStorageControl>("File Storage");
        }

        /// <summary>
        /// Ship order list tab; NavigateTo&lt;ShipOrderShortModel&gt; also ends here.
        /// </summary>
        public void ShowShippingOrders()
        {
            NavigationManager.ShowMdi<ShipOrderListControl>("Ship Orders");
        }

        /// <summary>
        /// Shipping schedule tab.
        /// </summary>
        public void ShowShippingSchedule()
        {
            NavigationManager.ShowMdi<ShipOrderScheduleListControl>("Shipping Schedule");
        }

        /// <summary>
        /// Modal form of the customer management control that ShowManageCustomerEdit opens as a
        /// tab, with the same "Customer: " title.
        /// </summary>
        public View.Core.Models.DialogResult ShowManageCustomerEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"Customer: {string.Empty}",
            };

            return NavigationManager.ShowDialogContainer<CustomerManagementControl>(dialogSettings);
        }

        /// <summary>
        /// Vendor list tab.
        /// </summary>
        public void ShowVendorList()
        {
            NavigationManager.ShowMdi<VendorListControl>("Vendors");
        }

        /// <summary>
        /// Interpolating the empty string leaves "Vendor: "; the modal form below titles the same
        /// window differently.
        /// </summary>
        public void ShowVendorEdit()
        {
            var title = $"Vendor: {string.Empty}";
            NavigationManager.ShowMdi<VendorManagementWindow>(title);
        }

        /// <summary>
        /// The camera control is built here rather than by the container so its Result can be read
        /// after the modal closes. The returned DialogResult pairs the window's bool? outcome with
        /// that captured output.
        /// </summary>
        public View.Core.Models.DialogResult ShowCamera()
        {
            var cameraView = new CameraViewControl();
            var result = NavigationManager.ShowDialog<CameraViewControl>(cameraView);
            return new View.Core.Models.DialogResult
            {
                Result = result,
                OutputResult = cameraView.Result,
            };
        }

        public View.Core.Models.DialogResult ShowVendorEditDialog()
        {
            // The doubled braces in the interpolated string produce a literal "{0}", so the title
            // reads "Vendor: {0}". Nothing in this method fills the placeholder.
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"Vendor: {{0}}",
            };

            return NavigationManager.ShowDialogContainer<VendorManagementWindow>(dialogSettings);
        }

        /// <summary>
        /// User management list tab.
        /// </summary>
        public void ShowUsersList()
        {
            NavigationManager.ShowMdi<UserListWindow>("User Management");
        }

        /// <summary>
        /// User information tab; the modal form follows with the same title.
        /// </summary>
        public void ShowUserEdit()
        {
            NavigationManager.ShowMdi<UserEditWindow>("User Information");
        }

        /// <summary>
        /// The same UserEditWindow opened modally.
        /// </summary>
        public View.Core.Models.DialogResult ShowUserEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "User Information",
            };

            return NavigationManager.ShowDialogContainer<UserEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Item window tab titled "Item: " with nothing after it.
        /// </summary>
        public void ShowItemEdit()
        {
            var title = $"Item: {string.Empty}";
            NavigationManager.ShowMdi<ItemWindow>(title);
        }

        /// <summary>
        /// Label printing dialog; the next method opens the barcode-selection variant under the
        /// same title.
        /// </summary>
        public View.Core.Models.DialogResult ShowPrintItemLabelsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Print Item Labels",
            };

            return NavigationManager.ShowDialogContainer<PrintItemLabelsControl>(dialogSettings);
        }

        /// <summary>
        /// Barcode-selection variant of the label printing dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowPrintItemLabelsWithBarcodeSelectionDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Print Item Labels",
            };

            return NavigationManager.ShowDialogContainer<PrintItemLabelWithBarcodeSelectionControl>(dialogSettings);
        }

        /// <summary>
        /// Order address editor under the address resource title, which the shipping-address dialog
        /// below shares.
        /// </summary>
        public View.Core.Models.DialogResult ShowOrderAddressEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_Address,
            };
            return NavigationManager.ShowDialogContainer<OrderAddressEditControl>(dialogSettings);
        }

        /// <summary>
        /// Enters a new ship-to address of a customer; the input (ShippingAddressCreateModel) is
        /// read from "InputParameter" and the dialog closes with the CustomerAddressDto.
        /// </summary>
        public View.Core.Models.DialogResult ShowEditShippingAddressDialog()
        {
            // The view model is created and initialized through DependencyLocatorBase before the
            // dialog opens, then handed in as DataContext so the dialog shows that instance.
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_Address,
                DataContext = DependencyLocatorBase.Initialize<ViewModels.Address.ShippingAddressEditViewModel>()
            };
            return NavigationManager.ShowDialogContainer<UserControls.Address.ShippingAddressEditControl>(dialogSettings);
        }

        /// <summary>
        /// Modal form of the item window that ShowItemEdit opens as a tab, with the same "Item: "
        /// title.
        /// </summary>
        public View.Core.Models.DialogResult ShowItemEditDialog()
        {
            var title = $"Item: {string.Empty}";
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = title,
            };
            return NavigationManager.ShowDialogContainer<ItemWindow>(dialogSettings);
        }

        /// <summary>
        /// Customer item pricing dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowCustomerItemPricingDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Item Pricing",
            };
            return NavigationManager.ShowDialogContainer<ItemPricingWindow>(dialogSettings);
        }

        /// <summary>
        /// Bill window as a tab; ShowBillDialog opens the same window modally.
        /// </summary>
        public void ShowBill()
        {
            NavigationManager.ShowMdi<BillWindow>("Bill");
        }

        /// <summary>
        /// Container load order document tab, titled like the tracking list.
        /// </summary>
        public void ShowContainerLoadTrackingEdit()
        {
            NavigationManager.ShowMdi<ContainerLoadOrderDocumentControl>("Shipment Load Tracking");
        }

        /// <summary>
        /// Item receipt editor as a tab; the modal form follows.
        /// </summary>
        public void ShowItemReceipt()
        {
            NavigationManager.ShowMdi<ItemReceiptEditWindow>("Item Receipt");
        }

        /// <summary>
        /// The same item receipt editor, opened modally.
        /// </summary>
        public View.Core.Models.DialogResult ShowItemReceiptDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Item Receipt",
            };

            return NavigationManager.ShowDialogContainer<ItemReceiptEditWindow>(dialogSettings);
        }

        /// <summary>
        /// The quick-add receipt window shares the "Item Receipt" title with the full editor.
        /// </summary>
        public View.Core.Models.DialogResult ShowQuickAddItemReceiptDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Item Receipt",
            };

            return NavigationManager.ShowDialogContainer<QuickAddItemReceiptWindow>(dialogSettings);
        }

        /// <summary>
        /// Item receipt scanning dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowItemReceiptScanItemsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "IRC Scan Items",
            };

            return NavigationManager.ShowDialogContainer<ItemReceiptScanWindow>(dialogSettings);
        }

        /// <summary>
        /// Scan logs dialog; ShowWorkOrderLogs further down uses the same "View Logs" title for
        /// another window.
        /// </summary>
        public View.Core.Models.DialogResult ShowScanLogsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "View Logs",
            };
            return NavigationManager.ShowDialogContainer<ScanLogsWindow>(dialogSettings);
        }

        /// <summary>
        /// Modal form of the bill window.
        /// </summary>
        public View.Core.Models.DialogResult ShowBillDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Bill",
            };

            return NavigationManager.ShowDialogContainer<BillWindow>(dialogSettings);
        }

        /// <summary>
        /// Invoice window as a tab; the modal form follows.
        /// </summary>
        public void ShowInvoice()
        {
            NavigationManager.ShowMdi<InvoiceWindow>("Invoice");
        }

        /// <summary>
        /// The same invoice window, opened modally.
        /// </summary>
        public View.Core.Models.DialogResult ShowInvoiceDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Invoice",
            };

            return NavigationManager.ShowDialogContainer<InvoiceWindow>(dialogSettings);
        }

        /// <summary>
        /// Opens the contact card editor with no input prepared here;
        /// NavigateCustomerContactCardDialog sets the editor's input before opening it.
        /// </summary>
        public View.Core.Models.DialogResult ShowEditContactDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "New Contact",
            };

            return NavigationManager.ShowDialogContainer<ContactCardEditControl>(dialogSettings);
        }

        /// <summary>
        /// Edits the customer contact card in the contact dialog (a new card when isNew) and copies
        /// what was saved back into it; Canceled when the dialog closed without a save. With isSms the
        /// card is meant for text messages, so the dialog is titled for a phone contact.
        /// </summary>
        public Task<ContactCardDialogResult> NavigateCustomerContactCardDialog(CustomerContactCardShortModel contactCard, bool isNew, bool isSms)
        {
            // A new card opens in the dialog's create mode with no groups to offer; an existing one as an edit.
            _viewParams["InputParameter"] = isNew ? new CustomerCreateContactCardModel { CustomerId = contactCard.CustomerId, Name = contactCard.ContactName, Groups = new List<CustomerContactGroupModel>() } : new UpdateContactCardModel
            {
                CustomerId = contactCard.CustomerId,
                ContactCard = new CustomerContactCardModel
                {
                    Id = isNew ? null : contactCard.Id,
                    CustomerId = contactCard.CustomerId,
                    ContactName = contactCard.ContactName,
                    Email = contactCard.Email,
                    Phone = contactCard.Phone,
                    Mobile = contactCard.Mobile,
                    Fax = contactCard.Fax
                }
            };
            // contactCard has already been dereferenced above, so a null card throws before any
            // dialog opens. The output key is cleared so that a value left by an earlier dialog is
            // not read as this one's.
            _viewParams["OutputParameter"] = null;

            // Only isSms changes the title. isNew changes the input model, so an existing card
            // also opens titled "New Contact".
            var result = NavigationManager.ShowDialogContainer<ContactCardEditControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = isSms ? "New Phone Contact" : "New Contact",
            }).GetOutputResult<CustomerContactCardEditResult>();

            // No result, or a result without a card, counts as cancelled, and contactCard is left
            // as it was.
            if (result?.ContactCard == null)
            {
                return Task.FromResult(new ContactCardDialogResult { Canceled = true });
            }

            // The saved fields are copied onto the caller's own object, Id included, so a new card
            // picks up its stored id; CustomerId is not copied back.
            contactCard.Id = result.ContactCard.Id;
            contactCard.ContactName = result.ContactCard.ContactName;
            contactCard.Email = result.ContactCard.Email;
            contactCard.Phone = result.ContactCard.Phone;
            contactCard.Mobile = result.ContactCard.Mobile;
            contactCard.Fax = result.ContactCard.Fax;

            // A completed task, since the dialog has already closed.
            return Task.FromResult(new ContactCardDialogResult { Canceled = false });
        }

        /// <summary>
        /// Item package rule assignment dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowAssignPackageRuleDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Assign package",
            };

            return NavigationManager.ShowDialogContainer<AssignItemPackageRuleControl>(dialogSettings);
        }

        /// <summary>
        /// Daily sales order summary report tab.
        /// </summary>
        public void ShowDailySalesSummaryReport()
        {
            NavigationManager.ShowMdi<DailySalesSummaryReportWindow>("Daily Sales Order Summary");
        }

        public void ShowReportChecker()
        {
            NavigationManager.ShowMdi<ReportCheckerWindow>("Northwind Company Doctor");
        }

        /// <summary>
        /// Only the title differs between report modes. CashRegister and Ecp get their own titles,
        /// and every other mode keeps the generic "Daily Transaction Report".
        /// </summary>
        public void ShowDailyTransactionReport(DailyTransactionReportMode viewMode)
        {
            // POS mode and Ecommerce mode replace this title below; any other mode keeps it, and
            // the same report window opens in every case.
            var title = "Daily Transaction Report";

            if (viewMode == DailyTransactionReportMode.POS)
            {
                title = "POS Daily Transaction Report";
            }
            else if (viewMode == DailyTransactionReportMode.Ecommerce)
            {
                title = "E-commerce Daily Transaction Report";
            }
            NavigationManager.ShowMdi<DailyTransactionReportWindow>(title);
        }

        /// <summary>
        /// Daily store summary report tab.
        /// </summary>
        public void ShowDailyStoreSummaryReport()
        {
            NavigationManager.ShowMdi<DailyStoreSummaryReportWindow>("Daily Store Summary Report");
        }

        /// <summary>
        /// Sales by store summary report tab.
        /// </summary>
        public void ShowSalesByStoreSummaryReport()
        {
            NavigationManager.ShowMdi<SalesByStoreSummaryReportWindow>("Sales By Store Summary Report");
        }

        /// <summary>
        /// Opens SalesSummaryReportWindow under a daily title, which is a different window from the
        /// daily sales order summary above.
        /// </summary>
        public void ShowSalesSummaryReport()
        {
            NavigationManager.ShowMdi<SalesSummaryReportWindow>("Daily Sales Summary Report");
        }

        /// <summary>
        /// Item sold history report tab.
        /// </summary>
        public void ShowItemSoldHistory()
        {
            NavigationManager.ShowMdi<ItemSoldHistoryReportWindow>("Item Sold History");
        }

        /// <summary>
        /// Report of item quantities not reserved.
        /// </summary>
        public void ShowItemNotReservedQtyReport()
        {
            NavigationManager.ShowMdi<ItemNotReservedQtyReportWindow>("Item Not Reserved Qty");
        }

        /// <summary>
        /// Gift certificate history report tab.
        /// </summary>
        public void ShowGiftCertificatesHistory()
        {
            NavigationManager.ShowMdi<GiftCertificatesHistoryReportWindow>("Gift Certificates History");
        }

        /// <summary>
        /// Voucher history report tab.
        /// </summary>
        public void ShowVoucherHistory()
        {
            NavigationManager.ShowMdi<VoucherHistoryReportWindow>("Vouchers history");
        }

        /// <summary>
        /// Sales transaction report tab.
        /// </summary>
        public void ShowSalesTransactionReport()
        {
            NavigationManager.ShowMdi<SalesTransactionReportWindow>("Sales Transaction Report");
        }

        /// <summary>
        /// Customer transactions by item detail report.
        /// </summary>
        public void ShowCustomerTransactionByItemDetail()
        {
            NavigationManager.ShowMdi<CustomerTransactionByItemDetailReportWindow>("Customer Transaction by Item Detail");
        }

        /// <summary>
        /// Opens the payment-type totals report under a sales-transactions title.
        /// </summary>
        public void ShowTransactionTotalByPaymentType()
        {
            NavigationManager.ShowMdi<TransactionTotalByPaymentTypeReportWindow>("Sales Transactions by Payment Type");
        }

        /// <summary>
        /// Tax report tab.
        /// </summary>
        public void ShowTaxReport()
        {
            NavigationManager.ShowMdi<TaxReportWindow>("Tax Report");
        }

        /// <summary>
        /// Daily sold-by-vendor report; the next method opens the non-daily one.
        /// </summary>
        public void ShowDailySoldByVendor()
        {
            NavigationManager.ShowMdi<DailySoldByVendorReportWindow>("Daily Sold by Vendor");
        }

        public void ShowSoldByVendor()
        {
            NavigationManager.ShowMdi<SoldByVendorReportWindow>("Sold by Vendor");
        }

        /// <summary>
        /// Sales by customer summary; the detail report follows.
        /// </summary>
        public void ShowSalesByCustomerSummary()
        {
            NavigationManager.ShowMdi<SalesByCustomerSummaryReportWindow>("Sales by Customer Summary");
        }

        public void ShowSalesByCustomerDetail()
        {
            NavigationManager.ShowMdi<SalesByCustomerDetailReportWindow>("Sales by Customer Detail");
        }

        /// <summary>
        /// Average days to pay report tab.
        /// </summary>
        public void ShowAvgDaysToPayReport()
        {
            NavigationManager.ShowMdi<AvgDaysToPayReportWindow>("Average Days to Pay");
        }

        /// <summary>
        /// Sales by item summary report tab.
        /// </summary>
        public void ShowSalesByItemSummary()
        {
            NavigationManager.ShowMdi<SalesByItemSummaryReportWindow>("Sales by Item Summary");
        }

        /// <summary>
        /// One report window serves two titles. needCommission only switches the title to
        /// "Commission report by Rep".
        /// </summary>
        public void ShowSalesByItemDetail(bool needCommission = false)
        {
            NavigationManager.ShowMdi<SalesByItemDetailReportWindow>(needCommission ? "Commission report by Rep" : "Sales by Item Detail");
        }

        /// <summary>
        /// Opens the same report window as ShowSalesByItemDetail, under the order-details title.
        /// </summary>
        public void ShowSalesByOrderDetails(bool needCommission = false)
        {
            NavigationManager.ShowMdi<SalesByItemDetailReportWindow>("Sales by order details");
        }

        /// <summary>
        /// Sales by rep summary; the detail report follows.
        /// </summary>
        public void ShowSalesByRepSummary()
        {
            NavigationManager.ShowMdi<SalesByRepSummaryReportWindow>("Sales by Rep Summary");
        }

        public void ShowSalesByRepDetail()
        {
            NavigationManager.ShowMdi<SalesByRepDetailReportWindow>("Sales by Rep Detail");
        }

        /// <summary>
        /// Customer balance summary report tab.
        /// </summary>
        public void ShowCustomerBalanceSummary()
        {
            NavigationManager.ShowMdi<CustomerBalanceSummaryReportWindow>("Customer Balance Summary");
        }

        /// <summary>
        /// The collection-report flag only switches the title. The same balance-detail window opens
        /// either way.
        /// </summary>
        public void ShowCustomerBalanceDetail(bool isCollectionReport = false)
        {
            NavigationManager.ShowMdi<CustomerBalanceDetailReportWindow>(!isCollectionReport ? "Customer Balance Detail" : "Collection Report");
        }

        /// <summary>
        /// Daily payment summary report tab.
        /// </summary>
        public void ShowDailyPaymentSummary()
        {
            NavigationManager.ShowMdi<DailyPaymentSummaryReportWindow>("Daily Payment Summary");
        }

        /// <summary>
        /// Payments by payment type report tab.
        /// </summary>
        public void ShowPaymentsByPaymentType()
        {
            NavigationManager.ShowMdi<PaymentsByPaymentTypeReportWindow>("Payments by Payment Type");
        }

        /// <summary>
        /// Item detail profit and loss report.
        /// </summary>
        public void ShowItemDetailPAndLReport()
        {
            NavigationManager.ShowMdi<ItemDetailPAndLReportWindow>("Item Detail P&L Report");
        }

        /// <summary>
        /// Payments by customer summary; the detail report follows, then the by-rep pair.
        /// </summary>
        public void ShowPaymentsByCustomerSummary()
        {
            NavigationManager.ShowMdi<PaymentsByCustomerSummaryReportWindow>("Payments by Customer Summary");
        }

        public void ShowPaymentsByCustomerDetail()
        {
            NavigationManager.ShowMdi<PaymentsByCustomerDetailReportWindow>("Payments by Customer Detail");
        }

        public void ShowPaymentsByRepSummary()
        {
            NavigationManager.ShowMdi<PaymentsByRepSummaryReportWindow>("Payments by Rep Summary");
        }

        public void ShowPaymentsByRepDetail()
        {
            NavigationManager.ShowMdi<PaymentsByRepDetailReportWindow>("Payments by Rep Detail");
        }

        /// <summary>
        /// Merchant log report tab.
        /// </summary>
        public void ShowMerchantLogReport()
        {
            NavigationManager.ShowMdi<MerchantLogReportWindow>("Merchant Logs");
        }

        /// <summary>
        /// Merchant online transactions report tab.
        /// </summary>
        public void ShowMerchantOnlineTransactionsReport()
        {
            NavigationManager.ShowMdi<MerchantOnlineTransactionReportWindow>("Merchant Online Transactions");
        }

        /// <summary>
        /// Payments summary report tab.
        /// </summary>
        public void ShowPaymentsSummaryReport()
        {
            NavigationManager.ShowMdi<PaymentsSummaryReportWindow>("Payments Summary");
        }

        /// <summary>
        /// The flag only switches the title between the sales-aging and A/R aging labels.
        /// </summary>
        public void ShowARAgingSummary(bool isSalesAgingReport = false)
        {
            NavigationManager.ShowMdi<ARAgingSummaryReportWindow>(isSalesAgingReport ? "Sales aging report" : "A/R Aging Summary");
        }

        /// <summary>
        /// A/P aging summary; unlike the A/R report it has no title switch.
        /// </summary>
        public void ShowAPAgingSummary()
        {
            NavigationManager.ShowMdi<APAgingSummaryReportWindow>("A/P Aging Summary");
        }

        /// <summary>
        /// Vendor balance summary; the detail report below can also be reached through
        /// GotoVendorDetailReport.
        /// </summary>
        public void ShowVendorBalanceSummary()
        {
            NavigationManager.ShowMdi<VendorBalanceSummaryReportWindow>("Vendor Balance Summary");
        }

        /// <summary>
        /// Opens the detail report without setting "InputModel", so it sees whatever vendor an
        /// earlier call left under that key, if any.
        /// </summary>
        public void ShowVendorBalanceDetail()
        {
            NavigationManager.ShowMdi<VendorBalanceDetailReportWindow>("Vendor Balance Detail");
        }

        /// <summary>
        /// Opens the vendor balance detail report for the given vendor; the report reads it from the
        /// shared view parameters under "InputModel".
        /// </summary>
        public Task GotoVendorDetailReport(OMS.Models.Shared.Vendor.VendorListDto vendor)
        {
            // Written before the report opens so it can find the vendor, and left in place
            // afterwards.
            _viewParams["InputModel"] = vendor;
            ShowVendorBalanceDetail();
            // A completed task; ShowMdi's own task was already dropped inside
            // ShowVendorBalanceDetail.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sales by item class summary report tab; the brand and customer type summaries follow.
        /// </summary>
        public void ShowSalesByItemClassSummary()
        {
            NavigationManager.ShowMdi<SalesByItemClassSummaryReportWindow>("Sales by Item Class Summary");
        }

        public void ShowSalesByBrandSummary()
        {
            NavigationManager.ShowMdi<SalesByBrandSummaryReportWindow>("Sales by Brand Summary");
        }

        public void ShowSalesByCustomerTypeSummary()
        {
            NavigationManager.ShowMdi<SalesByCustomerTypeSummaryReportWindow>("Sales by Customer Type Summary");
        }

        /// <summary>
        /// Report comparing the payments on sale orders with those on invoices.
        /// </summary>
        public void ShowSaleOrderAndInvoicePaymentDifference()
        {
            NavigationManager.ShowMdi<SaleOrderAndInvoicePaymentDifferenceReportWindow>("Sale Order & Invoice payment difference");
        }

        /// <summary>
        /// Sales by category summary report tab.
        /// </summary>
        public void ShowSalesByCategorySummary()
        {
            NavigationManager.ShowMdi<SalesByCategorySummaryReportWindow>("Sales by Category Summary");
        }

        /// <summary>
        /// The caller's dictionary name becomes part of the title. For example, "Color" gives
        /// "Sales by Color Summary".
        /// </summary>
        public void ShowSalesByColorSummary(string dictionaryName)
        {
            NavigationManager.ShowMdi<SalesByColorSummaryReportWindow>($"Sales by {dictionaryName} Summary");
        }

        /// <summary>
        /// Same title pattern as the color report, built from the caller's dictionary name.
        /// </summary>
        public void ShowSalesBySizeSummary(string dictionaryName)
        {
            NavigationManager.ShowMdi<SalesBySizeSummaryReportWindow>($"Sales by {dictionaryName} Summary");
        }

        /// <summary>
        /// Sales by department summary report tab.
        /// </summary>
        public void ShowSalesByDepartmentSummary()
        {
            NavigationManager.ShowMdi<SalesByDepartmentSummaryReportWindow>("Sales by Department Summary");
        }

        /// <summary>
        /// Bills by vendor summary; the detail and payment variants follow.
        /// </summary>
        public void ShowBillsByVendorSummary()
        {
            NavigationManager.ShowMdi<BillsByVendorSummaryReportWindow>("Bills by Vendor Summary");
        }

        public void ShowBillsByVendorDetail()
        {
            NavigationManager.ShowMdi<BillsByVendorDetailReportWindow>("Bills by Vendor Detail");
        }

        public void ShowPaymentsByVendorSummary()
        {
            NavigationManager.ShowMdi<PaymentsByVendorSummaryReportWindow>("Payments by Vendor Summary");
        }

        public void ShowPaymentsByVendorDetail()
        {
            NavigationManager.ShowMdi<PaymentsByVendorDetailReportWindow>("Payments by Vendor Detail");
        }

        /// <summary>
        /// Daily vendor payments summary.
        /// </summary>
        public void ShowPaymentsDailyVendorSummary()
        {
            NavigationManager.ShowMdi<PaymentsDailyVendorSummaryReportWindow>("Daily Payments Summary Report for Vendors");
        }

        /// <summary>
        /// Item receipts summary; the detail report follows.
        /// </summary>
        public void ShowItemReceiptsSummary()
        {
            NavigationManager.ShowMdi<ItemReceiptsSummaryReportWindow>("Item Receipts Summary");
        }

        public void ShowItemReceiptsDetail()
        {
            NavigationManager.ShowMdi<ItemReceiptsDetailReportWindow>("Item Receipts Detail");
        }

        /// <summary>
        /// Receiving by vendor summary; the vendor detail report and the by-item summary and detail
        /// reports follow.
        /// </summary>
        public void ShowReceivingByVendorSummaryReport()
        {
            NavigationManager.ShowMdi<ReceivingByVendorSummaryReportWindow>("Receiving by Vendor Summary");
        }

        public void ShowReceivingByVendorDetailReport()
        {
            NavigationManager.ShowMdi<ReceivingByVendorDetailReportWindow>("Receiving by Vendor Detail");
        }

        public void ShowReceivingByItemSummaryReport()
        {
            NavigationManager.ShowMdi<ReceivingByItemSummaryReportWindow>("Receiving by Item Summary");
        }

        public void ShowReceivingByItemDetailReport()
        {
            NavigationManager.ShowMdi<ReceivingByItemDetailReportWindow>("Receiving by Item Detail");
        }

        /// <summary>
        /// SLT summary report; the detail report follows.
        /// </summary>
        public void ShowSltSummary()
        {
            NavigationManager.ShowMdi<SltSummaryReportWindow>("SLT Summary");
        }

        public void ShowSltDetail()
        {
            NavigationManager.ShowMdi<SltDetailReportWindow>("SLT Detail");
        }

        /// <summary>
        /// Accounting-sync vendor transaction report; the methods after it open the customer,
        /// journal and list reports of the same sync.
        /// </summary>
        public void ShowQbVendorTransactionReport()
        {
            NavigationManager.ShowMdi<QbVendorTransactionReportWindow>("Quick Books Vendor Report");
        }

        public void ShowQbCustomerTransactionReport()
        {
            NavigationManager.ShowMdi<QbCustomerTransactionReportWindow>("Quick Books Customer Report");
        }

        /// <summary>
        /// Journal cost check report.
        /// </summary>
        public void ShowJournalCostCheckReport()
        {
            NavigationManager.ShowMdi<JournalCostCheckReportWindow>("Journal Cost Check Report");
        }

        /// <summary>
        /// Landed cost journal report.
        /// </summary>
        public void ShowLandedCostJournalReport()
        {
            NavigationManager.ShowMdi<LandedCostJournalReportWindow>("Landed Cost Journal Report");
        }

        public void ShowQbAssetJournalSyncReport()
        {
            NavigationManager.ShowMdi<QbAssetJournalSyncReportWindow>("QB Asset-Journal Sync Report");
        }

        public void ShowQbCustomerReport()
        {
            NavigationManager.ShowMdi<QbCustomerReportWindow>("Quick Books Customer List Report");
        }

        public void ShowQbVendorReport()
        {
            NavigationManager.ShowMdi<QbVendorReportWindow>("Quick Books Vendor List Report");
        }

        public void ShowQbChartOfAccountReport()
        {
            NavigationManager.ShowMdi<QbChartOfAccountReportWindow>("Quick Books Chart Of Account Report");
        }

        public void ShowQbItemReport()
        {
            NavigationManager.ShowMdi<QbItemReportWindow>($"Quick Books Item Report");
        }

        /// <summary>
        /// Open and draft purchase orders report.
        /// </summary>
        public void ShowOpenDraftPurchaseOrdersReport()
        {
            NavigationManager.ShowMdi<OpenDraftPurchaseOrdersReportWindow>("Open / Draft Purchase Orders");
        }

        /// <summary>
        /// Creates purchase order requests for the items the caller put under the "ItemsData" view
        /// parameter (when any) and opens the purchase order requests, where they are worked on.
        /// </summary>
        public async Task ShowCreatePurchaseOrderRequest()
        {
            // HasValue guards the Get, so a missing entry gives null instead of a failed read.
            var items = _viewParams.HasValue<IList<OMS.Models.Shared.Item.SellingItem.SellingItemModel>>("ItemsData")
                ? _viewParams.Get<IList<OMS.Models.Shared.Item.SellingItem.SellingItemModel>>("ItemsData")
                : null;
            // Skips items without an id and drops duplicates in first-seen order; for example ids
            // 5, null, 5, 7 give 5 and 7. A null items list gives an empty list.
            var itemIds = items?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList() ?? new List<long>();
            // With no ids the server is not called, but the requests report still opens.
            if (itemIds.Count > 0)
            {
                await DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.Orders.PurchaseOrder.PurchaseOrderRequestService>()
                    .CreateNewByItemIds(itemIds);
            }

            // Opened after the awaited create, so the new requests already exist when the report
            // loads.
            ShowPurchaseOrderRequestsReport();
        }

        public void ShowPurchaseOrderRequestsReport()
        {
            NavigationManager.ShowMdi<PurchaseOrderRequestsReportWindow>("Purchase Order Requests");
        }

        /// <summary>
        /// Open and draft sale orders report.
        /// </summary>
        public void ShowOpenDraftSaleOrdersReport()
        {
            NavigationManager.ShowMdi<OpenDraftSaleOrdersReportWindow>("Open / Draft Sale Orders");
        }

        /// <summary>
        /// Inventory details report tab.
        /// </summary>
        public void ShowInventoryDetailsReport()
        {
            NavigationManager.ShowMdi<InventoryDetailsReportWindow>("Inventory Details");
        }

        /// <summary>
        /// Item scan log report tab.
        /// </summary>
        public void ShowInventoryItemScanLogReport()
        {
            NavigationManager.ShowMdi<InventoryItemScanLogReportWindow>("Item Scan Log");
        }

        /// <summary>
        /// Expiration date report tab.
        /// </summary>
        public void ShowExpirationDateReport()
        {
            NavigationManager.ShowMdi<ExpirationDateReportWindow>("Expiration Date Report");
        }

        /// <summary>
        /// Negative inventory report tab.
        /// </summary>
        public void ShowNegativeInventoryReport()
        {
            NavigationManager.ShowMdi<NegativeInventoryReportWindow>("Negative Inventory");
        }

        /// <summary>
        /// Inventory aging summary; the detail report follows.
        /// </summary>
        public void ShowInventoryAgingSummaryReport()
        {
            NavigationManager.ShowMdi<InventoryAgingSummaryReportWindow>("Inventory Aging Summary");
        }

        public void ShowInventoryAgingDetailReport()
        {
            NavigationManager.ShowMdi<InventoryAgingDetailReportWindow>("Inventory Aging Detail");
        }

        /// <summary>
        /// Inventory cost management report.
        /// </summary>
        public void ShowInventoryCostManagementReport()
        {
            NavigationManager.ShowMdi<InventoryCostManagementReportWindow>("Inventory Cost Management");
        }

        /// <summary>
        /// Purchase order items report.
        /// </summary>
        public void ShowPurchaseOrderItemsReport()
        {
            NavigationManager.ShowMdi<PurchaseOrderItemsReportWindow>("Purchase Order Items");
        }

        /// <summary>
        /// Inventory valuation summary; the detail and store valuation reports follow.
        /// </summary>
        public void ShowInventoryValuationSummaryReport()
        {
            NavigationManager.ShowMdi<InventoryValuationSummaryReportWindow>("Inventory Valuation Summary");
        }

        public void ShowInventoryValuationDetailReport()
        {
            NavigationManager.ShowMdi<InventoryValuationDetailReportWindow>("Inventory Valuation Detail");
        }

        public void ShowStoreValuationSummaryReport()
        {
            NavigationManager.ShowMdi<StoreValuationSummaryReportWindow>("Store Valuation Summary");
        }

        /// <summary>
        /// Opens the CRM window, not a screen of its own, under the "CRM" title.
        /// </summary>
        public void ShowBrandOverview()
        {
            NavigationManager.ShowMdi<CrmWindow>("CRM");
        }

        /// <summary>
        /// Inventory overview window titled "Offer Sheet".
        /// </summary>
        public void ShowCrmInventoryOverview()
        {
            NavigationManager.ShowMdi<CrmInventoryOverviewWindow>("Offer Sheet");
        }

        /// <summary>
        /// Saved catalogs tab.
        /// </summary>
        public void ShowSavedCatalogs()
        {
            NavigationManager.ShowMdi<SavedCatalogsWindow>("Saved Catalogs");
        }

        /// <summary>
        /// E-commerce shipping schedule tab.
        /// </summary>
        public void ShowEcommerceShippingSchedule()
        {
            NavigationManager.ShowMdi<EcommerceShippingScheduleWindow>("Shipping for e-commerce");
        }

        /// <summary>
        /// Send-to-pick dialog of the e-commerce schedule, titled from the resource dictionary.
        /// </summary>
        public View.Core.Models.DialogResult ShowEcommerceSendToPickWindow()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_Send_To_Pick,
            };

            return NavigationManager.ShowDialogContainer<EcommerceShippingScheduleSendToPickWindow>(dialogSettings);
        }

        /// <summary>
        /// Opportunities list tab.
        /// </summary>
        public void ShowOpportunities()
        {
            NavigationManager.ShowMdi<OpportunitiesListWindow>("Opportunities");
        }

        /// <summary>
        /// Brand purchase schedule under the "Purchase Schedule" title.
        /// </summary>
        public void ShowPurchaseSchedule()
        {
            NavigationManager.ShowMdi<BrandPurchaseScheduleWindow>("Purchase Schedule");
        }

        /// <summary>
        /// Department editor as a tab; ShowDepartmentEditDialog opens the same window modally.
        /// </summary>
        public void ShowDepartmentEdit()
        {
            NavigationManager.ShowMdi<DepartmentEditWindow>("Department");
        }

        /// <summary>
        /// Truck type editor as a tab; the modal form follows.
        /// </summary>
        public void ShowTruckTypeEdit()
        {
            NavigationManager.ShowMdi<TruckTypeEditWindow>("Truck Type");
        }

        public View.Core.Models.DialogResult ShowTruckTypeEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Truck Type",
            };
            return NavigationManager.ShowDialogContainer<TruckTypeEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Shipping instructions editor, opened modally; ShowShippingMethodEditDialog opens the
        /// same window with the same title.
        /// </summary>
        public View.Core.Models.DialogResult ShowShippingInstructionsEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Shipping Instructions",
            };
            return NavigationManager.ShowDialogContainer<ShippingInstructionsEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Customer contact group editor, titled from the resources.
        /// </summary>
        public View.Core.Models.DialogResult CustomerContactGroupEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_CustomerContactGroup,
            };
            return NavigationManager.ShowDialogContainer<OMS.UserControls.Dictionary.CustomerContactGroupEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Vendor group editor as a tab; the modal form follows.
        /// </summary>
        public void ShowVendorItemGroupEdit()
        {
            NavigationManager.ShowMdi<VendorItemGroupEditWindow>("Vendor Group");
        }

        public View.Core.Models.DialogResult ShowVendorItemGroupEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Vendor Group",
            };
            return NavigationManager.ShowDialogContainer<VendorItemGroupEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Brand editor, opened modally; ShowBrandEdit opens the same control as a tab.
        /// </summary>
        public View.Core.Models.DialogResult ShowBrandEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Brand",
            };
            return NavigationManager.ShowDialogContainer<BrandEditControl>(dialogSettings);
        }

        /// <summary>
        /// Category editor, opened modally; ShowCategoryEdit opens the same control as a tab.
        /// </summary>
        public View.Core.Models.DialogResult ShowCategoryEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Category",
            };
            return NavigationManager.ShowDialogContainer<CategoryEditControl>(dialogSettings);
        }

        /// <summary>
        /// Item class editor, opened modally; ShowItemClassEdit opens the same control as a tab.
        /// </summary>
        public View.Core.Models.DialogResult ShowItemClassEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Item Class",
            };
            return NavigationManager.ShowDialogContainer<ItemClassEditControl>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowDepartmentEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Department",
            };
            return NavigationManager.ShowDialogContainer<DepartmentEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Shipping instructions editor as a tab.
        /// </summary>
        public void ShowShippingInstructionsEdit()
        {
            NavigationManager.ShowMdi<ShippingInstructionsEditWindow>("Shipping Instructions");
        }

        /// <summary>
        /// Payment term editor as a tab; the modal form follows.
        /// </summary>
        public void ShowPaymentTermEdit()
        {
            NavigationManager.ShowMdi<PaymentTermEditWindow>("Payment Term");
        }

        public View.Core.Models.DialogResult ShowPaymentTermEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Payment Term",
            };
            return NavigationManager.ShowDialogContainer<PaymentTermEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Inventory locations open in a tab-content control under "Locations".
        /// </summary>
        public void ShowInventoryLocationList()
        {
            NavigationManager.ShowMdi<InventoryLocationTabContentControl>("Locations");
        }

        /// <summary>
        /// Location movements tab.
        /// </summary>
        public void ShowLocationMovements()
        {
            NavigationManager.ShowMdi<LocationMovementsWindow>("Location Movements");
        }

        /// <summary>
        /// Inventory location editor as a tab; the modal form follows.
        /// </summary>
        public void ShowInventoryLocationEdit()
        {
            NavigationManager.ShowMdi<InventoryLocationEditWindow>("Location");
        }

        public View.Core.Models.DialogResult ShowInventoryLocationEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Location",
            };

            return NavigationManager.ShowDialogContainer<InventoryLocationEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Account transactions window under the plain "Report" title.
        /// </summary>
        public void ShowAcountTransactions()
        {
            NavigationManager.ShowMdi<AccountTransactionsWindow>("Report");
        }

        /// <summary>
        /// Opens the shipping-instructions editor under the shipping-instructions title.
        /// </summary>
        public View.Core.Models.DialogResult ShowShippingMethodEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Shipping Instructions",
            };
            return NavigationManager.ShowDialogContainer<ShippingInstructionsEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Sales representative editor as a tab; the modal form follows.
        /// </summary>
        public void ShowSalesRepresentativeEdit()
        {
            NavigationManager.ShowMdi<SalesRepresentativeEditWindow>("Sale Representative");
        }

        public View.Core.Models.DialogResult ShowSalesRepresentativeEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Sale Representative",
            };
            return NavigationManager.ShowDialogContainer<SalesRepresentativeEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Tag editor tab.
        /// </summary>
        public void ShowTagEdit()
        {
            NavigationManager.ShowMdi<TagEditWindow>("Tag");
        }

        /// <summary>
        /// The order checklist editor and list both use the "Order Checklist" title.
        /// </summary>
        public void ShowOrderChecklistEdit()
        {
            NavigationManager.ShowMdi<OrderChecklistEditWindow>("Order Checklist");
        }

        public void ShowOrderChecklistList()
        {
            NavigationManager.ShowMdi<OrderChecklistListWindow>("Order Checklist");
        }

        /// <summary>
        /// A null name gives "Checklist: " with nothing after the colon.
        /// </summary>
        public View.Core.Models.DialogResult ShowOrderChecklistMdi(string name = null)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"Checklist: {(name ?? string.Empty)}",
            };
            return NavigationManager.ShowDialogContainer<OrderChecklistControl>(dialogSettings);
        }

        /// <summary>
        /// Manual task editor as a tab; ShowManualTaskEditDialog opens the same control modally.
        /// </summary>
        public void ShowManualTaskEdit()
        {
            NavigationManager.ShowMdi<ManualTaskEditUserControl>("Manual Task");
        }

        /// <summary>
        /// Email template editor tab; the list and the modal editor follow.
        /// </summary>
        public void ShowEmailTemplateEdit()
        {
            NavigationManager.ShowMdi<EmailTemplateEditWindow>("Order Email / Message Template");
        }

        public void ShowEmailTemplateList()
        {
            NavigationManager.ShowMdi<EmailTemplateListWindow>("Order Email Templates");
        }

        public View.Core.Models.DialogResult ShowEmailTemplateEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Order Email / Message Template",
            };
            return NavigationManager.ShowDialogContainer<EmailTemplateEditWindow>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowManualTaskEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Manual Task",
            };

            return NavigationManager.ShowDialogContainer<ManualTaskEditUserControl>(dialogSettings);
        }

        /// <summary>
        /// Inventory adjustment editor; the list below shares its title.
        /// </summary>
        public void ShowInventoryAdjustment()
        {
            NavigationManager.ShowMdi<InventoryAdjustment>("Inventory Adjustment");
        }

        public void ShowInventoryAdjustments()
        {
            NavigationManager.ShowMdi<InventoryAdjustmentListWindow>("Inventory Adjustment");
        }

        /// <summary>
        /// Inventory count automation tab, titled from the resources.
        /// </summary>
        public void ShowInventoryCountAutomation()
        {
            NavigationManager.ShowMdi<InventoryCountAutomationControl>(Resources.Dictionary.t_inventoryCountAutomation);
        }

        /// <summary>
        /// Inventory count attention tab, titled from the resources.
        /// </summary>
        public void ShowInventoryCountAttention()
        {
            NavigationManager.ShowMdi<InventoryCountAttentionControl>(Resources.Dictionary.t_inventoryCountAttention);
        }

        /// <summary>
        /// Inventory count request tab.
        /// </summary>
        public void ShowInventoryCountRequest()
        {
            NavigationManager.ShowMdi<InventoryCountRequestControl>("Inventory Count Request");
        }

        /// <summary>
        /// Modal form of the adjustment editor.
        /// </summary>
        public View.Core.Models.DialogResult ShowInventoryAdjustmentDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Inventory Adjustment",
            };
            return NavigationManager.ShowDialogContainer<InventoryAdjustment>(dialogSettings);
        }

        /// <summary>
        /// Vendor credit editor as a tab; the modal form follows.
        /// </summary>
        public void ShowVendorCredit()
        {
            NavigationManager.ShowMdi<VendorCreditEditWindow>("Vendor Credit");
        }

        public View.Core.Models.DialogResult ShowVendorCreditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Vendor Credit",
            };
            return NavigationManager.ShowDialogContainer<VendorCreditEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Customer credit editor as a tab; the modal form follows.
        /// </summary>
        public void ShowCustomerCredit()
        {
            NavigationManager.ShowMdi<CustomerCreditEditWindow>("Customer Credit");
        }

        public View.Core.Models.DialogResult ShowCustomerCreditDialogWindow()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Customer Credit",
            };
            return NavigationManager.ShowDialogContainer<CustomerCreditEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Bulk customer credit save dialog, titled from the resources.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSaveCustomerCreditsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.BulkSaveCustomerCredits,
            };

            return NavigationManager.ShowDialogContainer<BulkSaveCustomerCreditsControl>(dialogSettings);
        }

        /// <summary>
        /// Bulk sale order save dialog, titled from the resources.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSaveSaleOrdersDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.BulkSaveSaleOrders,
            };

            return NavigationManager.ShowDialogContainer<BulkSaveSaleOrdersControl>(dialogSettings);
        }

        /// <summary>
        /// OwnsDataContext = false leaves the caller's dataContext with the caller. The dialog only
        /// borrows it, so the caller keeps using it after the dialog closes.
        /// </summary>
        public View.Core.Models.DialogResult ShowApproveQuoteEmail(object dataContext)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Send Email",
                DataContext = dataContext,
                OwnsDataContext = false
            };

            return NavigationManager.ShowDialogContainer<ApproveQuoteEmailControl>(dialogSettings);
        }

        /// <summary>
        /// Refund and NSF check control as a tab; ShowAddCheckDialog opens the same control
        /// modally.
        /// </summary>
        public void ShowAddCheck()
        {
            NavigationManager.ShowMdi<CheckControl>("REFUND / NSF");
        }

        /// <summary>
        /// Pick preferences dialog used when orders are sent to pick.
        /// </summary>
        public View.Core.Models.DialogResult ShowSendToPickDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Pick Preferences",
            };

            return NavigationManager.ShowDialogContainer<SendToPickOrdersDialog>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowAddCheckDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "REFUND / NSF",
            };
            return NavigationManager.ShowDialogContainer<CheckControl>(dialogSettings);
        }

        /// <summary>
        /// Linked expenses dialog.
        /// </summary>
        public View.Core.Models.DialogResult LinkedExpensesDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Link Expenses",
            };

            return NavigationManager.ShowDialogContainer<LinkedExpenses>(dialogSettings);
        }

        /// <summary>
        /// Vendor contact card editor, titled "New Contact" like the customer one.
        /// </summary>
        public View.Core.Models.DialogResult ShowVendorContactCardEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "New Contact",
            };

            return NavigationManager.ShowDialogContainer<VendorContactCardEditControl>(dialogSettings);
        }

        /// <summary>
        /// Opens device settings under that title.
        /// </summary>
        public void ShowPrinterSettings()
        {
            NavigationManager.ShowMdi<DeviceSettingsWindow>("Device Settings");
        }

        /// <summary>
        /// Company settings as a tab; the overload below opens them modally on a chosen document
        /// type.
        /// </summary>
        public void ShowCompanySettings()
        {
            NavigationManager.ShowMdi<CompanySettingsWindow>("Company Settings");
        }

        /// <summary>
        /// Opens company settings as a dialog on the outgoing e-mail tab, with the row of the given
        /// document type selected; true when the settings were saved.
        /// </summary>
        public bool ShowCompanySettings(BusinessObjectType outgoingEmailDocumentType)
        {
            // The key is set only around this modal call: the dialog blocks until it closes, and
            // the key is removed right after, so a later settings screen does not inherit it.
            _viewParams["OutgoingEmailDocumentType"] = outgoingEmailDocumentType;
            var result = NavigationManager.ShowDialogContainer<CompanySettingsWindow>(new View.Core.Models.OpenDialogSettings { Title = "Company Settings" });
            _viewParams.RemoveParams("OutgoingEmailDocumentType");
            // A null result, a false Result and a null Result all give false; only an explicit
            // true counts as saved.
            return result?.Result == true;
        }

        /// <summary>
        /// Commission rules tab; the mappings and the report follow.
        /// </summary>
        public void ShowCommissionSettings()
        {
            NavigationManager.ShowMdi<CommissionSettingsRulesWindow>("Commission Settings");
        }

        public void ShowCommissionRulesMappings()
        {
            NavigationManager.ShowMdi<CommissionSettingsRulesMappingsWindow>("Commission Rules Mappings");
        }

        public void ShowCommissionReport()
        {
            NavigationManager.ShowMdi<CommissionReportListWindow>("Commission Report");
        }

        /// <summary>
        /// The dialog result is discarded, so callers cannot tell whether the rule was saved or
        /// cancelled.
        /// </summary>
        public void ShowEditCommissionRuleDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Rule Settings"
            };

            NavigationManager.ShowDialogContainer<EditCommissionRuleDialog>(dialogSettings);
        }

        /// <summary>
        /// Notification settings tab.
        /// </summary>
        public void ShowNotificationSettings()
        {
            NavigationManager.ShowMdi<NotificationSettingsWindow>("Notification Settings");
        }

        /// <summary>
        /// Email logs tab.
        /// </summary>
        public void ShowEmailLogs()
        {
            NavigationManager.ShowMdi<EmailLogsWindow>("Email Logs");
        }

        /// <summary>
        /// Offline window tab.
        /// </summary>
        public void ShowOffline()
        {
            NavigationManager.ShowMdi<OfflineWindow>("Offline");
        }

        /// <summary>
        /// Merchant settings tab; the store-level merchant settings follow further down.
        /// </summary>
        public void ShowMerchantSettings()
        {
            NavigationManager.ShowMdi<MerchantSettingsWindow>("Merchant Settings");
        }

        /// <summary>
        /// LTL settings tab.
        /// </summary>
        public void ShowLtlSettings()
        {
            NavigationManager.ShowMdi<OMS.UserControls.LtlSettings.LtlSettingsWindow>("LTL Settings");
        }

        /// <summary>
        /// Keyboard shortcuts tab.
        /// </summary>
        public void ShowKeyboardShortcuts()
        {
            NavigationManager.ShowMdi<KeyboardShortcutsWindow>("Keyboard Shortcuts");
        }

        /// <summary>
        /// Sync settings tab.
        /// </summary>
        public void ShowQbSyncerSettings()
        {
            NavigationManager.ShowMdi<SyncerSettingsWindow>("Qb Syncer Settings");
        }

        /// <summary>
        /// Journal based sync settings tab.
        /// </summary>
        public void ShowJournalBasedSyncSettings()
        {
            NavigationManager.ShowMdi<JournalBasedSyncSettingsWindow>("Journal Based Sync Settings");
        }

        public void ShowStoreMerchantSettings()
        {
            NavigationManager.ShowMdi<MerchantStoreSettingsWindow>("Store Merchant Settings");
        }

        /// <summary>
        /// Send email dialog; the invite and quote approval email dialogs use the same title.
        /// </summary>
        public View.Core.Models.DialogResult ShowSendEmailDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Send Email",
            };
            return NavigationManager.ShowDialogContainer<SendEmailWindow>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowSendInviteCustomerEmailDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Send Email",
            };
            return NavigationManager.ShowDialogContainer<SendInviteCustomerEmailWindow>(dialogSettings);
        }

        /// <summary>
        /// Sale order item variation window under "Item Details".
        /// </summary>
        public View.Core.Models.DialogResult ShowSaleOrderItemVariationsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Item Details"
            };

            return NavigationManager.ShowDialogContainer<SaleOrderItemVariationWindow>(dialogSettings);
        }

        /// <summary>
        /// Only null falls back to "Actions Manager". An empty string is kept and shows a blank
        /// title.
        /// </summary>
        public View.Core.Models.DialogResult ShowSaleOrderActionsManagerDialog(string title)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = title ?? "Actions Manager"
            };

            return NavigationManager.ShowDialogContainer<SaleOrderActionsManagerWindow>(dialogSettings);
        }

        /// <summary>
        /// Split shipping dialog for a sale order.
        /// </summary>
        public View.Core.Models.DialogResult ShowSaleOrderSplitShippingDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Split Shipping"
            };
            return NavigationManager.ShowDialogContainer<SaleOrderSplitShippingDialogControl>(dialogSettings);
        }

        /// <summary>
        /// Inventory transaction history tab.
        /// </summary>
        public void ShowInventoryTransactionHistory()
        {
            NavigationManager.ShowMdi<InventoryTransactionHistoryListWindow>("Transaction history");
        }

        /// <summary>
        /// Called without settings, so no title is supplied.
        /// </summary>
        public View.Core.Models.DialogResult ShowQuickAddCustomerWindow()
        {
            return NavigationManager.ShowDialogContainer<QuickAddCustomerWindow>();
        }

        /// <summary>
        /// Item selector, opened without settings like the quick-add customer window.
        /// </summary>
        public View.Core.Models.DialogResult ShowItemSelectorWindow()
        {
            return NavigationManager.ShowDialogContainer<ItemSelectorWindow>();
        }

        /// <summary>
        /// Unit of measure set editor as a tab; the modal form further down opens without a title.
        /// </summary>
        public void ShowUnitOfMeasureSetEdit()
        {
            NavigationManager.ShowMdi<UnitOfMeasureSetEditWindow>("Units of Measure");
        }

        /// <summary>
        /// Work order list tab.
        /// </summary>
        public void ShowWorkOrdersList()
        {
            NavigationManager.ShowMdi<WorkOrderListWindow>("Workorders");
        }

        /// <summary>
        /// Assembly order list tab; the editor follows.
        /// </summary>
        public void ShowAssemblyOrdersList()
        {
            NavigationManager.ShowMdi<AssemblyOrderListWindow>("Assembly Orders");
        }

        public void ShowAssemblyOrderEdit()
        {
            NavigationManager.ShowMdi<AssemblyOrderEditWindow>("Assembly Order");
        }

        /// <summary>
        /// Opens the assembly order editor for the given order.
        /// </summary>
        public Task GetAssemblyOrderEditView(long id)
        {
            // Written before the editor opens so it loads this order; the task is already complete
            // on return.
            _viewParams["Id"] = id;
            ShowAssemblyOrderEdit();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the substitute items dialog for an assembly order component and returns the chosen
        /// substitute, or null when the dialog is closed.
        /// </summary>
        public async Task<OMS.Models.Schedule.Common.ItemSubstitutedBillOfMaterialDto> GetAssemblySubstituteView(OMS.ViewModels.AssemblyOrder.Edit.AssemblySubstituteInputModel model)
        {
            // The dialog reads its input from the shared view parameters under this key.
            _viewParams["InputModel"] = new OMS.Models.Schedule.Production.Contracts.LoadSubstitutedBillOfMaterialsModel
            {
                ItemId = model.ItemId,
                WarehouseId = model.WarehouseId
            };

            // model must not be null, since its fields were read above. The dialog is built
            // directly around the selector's type and typed to the substitute DTO, instead of
            // going through NavigationManager.
            var dialog = new OMS.View.Core.Controls.Dialog.DialogControl<OMS.Models.Schedule.Common.ItemSubstitutedBillOfMaterialDto>(typeof(OMS.Schedule.Common.UserControls.SelectSubstituteItemDialog));
            // No input argument is passed, because the selector reads "InputModel"; the awaited
            // value is the dialog's typed result.
            return await dialog.ShowDialog<object>(null, "Substitute Items");
        }

        /// <summary>
        /// Receives the assembly order through the server and returns the ids of the orders it
        /// received.
        /// </summary>
        public async Task<IList<long>> ShowReceiveAssemblyOrDisassemblyOrdersGrid(BusinessObjectType businessObjectType, long id)
        {
            // Only the id reaches the service; the list returned is whatever the service reports
            // as received.
            return await DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.Orders.AssemblyOrderService>().Receive(id);
        }

        /// <summary>
        /// Shows the received assembly order: reopens its editor, which loads the received state.
        /// </summary>
        public Task GetAssemblyOrderReceiveReportView(long id, IList<long> receivedOrderIds)
        {
            // Delegates to GetAssemblyOrderEditView, which rewrites "Id" and reopens the editor.
            return GetAssemblyOrderEditView(id);
        }

        /// <summary>
        /// Modal set editor opened without settings, so unlike the tab form it has no title.
        /// </summary>
        public View.Core.Models.DialogResult ShowUnitOfMeasureSetEditDialog()
        {
            return NavigationManager.ShowDialogContainer<UnitOfMeasureSetEditWindow>();
        }

        /// <summary>
        /// Customer account verification dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowCustomerAccountVerificationDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Customer Account Verification",
            };

            return NavigationManager.ShowDialogContainer<CustomerAccountVerification>(dialogSettings);
        }

        /// <summary>
        /// Admin verification dialog; ShowReviewAndApproveCashRegisters sets "Permissions" before
        /// it opens this.
        /// </summary>
        public View.Core.Models.DialogResult ShowAdminVerificationDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Admin Verification",
            };

            return NavigationManager.ShowDialogContainer<AdminVerification>(dialogSettings);
        }

        /// <summary>
        /// Invoice bulk payments as a tab; the modal form follows.
        /// </summary>
        public void ShowInvoiceBulkPayments()
        {
            NavigationManager.ShowMdi<InvoiceBulkPaymentControl>("Payments");
        }

        public View.Core.Models.DialogResult ShowInvoiceBulkPaymentsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Payments",
            };

            return NavigationManager.ShowDialogContainer<InvoiceBulkPaymentControl>(dialogSettings);
        }

        /// <summary>
        /// Bill bulk payments as a tab, titled from the resources; the modal form follows.
        /// </summary>
        public void ShowBillBulkPayments()
        {
            NavigationManager.ShowMdi<BillBulkPaymentControl>(Resources.Dictionary.t_BillPayments);
        }

        public View.Core.Models.DialogResult ShowBillBulkPaymentsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_BillPayments,
            };

            return NavigationManager.ShowDialogContainer<BillBulkPaymentControl>(dialogSettings);
        }

        /// <summary>
        /// Bulk payment save dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSavePaymentsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.BulkSavePayments,
            };

            return NavigationManager.ShowDialogContainer<BulkSavePaymentsControl>(dialogSettings);
        }

        /// <summary>
        /// The item shipping order and the item shipping list both use the "Item Shipping" title.
        /// </summary>
        public void ShowItemShippingOrder()
        {
            NavigationManager.ShowMdi<ItemShippingOrderControl>("Item Shipping");
        }

        public void ShowItemShippingList()
        {
            NavigationManager.ShowMdi<ItemShippingOrdersControl>("Item Shipping");
        }

        /// <summary>
        /// Cash register choice dialog; its outcome goes back to the caller.
        /// </summary>
        public View.Core.Models.DialogResult ShowChooseCashRegisterDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Choose Cash Register",
            };

            return NavigationManager.ShowDialogContainer<ChooseCashRegisterControl>(dialogSettings);
        }

        /// <summary>
        /// The result is not returned, so callers only know the dialog has closed.
        /// </summary>
        public void ShowPayOutsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Cash Payout"
            };

            NavigationManager.ShowDialogContainer<PayOutsControl>(dialogSettings);
        }

        /// <summary>
        /// Add lot dialog with its result discarded; ShowManageReceivingDialog opens the same
        /// control under another title.
        /// </summary>
        public void ShowAddLotDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Add Lot"
            };

            NavigationManager.ShowDialogContainer<AddLotControl>(dialogSettings);
        }

        public void ShowEndOfRegisterDayDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "End Of Register Day"
            };

            // The day it closes with goes on to the register closing, which reads it as its
            // "InputParameter" and opens it as a new, editable closing.
            var result = NavigationManager.ShowDialogContainer<EndOfRegisterDayControl>(dialogSettings);
            // Goes on only when the dialog closes with an explicit true and an
            // EndOfRegisterDayModel output; any other outcome ends here without a closing dialog.
            if (result?.Result == true && result.GetOutputResult<OMS.CashRegister.Domain.Models.EndOfRegisterDayModel>() is { } day)
            {
                // Cleared so the closing is not tied to a register id left by an earlier screen.
                _viewParams["Id"] = null;
                _viewParams["ViewMode"] = false;
                _viewParams["InputParameter"] = day;
                // A null name gives the title Close "" Cash Register, and the closing dialog's
                // result is not used.
                ShowCloseCashRegisterDialog(null);
            }
        }

        /// <summary>
        /// Formats the register name in quotes. A name such as "Front" gives View Balance for
        /// "Front" Cash Register. This opens the same CloseCashRegisterControl as
        /// ShowCloseCashRegisterDialog, and only the title differs. The result is not returned, so
        /// callers cannot see how the dialog closed.
        /// </summary>
        public void ViewBalanceForClosedCashRegisterDialog(string cashRegisterName)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"View Balance for \"{cashRegisterName}\" Cash Register"
            };

            // The result is discarded, so the caller only learns that the dialog has closed.
            NavigationManager.ShowDialogContainer<CloseCashRegisterControl>(dialogSettings);
        }

        /// <summary>
        /// Completes the register sessions of the end-of-day report (CloseCashRegisterAllowedRegistersTypes,
        /// by id) when the current user holds the permission given under CloseCashRegisterAllowedUserRoles,
        /// and returns only the sessions it did not complete: one the server does not complete carries an
        /// error. Without the permission, each session is returned with nothing set, waiting for
        /// another user (ShowReviewAndApproveCashRegisters).
        /// </summary>
        public async Task<IList<ViewModels.Reports.CashRegister.EndOfDayCashReport.CloseCashRegisterPopupResult>> ShowCloseCashRegisterPopup(IDictionary<Type, object> parameters)
        {
            // Holds only the sessions that stay open. When each session completes, the list
            // returned is empty, the same as when no registers are given.
            var results = new List<ViewModels.Reports.CashRegister.EndOfDayCashReport.CloseCashRegisterPopupResult>();

            // Entries are keyed by marker type. The registers value must be a sequence of id/type
            // pairs; any other shape makes the as-cast give null.
            var registers = parameters.TryGetValue(typeof(ViewModels.Reports.CashRegister.EndOfDayCashReport.CloseCashRegisterAllowedRegistersTypes), out var value)
                ? value as IEnumerable<KeyValuePair<long, OMS.Shared.Common.Enums.BusinessObjectType>>
                : null;
            // No registers, or a value of another shape, returns the empty list without checking
            // permission or calling the server.
            if (registers == null)
            {
                return results;
            }

            // The security manager supplies the current user whose roles are checked.
            var securityManager = DependencyLocatorBase.DependencyContainer.Resolve<OMS.Core.Base.Security.SecurityManager>();
            // Three conditions must all hold: the role entry exists, it is a UserRoles value, and
            // the current user's roles contain it. No current user, or no role list, counts as not
            // allowed.
            var allowed = parameters.TryGetValue(typeof(ViewModels.Reports.CashRegister.EndOfDayCashReport.CloseCashRegisterAllowedUserRoles), out var role)
                && role is OMS.Shared.Common.Enums.UserRoles userRole
                && (securityManager.CurrentUser?.Roles?.Contains(userRole) ?? false);

            var cashRegisterService = DependencyLocatorBase.DependencyContainer.Resolve<OMS.CashRegister.Services.CashRegisterService>();
            // Sessions are handled one at a time, each awaited before the next, and a failed one
            // does not stop the rest.
            foreach (var register in registers)
            {
                var result = new ViewModels.Reports.CashRegister.EndOfDayCashReport.CloseCashRegisterPopupResult { CashRegisterId = register.Key };
                if (allowed)
                {
                    // A true answer means the session was completed, so it is left out of the
                    // result.
                    if (await cashRegisterService.UpdateStatus(register.Key, OMS.Models.Shared.CashRegister.Report.CloseCashRegisterStatus.Completed))
                    {
                        continue;
                    }

                    // Reached only when the user is allowed and the update returned false; for
                    // example session 42 gives "The register session 42 could not be completed.".
                    result.Error = $"The register session {register.Key} could not be completed.";
                }

                // Without permission, the entry is added with its id and no error.
                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// Another user reviews the register sessions: once an administrator verifies in the admin
        /// verification dialog, each session is completed. True when every session was completed.
        /// </summary>
        public async Task<bool> ShowReviewAndApproveCashRegisters(IList<KeyValuePair<long, OMS.Shared.Common.Enums.BusinessObjectType>> registers)
        {
            // Tells the verification dialog which permission the verifying user needs; the key
            // stays set afterwards.
            _viewParams["Permissions"] = new[] { OMS.Shared.Common.Enums.UserRoles.CanCloseEndOfDayFromDifferentComputer };
            // Cancel, false or a null outcome all stop here without touching any session.
            if (ShowAdminVerificationDialog().Result != true)
            {
                return false;
            }

            var cashRegisterService = DependencyLocatorBase.DependencyContainer.Resolve<OMS.CashRegister.Services.CashRegisterService>();
            // Starts as true, so an empty list returns true once verification passes.
            var allCompleted = true;
            foreach (var register in registers)
            {
                // &= keeps the loop going after a failure, so every session is attempted and a
                // single false makes the whole answer false.
                allCompleted &= await cashRegisterService.UpdateStatus(register.Key, OMS.Models.Shared.CashRegister.Report.CloseCashRegisterStatus.Completed);
            }

            return allCompleted;
        }

        /// <summary>
        /// With a register named "Front" the title is Close "Front" Cash Register. A null name
        /// gives empty quotes.
        /// </summary>
        public View.Core.Models.DialogResult ShowCloseCashRegisterDialog(string cashRegisterName)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"Close \"{cashRegisterName}\" Cash Register"
            };
            return NavigationManager.ShowDialogContainer<CloseCashRegisterControl>(dialogSettings);
        }

        /// <summary>
        /// With a register named "Front" the title is "Front" Balance.
        /// </summary>
        public View.Core.Models.DialogResult ViewBalanceForCashRegister(string cashRegisterName)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"\"{cashRegisterName}\" Balance"
            };
            return NavigationManager.ShowDialogContainer<CashRegisterBalanceControl>(dialogSettings);
        }

        /// <summary>
        /// The caller's title is used as is, and the data context comes from the shared
        /// DependencyLocator property.
        /// </summary>
        public View.Core.Models.DialogResult ShowAcknowledgementEditDialog(string title)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = title,
                DataContext = DependencyLocator.AcknowledgementEdit
            };
            return NavigationManager.ShowDialogContainer<Controls.Acknowledgement.AcknowledgementEditControl>(
                dialogSettings);
        }

        /// <summary>
        /// The title is set only for SaleOrder ("Price &amp; Discount") and AssemblyOrder
        /// ("Restocking Fee"). For any other BusinessObjectType the switch leaves Title unset, and
        /// the same DiscountPriceControl opens with whatever the container shows for no title.
        /// </summary>
        public View.Core.Models.DialogResult ShowDiscountPriceDialog(BusinessObjectType businessObjectType)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings();

            switch (businessObjectType)
            {
                case BusinessObjectType.SaleOrder:
                    dialogSettings.Title = "Price & Discount";
                    break;
                case BusinessObjectType.AssemblyOrder:
                    dialogSettings.Title = "Restocking Fee";
                    break;
            }

            return NavigationManager.ShowDialogContainer<DiscountPriceControl>(dialogSettings);
        }

        /// <summary>
        /// Percent selector; the caller supplies the title.
        /// </summary>
        public View.Core.Models.DialogResult ShowPercentSelectorDialog(string title)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = title
            };
            return NavigationManager.ShowDialogContainer<PercentSelectorControl>(dialogSettings);
        }

        /// <summary>
        /// Generate child item dimensions dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowGenerateChildItemDimensions()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Generate Child"
            };

            return NavigationManager.ShowDialogContainer<GenerateChildItemDimensionsControl>(dialogSettings);
        }

        /// <summary>
        /// Expense amount calculator for purchase orders.
        /// </summary>
        public View.Core.Models.DialogResult ShowPurchaseOrderExpenseAmountDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Calculate Amount"
            };
            return NavigationManager.ShowDialogContainer<PurchaseOrderExpenseAmountDialog>(dialogSettings);
        }

        /// <summary>
        /// Unit of measure selector; ShowBulkEditUomSelectorDialog prepares its input and reads its
        /// result.
        /// </summary>
        public View.Core.Models.DialogResult ShowUnitOfMeasureSelectorEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_UOM_Selector
            };
            return NavigationManager.ShowDialogContainer<UnitOfMeasureSelectorEditControl>(dialogSettings);
        }

        /// <summary>
        /// Whether the item screens opened from here may update items; the archive item editor
        /// allows it when it loads.
        /// </summary>
        public bool CanUpdateItems { get; set; }

        /// <summary>
        /// The unit-of-measure choice of an adjustment line, whose request (a
        /// UnitOfMeasureSelectorModel) stands in the "InputParameter" view parameter: opens the
        /// item's unit selector and answers with the chosen unit and what the line does with its
        /// quantity (ResetToOriginal converts it, BackWithoutSave keeps it); nothing chosen gives no action.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkEditUomSelectorDialog()
        {
            // The request must be read before the write below replaces the "InputParameter" entry
            // with the selector's own model.
            var request = _viewParams.Get<OMS.Domain.Models.SaleOrders.UnitOfMeasureSelectorModel>(OMS.ViewModels.BulkEdit.InventoryAdjustment.Selector.Constants.InputParameter);
            // A null request still gives a model: ItemId and UnitOfMeasureSetId fall back to 0 and
            // the selected unit to null. The business object type is carried across by name: the
            // source value's ToString is parsed into BusinessObjectType, and a null or unmatched
            // name gives Item.
            _viewParams["InputParameter"] = new OMS.Domain.Models.UnitOfMeasure.UnitOfMeasureSelectorNavigationModel
            {
                ItemId = request?.ItemId ?? 0,
                CustomerId = request?.CustomerId,
                UnitOfMeasureSetId = request?.UnitOfMeasure?.UnitOfMeasureSetId ?? 0,
                BusinessObjectType = Enum.TryParse<BusinessObjectType>(request?.UnitOfMeasureBusinessObjectType?.ToString(), out var businessObjectType)
                    ? businessObjectType
                    : BusinessObjectType.Item,
                SelectedUnitOfMeasure = request?.UnitOfMeasure
            };

            // The selector reads the model just written.
            var response = ShowUnitOfMeasureSelectorEditDialog();
            // The output is read only when the dialog closes with an explicit true; otherwise
            // result stays null.
            var result = response?.Result == true ? response.GetOutputResult<OMS.Domain.Models.SaleOrders.UnitOfMeasureSelectorResult>() : null;
            // A result without a unit keeps whatever ActionType the dialog set.
            if (result?.UnitOfMeasure != null)
            {
                result.ActionType = result.ConvertQty
                    ? OMS.Domain.Models.SaleOrders.UnitOfMeasureSelectorActionType.ResetToOriginal
                    : OMS.Domain.Models.SaleOrders.UnitOfMeasureSelectorActionType.BackWithoutSave;
            }

            // The dialog's bool? passes through, with the possibly adjusted result as output; no
            // response gives a null Result.
            return new View.Core.Models.DialogResult(response?.Result) { OutputResult = result };
        }

        /// <summary>
        /// Set price dialog of the offer sheet; the caller supplies the title.
        /// </summary>
        public View.Core.Models.DialogResult ShowSetPriceDialog(string title)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = title
            };
            return NavigationManager.ShowDialogContainer<CrmInventorySetPriceDialogControl>(dialogSettings);
        }

        /// <summary>
        /// Typed dialog with no input; the task gives the split result.
        /// </summary>
        public Task<OMS.ViewModels.Bill.Dialogs.SplitBillDialogResult> ShowSplitBillDialog()
        {
            return NavigationManager.ShowDialogControl<object, OMS.ViewModels.Bill.Dialogs.SplitBillDialogResult, OMS.UserControls.Bill.Dialogs.SplitBillDialog>(null, "Split Bill");
        }

        /// <summary>
        /// Carton CBM rule selector.
        /// </summary>
        public View.Core.Models.DialogResult ShowCartonCBMRuleSelectorEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_CartonCBMRuleSelector
            };
            return NavigationManager.ShowDialogContainer<CartonCBMRuleSelectorEditControl>(dialogSettings);
        }

        /// <summary>
        /// Pieces per unit dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowPiecesPerUnitDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_PiecesPerUnit
            };

            return NavigationManager.ShowDialogContainer<PiecesPerUnitControl>(dialogSettings);
        }

        /// <summary>
        /// Attach file dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowAttachFileDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_AttachFileWithType
            };

            return NavigationManager.ShowDialogContainer<OMS.UserControls.AttachFiles.AttachFilesDialog>(dialogSettings);
        }

        /// <summary>
        /// Fund transfer dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowFundTransferDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_TransferFunds
            };

            return NavigationManager.ShowDialogContainer<FundTransferWindow>(dialogSettings);
        }

        /// <summary>
        /// Deposit editor tab.
        /// </summary>
        public void ShowMakeDepositEdit()
        {
            NavigationManager.ShowMdi<MakeDepositEditWindow>(Resources.Dictionary.t_Deposit);
        }

        /// <summary>
        /// Running sale order mode dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowRunningSaleOrderModeDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_SaleOrderRunningMode
            };

            return NavigationManager.ShowDialogContainer<RunningSaleOrderModeControl>(dialogSettings);
        }

        /// <summary>
        /// The item name itself becomes the title; null leaves Title null.
        /// </summary>
        public View.Core.Models.DialogResult ShowPurchaseOrderListDialog(string itemName)
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = itemName
            };

            return NavigationManager.ShowDialogContainer<PurchaseOrderListWindow>(dialogSettings);
        }

        /// <summary>
        /// Note editor opened with no input prepared here; ShowOrderNotes writes "InputParameter"
        /// before opening the same window.
        /// </summary>
        public View.Core.Models.DialogResult ShowNoteOrderEditDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_NoteEdit
            };

            return NavigationManager.ShowDialogContainer<NoteOrderEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Apply and delete both open OrderTagsWindow. Only the title differs, so any behaviour
        /// difference must come from the data context the caller prepares.
        /// </summary>
        public View.Core.Models.DialogResult ShowOrderTagsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.t_ApplyTags}"
            };
            return NavigationManager.ShowDialogContainer<OrderTagsWindow>(dialogSettings);
        }

        /// <summary>
        /// Delete variant of the tag dialog above.
        /// </summary>
        public View.Core.Models.DialogResult ShowDeleteOrderTagsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.t_DeleteTags}"
            };
            return NavigationManager.ShowDialogContainer<OrderTagsWindow>(dialogSettings);
        }

        /// <summary>
        /// Unit of measure calculator.
        /// </summary>
        public View.Core.Models.DialogResult ShowUomCalculator()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.t_uomCalculator}"
            };

            return NavigationManager.ShowDialogContainer<UomCalculatorControl>(dialogSettings);
        }

        /// <summary>
        /// Bulk item save dialog. The dialogs below follow the same pattern for other record types,
        /// each with its own control and resource title.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSaveItemsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveItems}"
            };

            return NavigationManager.ShowDialogContainer<BulkSaveItemsControl>(dialogSettings);
        }

        /// <summary>
        /// Bulk tax item save; ShowBulkSaveTaxItemsUpload fills its input first.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSaveTaxItemsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveTaxItems}"
            };

            return NavigationManager.ShowDialogContainer<BulkSaveTaxItemsControl>(dialogSettings);
        }

        /// <summary>
        /// Opens the bulk save of imported tax items for the rows, under the bulk action's
        /// identifier.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSaveTaxItemsUpload(IList<OMS.Models.Shared.Taxes.TaxItemExcelDto> taxItems, Guid actionIdentifier)
        {
            // The rows and the action id go into the shared bag under two keys before the plain
            // bulk save dialog opens and reads them.
            _viewParams["InputModel"] = taxItems;
            _viewParams["InputParameter"] = actionIdentifier;

            return ShowBulkSaveTaxItemsDialog();
        }

        /// <summary>
        /// Bulk ship of sale order items from an imported sheet.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkShipSaleOrderItemsFromExcelDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkShipSaleOrderItems}"
            };
            return NavigationManager.ShowDialogContainer<BulkShipSaleOrderItemsFromExcelControl>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowBulkSaveCustomersDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveCustomers}"
            };

            return NavigationManager.ShowDialogContainer<BulkSaveCustomersControl>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowBulkSaveBillsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveBills}"
            };
            return NavigationManager.ShowDialogContainer<BulkSaveBillsControl>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowBulkSavePurchaseOrdersDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSavePurchaseOrders}"
            };
            return NavigationManager.ShowDialogContainer<BulkSavePurchaseOrdersControl>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowBulkSaveVendorCreditsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveVendorCredits}"
            };

            return NavigationManager.ShowDialogContainer<BulkSaveVendorCreditsControl>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowBulkSaveInvoicesDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveInvoices}"
            };

            return NavigationManager.ShowDialogContainer<BulkSaveInvoicesControl>(dialogSettings);
        }

        /// <summary>
        /// Bulk archive item save.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSaveArchiveItemsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveArchiveItems}"
            };

            return NavigationManager.ShowDialogContainer<BulkSaveArchiveItemsControl>(dialogSettings);
        }

        /// <summary>
        /// Both bulk customer uploads open the shared BulkSaveControl. The DataContext taken from
        /// DependencyLocator decides which upload it runs.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSaveCustomerItemsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveCustomerItems}",
                DataContext = DependencyLocator.BulkSaveCustomerItemsUploadDialog
            };

            return NavigationManager.ShowDialogContainer<BulkSaveControl>(dialogSettings);
        }

        /// <summary>
        /// Same BulkSaveControl as the customer-items upload. The contacts upload dialog is
        /// supplied as DataContext.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSaveCustomerContactsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveCustomerContacts}",
                DataContext = DependencyLocator.BulkSaveCustomerContactsUploadDialog
            };

            return NavigationManager.ShowDialogContainer<BulkSaveControl>(dialogSettings);
        }

        /// <summary>
        /// Global search tab, titled from the resources.
        /// </summary>
        public void ShowQuickSearch()
        {
            NavigationManager.ShowMdi<QuickSearchWindow>(Resources.Dictionary.t_GlobalSearch);
        }

        /// <summary>
        /// Order search dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowSearchOrderDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.SearchOrderDialog
            };

            return NavigationManager.ShowDialogContainer<SearchOrderDialogControl>(dialogSettings);
        }

        /// <summary>
        /// Item receipt print preview, with its result discarded.
        /// </summary>
        public void ShowPrintPreviewDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_printPreview
            };
            NavigationManager.ShowDialogContainer<ItemReceiptPrintPreviewControl>(dialogSettings);
        }

        /// <summary>
        /// Print options of a customer credit; the output result is a CustomerCreditPrintTemplateModel.
        /// </summary>
        public View.Core.Models.DialogResult ShowCustomerCreditPrintDialog(bool canBePrinted)
        {
            // Created and initialized through DependencyLocatorBase; CanBePrinted is set before
            // the dialog shows this instance.
            var viewModel = DependencyLocatorBase.Initialize<OMS.ViewModels.CustomerCredit.Dialogs.CustomerCreditPrintDialogViewModel>();
            viewModel.CanBePrinted = canBePrinted;

            return NavigationManager.ShowDialogContainer<CustomerCreditPrintDialogControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Print Customer Credit",
                    DataContext = viewModel
                });
        }

        /// <summary>
        /// Zone editor, opened modally; ShowZoneList opens the list.
        /// </summary>
        public View.Core.Models.DialogResult ShowZoneEditDialog()
        {
            return NavigationManager.ShowDialogContainer<ZoneEditWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_Zone,
                });
        }

        /// <summary>
        /// Read by the document-tag editor before a change or delete: one line for each use of the
        /// given tags (the carrier groups that use a tag, and documents that carry it); an empty
        /// list when none is in use.
        /// </summary>
        public async Task<IList<string>> GetDictionaryUsageMessages(IList<long> ids)
        {
            // Both checks go through the document tag service.
            var documentTagService = DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.Dictionaries.DocumentTagService>();
            var messages = new List<string>();
            // A null ids list is treated as empty and gives no messages.
            foreach (var id in ids ?? new List<long>())
            {
                // Two awaited calls per id, made in turn, so three ids mean six sequential calls.
                var carrierGroups = await documentTagService.GetCarrierGroupsUsingTag(id);
                // Each group name becomes its own line; for example "Air" and "Ground" give
                // "Carrier group: Air" and "Carrier group: Ground". A null list adds nothing.
                messages.AddRange((carrierGroups ?? new List<string>()).Select(group => $"Carrier group: {group}"));

                // One line per id in use; the sentence does not name the tag, so two tags in use
                // add it twice.
                if (await documentTagService.IsInUse(id))
                {
                    messages.Add("Documents carry this tag.");
                }
            }

            return messages;
        }

        /// <summary>
        /// Document tag editor, opened modally; the tag lists open as tabs.
        /// </summary>
        public View.Core.Models.DialogResult ShowDocumentTagEditDialog()
        {
            return NavigationManager.ShowDialogContainer<DocumentTagEditWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_DocumentTag,
                });
        }

        /// <summary>
        /// Country editor, opened modally; ShowCountryEdit opens the same control as a tab.
        /// </summary>
        public View.Core.Models.DialogResult ShowCountryEditDialog()
        {
            return NavigationManager.ShowDialogContainer<CountryEditControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Country",
                });
        }

        /// <summary>
        /// Performer editor, opened modally; the tab form follows.
        /// </summary>
        public View.Core.Models.DialogResult ShowPerformerEditDialog()
        {
            return NavigationManager.ShowDialogContainer<PerformerEditWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_Performer,
                });
        }

        public void ShowPerformerEdit()
        {
            NavigationManager.ShowMdi<PerformerEditWindow>(Resources.Dictionary.t_Performer);
        }

        /// <summary>
        /// The name is appended after a space. A null or empty name leaves the resource title
        /// followed by a single trailing space.
        /// </summary>
        public View.Core.Models.DialogResult ShowChartOfAccountEditDialog(string chartOfAccountName)
        {
            return NavigationManager.ShowDialogContainer<ChartOfAccountEditWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_ChartOfAccount + " " + chartOfAccountName
                });
        }

        /// <summary>
        /// Dialog that applies a customer type.
        /// </summary>
        public View.Core.Models.DialogResult ShowAddCustomerTypeDialog()
        {
            return NavigationManager.ShowDialogContainer<AddCustomerTypeControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Apply Customer Type",
                });
        }

        /// <summary>
        /// Cost-based inventory adjustment dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowInventoryAdjustmentBasedCostDialog()
        {
            return NavigationManager.ShowDialogContainer<InventoryAdjustmentBasedCostControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Inventory Adjustment Cost"
                });
        }

        /// <summary>
        /// Existing transfer order items dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowExistingTransferOrderItems()
        {
            return NavigationManager.ShowDialogContainer<ExistingTransferOrderItemsControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_ExistingItems,
                });
        }

        /// <summary>
        /// Existing sale orders dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowExistingSaleOrders()
        {
            return NavigationManager.ShowDialogContainer<ExistingSaleOrdersControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Existing SO"
                });
        }

        /// <summary>
        /// Transfer order editor tab; OpenTransferId sets "Id" before each call.
        /// </summary>
        public void ShowTransferOrderEdit()
        {
            NavigationManager.ShowMdi<TransferOrderEditWindow>(Resources.Dictionary.t_transferRequestEdit);
        }

        /// <summary>
        /// Opens the transfer order editor for each of the given transfers.
        /// </summary>
        public Task OpenTransferId(params long[] ids)
        {
            // Each id is written to "Id" just before its editor opens. After the loop the key
            // holds the last id, and a call with no ids opens nothing.
            foreach (var id in ids)
            {
                _viewParams["Id"] = id;
                ShowTransferOrderEdit();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Warehouse list under the "Stores" title.
        /// </summary>
        public void ShowWarehouseDictionary()
        {
            NavigationManager.ShowMdi<WarehouseListControl>("Stores");
        }

        /// <summary>
        /// The category list and the category editor both use "Category".
        /// </summary>
        public void ShowCategoryList()
        {
            NavigationManager.ShowMdi<CategoryListWindow>("Category");
        }

        public void ShowCategoryEdit()
        {
            NavigationManager.ShowMdi<CategoryEditControl>("Category");
        }

        /// <summary>
        /// Approval reason list; the editor follows further down.
        /// </summary>
        public void ShowApprovalReasonList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.ApprovalReason.ApprovalReasonListControl>("Approval Reason");
        }

        /// <summary>
        /// Attention-needed reason list; the tab and modal editors follow.
        /// </summary>
        public void ShowAttentionNeededReasonList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.AttentionNeededReason.AttentionNeededReasonListControl>("Attention Needed Reason");
        }

        /// <summary>
        /// Performer list tab.
        /// </summary>
        public void ShowPerformerList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.Performer.PerformerListControl>("Performers");
        }

        /// <summary>
        /// Sales representative list tab.
        /// </summary>
        public void ShowSalesRepresentativeList()
        {
            NavigationManager.ShowMdi<SalesRepresentativeListControl>("Sales Representatives");
        }

        /// <summary>
        /// Unit of measure set list tab.
        /// </summary>
        public void ShowUnitOfMeasureSetList()
        {
            NavigationManager.ShowMdi<UnitOfMeasureSetListWindow>("Unit of Measure Sets");
        }

        /// <summary>
        /// Quote rejection reason list.
        /// </summary>
        public void ShowQuoteRejectionReasonList()
        {
            NavigationManager.ShowMdi<OMS.Quoting.UserControls.QuoteRejectReason.QuoteRejectReasonListWindow>("Quote Rejection Reasons");
        }

        public void ShowApprovalReasonEdit()
        {
            NavigationManager.ShowMdi<OMS.UserControls.ApprovalReason.ApprovalReasonEditControl>("Approval Reason");
        }

        public void ShowAttentionNeededReasonEdit()
        {
            NavigationManager.ShowMdi<OMS.UserControls.AttentionNeededReason.AttentionNeededReasonEditControl>("Attention Needed Reason");
        }

        public View.Core.Models.DialogResult ShowAttentionNeededReasonEditDialog()
        {
            return NavigationManager.ShowDialogContainer<OMS.UserControls.AttentionNeededReason.AttentionNeededReasonEditControl>(new View.Core.Models.OpenDialogSettings { Title = "Attention Needed Reason" });
        }

        /// <summary>
        /// The deletion reason list, the tab editor and the modal editor all share "Deletion
        /// Reasons".
        /// </summary>
        public void ShowDeletionReasonList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.DeletionReason.DeletionReasonListControl>("Deletion Reasons");
        }

        public void ShowDeletionReasonEdit()
        {
            NavigationManager.ShowMdi<OMS.UserControls.DeletionReason.DeletionReasonEditControl>("Deletion Reasons");
        }

        public View.Core.Models.DialogResult ShowDeletionReasonEditDialog()
        {
            return NavigationManager.ShowDialogContainer<OMS.UserControls.DeletionReason.DeletionReasonEditControl>(new View.Core.Models.OpenDialogSettings { Title = "Deletion Reasons" });
        }

        /// <summary>
        /// The terms and conditions list and editor share their title.
        /// </summary>
        public void TermsAndConditionsSettingsList()
        {
            NavigationManager.ShowMdi<TermsAndConditionsSettingsListControl>("Terms And Conditions");
        }

        public void TermsAndConditionsSettingsEdit()
        {
            NavigationManager.ShowMdi<TermsAndConditionsSettingsEditControl>("Terms And Conditions");
        }

        /// <summary>
        /// Discount campaign list and editor, titled from the resources.
        /// </summary>
        public void DiscountCampaignList()
        {
            NavigationManager.ShowMdi<DiscountCampaignListControl>(Resources.Dictionary.t_DiscountCampaigns);
        }

        public void DiscountCampaignEdit()
        {
            NavigationManager.ShowMdi<DiscountCampaignEditControl>(Resources.Dictionary.t_DiscountCampaign);
        }

        /// <summary>
        /// Brand list tab.
        /// </summary>
        public void ShowBrandList()
        {
            NavigationManager.ShowMdi<BrandListControl>("Brand");
        }

        /// <summary>
        /// Tax item list; the tax item editor follows, then the tax codes.
        /// </summary>
        public void ShowTaxItemList()
        {
            NavigationManager.ShowMdi<TaxItemListControl>("Tax Items");
        }

        public void ShowTaxItemEdit()
        {
            NavigationManager.ShowMdi<TaxItemEditControl>("Tax Item");
        }

        public void ShowTaxCodeList()
        {
            NavigationManager.ShowMdi<TaxCodeListControl>("Tax Codes");
        }

        public void ShowTaxCodeEdit()
        {
            NavigationManager.ShowMdi<TaxCodeEditControl>("Tax Code");
        }

        /// <summary>
        /// The net color selector editor and list share their title.
        /// </summary>
        public void ShowNetColorSelectorEdit()
        {
            NavigationManager.ShowMdi<NetColorSelectorEditControl>("Net Color Selector");
        }


        public void ShowNetColorSelectorList()
        {
            NavigationManager.ShowMdi<NetColorSelectorListControl>("Net Color Selector");
        }

        /// <summary>
        /// Tax code price settings tab.
        /// </summary>
        public void ShowTaxCodeSettings()
        {
            NavigationManager.ShowMdi<TaxCodeSettingsEditControl>("Tax Code Price Settings");
        }

        /// <summary>
        /// Vendor expense list; the editor follows.
        /// </summary>
        public void ShowVendorExpenseList()
        {
            NavigationManager.ShowMdi<VendorExpenseListControl>("Vendor Expenses");
        }

        public void ShowVendorExpenseEdit()
        {
            NavigationManager.ShowMdi<VendorExpenseEditControl>("Vendor Expense");
        }

        public void ShowBrandEdit()
        {
            NavigationManager.ShowMdi<BrandEditControl>("Brand");
        }

        /// <summary>
        /// Pallet and box list tab.
        /// </summary>
        public void ShowPalletList()
        {
            NavigationManager.ShowMdi<PalletListControl>("Pallets / Boxes");
        }

        /// <summary>
        /// The only ShowMdi call whose task is returned. Callers can await the pallet overview
        /// opening.
        /// </summary>
        public Task ShowScanPallet()
        {
            return NavigationManager.ShowMdi<PalletOverviewControl>("Scan Pallet");
        }

        /// <summary>
        /// Detail dialog of the pallet overview.
        /// </summary>
        public View.Core.Models.DialogResult ShowPalletOverviewDetailDialog()
        {
            return NavigationManager.ShowDialogContainer<PalletOverviewDetailControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "All Pallet Details"
                });
        }

        /// <summary>
        /// Pallet editor as a tab; ShowGeneratePalletDialog opens the same control modally.
        /// </summary>
        public void ShowPalletEdit()
        {
            NavigationManager.ShowMdi<PalletEditControl>("Pallet / Box");
        }

        /// <summary>
        /// A null title falls back to "Bulk Create Pallets".
        /// </summary>
        public void ShowBulkCreatePallet(string title = null)
        {
            NavigationManager.ShowMdi<BulkCreatePalletControl>(title ?? "Bulk Create Pallets");
        }

        /// <summary>
        /// Modal form of the bulk pallet creation control, with a fixed title.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkCreatePalletDialog()
        {
            return NavigationManager.ShowDialogContainer<BulkCreatePalletControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Bulk Create Pallets"
                });
        }

        /// <summary>
        /// Uses the same PalletEditControl as ShowPalletEdit. A null title falls back to "Pallet /
        /// Box".
        /// </summary>
        public View.Core.Models.DialogResult ShowGeneratePalletDialog(string title = null)
        {
            return NavigationManager.ShowDialogContainer<PalletEditControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = title ?? "Pallet / Box"
                });
        }

        /// <summary>
        /// A null title falls back to "Bulk Assign Pallet".
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkAssignPalletDialog(string title = null)
        {
            return NavigationManager.ShowDialogContainer<BulkAssignPalletControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = title ?? "Bulk Assign Pallet"
                });
        }

        /// <summary>
        /// Assign pallet dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowAssignPalletDialog()
        {
            return NavigationManager.ShowDialogContainer<AssignPalletDialogControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Assign Pallet"
                });
        }

        /// <summary>
        /// Ship by pallets dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowShipByPalletDialog()
        {
            return NavigationManager.ShowDialogContainer<ShipByPalletDialogControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Ship By Pallets"
                });
        }

        public View.Core.Models.DialogResult ShowShipPartialPalletDialog()
        {
            return NavigationManager.ShowDialogContainer<ShipPartialPalletDialogControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "BradeRo"
                });
        }

        /// <summary>
        /// Receive by pallets dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowReceiveByPalletDialog()
        {
            return NavigationManager.ShowDialogContainer<ReceiveByPalletDialogControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Receive By Pallets"
                });
        }

        /// <summary>
        /// The task type editor and list share "Task Type".
        /// </summary>
        public void ShowUserTaskTypeEdit()
        {
            NavigationManager.ShowMdi<UserTaskTypeEditControl>("Task Type");
        }

        public void ShowUserTaskTypeList()
        {
            NavigationManager.ShowMdi<UserTaskTypeListControl>("Task Type");
        }

        /// <summary>
        /// Manual task list tab.
        /// </summary>
        public void ShowManualTaskList()
        {
            NavigationManager.ShowMdi<ManualTaskListControl>("Manual Tasks");
        }

        /// <summary>
        /// Department list tab.
        /// </summary>
        public void ShowDepartmentList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.Department.DepartmentListControl>("Department");
        }

        /// <summary>
        /// Driver list; the editor follows.
        /// </summary>
        public void ShowDriverList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.Driver.DriverListControl>("Drivers");
        }

        public void ShowDriverEdit()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.Driver.DriverEditControl>("Driver");
        }

        /// <summary>
        /// Item class list and editor.
        /// </summary>
        public void ShowItemClassList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.ItemClass.ItemClassListControl>("Item Class");
        }

        public void ShowItemClassEdit()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.ItemClass.ItemClassEditControl>("Item Class");
        }

        /// <summary>
        /// Chart of accounts list tab.
        /// </summary>
        public void ShowChartOfAccountList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.ChartOfAccount.ChartOfAccountListControl>("Chart of Accounts");
        }

        /// <summary>
        /// Payment term list tab.
        /// </summary>
        public void ShowPaymentTermList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.PaymentTerm.PaymentTermListControl>("Payment Terms");
        }

        /// <summary>
        /// Currency list tab; ShowCurrencyEdit opens the editor modally.
        /// </summary>
        public void ShowCurrencyList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.Currency.CurrencyListControl>("Currencies");
        }

        /// <summary>
        /// Tag list tab.
        /// </summary>
        public void ShowTagList()
        {
            NavigationManager.ShowMdi<TagListWindow>("Tags");
        }

        /// <summary>
        /// The duty and tariff list and editor share their title.
        /// </summary>
        public void ShowDutyTariffList()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.DutyTariff.DutyTariffListControl>("Duty and Tariff");
        }

        public void ShowDutyTariffEdit()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Dictionary.DutyTariff.DutyTariffEditControl>("Duty and Tariff");
        }

        /// <summary>
        /// The user group editor and list share "User Group".
        /// </summary>
        public void ShowUserGroupEdit()
        {
            NavigationManager.ShowMdi<UserGroupEditWindow>("User Group");
        }

        public void ShowUserGroupList()
        {
            NavigationManager.ShowMdi<UserGroupListWindow>("User Group");
        }

        /// <summary>
        /// Archive item editor tab.
        /// </summary>
        public void ShowArchiveItemEdit()
        {
            NavigationManager.ShowMdi<ArchiveItemEditWindow>("Archive Item");
        }

        /// <summary>
        /// Archive item list opened modally as a search; ShowArchiveItemList opens the same window
        /// as a tab.
        /// </summary>
        public View.Core.Models.DialogResult ShowArchiveItemSearch()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Archive Item Search"
            };

            return NavigationManager.ShowDialogContainer<ArchiveItemListWindow>(dialogSettings);
        }

        /// <summary>
        /// Customer restriction dialog for a restricted item.
        /// </summary>
        public View.Core.Models.DialogResult ShowResolveRestrictedItem()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Customer Restriction"
            };

            return NavigationManager.ShowDialogContainer<ResolveRestrictedItemControl>(dialogSettings);
        }

        public void ShowArchiveItemList()
        {
            NavigationManager.ShowMdi<ArchiveItemListWindow>("Archive Items");
        }

        /// <summary>
        /// E-commerce sync settings, opened modally.
        /// </summary>
        public View.Core.Models.DialogResult ShowECommerceSyncSettings()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "E-commerce Sync Settings"
            };
            return NavigationManager.ShowDialogContainer<ECommerceSyncSettingsWindow>(dialogSettings);
        }

        /// <summary>
        /// The order payment term template list and editor share their title.
        /// </summary>
        public void ShowOrderPaymentTermsList()
        {
            NavigationManager.ShowMdi<OrderTermTemplateListControl>("Order Payment Terms");
        }

        public void ShowOrderPaymentTermsEdit()
        {
            NavigationManager.ShowMdi<OrderTermTemplateEditControl>("Order Payment Terms");
        }

        /// <summary>
        /// The carrier list and editor share "Carrier".
        /// </summary>
        public void ShowCarrierList()
        {
            NavigationManager.ShowMdi<CarrierListControl>("Carrier");
        }

        public void ShowCarrierEdit()
        {
            NavigationManager.ShowMdi<CarrierEditControl>("Carrier");
        }

        /// <summary>
        /// Carrier group list and editor.
        /// </summary>
        public void ShowCarrierGroupList()
        {
            NavigationManager.ShowMdi<CarrierGroupListControl>("Carrier Groups");
        }

        public void ShowCarrierGroupEdit()
        {
            NavigationManager.ShowMdi<CarrierGroupEditControl>("Carrier Groups");
        }

        /// <summary>
        /// Country list; the editor follows.
        /// </summary>
        public void ShowCountryList()
        {
            NavigationManager.ShowMdi<CountryListControl>("Country");
        }

        public void ShowCountryEdit()
        {
            NavigationManager.ShowMdi<CountryEditControl>("Country");
        }

        /// <summary>
        /// Shipment container size list and editor.
        /// </summary>
        public void ShowShipmentContainerList()
        {
            NavigationManager.ShowMdi<ShipmentContainerListControl>("Shipment Container Size");
        }

        public void ShowShipmentContainerEdit()
        {
            NavigationManager.ShowMdi<ShipmentContainerEditControl>("Shipment Container Size");
        }

        /// <summary>
        /// Shipment port list and editor.
        /// </summary>
        public void ShowShipmentPortList()
        {
            NavigationManager.ShowMdi<ShipmentPortListControl>("Shipment Port");
        }

        public void ShowShipmentPortEdit()
        {
            NavigationManager.ShowMdi<ShipmentPortEditControl>("Shipment Port");
        }

        /// <summary>
        /// Expense template list; the editor follows.
        /// </summary>
        public void ShowExpenseTemplateList()
        {
            NavigationManager.ShowMdi<ExpenseTemplatesListControl>("Expense Templates");
        }

        public void ShowExpenseTemplateEdit()
        {
            NavigationManager.ShowMdi<ExpenseTemplatesEditControl>("Expense Template");
        }

        /// <summary>
        /// The title is built with string.Format from the start-of-sale resource text.
        /// </summary>
        public void ShowStartPOSScreen()
        {
            NavigationManager.ShowMdi<StartPointOfSaleWindow>(string.Format(Resources.Dictionary.t_startPointOfSale,
                "BradeRo"));
        }

        /// <summary>
        /// Customer type list; the editor follows.
        /// </summary>
        public void ShowCustomerTypeList()
        {
            NavigationManager.ShowMdi<CustomerTypeListControl>("Customer Types");
        }

        public void ShowCustomerTypeEdit()
        {
            NavigationManager.ShowMdi<CustomerTypeEditWindow>("Customer Type");
        }

        /// <summary>
        /// Vendor type list tab.
        /// </summary>
        public void ShowVendorTypeList()
        {
            NavigationManager.ShowMdi<VendorTypeListControl>("Vendor Types");
        }

        /// <summary>
        /// Vendor group list tab.
        /// </summary>
        public void ShowVendorGroupList()
        {
            NavigationManager.ShowMdi<VendorItemGroupListControl>("Vendor Groups");
        }

        /// <summary>
        /// Vendor type editor tab.
        /// </summary>
        public void ShowVendorTypeEdit()
        {
            NavigationManager.ShowMdi<VendorTypeEditControl>("Vendor Type");
        }

        /// <summary>
        /// Warehouse editor, opened modally and titled from the resources.
        /// </summary>
        public View.Core.Models.DialogResult ShowWarehouseEdit()
        {
            return NavigationManager.ShowDialogContainer<WarehouseEditWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_warehouseEdit,
                });
        }

        /// <summary>
        /// Attention dialog for item receipt users.
        /// </summary>
        public View.Core.Models.DialogResult AttentionItemReceiptUserDialog()
        {
            return NavigationManager.ShowDialogContainer<OMS.UserControls.ItemReceipt.AttentionItemReceiptUserDialog>
            (
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_attentionIrcUserEdit,
                }
            );
        }

        /// <summary>
        /// Awaits the manager so callers can wait until the active window has actually closed.
        /// </summary>
        public async Task CloseActiveWindow()
        {
            await NavigationManager.CloseActiveWindow();
        }

        /// <summary>
        /// The label editor, the label list and the modal label editor share the label title.
        /// </summary>
        public void ShowLabelEdit()
        {
            NavigationManager.ShowMdi<LabelEditWindow>(Resources.Dictionary.t_Label);
        }

        public void ShowLabelList()
        {
            NavigationManager.ShowMdi<LabelListControl>(Resources.Dictionary.t_Label);
        }

        public View.Core.Models.DialogResult ShowLabelEditDialog()
        {
            return NavigationManager.ShowDialogContainer<LabelEditWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_Label,
                });
        }

        /// <summary>
        /// Tag assignment dialog, titled with the apply-tags resource like ShowOrderTagsDialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowAssignTagsDialog()
        {
            return NavigationManager.ShowDialogContainer<AssignTagsControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_ApplyTags,
                });
        }

        /// <summary>
        /// Freight packing editor, opened modally.
        /// </summary>
        public View.Core.Models.DialogResult ShowFreightPackingEdit()
        {
            return NavigationManager.ShowDialogContainer<FreightPackingEditWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_FreightPacking,
                });
        }

        /// <summary>
        /// Case allocation dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowCaseAllocation()
        {
            return NavigationManager.ShowDialogContainer<CaseAllocationControl>(
            new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_CaseAllocation,
            });
        }

        /// <summary>
        /// Sends the item receipt's quantities per item to the server for the receipt with the
        /// given id, and says when it is done.
        /// </summary>
        public async Task UploadItemReceiptUom<T>(long? listId, IList<T> items)
        {
            // Only a true answer shows the success message; false shows nothing and the task still
            // completes normally.
            var uploaded = await DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.Orders.ItemReceipt.ItemReceiptService>().UploadItemReceiptUom(listId, items);

            if (uploaded)
            {
                DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.Helpers.MessageDialog>().Show(Resources.Dictionary.m_SuccessfullyUploaded, OMS.Shared.Common.Enums.MessageType.Info);
            }
        }

        /// <summary>
        /// Opens the document of the given type and id in its editor.
        /// </summary>
        public void OpenWithEdit(OMS.Shared.Common.Enums.BusinessObjectType type, long? id)
        {
            // Forget drops the returned task, so this method returns before the document opens and
            // an exception from the open does not reach the caller.
            Microsoft.VisualStudio.Threading.TplExtensions.Forget(DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.Navigation.ITransactionNavigationHelper>().OpenTransaction(type, id));
        }

        /// <summary>
        /// Adds a document of the given type (to the document with the parent id, 0 for none) with
        /// the given way of making it, and returns it (null when none was made).
        /// </summary>
        public async Task<T> OpenWithAdd<T>(OMS.Shared.Common.Enums.BusinessObjectType type, long parentId, Func<Task<T>> create) where T : class
        {
            // A null create gives null; otherwise create is awaited and its result returned.
            return create == null ? null : await create();
        }

        /// <summary>
        /// Shows a message box set up by the caller (title and message).
        /// </summary>
        public void ShowMessageBoxDialog(Action<MessageBoxDialogSettings> configure)
        {
            // configure may be null, in which case the box shows the defaults of a new settings
            // object.
            var settings = new MessageBoxDialogSettings();
            configure?.Invoke(settings);

            DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.Helpers.MessageDialog>().Show(settings.Message, settings.Title);
        }

        /// <summary>
        /// Box label dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowBoxLabel()
        {
            return NavigationManager.ShowDialogContainer<BoxLabelControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_boxLabel,
                });
        }

        /// <summary>
        /// Box allocation dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowBoxAllocation()
        {
            return NavigationManager.ShowDialogContainer<BoxAllocationControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_boxAllocation,
                });
        }

        /// <summary>
        /// As ShowItemAvailabilityForOrderList: the panel loads the history of the item its opener put under "InputModel"
        /// and is handed to the view.
        /// </summary>
        public View.Core.Models.DialogResult ShowListCostHistory()
        {
            // The panel comes from the shared DependencyLocator property, and Show runs before the
            // dialog opens.
            var panel = DependencyLocator.ItemListCostHistory;
            panel.Show();

            return NavigationManager.ShowDialogContainer<ItemListCostHistoryDetailedPanel>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_ListCostHistory,
                    DataContext = panel
                });
        }

        /// <summary>
        /// Scan items dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowScanItems()
        {
            return NavigationManager.ShowDialogContainer<ScanItemsEditControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_ScanItemsAndLogException,
                });
        }

        /// <summary>
        /// Serial number creation; the scan variant below uses the same resource title.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkCreateSerialNumbers()
        {
            return NavigationManager.ShowDialogContainer<BulkCreateSerialNumbersControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_BulkCreateSerialNumber,
                });
        }

        public View.Core.Models.DialogResult ShowBulkScanSerialNumbers()
        {
            return NavigationManager.ShowDialogContainer<BulkScanSerialNumbersControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_BulkCreateSerialNumber,
                });
        }

        /// <summary>
        /// User task editor, opened modally.
        /// </summary>
        public View.Core.Models.DialogResult ShowUserTaskEdit()
        {
            return NavigationManager.ShowDialogContainer<UserTaskEditControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_UserTask,
                });
        }

        /// <summary>
        /// The reassign view model is initialized and passed in as data context.
        /// </summary>
        public View.Core.Models.DialogResult ShowUserTaskReassignWindow()
        {
            return NavigationManager.ShowDialogContainer<UserTaskReassignWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Reassign Task",
                    DataContext = DependencyLocatorBase.Initialize<UserTaskReassignViewModel>()
                });
        }

        /// <summary>
        /// Barcode lookup dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowSearchBarcode()
        {
            return NavigationManager.ShowDialogContainer<SearchBarcodeControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_BarcodeLookUp,
                });
        }

        /// <summary>
        /// Merchant payment charge dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowChargePayment()
        {
            return NavigationManager.ShowDialogContainer<MerchantPaymentControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_ChargePayment
                });
        }

        /// <summary>
        /// Truck type and driver assignment dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowAssignTruckTypeDialog()
        {
            return NavigationManager.ShowDialogContainer<TruckTypeControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_AssignTruckTypeAndDriver
                });
        }

        /// <summary>
        /// Shipping zone assignment.
        /// </summary>
        public View.Core.Models.DialogResult ShowAssignShippingZoneDialog()
        {
            return NavigationManager.ShowDialogContainer<AssignShippingZoneControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_AssignShippingZone
                });
        }

        /// <summary>
        /// Carrier assignment.
        /// </summary>
        public View.Core.Models.DialogResult ShowAssignCarrierDialog()
        {
            return NavigationManager.ShowDialogContainer<AssignCarrierControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_AssignCarrier
                });
        }

        /// <summary>
        /// The default picker title is replaced by "Assign " plus the form-builder display name
        /// whenever that name is set and not empty. For example, a display name of "Packer" gives
        /// "Assign Packer". A null at any step of the chain keeps the resource title.
        /// </summary>
        public View.Core.Models.DialogResult ShowAssignPickerDialog()
        {
            var title = Resources.Dictionary.t_AssignPicker;
            // Null and empty both keep the resource title; the same chain is read again inside to
            // build the replacement.
            if (!string.IsNullOrEmpty(_formBuilderSettingsManager.FormBuilderSettingsViewModel?.ShippingSchedule?.Picker?.DisplayName))
            {
                title = $"Assign {_formBuilderSettingsManager.FormBuilderSettingsViewModel?.ShippingSchedule?.Picker?.DisplayName}";
            }

            return NavigationManager.ShowDialogContainer<AssignPickerControl>(new View.Core.Models.OpenDialogSettings { Title = title });
        }

        /// <summary>
        /// Packing task creation dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowCreatePackingTaskDialog()
        {
            return NavigationManager.ShowDialogContainer<CreatePackingTaskDialogControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Packing task"
                });
        }

        /// <summary>
        /// The inventory count list and editor share the resource title.
        /// </summary>
        public void ShowInventoryCountList()
        {
            NavigationManager.ShowMdi<InventoryCountOrderListControl>(Resources.Dictionary.t_InventoryCount);
        }

        public void ShowInventoryCountOrder()
        {
            NavigationManager.ShowMdi<InventoryCountOrderEditWindow>(Resources.Dictionary.t_InventoryCount);
        }

        public View.Core.Models.DialogResult ShowInventoryCountOrderDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_InventoryCount
            };
            return NavigationManager.ShowDialogContainer<InventoryCountOrderEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Consignment report tab.
        /// </summary>
        public void ShowConsignmentReport()
        {
            NavigationManager.ShowMdi<ConsignmentReportWindow>("Consignment Report");
        }

        /// <summary>
        /// Currency editor, opened modally.
        /// </summary>
        public View.Core.Models.DialogResult ShowCurrencyEdit()
        {
            return NavigationManager.ShowDialogContainer<OMS.UserControls.Dictionary.Currency.CurrencyEditWindow>(
            new View.Core.Models.OpenDialogSettings
            {
                Title = "Currency"
            });
        }

        /// <summary>
        /// Pick order list tab; the modal form follows.
        /// </summary>
        public void ShowPickOrderList()
        {
            NavigationManager.ShowMdi<PickOrderListControl>(Resources.Dictionary.t_pickOrderList);
        }

        /// <summary>
        /// The pick order list shown as a modal rather than a tab. The result is discarded.
        /// </summary>
        public void ShowPickOrderListDialog()
        {
            NavigationManager.ShowDialogContainer<PickOrderListControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_pickOrderList
            });
        }

        /// <summary>
        /// Bulk resolve of not-reserved items; like most of the bulk dialogs after it, its result
        /// is discarded.
        /// </summary>
        public void BulkResolveSaleOrderItemsDialog()
        {
            NavigationManager.ShowDialogContainer<BulkResolveNotProcessedItemsControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_resolveNotReservedItems
            });
        }

        /// <summary>
        /// Bulk ship of ship orders.
        /// </summary>
        public void BulkShipShipOrdersDialog()
        {
            NavigationManager.ShowDialogContainer<BulkShipShipOrdersControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Bulk Ship"
            });
        }

        public View.Core.Models.DialogResult BulkSplitPickOrderDialog()
        {
            // An initialized view model is passed as data context, and unlike the bulk dialogs
            // around it this one returns its result.
            return NavigationManager.ShowDialogContainer<BulkSplitPickOrderDialogControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Bulk Split",
                DataContext = DependencyLocatorBase.Initialize<ViewModels.PickOrder.Dialogs.BulkSplitPickOrderDialogViewModel>()
            });
        }

        /// <summary>
        /// The caller supplies the title.
        /// </summary>
        public void BulkPickAndShipPickOrdersDialog(string title)
        {
            NavigationManager.ShowDialogContainer<BulkPickAndShipPickOrdersDialogControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = title
            });
        }

        /// <summary>
        /// Bulk creation of advance billing sale orders from invoices.
        /// </summary>
        public void BulkCreateAdvanceBillingSaleOrdersFromInvoicesDialog()
        {
            NavigationManager.ShowDialogContainer<BulkCreateAdvanceBillingSaleOrdersFromInvoicesControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Bulk Create Sale Orders"
            });
        }

        /// <summary>
        /// Bulk invoice approval; customer credits use the same title below.
        /// </summary>
        public void BulkApproveInvoicesDialog()
        {
            NavigationManager.ShowDialogContainer<BulkApproveInvoicesControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Bulk Approve"
            });
        }


        public void BulkApproveCustomerCreditsDialog()
        {
            NavigationManager.ShowDialogContainer<BulkApproveCustomerCreditsControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Bulk Approve"
            });
        }

        public void BulkDeleteCustomerCreditsDialog()
        {
            NavigationManager.ShowDialogContainer<BulkDeleteCustomerCreditsControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Bulk Delete"
            });
        }

        /// <summary>
        /// Order payment term application dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowApplyOrderPaymentTerms()
        {
            return NavigationManager.ShowDialogContainer<ApplyOrderPaymentTermsWindow>(
                   new View.Core.Models.OpenDialogSettings
                   {
                       Title = "Order Term"
                   });
        }

        /// <summary>
        /// Pick order editor, opened modally; the two pick order dialog methods below use it.
        /// </summary>
        public View.Core.Models.DialogResult ShowPickOrderEditDialog()
        {
            return NavigationManager.ShowDialogContainer<PickOrderEditControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Pick Order"
            });
        }
        /// <summary>
        /// Opens the pick order editor as a dialog for an order just quick-saved at the point of
        /// sale; the editor reads its ids from viewParams. A confirmed close seals the pick-ups of
        /// the order.
        /// </summary>
        public Task<OMS.ViewModels.SaleOrder.PointOfSale.Models.QSActionModel<OMS.ViewModels.SaleOrder.PointOfSale.Models.OMS0100Data>> ShowSaleOrderPickEditDialogForQS(bool readOnly, MireDex.Client.Utils.ViewParams viewParams)
        {
            // Written into the caller's bag, not into the explorer's own field.
            viewParams["ReadOnly"] = readOnly;
            // The sale order id comes from the same bag and is echoed back in the answer.
            var saleOrderId = viewParams.Get<long?>("Id");

            var result = ShowPickOrderEditDialog();
            // Only an explicit true seals the pick-ups.
            var sealedPickUps = result.Result == true;

            // Valid is false only when the close result is null; false still counts as valid, with
            // action None. A long output becomes a one-item pick order list, and anything else
            // gives an empty list.
            return Task.FromResult(new OMS.ViewModels.SaleOrder.PointOfSale.Models.QSActionModel<OMS.ViewModels.SaleOrder.PointOfSale.Models.OMS0100Data>
            {
                Valid = result.Result.HasValue,
                Action = sealedPickUps ? OMS.ViewModels.SaleOrder.PointOfSale.Models.QSActions.Sealed : OMS.ViewModels.SaleOrder.PointOfSale.Models.QSActions.None,
                Result = new OMS.ViewModels.SaleOrder.PointOfSale.Models.OMS0100Data
                {
                    SaleOrderId = saleOrderId,
                    PickOrderIds = result.HasOutputResult<long>() ? new List<long> { result.GetOutputResult<long>() } : new List<long>()
                }
            });
        }

        /// <summary>
        /// Pick order editor tab.
        /// </summary>
        public void ShowPickOrderEdit()
        {
            NavigationManager.ShowMdi<PickOrderEditControl>("Pick Order");
        }

        /// <summary>
        /// Goes to the picking work of a pick order group: the pick order list opens, handed the
        /// group's categories as its filter.
        /// </summary>
        public void Navigate(OMS.Models.Shared.PickOrder.PickOrderGroupDto group)
        {
            // A null CategoryIds gives a filter with a null list; null entries are dropped, so for
            // example 3, null, 8 gives 3 and 8.
            _viewParams["InputFilterParams"] = new OMS.Models.Shared.PickOrder.Filters.PickOrderFilter { CategoryIds = group.CategoryIds?.Where(x => x.HasValue).Select(x => x.Value).ToList() };
            ShowPickOrderList();
        }

        /// <summary>
        /// Opens the pick order editor as a dialog for the given order; what it hands back when it
        /// closes is read as the request to reload the open quick-view panels.
        /// </summary>
        public Task<View.Core.Models.DialogResult<OMS.ViewModels.PickOrder.DetailPanels.OpenPanelsCacheRefreshParam>> ShowPickOrderViewModel(long? id)
        {
            // Written before the modal opens so the editor loads this order; a null id is written
            // as is.
            _viewParams["Id"] = id;

            // The untyped result is wrapped in the typed form after the modal has closed, so the
            // task is already complete.
            return Task.FromResult(new View.Core.Models.DialogResult<OMS.ViewModels.PickOrder.DetailPanels.OpenPanelsCacheRefreshParam>(ShowPickOrderEditDialog()));
        }

        /// <summary>
        /// Opens the notes of a document for editing: they are loaded through the note service, shown
        /// in the note editor (titled with the reference number when there is one) and, when the editor
        /// is confirmed, saved through the document's own service. The operation is run after the
        /// save; NoOperation runs none.
        /// </summary>
        public async Task<View.Core.Models.DialogResult> ShowOrderNotes(long? orderId, OMS.Shared.Common.Enums.BusinessObjectType type, string referenceNumber, OMS.Domain.Models.Note.OrderNoteOperation operation)
        {
            // With no order id, a false result is returned without loading or showing anything.
            if (!orderId.HasValue)
            {
                return new View.Core.Models.DialogResult(false);
            }

            var noteMapper = DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Mappers.OrderNoteMapper>();
            // Notes are loaded with no reference-type filter.
            var notes = await DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.NoteService>()
                .Load(orderId.Value, type, (OMS.Shared.Common.Enums.NoteReferenceType?)null);

            // Each loaded note is mapped with the document type, and the tag list starts empty.
            _viewParams["InputParameter"] = new OMS.Domain.Models.NoteOrderEditNavigationModel
            {
                NoteModel = notes.Select(x => noteMapper.Map(x, type)).ToArray(),
                BusinessObjectType = type,
                TagModel = new OMS.Models.Shared.Notes.TagModel[0]
            };

            // A reference such as "PO-12" is appended after a space; a null or empty reference
            // keeps the bare resource title.
            var dialogResult = NavigationManager.ShowDialogContainer<NoteOrderEditWindow>(new View.Core.Models.OpenDialogSettings
            {
                Title = string.IsNullOrEmpty(referenceNumber) ? Resources.Dictionary.t_NoteEdit : $"{Resources.Dictionary.t_NoteEdit} {referenceNumber}"
            });

            // Cancel, a null outcome or a missing EditNoteModel output returns the dialog result
            // with nothing saved.
            if (dialogResult.Result != true || !dialogResult.HasOutputResult<OMS.Domain.Models.EditNoteModel>())
            {
                return dialogResult;
            }

            // Null notes from the dialog become an empty collection, so the save receives a list
            // rather than null.
            var target = new OMS.Domain.Models.Orders.TargetNoteModel
            {
                Id = orderId,
                Notes = dialogResult.GetOutputResult<OMS.Domain.Models.EditNoteModel>().Notes ?? new System.Collections.ObjectModel.ObservableCollection<OMS.Domain.Models.Note.OrderNoteModel>()
            };

            // A save call exists here only for pick orders and ship orders; for any other type the
            // confirmed result is returned without one.
            switch (type)
            {
                case OMS.Shared.Common.Enums.BusinessObjectType.PickOrder:
                    await DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.Orders.PickOrder.PickOrderService>().SavePickOrderNotes(target);
                    break;
                case OMS.Shared.Common.Enums.BusinessObjectType.ShipOrder:
                    await DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.Orders.ShipOrder.ShipOrderService>().SaveOrderNote(target);
                    break;
            }

            return dialogResult;
        }

        /// <summary>
        /// Landed cost tab.
        /// </summary>
        public void ShowLandedCost()
        {
            NavigationManager.ShowMdi<LandedCostControl>(Resources.Dictionary.t_landedCost);
        }

        /// <summary>
        /// Package unit list; the editor follows.
        /// </summary>
        public void ShowPackageUnitList()
        {
            NavigationManager.ShowMdi<PackageUnitListControl>(Resources.Dictionary.t_packageUnits);
        }

        /// <summary>
        /// Truck type list tab.
        /// </summary>
        public void ShowTruckTypeList()
        {
            NavigationManager.ShowMdi<TruckTypeListControl>("Truck Types");
        }

        /// <summary>
        /// Zone list tab.
        /// </summary>
        public void ShowZoneList()
        {
            NavigationManager.ShowMdi<ZoneListControl>("Zones");
        }

        /// <summary>
        /// This overload fixes the title to "Bill Tags". The string overload below lets callers
        /// reuse the same list under another title.
        /// </summary>
        public void ShowDocumentTagList()
        {
            NavigationManager.ShowMdi<DocumentTagListControl>("Bill Tags");
        }

        /// <summary>
        /// The same list under the caller's title.
        /// </summary>
        public void ShowDocumentTagList(string title)
        {
            NavigationManager.ShowMdi<DocumentTagListControl>(title);
        }

        /// <summary>
        /// Shipping instruction list tab.
        /// </summary>
        public void ShowShippingInstructionsList()
        {
            NavigationManager.ShowMdi<ShippingInstructionListControl>("Shipping Instructions");
        }

        public void ShowPackageUnitEdit()
        {
            NavigationManager.ShowMdi<PackageUnitEditWindow>("Package Unit");
        }

        /// <summary>
        /// The packaging settings editor and list share their title.
        /// </summary>
        public void ShowFreightPackingSettingEdit()
        {
            NavigationManager.ShowMdi<FreightPackingSettingEditControl>("Packaging Settings");
        }

        public void ShowFreightPackingSettingList()
        {
            NavigationManager.ShowMdi<FreightPackingSettingListControl>("Packaging Settings");
        }

        /// <summary>
        /// Damage type editor, opened modally; the list is titled "Grade of Damage".
        /// </summary>
        public View.Core.Models.DialogResult ShowDamageTypeEdit()
        {
            return NavigationManager.ShowDialogContainer<DamageTypeEditWindow>(
                        new View.Core.Models.OpenDialogSettings
                        {
                            Title = "Damage Type"
                        });
        }

        public void ShowDamageTypeList()
        {
            NavigationManager.ShowMdi<DamageTypeListWindow>("Grade of Damage");
        }

        /// <summary>
        /// Custom dictionary list; the modal and tab editors follow.
        /// </summary>
        public void ShowCustomDictionaryList()
        {
            NavigationManager.ShowMdi<CustomDictionaryListWindow>("Custom Dictionaries");
        }

        /// <summary>
        /// Dynamic dictionary list.
        /// </summary>
        public void ShowDynamicDictionaryList()
        {
            NavigationManager.ShowMdi<DynamicDictionaryListWindow>("Dynamic Dictionaries");
        }

        public View.Core.Models.DialogResult ShowCustomDictionaryDialog()
        {
            return NavigationManager.ShowDialogContainer<CustomDictionaryEditWindow>(
                        new View.Core.Models.OpenDialogSettings
                        {
                            Title = "Custom Dictionary"
                        });
        }

        public void ShowCustomDictionaryEdit()
        {
            NavigationManager.ShowMdi<CustomDictionaryEditWindow>("Custom Dictionary");
        }

        /// <summary>
        /// Dialog that adds a value to a custom dictionary.
        /// </summary>
        public View.Core.Models.DialogResult ShowAddCustomDictionaryValue()
        {
            return NavigationManager.ShowDialogContainer<AddCustomDictionaryValueDialogWindow>(
                        new View.Core.Models.OpenDialogSettings
                        {
                            Title = "Add new Value"
                        });
        }

        public View.Core.Models.DialogResult ShowDynamicDictionaryEditDialog()
        {
            return NavigationManager.ShowDialogContainer<DynamicDictionaryEditWindow>(
                        new View.Core.Models.OpenDialogSettings
                        {
                            Title = "Dynamic Dictionary"
                        });
        }

        public void ShowDynamicDictionaryEdit()
        {
            NavigationManager.ShowMdi<DynamicDictionaryEditWindow>("Dynamic Dictionary");
        }

        /// <summary>
        /// Custom field list and editor.
        /// </summary>
        public void ShowCustomFieldList()
        {
            NavigationManager.ShowMdi<CustomFieldListWindow>("Custom Fields");
        }

        public void ShowCustomFieldEdit()
        {
            NavigationManager.ShowMdi<CustomFieldEditWindow>("Custom Field");
        }

        /// <summary>
        /// Modal, with the result discarded.
        /// </summary>
        public void ShowWorkOrderTicketLog()
        {
            NavigationManager.ShowDialogContainer<WorkOrderTicketLogWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Log Time & Qty"
                });
        }

        /// <summary>
        /// Work order print dialog, with its result discarded.
        /// </summary>
        public void ShowPrintWorkOrder()
        {
            NavigationManager.ShowDialogContainer<WorkorderPrintWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Print"
                });
        }

        /// <summary>
        /// Work order template list.
        /// </summary>
        public void ShowWorkOrderTemplatesList()
        {
            NavigationManager.ShowMdi<WorkOrderTemplateListControl>("WorkOrder Templates");
        }

        /// <summary>
        /// Work order station list and editor.
        /// </summary>
        public void ShowWorkOrderStationListWindow()
        {
            NavigationManager.ShowMdi<WorkOrderStationListWindow>("WorkOrder Stations");
        }


        public void ShowWorkOrderStationEditWindow()
        {
            NavigationManager.ShowMdi<WorkOrderStationEditControl>("WorkOrder Station");
        }

        /// <summary>
        /// The assembly job list and editor share "WorkOrder Job".
        /// </summary>
        public void ShowAssemblyJobListWindow()
        {
            NavigationManager.ShowMdi<UserControls.Workorder.AssemblyJob.AssemblyJobListControl>("WorkOrder Job");
        }

        public void ShowAssemblyJobEdit()
        {
            NavigationManager.ShowMdi<AssemblyJobEditControl>("WorkOrder Job");
        }

        /// <summary>
        /// Picks the sync-setting dialog by customer type. Ecp hands off to the separate e-commerce
        /// dialog and returns, so the generic dialog below never opens for Ecp. PointOfSale only
        /// changes the title.
        /// </summary>
        public void DailyTransactionTypeSettings(CustomerType type)
        {
            // Starts with the generic title; OnSale switches the title and Ecp hands off to its
            // own dialog.
            var title = "Daily transaction sync setting";

            if (type == CustomerType.OnSale)
            {
                title = "Order Total Sync setting";
            }
            else if (type == CustomerType.Ecp)
            {
                DailyEcpTransactionTypeSettings();
                return;
            }

            // The dialog result is discarded.
            NavigationManager.ShowDialogContainer<DailyTransactionTypeSettingWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = title
                }
            );
        }

        /// <summary>
        /// E-commerce sync setting dialog, with its result discarded.
        /// </summary>
        public void DailyEcpTransactionTypeSettings()
        {
            NavigationManager.ShowDialogContainer<DailyEcpTransactionTypeSettingWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "E-commerce Daily transaction sync setting"
                }
            );
        }

        /// <summary>
        /// Generic and reserve labels share LabelCountDialog, and only the title tells them apart.
        /// </summary>
        public View.Core.Models.DialogResult ShowShipOrderGenericLabel()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_GenericLabel
            };

            return NavigationManager.ShowDialogContainer<LabelCountDialog>(dialogSettings);
        }

        /// <summary>
        /// Reserve label variant of the label count dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowReserveLabelCountDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_ReserveLabel
            };

            return NavigationManager.ShowDialogContainer<LabelCountDialog>(dialogSettings);
        }

        /// <summary>
        /// Cash register list tab.
        /// </summary>
        public void ShowCashRegisterList()
        {
            NavigationManager.ShowMdi<CashRegisterListControl>("Cash Registers");
        }

        /// <summary>
        /// End of day register report; the detail report follows.
        /// </summary>
        public void ShowEndOfDayCashRegisterReport()
        {
            NavigationManager.ShowMdi<EndOfDayCashRegisterReportWindow>("End of Day Register");
        }

        public void ShowEndOfDayCashRegisterDetailReport()
        {
            NavigationManager.ShowMdi<EndOfDayCashRegisterDetailReportWindow>("Register Detail");
        }


        /// <summary>
        /// Deposit list tab.
        /// </summary>
        public void ShowDepositList()
        {
            NavigationManager.ShowMdi<DepositListControl>("Deposit List");
        }

        /// <summary>
        /// Item transaction info dialog, with its result discarded.
        /// </summary>
        public void ShowItemTransactionInfoDialog()
        {
            NavigationManager.ShowDialogContainer<ItemTransactionInfoDialog>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Item Transaction Info"
                }
            );
        }

        /// <summary>
        /// Project list opened as a link-project picker.
        /// </summary>
        public View.Core.Models.DialogResult ShowProjectListDialog()
        {
            return NavigationManager.ShowDialogContainer<ProjectListControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Link Project"
                });
        }

        /// <summary>
        /// Opens at most one customer-facing mirror window. It places the window on the first
        /// monitor that is not the one showing the main window, or on the same monitor when only
        /// one exists.
        /// </summary>
        public void ShowPointOfSaleMirrorScreen(string title, object dataContext)
        {
            // A second call while a MirrorScreenWindow is open returns without doing anything, so
            // title and dataContext from later calls are ignored. The match is on the exact type,
            // so a subclass of MirrorScreenWindow would not count as open.
            foreach (var item in System.Windows.Application.Current.Windows)
            {
                if (item.GetType() == typeof(MirrorScreenWindow))
                    return;
            }
            // The screen comes from the main window's native handle. Screen.FromHandle returns the
            // monitor holding the largest part of that window.
            var current = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle);

            // Stays null until a different screen is found.
            System.Windows.Forms.Screen mirroringScreen = null;
            // The order of AllScreens decides which other monitor is chosen.
            var screens = System.Windows.Forms.Screen.AllScreens;
            // Takes the first screen in AllScreens order that differs from the current one. After
            // that the loop stops, so with three monitors the third is never chosen.
            foreach (var item in screens)
            {
                if (mirroringScreen is not null)
                    break;
                // Screens are compared with Equals, not by reference.
                if (!item.Equals(current))
                    mirroringScreen = item;
            }

            // With a single monitor no other screen is found, and the mirror opens over the main
            // window's monitor.
            mirroringScreen ??= current;

            // Owner is the main window, so the mirror stays above it and closes with it. Left and
            // Top are the target screen's top-left corner in the values Bounds reports. For
            // example, a second monitor to the right of a 1920-wide primary gives Left = 1920, Top
            // = 0.
            new MirrorScreenWindow
            {
                // The caller's dataContext is shared with the mirror, so changes the caller makes
                // show up live on the second screen.
                DataContext = dataContext,
                Title = title,
                Owner = System.Windows.Application.Current.MainWindow,
                Left = mirroringScreen.Bounds.Left,
                Top = mirroringScreen.Bounds.Top
            }.Show();
        }

        /// <summary>
        /// Cash register editor, opened modally.
        /// </summary>
        public View.Core.Models.DialogResult ShowCashRegisterEdit()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Cash Register"
            };

            return NavigationManager.ShowDialogContainer<CashRegisterEditWindow>(dialogSettings);
        }

        /// <summary>
        /// Journal entry control; a different control from the create-or-update dialog that has the
        /// same title.
        /// </summary>
        public View.Core.Models.DialogResult ShowJournalEntryDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Journal Entry"
            };

            return NavigationManager.ShowDialogContainer<JournalEntryControl>(dialogSettings);
        }

        /// <summary>
        /// Invoice journal entry dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowInvoiceJournalEntryDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Invoice Journal Entry"
            };

            return NavigationManager.ShowDialogContainer<InvoiceJournalEntryDialogControl>(dialogSettings);
        }

        /// <summary>
        /// Inventory adjustment journal, titled from the resources.
        /// </summary>
        public View.Core.Models.DialogResult ShowInventoryAdjustmentJournalDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.t_InventoryAdjustmentJournal
            };

            return NavigationManager.ShowDialogContainer<InventoryAdjustmentJournalDialogControl>(dialogSettings);
        }

        /// <summary>
        /// Deposit dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowDepositDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Deposit"
            };
            return NavigationManager.ShowDialogContainer<DepositControl>(dialogSettings);
        }

        /// <summary>
        /// Bulk sale order delete, with its result discarded.
        /// </summary>
        public void ShowBulkDeleteSaleOrdersDialog()
        {
            NavigationManager.ShowDialogContainer<BulkDeleteSaleOrdersControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Bulk Delete"
            });
        }

        /// <summary>
        /// Recurring order dialog; the list opens as a tab under "Memorize / Recurring".
        /// </summary>
        public View.Core.Models.DialogResult ShowRecurringOrderDialog()
        {
            return NavigationManager.ShowDialogContainer<RecurringOrderControl>(new View.Core.Models.OpenDialogSettings
            {
                Title = "Recurring Order"
            });
        }

        public void ShowRecurringOrderList()
        {
            NavigationManager.ShowMdi<RecurringOrderListControl>("Memorize / Recurring");
        }

        /// <summary>
        /// Order delete logs report.
        /// </summary>
        public void ShowOrderDeleteLogsReport()
        {
            NavigationManager.ShowMdi<ShowOrderDeleteLogsReportWindow>("Order Delete Logs");
        }

        /// <summary>
        /// Generate invoice dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowGenerateInvoiceDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Generate Invoice"
            };
            return NavigationManager.ShowDialogContainer<GenerateInvoiceDialog>(dialogSettings);
        }

        /// <summary>
        /// Work order control as a tab; ShowWorkOrderDialog opens the same control modally.
        /// </summary>
        public void ShowWorkOrder()
        {
            NavigationManager.ShowMdi<OMS.UserControls.Workorder.ProductionLine.WorkOrderControl>("Workorder");
        }

        /// <summary>
        /// Scan BOM dialog, with its result discarded.
        /// </summary>
        public void ShowScanBom()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Scan BOM"
            };
            NavigationManager.ShowDialogContainer<ScanBomWindow>(dialogSettings);
        }

        /// <summary>
        /// Work order logs, with the result discarded.
        /// </summary>
        public void ShowWorkOrderLogs()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "View Logs"
            };
            NavigationManager.ShowDialogContainer<WorkOrderLogsWindow>(dialogSettings);
        }

        public View.Core.Models.DialogResult ShowWorkOrderDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Workorder"
            };
            return NavigationManager.ShowDialogContainer<OMS.UserControls.Workorder.ProductionLine.WorkOrderControl>(dialogSettings);
        }

        /// <summary>
        /// Work order counterpart of the availability dialogs.
        /// </summary>
        public View.Core.Models.DialogResult ShowWorkOrderAllocationManagementDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Current Availability"
            };

            return NavigationManager.ShowDialogContainer<OMS.UserControls.Workorder.ProductionLine.WorkOrderAllocationManagement>(dialogSettings);
        }

        /// <summary>
        /// Production line flow details.
        /// </summary>
        public View.Core.Models.DialogResult ShowFlowDetailsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = "Flow Details"
            };
            return NavigationManager.ShowDialogContainer<OMS.Schedule.Production.UserControls.Dialogs.ProductionLineFlowDetailsDialog>(dialogSettings);
        }

        /// <summary>
        /// Form builder settings tab; its display names feed the titles of some dialogs here.
        /// </summary>
        public void ShowFormBuilderSettings()
        {
            NavigationManager.ShowMdi<FormBuilderSettingsWindow>("Form Builder");
        }

        /// <summary>
        /// Bulk purchase order request delete.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkDeletePurchaseOrderRequestsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.BulkDeletePurchaseOrderRequests,
            };
            return NavigationManager.ShowDialogContainer<BulkDeletePurchaseOrderRequestsControl>(dialogSettings);
        }

        /// <summary>
        /// Import message window, titled with the error resource.
        /// </summary>
        public View.Core.Models.DialogResult ShowImportMessageDialog()
        {
            return NavigationManager.ShowDialogContainer<OMS.UserControls.ImportMessage.ImportMessageWindow>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_Error,
                });
        }

        /// <summary>
        /// Bulk dimension save.
        /// </summary>
        public View.Core.Models.DialogResult ShowBulkSaveDimensionsDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.BulkSaveDimensions}"
            };

            return NavigationManager.ShowDialogContainer<BulkSaveDimensionsControl>(dialogSettings);
        }

        /// <summary>
        /// This overload opens the chart of account editor as a tab under the edit resource title;
        /// the overload taking a name opens it modally.
        /// </summary>
        public void ShowChartOfAccountEditDialog()
        {
            NavigationManager.ShowMdi<ChartOfAccountEditWindow>(Resources.Dictionary.t_ChartOfAccountEdit);
        }

        /// <summary>
        /// Goes through this class's own ShowDialogControl with no input and the "Authorization"
        /// title; the task gives a CurrentUserModel.
        /// </summary>
        public Task<OMS.Domain.Models.User.CurrentUserModel> ShowTwoFactorAuthDialog()
        {
            return ShowDialogControl<object, OMS.Domain.Models.User.CurrentUserModel, TwoFactorAuthWindow>(null, "Authorization");
        }

        /// <summary>
        /// Passes null settings explicitly, so the container opens with no title.
        /// </summary>
        public View.Core.Models.DialogResult ShowSimpleWorkOrderEdit()
        {
            return NavigationManager.ShowDialogContainer<SimpleWorkOrderEditWindow>(null);
        }

        /// <summary>
        /// Message dialog for a location that has a default, opened with no settings.
        /// </summary>
        public View.Core.Models.DialogResult ShowInventoryLocationHasDefaultMessageDialog()
        {
            return NavigationManager.ShowDialogContainer<InventoryLocationHasDefaultMessageWindow>();
        }

        /// <summary>
        /// Color dialog, opened with no settings.
        /// </summary>
        public View.Core.Models.DialogResult ShowColorDialog()
        {
            return NavigationManager.ShowDialogContainer<ColorDialog>();
        }

        /// <summary>
        /// Serial number search.
        /// </summary>
        public View.Core.Models.DialogResult ShowSearchSerialNumbersDialog()
        {
            return NavigationManager.ShowDialogContainer<SearchLotSerialNumbersControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Search Serial #",
                });
        }


        /// <summary>
        /// Customer rate dialog for profit and loss.
        /// </summary>
        public View.Core.Models.DialogResult ShowProfitAndLossCustomerPriceDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = $"{Resources.Dictionary.CustomerRate}"
            };
            return NavigationManager.ShowDialogContainer<ProfitAndLossCustomerPriceControl>(dialogSettings);
        }

        /// <summary>
        /// The title falls back to the LotHistory resource when the sale-order lot number display
        /// name is null. FormBuilderSettingsViewModel itself is read without a null check here,
        /// unlike in ShowAssignPickerDialog and ShowManageReceivingDialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowLotHistory()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.LotNumber?.DisplayName ?? Resources.Dictionary.LotHistory
            };
            return NavigationManager.ShowDialogContainer<LotHistoryControl>(dialogSettings);
        }

        /// <summary>
        /// Lot allocation error dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowLotErrorAllocation()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = Resources.Dictionary.LotAllocation
            };
            return NavigationManager.ShowDialogContainer<CanAllocateFromSameLotErrorControl>(dialogSettings);
        }

        /// <summary>
        /// Report designer tab.
        /// </summary>
        public void ShowReportDesigner()
        {
            NavigationManager.ShowMdi<ReportBuilder>("Report Designer");
        }

        /// <summary>
        /// The title comes from the form-builder ManageLotPallet display name, with a fixed
        /// fallback. It uses the same AddLotControl as ShowAddLotDialog, so only the title tells
        /// the two entry points apart.
        /// </summary>
        public View.Core.Models.DialogResult ShowManageReceivingDialog()
        {
            var dialogSettings = new View.Core.Models.OpenDialogSettings
            {
                Title = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ManageLotPallet?.ManageLotPalletTitle?.DisplayName ?? "Manage Pallets\\Lots"
            };

            return NavigationManager.ShowDialogContainer<AddLotControl>(dialogSettings);
        }

        /// <summary>
        /// Customer merge dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowMergeCustomerDialog()
        {
            return NavigationManager.ShowDialogContainer<MergeCustomersControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Merge Customers",
                });
        }

        /// <summary>
        /// Account lock warning; the remove dialog follows.
        /// </summary>
        public View.Core.Models.DialogResult ShowAccountLockWarningDialog()
        {
            return NavigationManager.ShowDialogContainer<AccountLockWarningControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Account Locked",
                });
        }

        public View.Core.Models.DialogResult ShowAccountLockRemoveDialog()
        {
            return NavigationManager.ShowDialogContainer<AccountLockRemoveControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Remove Account Lock",
                });
        }

        /// <summary>
        /// Ignore past due dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowCustomerIgnorePastDueDialog()
        {
            return NavigationManager.ShowDialogContainer<CustomerIgnorePastDueControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.l_ignorePastDue,
                });
        }

        /// <summary>
        /// A null title falls back to the credit-approval-details resource.
        /// </summary>
        public View.Core.Models.DialogResult ShowSaleOrderProcessingRestrictionsDialog(string title = null)
        {
            return NavigationManager.ShowDialogContainer<SaleOrderProcessingRestrictionsControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = title ?? Resources.Dictionary.t_creditApprovalDetails,
                });
        }

        /// <summary>
        /// Contract lock dialogs for apply, remove and permissions, each titled from the resources.
        /// </summary>
        public View.Core.Models.DialogResult ShowContractLockApplyDialog()
        {
            return NavigationManager.ShowDialogContainer<ContractLockApplyControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_enableContractLock,
                });
        }

        public View.Core.Models.DialogResult ShowContractLockRemoveDialog()
        {
            return NavigationManager.ShowDialogContainer<ContractLockRemoveControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_removeContractLock,
                });
        }

        public View.Core.Models.DialogResult ShowContractLockPermissionsDialog()
        {
            return NavigationManager.ShowDialogContainer<ContractLockPermissionsControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = Resources.Dictionary.t_contractLockPermissions,
                });
        }

        /// <summary>
        /// Opens a follow-up request (an approval application) from the "InputModel" view
        /// parameter; "InputParameter" set to "Edit" opens it for editing.
        /// </summary>
        public View.Core.Models.DialogResult ShowFollowUpRequestEditDialog()
        {
            return NavigationManager.ShowDialogContainer<FollowUpRequestEditControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Follow-Up Request",
                });
        }

        /// <summary>
        /// Opens the item attention-needed dialog for the ItemAttentionNeededContext in the
        /// "InputParameter" view parameter, adding reasons; gives back the saved note and the
        /// line's reasons, or defaults when the dialog is cancelled.
        /// </summary>
        public (TNote Note, TReasons Reasons) ShowItemAttentionNeededDialog<TNote, TReasons>()
        {
            // The output must be exactly a (TNote, TReasons) tuple; no output, or output of any
            // other type, gives (default, default).
            var result = NavigationManager.ShowDialogContainer<OMS.UserControls.DocumentTags.Dialogs.ItemAttentionNeededDialogControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Attention Needed",
                });

            return result.OutputResult is ValueTuple<TNote, TReasons> output ? output : default;
        }

        /// <summary>
        /// Opens the item attention-needed dialog in its remove mode; gives back the reasons left
        /// on the line, or null when the dialog is cancelled.
        /// </summary>
        public TReasons ShowItemAttentionNeededDialog<TReasons>()
        {
            // The same control as the overload that adds reasons; here the title carries the
            // remove text.
            var result = NavigationManager.ShowDialogContainer<OMS.UserControls.DocumentTags.Dialogs.ItemAttentionNeededDialogControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Remove Attention Reasons",
                });

            // Output of another type also gives default.
            return result.OutputResult is TReasons output ? output : default;
        }

        /// <summary>
        /// Set when a progress window opens and cleared when the window of that same state closes.
        /// </summary>
        private ProgressState _currentProgress;

        /// <summary>
        /// The progress shown in the progress host now; null when none is shown.
        /// </summary>
        public ProgressState CurrentProgress => _currentProgress;

        /// <summary>
        /// Shows the progress of a run in a small progress window that follows the state, closes
        /// when the run completes and, when the run is cancellable, cancels it when closed early.
        /// waitForCompleteness keeps the window open until the last step.
        /// </summary>
        public void NavigateToProgressHost(ProgressState state, string title, bool waitForCompleteness)
        {
            // Set before the modal opens, since ShowDialog below blocks until the window closes.
            _currentProgress = state;
            // Owned by the main window when an application is running; otherwise Owner is null.
            var window = new OMS.Controls.Dialog.ProgressWindowDialog
            {
                Title = title,
                Owner = System.Windows.Application.Current?.MainWindow
            };
            // The starting message is shown before any change arrives.
            window.SetStatus(state.Message);

            // Changes are posted to the window with BeginInvoke, so a state updated off the UI
            // thread does not touch the window directly.
            state.Changed += (_, _) => window.BeginInvoke(() =>
            {
                window.SetStatus(state.Message);
                // The percent is Value * 100 / Max in float, e.g. 3 of 12 gives 25; a Max of 0
                // gives an infinite or NaN value rather than an exception.
                window.SetWait(state.Value * 100f / state.Max);
                // The IsVisible check keeps a second completion notice from closing a window that
                // is already closed.
                if (state.IsComplete && window.IsVisible)
                {
                    window.Close();
                }
            });
            window.Closed += (_, _) =>
            {
                // Closing early cancels an unfinished run unless waitForCompleteness is set and
                // the state is not cancellable; with the flag off, Cancel is called on any
                // unfinished state.
                if (!state.IsComplete && (!waitForCompleteness || state.Cancellable))
                {
                    state.Cancel();
                }

                // Cleared only if no newer progress has replaced it, so closing an older window
                // does not wipe a newer one.
                if (ReferenceEquals(_currentProgress, state))
                {
                    _currentProgress = null;
                }
            };

            // Blocks until the window closes; the bool? it returns is dropped.
            _ = window.ShowDialog();
        }

        /// <summary>
        /// Shows a progress host of max steps under the title; the caller reports its steps
        /// through CurrentProgress.
        /// </summary>
        public void NavigateToProgressHost(int max, bool cancellable, string title)
        {
            // The title goes both to the new state and to the window. waitForCompleteness is false
            // here, so closing the window early cancels the run.
            NavigateToProgressHost(new ProgressState(title, max, cancellable), title, false);
        }

        /// <summary>
        /// Shows the pick orders a split proposes and asks whether to create them; the answer
        /// hands them back (all of them) or none.
        /// </summary>
        public DialogOutcome<IList<OMS.Models.Shared.ShipOrder.Save.SplitScheduledOrderDto>> ShowPickOrdersDialog(IList<OMS.Models.Shared.ShipOrder.Save.SplitScheduledOrderDto> orders)
        {
            // Each line is the order's Name, else its pick order's name, else "#" and the ship
            // order id, e.g. "#1207"; orders must not be null.
            var names = string.Join(Environment.NewLine, orders.Select(x => x.Name ?? x.PickOrder?.Name ?? $"#{x.ShipOrderId}"));
            // Asks a Yes/No question through the shared message dialog.
            var answer = DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.Helpers.MessageDialog>()
                .Show($"Create these pick orders?{Environment.NewLine}{names}", "Pick Orders", OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo);

            // Yes hands back the same list instance; No gives an outcome with HasResult false and
            // no result.
            return answer == System.Windows.MessageBoxResult.Yes
                ? new DialogOutcome<IList<OMS.Models.Shared.ShipOrder.Save.SplitScheduledOrderDto>> { HasResult = true, Result = orders }
                : new DialogOutcome<IList<OMS.Models.Shared.ShipOrder.Save.SplitScheduledOrderDto>>();
        }

        /// <summary>
        /// Asks whether to ship and print the selected orders: from how many warehouses, and that
        /// orders short of stock do not ship when negative inventory is not allowed.
        /// </summary>
        public View.Core.Models.DialogResult ShowShipAndPrintDialog(bool disallowNegativeInventory, IList<long?> restrictionWarehouseIds)
        {
            // Counts distinct non-null ids, so 1, null, 1, 2 gives 2; a null list gives 0.
            var warehouses = restrictionWarehouseIds?.Where(x => x.HasValue).Distinct().Count() ?? 0;
            var text = $"Ship and print the selected orders ({warehouses} warehouse(s))?"
                       + (disallowNegativeInventory ? $"{Environment.NewLine}Orders short of stock are not shipped (negative inventory is not allowed)." : string.Empty);
            var answer = DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.Helpers.MessageDialog>()
                .Show(text, "Ship and Print", OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo);

            // Yes gives true and anything else gives false, never null.
            return new View.Core.Models.DialogResult { Result = answer == System.Windows.MessageBoxResult.Yes };
        }

        /// <summary>
        /// Leaves the control: its window closes without a result.
        /// </summary>
        public void EndNavigateFromControl(View.Core.UserControls.Base.BaseChildControl window, bool saved, bool refresh)
        {
            // A null window is ignored.
            if (window == null)
            {
                return;
            }

            // IsCancel is the inverse of saved.
            NavigationManager.CloseWindow(window, new View.Core.Models.CloseParameter { IsCancel = !saved });
        }

        /// <summary>
        /// Tells the user why the order failed its past-due check.
        /// </summary>
        /// <summary>
        /// Shows an error message to the user.
        /// </summary>
        public void ShowExceptionMessage(string message)
        {
            // Shown with the error message type.
            DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.Helpers.MessageDialog>()
                .Show(message, OMS.Shared.Common.Enums.MessageType.Error);
        }

        /// <summary>
        /// Shown with the warning message type, where ShowExceptionMessage uses the error type.
        /// </summary>
        public void ShowPastDueMessage(string message)
        {
            DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.Helpers.MessageDialog>()
                .Show(message, OMS.Shared.Common.Enums.MessageType.Warning);
        }

        /// <summary>
        /// Shipping lock override dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowShippingLockOverrideDialog()
        {
            return NavigationManager.ShowDialogContainer<ShippingLockOverrideControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Override Shipping Lock",
                });
        }

        /// <summary>
        /// Admin override dialog.
        /// </summary>
        public View.Core.Models.DialogResult ShowAdminOverrideDialog()
        {
            return NavigationManager.ShowDialogContainer<AdminOverrideControl>(
                new View.Core.Models.OpenDialogSettings
                {
                    Title = "Admin Override",
                });
        }
    }
}

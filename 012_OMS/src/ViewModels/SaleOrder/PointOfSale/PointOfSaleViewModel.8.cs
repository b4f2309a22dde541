using DevExpress.Mvvm;
using Microsoft.Extensions.DependencyInjection;
using OMS.Core.Base;
using OMS.Core.Base.Services.Loaders.CashRegister;
using OMS.Core.Base.Services.Loaders.Payment;
using OMS.Core.Base.Services.Loaders.SaleOrder;
using OMS.Core.Base.Services.OrderManager;
using OMS.Core.Base.Services.Printing;
using OMS.Domain;
using OMS.Domain.Commansds.CashRegister.Withdraw;
using OMS.Domain.Commansds.SaleOrder.Loans;
using OMS.Domain.Managers.API.Interfaces.Printing;
using OMS.Domain.Managers.Calculators.SaleOrder.PointOfSale;
using OMS.Domain.Managers.Calculators.SaleOrder.PointOfSale.TaxCalculator;
using OMS.Domain.MedicalQuoting.Menu.Shared.GiftCards;
using OMS.Domain.MedicalQuoting.Menu.Shared.SaleOrder;
using OMS.Domain.Models;
using OMS.Domain.Models.CashRegister.ActivePayroll.PayInWays;
using OMS.Domain.Models.Cleaning;
using OMS.Domain.Models.Commands.CashRegister;
using OMS.Domain.Models.Commands.Configuration.Printing;
using OMS.Domain.Models.Commands.Identity.User;
using OMS.Domain.Models.Commands.SaleOrder.PointOfSale;
using OMS.Domain.Models.Commands.SaleOrder.PointOfSale.Worksheet;
using OMS.Domain.Models.Customer.Customer;
using OMS.Domain.Models.DeliveryOrders;
using OMS.Domain.Models.Enums.Payment;
using OMS.Domain.Models.InventoryReceiptsGridViewModels;
using OMS.Domain.Models.Item.Inventory;
using OMS.Domain.Models.Mapping.SaleOrder;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.Payments.PaymentCollection.PaymentCollectionParts.CreditCard.Request;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Shared.Discount;
using OMS.Domain.Models.SaleOrders.Refunds;
using OMS.Domain.Reports.Server.CashoutView.Models;
using OMS.Domain.Results;
using OMS.Domain.Validators.Base;
using OMS.Domain.Validators.SaleOrder.PointOfSale;
using OMS.Domain.Validators.SaleOrder.PointOfSale.Processing;
using OMS.Domain.ViewModels.Items;
using OMS.Domain.ViewModels.Items.CardOrderItem;
using OMS.Domain.ViewModels.Models;
using OMS.Domain.ViewModels.Models.Item.Inventory.GiftCard;
using OMS.Domain.ViewModels.Models.Item.Inventory.ServiceCard;
using OMS.Domain.ViewModels.Orders.SaleOrderPayment;
using OMS.Injector;
using OMS.Managers.Calculators;
using OMS.Managers.Calculators.OrderData;
using OMS.Managers.Calculators.OrderData.Models.Total;
using OMS.Models.Measurements;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.InventoryReceipt;
using OMS.Models.Shared.Item.Category;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShippingManifest;
using OMS.Modules.Orders.ShipOrders.Interfaces;
using OMS.Printing.DotNetCore.Printing.Printers;
using OMS.Printing.DotNetCore.Printing.Printers.OrderReceiptPrinter.Models;
using OMS.Printing.DotNetCore.Printing.Printers.OrderReceiptPrinter.Models.ReceiptBuilders;
using OMS.Printing.DotNetCore.Printing.Printers.OrderReceiptPrinter.Models.ThermalPrinter;
using OMS.Printing.DotNetCore.Printing.Printers.Report.Storages;
using OMS.Services.Shared.Reports.WaterCallLabel;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Components.CreditCard;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Components.Delivery;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Components.GiftCards;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Components.Payments;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Components.SelectedCustomerClassFee;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Components.TaxExemption;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.CustomerDialog.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.DelyveryMethodDialog;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.ManagerOverrideDialog;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PrintDialog;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.ReturnItemDialog;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.SimpleWorkOrder;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.ItemSelector;
using OMS.ViewModels.CashRegister.Payments;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Settings;
using OMS.ViewModels.Core.Commands.CashRegister.Withdraw.AddCashoutCommand;
using OMS.ViewModels.Core.Events;
using OMS.ViewModels.Core.Events.Contracts;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Dashboard;
using OMS.ViewModels.Identity.User.Users;
using OMS.ViewModels.Models.Base;
using OMS.ViewModels.Models.CategoryMerchantWise;
using OMS.ViewModels.Models.Customer;
using OMS.ViewModels.Models.Items;
using OMS.ViewModels.Models.Items.Inventory;
using OMS.ViewModels.Models.NormalOrder;
using OMS.ViewModels.Models.Order;
using OMS.ViewModels.Models.Order.Sale;
using OMS.ViewModels.Models.Order.Sale.Item;
using OMS.ViewModels.Models.SaleOrder;
using OMS.ViewModels.Models.SaleOrder.PointOfSale;
using OMS.ViewModels.SaleOrder.Base;
using OMS.Quoting;
using OMS.Quoting.Enums;
using OMS.Server.ApiResponse.Models;
using OMS.Shared.Common.Constants.AppNavigation;
using OMS.Shared.Common.Constants.Service.Manager.Configuration.CompanyProfile;
using OMS.Shared.Common.Enums.Inventory;
using OMS.Shared.Common.Enums.Menu.MedicalQuoting.CardItem;
using OMS.Shared.Common.Enums.Payment;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.System;
using OMS.UnitOfMeasure.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Payments.CashPayment;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Payments.CardPayment;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Payments.CheckPayment;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Payments.CreditPayment;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Payments.GiftCardPayment;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Payments.ServiceCardPayment;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.RefundDialog;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Payments.WarrantPayment;
using OMS.UserControls.System.ApplicationPopups.Payments.ScannerRedeem;
using OMS.Utils;
using Nest;
using Newtonsoft.Json;
using OMS.Core.Base.Services.Loaders.Customer;
using OMS.Core.Base.Services.PopupServises.Message;
using OMS.Core.Base.SignalR;
using OMS.Core.Base.SignalR.DTOs;
using OMS.Domain.Enums.Log;
using OMS.Domain.Managers.SaleOrder.GiftCard.GiftCardReload.BaseGiftCardReload.Services.Interfaces;
using OMS.Domain.Models.Commands.SaleOrder.GiftCard.GiftCardDetails;
using OMS.Domain.Models.Reports.BaseClasses;
using OMS.Domain.Validators.Base.SaleOrder.PointOfSale;
using OMS.ECommerce.Models.Order.Data;
using OMS.Managers;
using OMS.Managers.Calculators.OrderData.Models.Tax;
using OMS.Managers.Calculators.OrderData.Models.Tax.Base;
using OMS.Managers.Calculators.OrderData.Models.Tax.Extenstions;
using OMS.Managers.Calculators.SalesOrderPayment;
using OMS.Measurements.Encoded;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.DiscountCampaign.Applicable;
using OMS.Models.Shared.DiscountCampaign.Available;
using OMS.Models.Shared.Dto.Printing.Models;
using OMS.Models.Shared.Employee;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Printing.Models.Summary;
using OMS.Models.Shared.SaleOrder.Controls;
using OMS.Models.Shared.Settings.Entities;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Printing.DotNetCore.Printing.Printers.Report;
using OMS.Printing.DotNetCore.Printing.Printers.ShipOrders;
using OMS.Printing.DotNetCore.Printing.Printers.ShipOrders.OrderContent;
using OMS.Quoting.Models.Models.MenuNew;
using OMS.ViewModels.Client.Identity.User;
using OMS.ViewModels.Core.Components.Settings;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Components;
using OMS.ViewModels.Medical.Menu.Shared;
using OMS.ViewModels.Models;
using OMS.ViewModels.Models.Order.Delivery;
using OMS.ViewModels.Models.OrderDescription;
using OMS.ViewModels.Orders.SalesOrderPayment;
using OMS.ViewModels.Orders.SaleOrderPayment;
using OMS.ViewModels.Orders.SaleOrderPayment.CreditCard;
using OMS.ViewModels.SalesOrder;
using OMS.ViewModels.SaleOrder.PointOfSale;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.APIPaymentDialog;
using OMS.Domain.ViewModels.Item.CategoryMerchantWise;
using OMS.Domain.Models.Cleaning.Customer;
using OMS.Domain.Models.ActivePayroll;
using OMS.Domain.Models.Item.SerialNumber;
using OMS.Domain.ViewModels.Catalog;
using OMS.Models.Shared.Settings;
using OMS.Quoting.Models.Models.Calculator;
using OMS.Quoting.Models.Models.MenuNew.StepCardItems;
using OMS.Quoting;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Discount.Interfaces.Models;
using DevExpress.Mvvm.DataAnnotations;
using OMS.Domain.Models.SaleOrders.Payments.Amounts;
using OMS.Domain.Managers.Calculators.Discount;
using OMS.Domain.Managers.SaleOrder.GiftCard.GiftCardReload.StrategyFactoryA;
using OMS.Managers.Discounts.PointOfSale;
using OMS.Managers.Discounts;
using OMS.ViewModels.Core.Payments.PaymentParts.PaymentOnAccount.Components.PointOfSale;
using OMS.Domain.Models.Delivery.Detail;
using OMS.ECommerce.Models.Order;
using OMS.ECommerce.Models.Order.Base;
using OMS.ECommerce.Models.Order.Data.Item;
using OMS.Managers.Printing.ThermalPrinter.Printers.Models.OrderReceiptPrinter;
using OMS.Domain.Models.SaleOrders.Items.GridItemColumnsVisibility;
using OMS.Domain.Models.OrderDescription;
using OMS.Managers.Calculators.OrderData.Models.TaxExemption;
using OMS.Measurements;
using OMS.Models.Shared.WorkOrder.Sample;
using OMS.Domain.Enums.Job;
using System.ComponentModel;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Domain.Models.Workorder.Dtos;
using OMS.ViewModels.Workorder.Manager.Tasks;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.SimpleWorkOrder.Dialogs;
using CommunityToolkit.Mvvm.Input;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
	public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel, IQuickSaveOrderViewModel, ICalculateOrderTotal, IDiscountableOrderModel, ISaleOrderViewModel
    {
        public ObservableRangeCollection<SellingItemModel> Items { get; }

        /// <summary>
        /// Brings the order's simple work order in line with the current order lines. Work order
        /// items whose line is gone are dropped, surviving items are relinked to their line by id,
        /// and each line still not linked gets a new top-level item. Work order items are matched
        /// to lines by InternalUniqueId. Example: with three lines and one job item linked to line
        /// 2, lines 1 and 3 each get one new top-level item.
        /// </summary>
        public void CheckWorkOrderItems()
        {
            // Without a work order there is nothing to keep in step, and none is created here.
            if (Model.SimpleWorkOrder == null) return;

            // Collects every work order item that is still linked, from the top level and from all
            // jobs. Only this list decides which lines already have an item.
            var items = new List<SimpleWorkOrderItemDto>();
            // remove items that not found
            var toRemove = Model.SimpleWorkOrder.Items?.Where(x => OrderItems.FirstOrDefault(c => c.Model.InternalUniqueId == x.LinkedToOrderItemUniqueIdentifier) == null).ToList();
            // A null Items makes this test false, so the whole top-level block is skipped and
            // toRemove is not applied.
            if (Model.SimpleWorkOrder.Items?.Count > 0)
            {
                // Items that still hold a line id take that line's current InternalUniqueId. The
                // later match by unique id then finds lines whose unique id has changed while
                // their id has not.
                foreach (var item in Model.SimpleWorkOrder.Items.Where(x => x.LinkedToOrderItemId.HasValue))
                {
                    var i = OrderItems.FirstOrDefault(x => x.Id == item.LinkedToOrderItemId);

                    if (i != null)
                    {
                        item.LinkedToOrderItemUniqueIdentifier = i.Model.InternalUniqueId;
                    }
                }

                if (toRemove?.Count > 0)
                {
                    // Except is a set operation, so the kept list also loses repeated entries, not
                    // just the removed ones.
                    Model.SimpleWorkOrder.Items = Model.SimpleWorkOrder.Items.Except(toRemove).ToList();
                }

                items.AddRange(Model.SimpleWorkOrder.Items);
            }

            // Jobs must not be null here. Jobs with null or empty Items are skipped and keep their
            // items as they are.
            foreach (var job in Model.SimpleWorkOrder.Jobs.Where(x => x.Items?.Count > 0))
            {
                foreach (var item in job.Items.Where(x => x.LinkedToOrderItemId.HasValue))
                {
                    var i = OrderItems.FirstOrDefault(x => x.Id == item.LinkedToOrderItemId);

                    if (i != null)
                    {
                        item.LinkedToOrderItemUniqueIdentifier = i.Model.InternalUniqueId;
                    }
                }
                // For job items, removal runs after the relink by id. An item whose line still has
                // the same id survives even if its old unique id no longer matches.
                toRemove = job.Items.Where(x => OrderItems.FirstOrDefault(c => c.Model.InternalUniqueId == x.LinkedToOrderItemUniqueIdentifier) == null).ToList();
                // The job's list is replaced, not changed in place, so other references to the old
                // list keep seeing the old items.
                job.Items = job.Items.Except(toRemove).ToList();

                // A line covered by a job item counts as linked, so it does not also get a
                // top-level item.
                if (job.Items.Count > 0)
                {
                    items.AddRange(job.Items);
                }
            }


            // Added only after the top-level pass, so a work order that had no item list can still
            // take new items below.
            Model.SimpleWorkOrder.Items ??= new List<SimpleWorkOrderItemDto>();

            foreach (var posItem in OrderItems)
            {
                // The match uses the unique id only. A line is linked if any collected item points
                // at it, whether that item is top-level or in a job.
                var linkedItem = items.FirstOrDefault(x => x.LinkedToOrderItemUniqueIdentifier == posItem.Model.InternalUniqueId);

                // An item whose LinkedToOrderItemUniqueIdentifier is null never matches a line
                // here, unless a line's own InternalUniqueId is also null.
                if (linkedItem == null)
                {
                    // The new item copies the line's item id, name, ordered quantity and unit. The
                    // description is taken from the first description marked ShowAsDefault, or
                    // left null if there is none.
                    var newItem = new SimpleWorkOrderItemDto
                    {
                        ItemId = posItem.ShortModel.Id,
                        Name = posItem.ShortModel.Name,
                        Qty = posItem.Ordered,
                        UnitOfMeasure = posItem.SelectedUnitOfMeasure,
                        Description = posItem.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                        LinkedToOrderItemUniqueIdentifier = posItem.Model.InternalUniqueId
                    };

                    // Adding it to the collected list as well means a later line with the same
                    // InternalUniqueId finds this item and does not get a second one.
                    items.Add(newItem);
                    // New items always go to the top level, never into a job.
                    Model.SimpleWorkOrder.Items.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Opens the tasks dialog with no input or output model.
        /// </summary>
        async Task ShowWorkOrderTasks() => await NavigationManager.ShowDialogControl<object, object, SimpleWorkOrderTasksControl>(null, "Simple Workorder Tasks", null, null, true, false);
        /// <summary>
        /// Opens the work orders list dialog in the same way as the tasks dialog.
        /// </summary>
        async Task ShowWorkOrders() => await NavigationManager.ShowDialogControl<object, object, SimpleWorkOrdersControl>(null, "Simple Workorders", null, null, true, false);
    }
}

/*
 * Adds the point-of-sale types to the SimpleInjector container when Register is called. Every type
 * is registered by its concrete class with the default transient lifestyle, so each resolve builds
 * a new instance. Like all registrations, these must be made before the container's first resolve,
 * because SimpleInjector locks the container at that point.
 */
using MireDex.Common.IoC;
using OMS.ViewModels.SaleOrder.Edit.Commands.Init.PointOfSale;
using OMS.ViewModels.SaleOrder.Managers.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CreateVendorCreditDialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Kiosk;
using OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders;
using OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders.SaleOrders;
using OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders.TransferOrders;
using OMS.ViewModels.SaleOrder.PointOfSale.Vouchers;
using SimpleInjector;

namespace OMS.Locators.Modules;

/// <summary>
/// Registers the point of sale screens, init and item search managers, and the command that opens
/// an existing sale.
/// </summary>
public class PointOfSaleModule : IIocModule
{
    /// <summary>
    /// No interfaces are mapped here, so consumers must depend on these classes themselves.
    /// Registering any of these types again in another module would throw a duplicate registration
    /// error unless overriding is allowed.
    /// </summary>
    public void Register(Container container)
    {
        container.Register<PointOfSaleViewModel>();
        container.Register<PointOfSaleItemViewModel>();

        // The point-of-sale window and the tabs and lists it hosts.
        container.Register<PointOfSaleGeneralViewModel>();
        container.Register<PointOfSaleOrdersListViewModel>();
        container.Register<PointOfSaleListItemViewModel>();
        // The open-orders loader splits into separate sale order and transfer order lists, and
        // each list type is registered on its own.
        container.Register<PointOfSaleLoadOpenOrdersListViewModel>();
        container.Register<PointOfSaleLoadOpenSaleOrdersListViewModel>();
        container.Register<PointOfSaleLoadOpenSaleOrdersListItemViewModel>();
        container.Register<PointOfSaleLoadOpenTransferOrdersListViewModel>();
        container.Register<PointOfSaleLoadOpenOrdersListItemViewModel>();
        container.Register<PointOfSaleKioskViewModel>();
        container.Register<PointOfSaleKioskItemViewModel>();
        container.Register<PointOfSaleKioskCartItemViewModel>();
        container.Register<ItemSoldQtyListViewModel>();
        container.Register<ItemSoldQtyItemViewModel>();
        container.Register<VoucherListViewModel>();
        container.Register<VoucherViewModel>();

        // Point-of-sale dialogs.
        container.Register<PointOfSaleCustomerCenterDialogViewModel>();
        container.Register<PointOfSaleCreateVendorCreditDialogViewModel>();
        container.Register<PointOfSaleItemNotFoundDialogViewModel>();
        container.Register<PointOfSaleAddMiscItemDialogViewModel>();
        container.Register<PointOfSaleCustomerNotFoundDialogViewModel>();
        container.Register<PointOfSaleShipTransferOrderDialogViewModel>();
        container.Register<PointOfSaleReceiveTransferOrderDialogViewModel>();
        container.Register<PointOfSaleReturnOrderDialogViewModel>();
        container.Register<PointOfSaleCustomerTaxIdWarningDialogViewModel>();
        // The full name is written out because the CustomerEditDialog namespace is not among the
        // usings.
        container.Register<OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog.PointOfSaleCustomerEditDialogViewModel>();
        container.Register<PointOfSaleBulkSendSelectionDialogViewModel>();

        // Both managers are transient, so a consumer that takes one gets its own instance. No
        // search or init state is shared with other consumers.
        container.Register<PointOfSaleInitManager>();
        container.Register<PointOfSaleSearchItemManager>();

        // The command is transient, so each use works on a fresh instance.
        container.Register<InitExistingPointOfSaleCommand>();
    }
}

/*
 * Wires the form builder settings screens into the container: a provider, one shared settings
 * manager, a view model per document, label or list form behind its own interface, and two item
 * view models. The manager is the only singleton, so every view model built with an
 * IFormBuilderSettingsManager dependency gets the same manager instance, while the view models
 * follow the container's default lifestyle. Consumers resolve each screen by its interface, since
 * the screen classes are registered here only under those interfaces.
 */
using MireDex.Common.IoC;
using OMS.Core.Providers;
using OMS.Managers.Settings;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Settings.FormBuilder;
using OMS.ViewModels.Settings.FormBuilder.Types;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class FormBuilderModule: IIocModule
{
	public void Register(Container container)
	{
		// Registered by concrete type, so consumers take FormBuilderSettingsProvider itself rather
		// than an abstraction.
		container.Register<FormBuilderSettingsProvider>();
		// Singleton: one FormBuilderSettingsManager for the container's lifetime, so any state it
		// holds is shared across every settings screen and outlives any single view model.
		container.RegisterSingleton<IFormBuilderSettingsManager, FormBuilderSettingsManager>();
		// Each pair below maps a screen interface to its implementation; a new form type needs its
		// own interface and a line here before the container can hand it out.
		container.Register<IFormBuilderSettingsViewModel, FormBuilderSettingsViewModel>();
		container.Register<IItemFormBuilderSettingsViewModel, ItemFormBuilderSettingsViewModel>();
		container.Register<IItemListFormBuilderSettingsViewModel, ItemListFormBuilderSettingsViewModel>();
		container.Register<IItemEditFormBuilderSettingsViewModel, ItemEditFormBuilderSettingsViewModel>();
		container.Register<IItemUploadFormBuilderSettingsViewModel, ItemUploadFormBuilderSettingsViewModel>();
		container.Register<IPurchaseOrderFormBuilderSettingsViewModel, PurchaseOrderFormBuilderSettingsViewModel>();
		container.Register<IItemReceiptFormBuilderSettingsViewModel, ItemReceiptFormBuilderSettingsViewModel>();
		container.Register<IAssemblyOrderFormBuilderSettingsViewModel, AssemblyOrderFormBuilderSettingsViewModel>();
		container.Register<IItemReceiptScanFormBuilderSettingsViewModel, ItemReceiptScanFormBuilderSettingsViewModel>();
		container.Register<IManagePalletLotFormBuilderSettingsViewModel, ManagePalletLotFormBuilderSettingsViewModel>();
		container.Register<ISaleOrderFormBuilderSettingsViewModel, SaleOrderFormBuilderSettingsViewModel>();
		container.Register<ISaleOrderCostFormBuilderSettingsViewModel, SaleOrderCostFormBuilderSettingsViewModel>();
		container.Register<ISaleOrderPackingSlipPaymentTermPdfSettingsViewModel, SaleOrderPackingSlipPaymentTermPdfSettingsViewModel>();
		container.Register<IPointOfSaleFormBuilderSettingsViewModel, PointOfSaleFormBuilderSettingsViewModel>();
		container.Register<IShipOrderFormBuilderSettingsViewModel, ShipOrderFormBuilderSettingsViewModel>();
		container.Register<IShippingScheduleFormBuilderSettingsViewModel, ShippingScheduleFormBuilderSettingsViewModel>();
		container.Register<IPickOrderFormBuilderSettingsViewModel, PickOrderFormBuilderSettingsViewModel>();
		container.Register<IInvoiceFormBuilderSettingsViewModel, InvoiceFormBuilderSettingsViewModel>();
		container.Register<IInvoiceCostFormBuilderSettingsViewModel, InvoiceCostFormBuilderSettingsViewModel>();
		container.Register<IPaymentLinkInvoiceQuickViewFormBuilderSettingsViewModel, PaymentLinkInvoiceQuickViewFormBuilderSettingsViewModel>();
		container.Register<ICustomerCreditFormBuilderSettingsViewModel, CustomerCreditFormBuilderSettingsViewModel>();
		container.Register<IWorkOrderFormBuilderSettingsViewModel, WorkOrderFormBuilderSettingsViewModel>();
		container.Register<ILabelsFormBuilderSettingsViewModel, LabelsFormBuilderSettingsViewModel>();
		container.Register<IPalletLabelFormBuilderSettingsViewModel, PalletLabelFormBuilderSettingsViewModel>();
		container.Register<IEcommerceShipOrderLabelFormBuilderSettingsViewModel, EcommerceShipOrderLabelFormBuilderSettingsViewModel>();
		container.Register<IGenericLabelFormBuilderSettingsViewModel, GenericLabelFormBuilderSettingsViewModel>();
		
		// Inventory, lead, email, tag and bill payment settings screens follow the same
		// interface-to-implementation pattern as the document screens above.
		container.Register<IInventoryOverviewFormBuilderSettingsViewModel, InventoryOverviewFormBuilderSettingsViewModel>();
		container.Register<IInventoryAdjustmentFormBuilderSettingsViewModel, InventoryAdjustmentFormBuilderSettingsViewModel>();
		container.Register<ILeadEditFormBuilderSettingsViewModel, LeadEditFormBuilderSettingsViewModel>();
		container.Register<ILeadListFormBuilderSettingsViewModel, LeadListFormBuilderSettingsViewModel>();
		container.Register<ISendEmailFormBuilderSettingsViewModel, SendEmailFormBuilderSettingsViewViewModel>();
		container.Register<IDocumentTagsFormBuilderSettingsViewModel, DocumentTagsFormBuilderSettingsViewModel>();
		container.Register<ILocationTagsFormBuilderSettingsViewModel, LocationTagsFormBuilderSettingsViewModel>();
		container.Register<IBillPaymentEditFormBuilderSettingsViewModel, BillPaymentEditFormBuilderSettingsViewModel>();
		
		// These two item view models are registered by concrete type, so screens request them by
		// class rather than through an interface.
		container.Register<FormBuilderSettingsItemViewModel>();
		container.Register<FormBuilderCaseLabelSettingsItemViewModel>();
	}
}

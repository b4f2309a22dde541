/*
 * Loads a saved purchase order into the editor view model. ExecuteInternalAsync reads site,
 * company and form settings, fetches the order by the id already on the model and prepares it
 * through the service, then builds item and expense rows with the base class helpers. It then
 * chooses billing and shipping addresses from the site, the default shipping address or the
 * vendor's contact card, and finally overwrites name and email with the vendor's. Payment-term
 * checks, closing state, concurrency state, attachments, history, detail panels and the email skip
 * log are loaded last, and the command returns true once all of this completes.
 */
using System.Collections.ObjectModel;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;

namespace OMS.ViewModels.PurchaseOrder.Edit.Commands;

public class
	InitBySinglePurchaseOrderCommand : BaseInitPurchaseOrderCommand
{
	private readonly CompanySettingsProvider _companySettingsProvider;
	private readonly AddressManager _addressManager;
	private readonly SecurityManager _securityManager;
	private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

	public InitBySinglePurchaseOrderCommand(PurchaseOrderService purchaseOrderService,
		CompanySettingsProvider companySettingsProvider, AddressManager addressManager, SecurityManager securityManager,
		IFormBuilderSettingsManager formBuilderSettingsManager) : base(purchaseOrderService)
	{
		_companySettingsProvider = companySettingsProvider;
		_addressManager = addressManager;
		_securityManager = securityManager;
		_formBuilderSettingsManager = formBuilderSettingsManager;
	}

	protected override async Task<bool> ExecuteInternalAsync(PurchaseOrderViewModel viewModel)
	{
		var currentSite = await _securityManager.GetCurrentSiteDto();

		viewModel.ParentViewModel.IsMultiBinLocations = currentSite.MultiLocationSite;
		viewModel.CurrentHoldType = currentSite.HoldType;

		var settings = await _companySettingsProvider.Get();

		// Vendor priority holds both when the company setting is Vendor and when it is None.
		viewModel.PriorityHoldTypeIsVendor = settings is
			                                     { HoldPriority: PriorityHoldTypeKind.Vendor } or
			                                     {HoldPriority: PriorityHoldTypeKind.None };
		
		viewModel.HoldPriority = settings.HoldPriority;

		viewModel.BuildSettings = await _formBuilderSettingsManager.GetBuildSetting(
			FormBuilderSettingsType.PurchaseOrder);

		var modelSite = await _securityManager.GetSiteDtoById(viewModel.Model.SiteId);

		// The model must already carry the order id; the fetched order is passed through
		// InitPurchaseByIdOrder and its result replaces the whole model.
		var initByIdOrder = await PurchaseOrderService.Get(
			viewModel.Model.Id!.Value);

		var order = (await PurchaseOrderService.InitPurchaseByIdOrder(initByIdOrder)).EntityResult;

		viewModel.Model = order;

		// Non-group items keep their order and group items are moved after them. Example: [G1, A,
		// G2, B] becomes [A, B, G1, G2].
		var sellingItems = order.OrderItems.Where(x => x.Item?.Type == ItemType.Group).ToList();
		var items = order.OrderItems.Where(x => x.Item?.Type != ItemType.Group).ToList();
		foreach (var item in sellingItems) items.Add(item);

		// Only when every item is a group are the groups' child items appended too, each marked
		// with the Group type so that InitPurchaseOrderItems builds them as group rows. For an
		// order with no items, All is true but the loop has nothing to visit.
		if (order.OrderItems.All(x => x.Item!.Type == ItemType.Group))
		{
			foreach (var item in order.OrderItems.Where(x =>
				         x.Item!.Type == ItemType.Group &&
				         x.PurchaseOrderItemGroupItems.Any()))
			{
				foreach (var purchaseOrderItemGroupItem in item.PurchaseOrderItemGroupItems)
				{
					purchaseOrderItemGroupItem.Item!.Type = ItemType.Group;
					items.Add(purchaseOrderItemGroupItem);
				}
			}
		}

		var purchaseOrderItems = await InitPurchaseOrderItems(viewModel, items);

		viewModel.PurchaseOrderItems = new ObservableCollection<PurchaseOrderItemViewModel>(purchaseOrderItems);

		// Only edit mode gets a trailing empty item row for entering new lines; the expense list
		// below always gets one.
		if (viewModel.IsEdit)
			viewModel.PurchaseOrderItems.Add(viewModel.AddNewEmptyOrderItem(false));

		var purchaseOrderExpenses = InitPurchaseOrderExpenses(viewModel);

		viewModel.PurchaseOrderExpenses =
			new ObservableCollection<PurchaseOrderExpenseViewModel>(purchaseOrderExpenses);

		viewModel.PurchaseOrderExpenses.Add(viewModel.AddNewEmptyExpense(false));

		viewModel.AuthorizedForm = new AuthorizedForm
		{
			Form = Modules.Purchasing,
			Name = Tabs.AdvanceShipping
		};

		viewModel.IsScalesEnable = settings.IsScalesEnable;

		await viewModel.InitPurchaseOrderViewModels();
		await viewModel.RefreshAddressesAndContacts();

		// The handler from the base class fills the transaction panel once it raises Initialized.
		viewModel.TransactionPanel.Initialized.Add(TransactionPanel_Initialized);
		viewModel.Model.OrderBillingAddress.IsFormatted = true;
		viewModel.Model.OrderShippingAddress.IsFormatted = true;
		viewModel.Model.PrintShippingAddress.IsFormatted = true;
		viewModel.Model.OrderBillingAddress.IsBillToCompanyAddress = true;

		// Starts blank and stays blank when neither the default address nor the order's site is
		// used; vendor name and email are written into it later in any case.
		var shippingAddress = new OrderAddressDto();

		// When the user's current site owns the order, the default shipping address is used; for
		// another site, the address is built from that site's record.
		if (currentSite.SiteId == order.SiteId)
		{
			var defaultShippingAddress = await _addressManager.GetDefaultShippingAddressAsync();

			if (!defaultShippingAddress.Equals((OrderAddressDto)null))
			{
				viewModel.DetermineUSorCABasedOnAddressModel(defaultShippingAddress);

				defaultShippingAddress.SourceType = AddressSourceType.BillingAddress;
				shippingAddress = new OrderAddressDto(defaultShippingAddress);
				shippingAddress.IsDefaultShippingAddress = true;
				shippingAddress.IsFormatted = true;
				shippingAddress.SiteId = defaultShippingAddress.SiteId ?? 0;
			}
		}
		else if (modelSite != null)
		{
			shippingAddress = new OrderAddressDto
			{
				Name = modelSite.SiteName,
				Address1 = modelSite.SiteAddress1,
				Address2 = modelSite.SiteAddress2,
				Address3 = modelSite.SiteAddress3,
				City = modelSite.SiteCity,
				State = modelSite.SiteState,
				Zip = modelSite.SiteZip,
				Country = modelSite.SiteCountry,
				IsDefaultShippingAddress = true,
				IsFormatted = true,
				SourceId = modelSite.SiteId!.Value,
				SourceType = AddressSourceType.SiteAddress,
				FormattedAddress = modelSite.FormattedAddress,
				SiteId = modelSite.SiteId ?? 0
			};
		}

		// A vendor contact found among the select items replaces the billing address; it also
		// supplies the shipping address, with its shipping template, when the order has no
		// ShippingAddressId.
		if (viewModel.Model.VendorId.HasValue)
		{
			var contacts = await viewModel.VendorContactCardSelectModel.GetSelectItems();
			var currentContact = contacts.FirstOrDefault(x => x.Id == viewModel.Model.VendorContactId);

			if (currentContact is not null)
			{
				var contactCard = (VendorContactCardShortModel)currentContact;

				viewModel.DetermineUSorCABasedOnAddressModel(contactCard);

				viewModel.Model.OrderBillingAddress = new OrderAddressDto
				{
					Name = contactCard.Name,
					Address1 = contactCard.Address1,
					Address2 = contactCard.Address2,
					Address3 = contactCard.Address3,
					City = contactCard.City,
					State = contactCard.State,
					Zip = contactCard.Zip,
					Country = contactCard.Country,
					Phone = contactCard.Phone,
					Phone2 = contactCard.Phone2,
					Email = contactCard.Email,
					IsBillingAddress = true,
					IsFormatted = true,
					SourceId = contactCard.Id!.Value,
					SourceType = AddressSourceType.BillingAddress,
					FormattedAddress = contactCard.FormattedAddress,
					IsBillToCompanyAddress = false,
					SiteId = modelSite?.SiteId ?? 0
				};

				if (viewModel.Model.ShippingAddressId == null)
				{
					shippingAddress = new OrderAddressDto
					{
						Name = contactCard.Name,
						Address1 = contactCard.Address1,
						Address2 = contactCard.Address2,
						Address3 = contactCard.Address3,
						City = contactCard.City,
						State = contactCard.State,
						Zip = contactCard.Zip,
						Country = contactCard.Country,
						Phone = contactCard.Phone,
						Phone2 = contactCard.Phone2,
						Email = contactCard.Email,
						IsShippingAddress = true,
						IsFormatted = true,
						FormattedAddress = contactCard.FormattedAddress,
						SiteId = modelSite?.SiteId ?? 0
					};

					shippingAddress.ShippingTemplateId = contactCard.ShippingTemplateId;
				}
			}
		}

		// With a ShippingAddressId set, the order's shipping address is rebuilt from the selected
		// vendor contact.
		if (viewModel.Model.ShippingAddressId != null)
		{
			var contacts = await viewModel.VendorContactCardSelectModel.GetSelectItems();

			var currentContact = contacts.FirstOrDefault(x => x.Id == viewModel.Model.VendorContactId);

			viewModel.Model.OrderShippingAddress = new OrderAddressDto
			{
				Name = currentContact.Name,
				Address1 = currentContact.Address1,
				Address2 = currentContact.Address2,
				Address3 = currentContact.Address3,
				City = currentContact.City,
				State = currentContact.State,
				Zip = currentContact.Zip,
				Country = currentContact.Country,
				Phone = currentContact.Phone,
				Phone2 = currentContact.Phone2,
				Email = currentContact.Email,
				IsBillingAddress = true,
				IsFormatted = true,
				SourceId = currentContact.Id!.Value,
				SourceType = AddressSourceType.BillingAddress,
				FormattedAddress = currentContact.FormattedAddress,
				IsBillToCompanyAddress = false,
				SiteId = modelSite?.SiteId ?? 0
			};
		}

		// Whatever the source of the addresses, both carry the vendor's name and email and are
		// tagged as billing-address sources.
		shippingAddress.SourceName = viewModel.RealVendorSelectItem.Name;
		shippingAddress.Name = viewModel.RealVendorSelectItem.Name;
		shippingAddress.Email = viewModel.RealVendorSelectItem.Email;
		shippingAddress.SourceType = AddressSourceType.BillingAddress;
		viewModel.Model.OrderBillingAddress.SourceName = viewModel.RealVendorSelectItem.Name;
		viewModel.IsBillingAddressDisable = false;

		viewModel.Model.OrderBillingAddress.Name = viewModel.RealVendorSelectItem.Name;
		viewModel.Model.OrderBillingAddress.Email = viewModel.RealVendorSelectItem.Email;
		viewModel.Model.OrderBillingAddress.SourceType = AddressSourceType.BillingAddress;

		// Runs only after the model's addresses are final, so it sees the rebuilt billing and
		// shipping addresses; the subtotal is then computed from the loaded rows.
		await viewModel.InitModelAsync(viewModel.Model);

		await viewModel.CalculateSubTotal();

		if (order.ReceiveOrderId != null)
			viewModel.ReceiveOrder = await viewModel.ReceiveOrderSelectModel.GetByIdAsync(order.ReceiveOrderId);

		await viewModel.InitPurchaseOrderStatusChangeModels();
		await viewModel.InitVendorContactCardInfo();
		await viewModel.InitVendorLocationInfo();

		// The same shipping address object is handed to both the shipping and print-shipping
		// properties.
		viewModel.CurrentShippingAddress = shippingAddress;
		viewModel.CurrentPrintShippingAddress = shippingAddress;
		viewModel.CurrentBillingAddress = viewModel.Model.OrderBillingAddress;

		// Any exception in this block is caught and ignored, so the order still loads without the
		// payment-term warning.
		try
		{
			var extraCharge =
				await PurchaseOrderService.GetChargeAmountByOrderId((long)viewModel.Model.Id);
			if (extraCharge != null && extraCharge.Amount > 0)
			{
				viewModel.IsPurchaseOrderPaymentTermAmountIncorrect = true;

				// A positive charge flags the payment-term amount as incorrect and opens the popup
				// with the charge as its maximum payment amount.
				viewModel.OrderPaymentTermSettingPopup =
					new OrderPaymentTermSettingPopupViewModel(viewModel.Model.SellToCustomerShipToOptions
						.SelectedShipTo, viewModel.Model.ShipToCode)
						{
							IsPurchaseOrderPaymentTermAmountIncorrect = true,
							MaximumPaymentOrderAmount = (decimal)extraCharge.Amount
						};

				// Saved payment-term settings replace the popup values, including the maximum
				// amount just taken from the charge.
				if (viewModel.Model.OrderPaymentTermSettings != null)
				{
					viewModel.OrderPaymentTermSettingPopup.FeeSchedule =
						viewModel.Model.OrderPaymentTermSettings?.FeeSchedule;
					viewModel.OrderPaymentTermSettingPopup.IsMaximumPaymentOrderAmountEnable =
						viewModel.Model.OrderPaymentTermSettings.IsMaximumPaymentOrderAmountEnable;
					viewModel.OrderPaymentTermSettingPopup.IsPaymentEnable =
						viewModel.Model.OrderPaymentTermSettings.IsPaymentEnable;
					viewModel.OrderPaymentTermSettingPopup.IsShipCompleted =
						viewModel.Model.OrderPaymentTermSettings.IsShipCompleted;
					viewModel.OrderPaymentTermSettingPopup.MaximumPaymentOrderAmount =
						(decimal)viewModel.Model.OrderPaymentTermSettings.MaximumPaymentOrderAmount;
					viewModel.OrderPaymentTermSettingPopup.MinimumAmountForFirstInstallment =
						(decimal)viewModel.Model.OrderPaymentTermSettings.MinimumAmountForFirstInstallment;
				}
				else
				{
					// Without saved settings, the fee schedule shows the payment term with the
					// largest DayFromCreate as "code amount%", e.g. code N30 with amount 50 gives
					// "N30 50%".
					viewModel.OrderPaymentTermSettingPopup.FeeSchedule =
						(from item in viewModel.PaymentTermOrders
							orderby item.DayFromCreate descending
							select $"{item.PaymentTermInfo.Code} {item.PaymentTermInfo.Amount}%")
						.FirstOrDefault();
				}
			}
		}
		catch (Exception)
		{
		}

		viewModel.ExtraCharge = await PurchaseOrderService.GetChargesSumByOrderId((long)viewModel.Model.Id);
		viewModel.PurchaseOrderClosingState = await PurchaseOrderService.GetClosingStateById((long)viewModel.Model.Id);

		// The check for another user having the order open only runs in view mode when the order
		// can be resumed.
		if (viewModel.IsView && viewModel.CanResume)
		{
			var response =
				await PurchaseOrderService.CheckConcurrencyControlForPurchaseOrder((long)viewModel.Model.Id);

			viewModel.Model.IsOpenByAnotherUser = response.ModelResult;
		}


		// Attachments and history load while the detail panels initialize one after another; both
		// tasks are awaited after MarkOrderUpdated.
		var attachmentTask = viewModel.GetAttachments();
		var historyTask = viewModel.InitOrderHistory(true);

		foreach (var detail in viewModel.ViewModelsCollection)
			await TryInitDetail(detail);

		viewModel.MarkOrderUpdated();

		await attachmentTask;
		await historyTask;

		viewModel.EmailsLog = await viewModel.PurchaseOrderService.GetEmailSkipLog(viewModel.Id);

		return true;
	}

	/// <summary>
	/// Upper-cases the address text fields in place when the flag is set and the address exists;
	/// fields that are null stay null, and ToUpper uses the current culture.
	/// </summary>
	private void TryConvertToUpper(OrderAddressDto dto, bool makeAddressCAPSed)
	{
		if (dto != null & makeAddressCAPSed)
		{
			dto.Address1 = dto.Address1?.ToUpper();
			dto.Address2 = dto.Address2?.ToUpper();
			dto.Address3 = dto.Address3?.ToUpper();
			dto.City = dto.City?.ToUpper();
			dto.Country = dto.Country?.ToUpper();
			dto.FormattedAddress = dto.FormattedAddress?.ToUpper();
			dto.Name = dto.Name?.ToUpper();
			dto.Notes = dto.Notes?.ToUpper();
			dto.Phone = dto.Phone?.ToUpper();
			dto.Phone2 = dto.Phone2?.ToUpper();
			dto.State = dto.State?.ToUpper();
			dto.Zip = dto.Zip?.ToUpper();
		}
	}
}

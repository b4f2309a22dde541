/*
 * Converts customer data in both directions between the server's transfer objects and the client's
 * models, with the many Map overloads told apart by argument type. Inbound maps mostly copy fields
 * one for one, often default missing lists to empty ones, and resolve ids against lookup lists.
 * The full and short customer maps first build those lists on the new model and only then call
 * MapPaymentSettings, which reads them back through ICustomerPaymentSettings. Outbound maps reduce
 * nested objects to ids and merge billing, shipping and third-party addresses into one list told
 * apart by Type. The last-sold map unpacks parallel comma-separated strings into order rows.
 */
using OMS.Models.Shared.Enums.Customer;
using System.Globalization;
using OMS.Domain.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Customer.Interfaces;
using OMS.Domain.Models.Customer.QuickSave;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.ContactCards;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Customer.Hold;
using OMS.Models.Shared.Customer.QuickAdd;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.RecentTransaction;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Address;

namespace OMS.Remote.Mappers.Customer;

/// <summary>
/// Its only fields are the two readonly mappers set in the constructor, so it carries nothing over
/// from one call to the next and one instance can serve any number of calls.
/// </summary>
public class CustomerMapper
{
	/// <summary>
	/// Used by the summary-transaction map, where each recent transaction entry is converted
	/// through this mapper's Map.
	/// </summary>
	private readonly RecentTransactionMapper _recentTransactionMapper;
	/// <summary>
	/// Used only by MapShort, which converts each address DTO through it and then stamps EntityId
	/// and EntityType on the results.
	/// </summary>
	private readonly AddressMapper _addressMapper;

	/// <summary>
	/// Both mappers are stored as given, with no null check at this point.
	/// </summary>
	public CustomerMapper(RecentTransactionMapper recentTransactionMapper, AddressMapper addressMapper)
	{
		_recentTransactionMapper = recentTransactionMapper;
		_addressMapper = addressMapper;
	}

	/// <summary>
	/// Copies the five history fields straight across, with no conversion or defaulting.
	/// </summary>
	public CustomerTemporaryPastDueOverrideHistoryModel Map(CustomerTemporaryPastDueOverrideHistoryDto contract)
	{
		return new CustomerTemporaryPastDueOverrideHistoryModel
		{
			Id = contract.Id,
			UserName = contract.UserName,
			Reason = contract.Reason,
			AmountOfDays = contract.AmountOfDays,
			CreateDate = contract.CreateDate
		};
	}

	/// <summary>
	/// Builds the request that adds a new override: only Reason and AmountOfDays come from the
	/// model, and the customer comes from the separate argument. Id, UserName and CreateDate are
	/// not sent. A null AmountOfDays is sent as 0, so a model with no day count still produces a
	/// request.
	/// </summary>
	public AddCustomerTemporaryPastDueOverrideContract Map(CustomerTemporaryPastDueOverrideHistoryModel model, long customerId)
	{
		return new AddCustomerTemporaryPastDueOverrideContract
		{
			Reason = model.Reason,
			AmountOfDays = model.AmountOfDays ?? 0,
			CustomerId = customerId
		};
	}

	/// <summary>
	/// A null dto gives null. Ids holds the ancestor path as slash-separated numbers and is split
	/// into longs in the same order; for example "3/17/42" gives [3, 17, 42]. A null Ids leaves the
	/// list null, while an empty or non-numeric segment, such as the one after a trailing slash,
	/// makes long.Parse throw FormatException.
	/// </summary>
	public ParentCustomerModel? Map(ParentCustomerDto? dto)
	{
		return dto == null
			? null
			: new ParentCustomerModel
			{
				Id = dto.Id,
				Name = dto.Name,
				BillingAddress = dto.BillingAddress,
				MainPhone = dto.MainPhone,
				Level = dto.Level,
				RootId = dto.RootId,
				DisplayName = dto.DisplayName,
				CreditLimit = dto.CreditLimit,
				ParentId = dto.ParentId,
				IsParent = dto.IsParent,
				TaxCode = dto.TaxCode,
				TaxItem = dto.TaxItem,
				TaxId = dto.TaxId,
				Ids = dto.Ids?.Split('/').Select(long.Parse).ToList()
			};
	}

	/// <summary>
	/// Carries both the card's Id and its IdForSave, so a setting can point at a card that is
	/// already saved or at one that is being saved in the same request.
	/// </summary>
	public CustomerContactCardEmailSettingDto Map(CustomerContactCardEmailSettingModel model)
	{
		return new CustomerContactCardEmailSettingDto
		{
			Id = model.Id,
			CustomerContactCardId = model.CustomerContactCardId,
			CustomerContactCardIdForSave = model.CustomerContactCardIdForSave,
			SendEmail = model.SendEmail,
			SendText = model.SendText
		};
	}

	/// <summary>
	/// The reverse of the map above, copying the same five fields.
	/// </summary>
	public CustomerContactCardEmailSettingModel Map(CustomerContactCardEmailSettingDto dto)
	{
		return new CustomerContactCardEmailSettingModel
		{
			Id = dto.Id,
			CustomerContactCardId = dto.CustomerContactCardId,
			CustomerContactCardIdForSave = dto.CustomerContactCardIdForSave,
			SendEmail = dto.SendEmail,
			SendText = dto.SendText
		};
	}

	/// <summary>
	/// Copies every card field one for one, with no formatting, validation or defaulting of any
	/// value.
	/// </summary>
	public CustomerCreditCardDto Map(CustomerCreditCardModel model)
	{
		return new CustomerCreditCardDto
		{
			Id = model.Id,
			CustomerId = model.CustomerId,
			CreditCardNumber = model.CreditCardNumber,
			DisplayName = model.DisplayName,
			CreditCardMonth = model.CreditCardMonth,
			CreditCardYear = model.CreditCardYear,
			NameOnCard = model.NameOnCard,
			NotShareToChild = model.NotShareToChild,
			Cvv = model.Cvv,
			Address = model.Address,
			PostalCode = model.PostalCode,
			CreditCardType = model.CreditCardType,
			City = model.City,
			Country = model.Country,
			State = model.State
		};
	}

	/// <summary>
	/// The reverse of the map above; the summary and full customer maps call it once for each card.
	/// </summary>
	public CustomerCreditCardModel Map(CustomerCreditCardDto contract)
	{
		return new CustomerCreditCardModel
		{
			Id = contract.Id,
			CustomerId = contract.CustomerId,
			CreditCardNumber = contract.CreditCardNumber,
			DisplayName = contract.DisplayName,
			CreditCardMonth = contract.CreditCardMonth,
			CreditCardYear = contract.CreditCardYear,
			NameOnCard = contract.NameOnCard,
			NotShareToChild = contract.NotShareToChild,
			Cvv = contract.Cvv,
			Address = contract.Address,
			PostalCode = contract.PostalCode,
			CreditCardType = contract.CreditCardType,
			City = contract.City,
			Country = contract.Country,
			State = contract.State
		};
	}

	/// <summary>
	/// The lookup lists come from parentModel rather than the DTO, so the caller must fill them
	/// first. A null contract gives a default model and does not touch parentModel.
	/// </summary>
	public CustomerPaymentSettingModel MapPaymentSettings(CustomerPaymentSettingDto contract, ICustomerPaymentSettings parentModel)
	{
		// The three lookups match by Id with FirstOrDefault, so a duplicate id picks the first
		// entry. For example, PriceLevelId 5 against price levels with ids [2, 5] gives the entry
		// whose Id is 5, while PriceLevelId 9 gives a null PriceLevel. PaymentTerm and the root
		// values are copied as received.
		return contract == null
			? new CustomerPaymentSettingModel()
			: new CustomerPaymentSettingModel
			{
				Id = contract.Id,
				AccountNo = contract.AccountNo,
				CreditLimit = contract.CreditLimit,
				RootCreditLimit = contract.RootCreditLimit,
				AcknowledgementType = contract.AcknowledgementType,
				Consignment = contract.Consignment,
				PaymentTerm = contract.PaymentTerm,
				RootPaymentTerm = contract.RootPaymentTerm,
				PreferredDeliveryMethod = parentModel.PreferredDeliveryMethods.FirstOrDefault(x => x.Id == contract.PreferredDeliveryMethodId),
				PreferredPaymentMethod = parentModel.PreferredPaymentMethods.FirstOrDefault(x => x.Id == contract.PreferredPaymentMethodId),
				PriceLevel = parentModel.PriceLevels.FirstOrDefault(x => x.Id == contract.PriceLevelId),
				CompanyCreditLimit = contract.CompanyCreditLimit,
				GracePeriodInDays = contract.GracePeriodInDays,
				RootGracePeriodInDays = contract.RootGracePeriodInDays,
				TaxId = contract.TaxId,
				ChargeCC = contract.ChargeCC,
				DiscountPrice = contract.DiscountPrice,
				DiscountPriceType = contract.DiscountPriceType,
				UPSPaymentAccount = contract.UPSPaymentAccount,
				FedexPaymentAccount = contract.FedexPaymentAccount,
				UPSThirdPartyAccountZipCode = contract.UPSThirdPartyAccountZipCode,
				UPSThirdPartyAccountCountryCode = contract.UPSThirdPartyAccountCountryCode,
				LtlPaymentTerm = contract.LtlPaymentTerm,
				COName = contract.COName,
				DoNotAddShippingChargeToSO = contract.DoNotAddShippingChargeToSO,
				IgnoreCompanyDepositTerms = contract.IgnoreCompanyDepositTerms
			};
	}

	/// <summary>
	/// Builds the full save request for the customer edit screen. Info rows go through MapInfoDto,
	/// each email template is reduced to its Id, so a null template sends a null id, and the
	/// addresses are merged into one list at the end.
	/// </summary>
	public CustomerEditDto MapCustomerEditDto(CustomerEditModel model)
	{
		// Every info row is tied to this customer's Id before sending, whatever CustomerId it had.
		var infoList = model.InfoList.Select(MapInfoDto).ToList();
		infoList.ForEach(x => x.CustomerId = model.Id);
		// Most fields are copied as they are; AddressList is set only after the initializer, once
		// the merged address array has been built.
		var contract = new CustomerEditDto
		{
			Id = model.Id,
			CustomerName = model.CustomerName,
			FirstName = model.FirstName,
			MiddleName = model.MiddleName,
			LastName = model.LastName,
			CompanyName = model.CompanyName,
			JobTitle = model.JobTitle,
			IsInactive = model.IsInactive,
			OpeningBalance = model.OpeningBalance,
			InfoList = infoList,
			CustomerGroupId = model.CustomerGroupId,
			CustomerTypeId = model.CustomerTypeId,
			SalesRepresentativeId = model.SalesRepresentativeId,
			AltSalesReps = model.AltSalesReps,
			TaxCodeId = model.TaxCodeId,
			TaxItemId = model.TaxItemId,
			VariableTax = model.VariableTax,
			ParentCustomerId = model.ParentCustomerId,
			OnHold = model.OnHold,
			EstimateTemplateId = model.EstimateEmailTemplate?.Id,
			SaleOrderTemplateId = model.SaleOrderEmailTemplate?.Id,
			ShipOrderTemplateId = model.ShipOrderEmailTemplate?.Id,
			InvoiceTemplateId = model.InvoiceEmailTemplate?.Id,
			CustomerCreditTemplateId = model.CustomerCreditEmailTemplate?.Id,
			UseLabelPrintSettings = model.UseLabelPrintSettings,
			PrintToOnLabel = model.PrintToOnLabel,
			PrintFromOnLabel = model.PrintFromOnLabel,
			DoNotPrintExternalPackingSlip = model.DoNotPrintExternalPackingSlip,
			CompanySize = model.CompanySize,
			Warehouse = model.Warehouse,
			IsInternal = model.IsInternal,
			CompanyInfoSettingId = model.CompanyInfoSettingId,
			UseCustomerMainSettingsInPdf = model.UseCustomerMainSettingsInPdf,
			IsAnonymous = model.IsAnonymous,
			Notes = model.Notes,
			RequiredCustomerNote = model.RequiredCustomerNote,
			RequireCustomerPo = model.RequireCustomerPo,
			RequireCustomerPoForOpenOrders = model.RequireCustomerPoForOpenOrders,
			DoNotDisplayOnShippingSchedule = model.DoNotDisplayOnShippingSchedule,
			EnableCarrierOverride = model.EnableCarrierOverride,
			CarrierOverrideMode = model.CarrierOverrideMode,
			DoNotDisplayOnEcommerceShippingSchedule = model.DoNotDisplayOnEcommerceShippingSchedule,
			DoNotDisplayInReviewInvoices = model.DoNotDisplayInReviewInvoices,
			SsccSetting = model.SsccSetting,
			AutoApproveInvoiceAfterShip = model.AutoApproveInvoiceAfterShip,
			AlwaysTreatedAsChannelOrder = model.AlwaysTreatedAsChannelOrder,
			OrderingEcommerceChannelId = model.OrderingEcommerceChannelId,
			ExcludeFromCostHistory = model.ExcludeFromCostHistory,
			ExcludeFromARAging = model.ExcludeFromARAging,
			DisplayListingDescriptionOnBol = model.DisplayListingDescriptionOnBol,
			DoNotSyncInvoicesToQb = model.DoNotSyncInvoicesToQb,
			MarkupPercent = model.MarkupPercent,
			CustomerNotes = model.CustomerNotes,
			CompanyType = model.CompanyType,
			ExcludeFromReportsAndDashboard = model.ExcludeFromReportsAndDashboard,
			ViewParentInTheBillToBlock = model.ViewParentInTheBillToBlock
		};
		// This stamps Type onto the caller's own address objects, so the model is changed as a
		// side effect. The server tells the three kinds apart only by Type, because they all go
		// back in one AddressList.
		foreach (var address in model.ShippingAddresses)
		{
			address.Type = AddressType.ShippingAddress;
		}

		// Shipping addresses come first, then billing, then third-party, with each of the last two
		// added only when it is set.
		var addressList = new List<CustomerAddressDto>();
		// The shipping addresses are added as is, so the list holds the model's own address
		// objects with the Type set just above.
		addressList.AddRange(model.ShippingAddresses);
		// A null billing address is simply left out; no empty placeholder is sent in its place.
		if (model.BillingAddress != null)
		{
			model.BillingAddress.Type = AddressType.Billing;
			addressList.Add(model.BillingAddress);
		}

		if (model.ThirdPartyShippingAddress != null)
		{
			model.ThirdPartyShippingAddress.Type = AddressType.ThirdPartyShippingAddress;
			addressList.Add(model.ThirdPartyShippingAddress);
		}

		// For example, two shipping addresses, a billing address and no third-party address give
		// an array of three: shipping, shipping, billing.
		contract.AddressList = addressList.ToArray();
		return contract;
	}

	/// <summary>
	/// CustomerId is not set here; MapCustomerEditDto fills it in after mapping all rows. Id is
	/// copied whether or not Type is set, so an existing row whose type has been cleared is still
	/// sent, with an empty Value.
	/// </summary>
	public CustomerInfoDto MapInfoDto(CustomerInformationModel model)
	{
		var contract = new CustomerInfoDto
		{
			Id = model.Id
		};
		// A row with no Type is sent with an empty Value and a null Type, so any text typed
		// without choosing a type is dropped.
		if (!model.Type.HasValue)
		{
			contract.Value = string.Empty;
			contract.Type = null;
		}
		else
		{
			contract.Type = model.Type;
			contract.Value = model.Value;
		}

		return contract;
	}

	/// <summary>
	/// Copies each filter field across; only the two dates are passed through ToSpecifyKind, and a
	/// null date stays null. Skip and Take carry the paging window unchanged.
	/// </summary>
	public CustomerTransactionFilter MapFilter(CustomerTransactionFilterModel model)
	{
		var filter = new CustomerTransactionFilter
		{
			Types = model.Types,
			Statuses = model.Statuses,
			DateFrom = model.DateFrom?.ToSpecifyKind(),
			DateTo = model.DateTo?.ToSpecifyKind(),
			CustomerId = model.CustomerId,
			TransactionTab = model.TransactionTab,
			Number = model.Number,
			IncludeOpenSo = model.IncludeOpenSo,
			IncludeInReviewInvoices = model.IncludeInReviewInvoices,
			AmountFrom = model.AmountFrom,
			AmountTo = model.AmountTo,
			OrderBy = model.OrderBy,
			OrderDirection = model.OrderDirection,
			SalesRepIds = model.SalesRepIds,
			Skip = model.Skip,
			Take = model.Take,
			IdTypes = model.IdTypes,
			IsCollectionReport = model.IsCollectionReport,
			IncludeProformaInvoices = model.IncludeProformaInvoices
		};
		return filter;
	}

	/// <summary>
	/// A null CustomerContactGroups leaves GroupInfos null rather than empty. Each group keeps its
	/// Id, IsAdministrator and Name; the card's IdForSave is not read here.
	/// </summary>
	public CustomerContactCardModel MapContactCard(CustomerContactCardDto contract)
	{
		var model = new CustomerContactCardModel
		{
			Id = contract.Id,
			ContactName = contract.ContactName,
			Title = contract.Title,
			Phone = contract.Phone,
			Mobile = contract.Mobile,
			Fax = contract.Fax,
			Email = contract.Email,
			SaleOrder = contract.SaleOrder,
			ShipOrder = contract.ShipOrder,
			Invoice = contract.Invoice,
			Statements = contract.Statements,
			PaymentLinks = contract.PaymentLinks,
			Payment = contract.Payment,
			CustomerId = contract.CustomerId,
			ShareBetweenCustomers = contract.ShareBetweenCustomers,
			GroupInfos = contract.CustomerContactGroups?.Select(x => new CustomerContactCardGroupInfoModel
			{
				Id = x.Id,
				IsAdministrator = x.IsAdministrator,
				Name = x.Name
			}).ToList()
		};

		return model;
	}

	/// <summary>
	/// Expects a non-null model. Unlike the nullable Map overload below, it sends neither the
	/// card's IdForSave nor each group's IsAdministrator, and a group with a null IdForSave is sent
	/// with Guid.Empty.
	/// </summary>
	public CustomerContactCardDto MapContactCardDto(CustomerContactCardModel model)
	{
		var contract = new CustomerContactCardDto
		{
			Id = model.Id,
			ContactName = model.ContactName,
			Title = model.Title,
			Phone = model.Phone,
			Mobile = model.Mobile,
			Fax = model.Fax,
			Email = model.Email,
			SaleOrder = model.SaleOrder,
			Invoice = model.Invoice,
			Statements = model.Statements,
			PaymentLinks = model.PaymentLinks,
			Payment = model.Payment,
			ShipOrder = model.ShipOrder,
			CustomerId = model.CustomerId,
			ShareBetweenCustomers = model.ShareBetweenCustomers,
			CustomerContactGroups = model.GroupInfos?.Select(x => new CustomerContactCardGroupInfoDto
			{
				Id = x.Id,
				IdForSave = x.IdForSave ?? Guid.Empty,
				Name = x.Name
			}).ToArray()
		};
		return contract;
	}

	/// <summary>
	/// The group is rebuilt from the flat id and name fields only when the name has visible text.
	/// For example, a group id 4 with a name of " " gives a null Group, even though an id is
	/// present.
	/// </summary>
	public CustomerContactCardShortModel? MapContactCard(CustomerContactCardShortDto? contract)
	{
		return contract == null
			? null
			: new CustomerContactCardShortModel
			{
				Id = contract.Id,
				ContactName = contract.ContactName,
				Title = contract.Title,
				Email = contract.Email,
				SaleOrder = contract.SaleOrder,
				Phone = contract.Phone,
				Fax = contract.Fax,
				Mobile = contract.Mobile,
				Group = string.IsNullOrWhiteSpace(contract.CustomerContactGroupName)
					? null
					: new NameModel
					{
						Id = contract.CustomerContactGroupId,
						Name = contract.CustomerContactGroupName
					},
				NestedLevel = contract.NestedLevel,
				IsParent = contract.IsParent,
				IsGroup = contract.IsGroup,
				CheckedByDefault = contract.CheckedByDefault
			};
	}

	/// <summary>
	/// The reverse of the map above: a null Group sends both group fields as null. Because the
	/// inbound map drops a group whose name is blank, such a group is not restored when it comes
	/// back through here.
	/// </summary>
	public CustomerContactCardShortDto? MapContactCard(CustomerContactCardShortModel? model)
	{
		return model == null
			? null
			: new CustomerContactCardShortDto
			{
				Id = model.Id,
				ContactName = model.ContactName,
				Title = model.Title,
				Email = model.Email,
				SaleOrder = model.SaleOrder,
				Phone = model.Phone,
				Fax = model.Fax,
				Mobile = model.Mobile,
				CustomerContactGroupId = model.Group?.Id,
				CustomerContactGroupName = model.Group?.Name,
				NestedLevel = model.NestedLevel,
				IsParent = model.IsParent,
				IsGroup = model.IsGroup,
				CheckedByDefault = model.CheckedByDefault
			};
	}

	/// <summary>
	/// This is the same as MapContactCardDto, but it accepts null and also carries IdForSave and
	/// each group's IsAdministrator.
	/// </summary>
	public CustomerContactCardDto? Map(CustomerContactCardModel? model)
	{
		if (model == null)
		{
			return null;
		}

		var dto = new CustomerContactCardDto
		{
			Id = model.Id,
			ContactName = model.ContactName,
			Title = model.Title,
			Phone = model.Phone,
			Mobile = model.Mobile,
			Fax = model.Fax,
			Email = model.Email,
			SaleOrder = model.SaleOrder,
			Invoice = model.Invoice,
			Statements = model.Statements,
			PaymentLinks = model.PaymentLinks,
			Payment = model.Payment,
			ShipOrder = model.ShipOrder,
			CustomerId = model.CustomerId,
			IdForSave = model.IdForSave,
			ShareBetweenCustomers = model.ShareBetweenCustomers,
			CustomerContactGroups = model.GroupInfos?.Select(x => new CustomerContactCardGroupInfoDto
			{
				Id = x.Id,
				IdForSave = x.IdForSave ?? Guid.Empty,
				IsAdministrator = x.IsAdministrator,
				Name = x.Name
			}).ToArray()
		};

		return dto;
	}

	/// <summary>
	/// ResentTransactions is read without a null check, so the DTO must always carry that list,
	/// while a null CreditCards stays null. Each card goes through the card map above.
	/// </summary>
	public CustomerSummaryTransactionModel Map(CustomerSummaryTransactionDto contract)
	{
		return new CustomerSummaryTransactionModel
		{
			Id = contract.Id,
			PreferredDeliveryMethod = contract.PreferredDeliveryMethod,
			OpenBalance = contract.OpenBalance,
			SaleOrdersCount = contract.SaleOrdersCount,
			Phone = contract.Phone,
			Email = contract.Email,
			AvailableCredit = contract.AvailableCredit,
			CreditLimit = contract.CreditLimit,
			ResentTransations = contract.ResentTransactions.Select(_recentTransactionMapper.Map).ToList(),
			CreditCards = contract.CreditCards?.Select(Map).ToList(),
			CustomerNotes = contract.CustomerNotes
		};
	}

	/// <summary>
	/// Returns null for a null dto; otherwise it wraps the dto through the NameModel constructor
	/// that takes a NameDto.
	/// </summary>
	private NameModel? Map(NameDto? dto)
	{
		return dto == null ? null : new NameModel(dto);
	}

	/// <summary>
	/// Builds the full customer model for the edit screen. Most list fields fall back to empty
	/// lists when the DTO sends null, but ContactGroups and ContactCardEmailSettings stay null in
	/// that case. Lookups, cards and addresses are filled in after the initializer.
	/// </summary>
	public CustomerFullInfo Map(CustomerFullInfoDto contract)
	{
		// ShippingAddresses keeps only the entries typed ShippingAddress; billing and third-party
		// entries travel in the same array and are picked out further down. Contact cards go
		// through the full card map and email settings through the setting map.
		var model = new CustomerFullInfo
		{
			Id = contract.Id,
			OpeningBalance = contract.OpeningBalance,
			CustomerName = contract.CustomerName,
			FirstName = contract.FirstName,
			MiddleName = contract.MiddleName,
			LastName = contract.LastName,
			CompanyName = contract.CompanyName,
			JobTitle = contract.JobTitle,
			IsInactive = contract.IsInactive,
			TaxCodeId = contract.TaxCodeId,
			TaxItemId = contract.TaxItemId,
			VariableTax = contract.VariableTax,
			OnHold = contract.OnHold,
			UseCustomerMainSettingsInPdf = contract.UseCustomerMainSettingsInPdf,
			CurrentBalance = contract.CurrentBalance,
			SaleOrderBalance = contract.SaleOrderBalance,
			ShippingAddresses = contract.ShippingAddresses?.Where(x => x.Type == AddressType.ShippingAddress).ToList() ?? new List<CustomerAddressDto>(),
			InfoList = contract.InfoList?.Select(x => new CustomerInformationModel
			{
				Id = x.Id,
				Type = x.Type,
				Value = x.Value
			}).ToList() ?? new List<CustomerInformationModel>(),
			ContactCards = contract.ContactCards?.Select(MapContactCard).ToList() ?? new List<CustomerContactCardModel>(),
			ContactGroups = contract.ContactGroups?.Select(x => new CustomerContactGroupModel
			{
				Id = x.Id,
				Name = x.Name
			}).ToList(),
			ContactCardEmailSettings = contract.ContactCardEmailSettings?.Select(Map).ToList(),
			PreferredDeliveryMethods = contract.PreferredDeliveryMethods?.Select(x => new NameModel
			{
				Id = x.Id,
				Name = x.Name
			}).ToList() ?? new List<NameModel>(),
			PreferredPaymentMethods = contract.PreferredPaymentMethods?.Select(x => new NameModel
			{
				Id = x.Id,
				Name = x.Name
			}).ToList() ?? new List<NameModel>(),
			PriceLevels = contract.PriceLevels?.Select(x => new NameModel
			{
				Id = x.Id,
				Name = x.Name
			}).ToList() ?? new List<NameModel>(),
			CustomerType = contract.CustomerType,
			CustomerGroups = contract.CustomerGroups?.Select(x => new NameModel
			{
				Id = x.Id,
				Name = x.Name
			}).ToList() ?? new List<NameModel>(),
			NestedLevel = contract.NestedLevel,
			MaxChildLevel = contract.MaxChildLevel,
			ParentCustomer = Map(contract.ParentCustomer),
			UseLabelPrintSettings = contract.UseLabelPrintSettings,
			PrintFromOnLabel = contract.PrintFromOnLabel,
			PrintToOnLabel = contract.PrintToOnLabel,
			DoNotPrintExternalPackingSlip = contract.DoNotPrintExternalPackingSlip,
			CompanySize = contract.CompanySize,
			IsInternal = contract.IsInternal,
			CompanyInfoSettingId = contract.CompanyInfoSettingId,
			Warehouse = contract.Warehouse,
			OverrideNumberGenerationSettings = contract.OverrideNumberGenerationSettings,
			NumberGenerationSettings = contract.NumberGenerationSettings,
			IsAnonymous = contract.IsAnonymous,
			Notes = contract.Notes,
			RequiredCustomerNote = contract.RequiredCustomerNote,
			RequireCustomerPo = contract.RequireCustomerPo,
			RequireCustomerPoForOpenOrders = contract.RequireCustomerPoForOpenOrders,
			DoNotDisplayOnShippingSchedule = contract.DoNotDisplayOnShippingSchedule,
			EnableCarrierOverride = contract.EnableCarrierOverride,
			CarrierOverrideMode = contract.CarrierOverrideMode,
			DoNotDisplayOnEcommerceShippingSchedule = contract.DoNotDisplayOnEcommerceShippingSchedule,
			DoNotDisplayInReviewInvoices = contract.DoNotDisplayInReviewInvoices,
			SsccSetting = contract.SsccSetting,
			AutoApproveInvoiceAfterShip = contract.AutoApproveInvoiceAfterShip,
			AlwaysTreatedAsChannelOrder = contract.AlwaysTreatedAsChannelOrder,
			OrderingEcommerceChannelId = contract.OrderingEcommerceChannelId,
			DoNotSyncInvoicesToQb = contract.DoNotSyncInvoicesToQb,
			ExcludeFromCostHistory = contract.ExcludeFromCostHistory,
			ExcludeFromARAging = contract.ExcludeFromARAging,
			DisplayListingDescriptionOnBol = contract.DisplayListingDescriptionOnBol,
			MarkupPercent = contract.MarkupPercent,
			CustomerNotes = contract.CustomerNotes,
			CompanyType = contract.CompanyType,
			ExcludeFromReportsAndDashboard = contract.ExcludeFromReportsAndDashboard,
			ViewParentInTheBillToBlock = contract.ViewParentInTheBillToBlock,
			ShippingScheduleSettings = contract.ShippingScheduleSettings,
			OrderPaymentTermRules = contract.OrderPaymentTermRules
		};
		// This must run after the initializer, because the lookups inside use model's
		// PreferredDeliveryMethods, PreferredPaymentMethods and PriceLevels lists. Those lists are
		// never null here, so FirstOrDefault cannot throw. An id that is not in a list leaves that
		// setting null.
		model.PaymentSettings = MapPaymentSettings(contract.PaymentSettings, model);
		// CreditCards is always a fresh list, empty when the DTO has none, so code that reads the
		// model can add to it or loop over it without a null check.
		model.CreditCards = new List<CustomerCreditCardModel>();
		if (contract.CreditCards != null)
		{
			foreach (var creditCard in contract.CreditCards)
			{
				model.CreditCards.Add(Map(creditCard));
			}
		}

		// The ACH accounts are assigned as received, without any conversion.
		model.AchAccounts = contract.AchAccounts;

		// Billing and third-party addresses travel in the same ShippingAddresses array and are
		// told apart by Type. Only the first of each type is taken. When none is found, the
		// existing property value is left as it is.
		var dtoBillingAddress = contract.ShippingAddresses?.FirstOrDefault(x => x.Type == AddressType.Billing);
		if (dtoBillingAddress != null)
		{
			model.BillingAddress = dtoBillingAddress;
		}

		var dtoThirdPartyShippingAddress = contract.ShippingAddresses?.FirstOrDefault(x => x.Type == AddressType.ThirdPartyShippingAddress);
		if (dtoThirdPartyShippingAddress != null)
		{
			model.ThirdPartyShippingAddress = dtoThirdPartyShippingAddress;
		}

		// The sales representatives and the email templates below are assigned as received
		// objects; the edit map later sends back only each template's Id.
		model.SalesRepresentative = contract.SalesRepresentative;
		model.AltSalesReps = contract.AltSalesReps;
		// CustomerGroups has already been defaulted to an empty list, so an unknown or missing
		// CustomerGroupId gives a null group, not an exception.
		model.CustomerGroup = model.CustomerGroups.FirstOrDefault(x => x.Id == contract.CustomerGroupId);
		// The DTO's EstimateTemplate feeds the model's EstimateEmailTemplate, whose names differ
		// from the other four templates.
		model.EstimateEmailTemplate = contract.EstimateTemplate;
		model.SaleOrderEmailTemplate = contract.SaleOrderEmailTemplate;
		model.InvoiceEmailTemplate = contract.InvoiceEmailTemplate;
		model.CustomerCreditEmailTemplate = contract.CustomerCreditEmailTemplate;
		model.ShipOrderEmailTemplate = contract.ShipOrderEmailTemplate;
		return model;
	}

	/// <summary>
	/// Builds the lighter customer view used for the quick edit. Unlike the full map, its addresses
	/// pass through the injected address mapper and only one billing address and one shipping
	/// address are kept. The price-level and method lists fall back to empty lists when the DTO
	/// sends null.
	/// </summary>
	public CustomerShortInfo MapShort(CustomerFullInfoDto contract)
	{
		var model = new CustomerShortInfo
		{
			Id = contract.Id,
			CustomerName = contract.CustomerName,
			CompanyName = contract.CompanyName,
			JobTitle = contract.JobTitle,
			FirstName = contract.FirstName,
			MiddleName = contract.MiddleName,
			LastName = contract.LastName,
			InfoList = contract.InfoList?.Select(x => new CustomerInformationModel
			{
				Id = x.Id,
				Type = x.Type,
				Value = x.Value
			}).ToList() ?? new List<CustomerInformationModel>(),
			ContactCards = contract.ContactCards?.Select(MapContactCard).ToList() ?? new List<CustomerContactCardModel>(),
			PriceLevels = contract.PriceLevels?.Select(x => new NameModel
			{
				Id = x.Id,
				Name = x.Name
			}).ToList() ?? new List<NameModel>(),
			ParentCustomer = Map(contract.ParentCustomer),
			CurrentBalance = contract.CurrentBalance,
			SaleOrderBalance = contract.SaleOrderBalance,
			IsInternal = contract.IsInternal,
			MaxChildLevel = contract.MaxChildLevel,
			NestedLevel = contract.NestedLevel,
			CustomerNotes = contract.CustomerNotes,
			CompanyType = contract.CompanyType,
			SalesRepresentative = contract.SalesRepresentative,
			AltSalesReps = contract.AltSalesReps,
			TaxCodeId = contract.TaxCodeId,
			TaxItemId = contract.TaxItemId,
			CustomerType = contract.CustomerType,
			CustomerNumber = contract.CustomerNumber,
			ShipToZone = contract.ShipToZone,
			ShareParentCustomerPaymentSettings = contract.ShareParentCustomerPaymentSettings,
			PreferredDeliveryMethods = contract.PreferredDeliveryMethods?.Select(x => new NameModel
			{
				Id = x.Id,
				Name = x.Name
			}).ToList() ?? new List<NameModel>(),
			PreferredPaymentMethods = contract.PreferredPaymentMethods?.Select(x => new NameModel
			{
				Id = x.Id,
				Name = x.Name
			}).ToList() ?? new List<NameModel>()
		};

		// Every mapped address is tagged as belonging to this customer. contract.Id is
		// force-unwrapped with !.Value, so a null Id throws InvalidOperationException, but only
		// when ShippingAddresses is not null.
		var addresses = contract.ShippingAddresses?.Select(_addressMapper.Map).ToList();
		if (addresses != null)
		{
			foreach (var address in addresses)
			{
				address.EntityId = contract.Id!.Value;
				address.EntityType = BusinessObjectType.Customer;
			}
		}

		// Unlike the full map, the short form keeps only the first billing address and the first
		// shipping address. When ShippingAddresses is null, both stay null.
		model.BillingAddress = addresses?.FirstOrDefault(x => x.AddressType == AddressType.Billing);
		model.ShippingAddress = addresses?.FirstOrDefault(x => x.AddressType == AddressType.ShippingAddress);
		// CustomerShortInfo serves as the ICustomerPaymentSettings source, so its method and
		// price-level lists must be filled before this call, as they are in the initializer above.
		model.PaymentSettings = MapPaymentSettings(contract.PaymentSettings, model);

		return model;
	}

	/// <summary>
	/// The quick-view edit of a customer as the short save takes it: the parent goes by id, the
	/// contact entries and payment settings in their short edit forms.
	/// </summary>
	public CustomerShortEditDto MapShortEdit(CustomerShortInfo model)
	{
		// Info rows take CustomerId straight from model.Id, and, unlike MapInfoDto, a row without
		// a Type keeps its Value. A null InfoList stays null. Payment settings are reduced to ids,
		// so a null price level or payment term sends a null id, and a null PaymentSettings sends
		// a null PaymentModel.
		return new CustomerShortEditDto
		{
			Id = model.Id,
			ParentCustomerId = model.ParentCustomer?.Id,
			CustomerName = model.CustomerName,
			CompanyName = model.CompanyName,
			JobTitle = model.JobTitle,
			FirstName = model.FirstName,
			MiddleName = model.MiddleName,
			LastName = model.LastName,
			CustomerNotes = model.CustomerNotes,
			CustomerType = model.CustomerType,
			CompanyType = model.CompanyType,
			SalesRepresentative = model.SalesRepresentative,
			AltSalesReps = model.AltSalesReps,
			TaxItemId = model.TaxItemId,
			TaxCodeId = model.TaxCodeId,
			InfoList = model.InfoList?.Select(x => new CustomerInfoDto
			{
				Id = x.Id,
				CustomerId = model.Id,
				Type = x.Type,
				Value = x.Value
			}).ToList(),
			PaymentModel = model.PaymentSettings == null ? null : new CustomerPaymentSettingShortEditDto
			{
				Id = model.PaymentSettings.Id,
				PriceLevelId = model.PaymentSettings.PriceLevel?.Id,
				PaymentTermId = model.PaymentSettings.PaymentTerm?.Id,
				CreditLimit = model.PaymentSettings.CreditLimit,
				TaxId = model.PaymentSettings.TaxId,
				UpdateCustomerPriceType = model.PaymentSettings.UpdateCustomerPriceType
			},
			BillingAddress = model.BillingAddress,
			ShippingAddress = model.ShippingAddress
		};
	}

	public QuickAddCustomerStepDto Map(QuickAddCustomerStepModel model)
	{
		// Type is copied in every case; the remaining fields depend on what kind of value the step
		// holds.
		var dto = new QuickAddCustomerStepDto
		{
			Type = model.Type
		};
		// An address value goes only into AddressValue, and the name and phone fields are left
		// unset. Any other value is cast to string, so a Value that is neither an address nor a
		// string throws InvalidCastException.
		if (model.Value is CustomerAddressDto addressDto)
		{
			dto.AddressValue = addressDto;
		}
		else
		{
			// A null Value passes through the cast and is sent as null, together with the name and
			// phone fields.
			dto.Value = (string?)model.Value;
			dto.DisplayName = model.DisplayName;
			dto.MainPhone = model.MainPhone;
			dto.MainEmail = model.MainEmail;
			dto.MobilePhone = model.MobilePhone;
		}

		return dto;
	}

	/// <summary>
	/// Only Type comes back from the server. Value and the contact fields are not restored.
	/// </summary>
	public QuickAddCustomerStepModel Map(QuickAddCustomerStepDto contract)
	{
		return new QuickAddCustomerStepModel
		{
			Type = contract.Type
		};
	}

	/// <summary>
	/// Copies the five invoice info fields straight across.
	/// </summary>
	public CustomerInvoiceInfoModel Map(CustomerInvoiceInfoDto dto)
	{
		return new CustomerInvoiceInfoModel
		{
			Id = dto.Id,
			OpenBalance = dto.OpenBalance,
			OpenSaleOrderCount = dto.OpenSaleOrderCount,
			Email = dto.Email,
			Phone = dto.Phone
		};
	}

	/// <summary>
	/// A null SourceId becomes 0. SourceType is cast to SearchCustomerTransactionType by its
	/// underlying value with no range check, so a number the enum does not define still becomes an
	/// enum value.
	/// </summary>
	public CustomerTransactionModel Map(CustomerTransactionDto contract)
	{
		return new CustomerTransactionModel
		{
			Id = contract.Id,
			SourceId = contract.SourceId ?? 0,
			SourceType = (SearchCustomerTransactionType)contract.SourceType,
			Type = contract.Type,
			Number = contract.Number,
			Date = contract.Date,
			ChartOrAccountName = contract.ChartOrAccountName,
			Memo = contract.Memo,
			Amount = contract.Amount,
			DepositDue = contract.DepositDue,
			OpenBalance = contract.OpenBalance,
			CanView = contract.CanView,
			Status = contract.Status,
			BusinessObjectType = contract.BusinessObjectType,
			CustomerName = contract.CustomerName,
			CompanyName = contract.CompanyName,
			CustomerId = contract.CustomerId,
			Aging = contract.Aging,
			SalesRepName = contract.SalesRepName,
			RunningBalance = contract.RunningBalance,
			LastEmailDate = contract.LastEmailDate,
			EmailScheduleDate = contract.EmailScheduleDate,
			IsFailedEmail = contract.IsFailedEmail,
			IsAppliedToProforma = contract.IsAppliedToProforma
		};
	}

	/// <summary>
	/// Builds a new list in the same order; an empty input gives an empty list.
	/// </summary>
	public IList<CustomerWithTypeShortInfoModel> Map(IList<CustomerWithTypeShortInfoDto> dtos)
	{
		return dtos.Select(x => new CustomerWithTypeShortInfoModel
		{
			Id = x.Id,
			Name = x.Name,
			Type = x.Type,
			PaymentTerm = x.PaymentTerm
		}).ToList();
	}

	/// <summary>
	/// PriceSettings is copied into a new list and must be present, as it has no null check, while
	/// a null ParentIds becomes an empty list. The order of the input is kept.
	/// </summary>
	public IList<CustomerLinkedItemModel> Map(IList<CustomerLinkedItemDto> contracts)
	{
		return contracts.Select(x => new CustomerLinkedItemModel
		{
			Id = x.Id,
			ItemId = x.ItemId,
			ItemName = x.ItemName,
			DisplayName = x.DisplayName,
			IsParentItem = x.IsParentItem,
			ItemDescription = x.ItemDescription,
			CustomDescription = x.CustomDescription,
			UnitOfMeasure = x.UnitOfMeasure,
			SelectedPriceLevelType = x.SelectedPriceLevelType,
			SelectedPriceLevelSellingPrice = x.SelectedPriceLevelSellingPrice,
			SelectedPriceLevelDiscount = x.SelectedPriceLevelDiscount,
			PriceLevelName = x.PriceLevelName,
			PriceLevelCode = x.PriceLevelCode,
			DepartmentName = x.DepartmentName,
			Restricted = x.Restricted,
			AvgCost = x.AvgCost,
			ItemCost = x.ItemCost,
			AvgCostInUom = x.AvgCostInUom,
			ItemCostInUom = x.ItemCostInUom,
			ListCost = x.ListCost,
			ListCostInUom = x.ListCostInUom,
			PriceSettings = x.PriceSettings.ToList(),
			ParentIds = x.ParentIds?.ToList() ?? new List<long>(),
			Level = x.Level,
			ParentId = x.ParentId,
			RootId = x.RootId,
			IsInherited = x.IsInherited,
			InheritedFromCustomerId = x.InheritedFromCustomerId,
			InheritedFromCustomerName = x.InheritedFromCustomerName
		}).ToList();
	}

	/// <summary>
	/// Only the fields the client may edit are sent back. Display, cost and inheritance data come
	/// from the server and are not returned.
	/// </summary>
	public IList<CustomerLinkedItemDto> Map(IList<CustomerLinkedItemModel> models)
	{
		// Each model becomes one DTO in the same order, and its PriceSettings are copied into a
		// new array.
		var contracts = new List<CustomerLinkedItemDto>();
		foreach (var model in models)
		{
			var contract = new CustomerLinkedItemDto
			{
				Id = model.Id,
				ItemId = model.ItemId,
				CustomDescription = model.CustomDescription,
				SelectedPriceLevelType = model.SelectedPriceLevelType,
				Restricted = model.Restricted,
				PriceSettings = model.PriceSettings.ToArray()
			};

			contracts.Add(contract);
		}

		return contracts;
	}

	/// <summary>
	/// Each DTO row is one item whose orders arrive packed as parallel comma-separated strings;
	/// they are unpacked here into the Orders list. An empty string splits into one empty entry, so
	/// an empty StringIds makes Convert.ToInt64 throw FormatException.
	/// </summary>
	public IList<CustomerLastSoldModel> MapSoldItems(IList<CustomerLastSoldDto> list)
	{
		return list.Select(x =>
		{
			// Orders starts empty and is filled from the unpacked lists below.
			var result = new CustomerLastSoldModel
			{
				Item = x.Item,
				Description = x.Description,
				Area = x.Area,
				Orders = new List<CustomerLastSoldOrderModel>(),
				SoldQty = x.SoldQty
			};

			// Each String* field is a comma-joined list read by index, so all seven lists must
			// hold the same number of entries in the same order. The loop runs over ids, so a
			// shorter list throws ArgumentOutOfRangeException and extra entries are ignored. For
			// example, StringIds "10,11" with StringQty "5" fails on the second order.
			var ids = x.StringIds.Split(',').Select(c => Convert.ToInt64(c)).ToList();
			var names = x.StringNames.Split(',').ToList();
			// The integers are cast straight to the enums with no check, so a number the enum does
			// not define still becomes an enum value.
			var types = x.StringTypes.Split(',').Select(c => (BusinessObjectType)Convert.ToInt32(c)).ToList();
			var priceLevels = x.StringPriceLevels.Split(',').Select(c => (PriceLevelType)Convert.ToInt32(c)).ToList();
			// DateTime.Parse and decimal.Parse use the invariant culture, so the values are read
			// the same way whatever the client's locale, and the decimal separator is a dot that
			// does not clash with the comma used to split the list.
			var dates = x.StringDates.Split(',').Select(c => DateTime.Parse(c, CultureInfo.InvariantCulture)).ToList();
			var rates = x.StringRates.Split(',').Select(c => decimal.Parse(c, CultureInfo.InvariantCulture)).ToList();
			var qtys = x.StringQty.Split(',').Select(c => decimal.Parse(c, CultureInfo.InvariantCulture)).ToList();
			// Orders are added in the order of the id list, so result.Orders follows the order the
			// server sent. For example, StringIds "10,11" with matching lists of two entries gives
			// two orders, with Id 10 first and Id 11 second.
			for (var i = 0; i < ids.Count; i++)
			{
				result.Orders.Add(new CustomerLastSoldOrderModel
				{
					Id = ids[i],
					Name = names[i],
					BusinessObjectType = types[i],
					Date = dates[i],
					Rate = rates[i],
					Qty = qtys[i],
					PriceLevelType = priceLevels[i]
				});
			}

			return result;
		}).ToList();
	}
}

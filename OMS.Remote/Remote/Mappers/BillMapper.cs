/*
 * Translates bills between screen models, save contracts sent to the server, server DTOs, list
 * rows and spreadsheet rows. On the save side, the header overload builds the bill contract, and
 * separate overloads turn item rows and expense rows into their own contracts. On the load side,
 * Map(BillDto) builds the screen model and calls the item, expense and address helpers. The many
 * Map overloads differ only by parameter type, so the argument's static type decides the direction
 * and shape. The three injected mappers are the only state, set once in the constructor. Item
 * mapping recurses through child and merged rows.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Bill.Save;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;
using System.Linq;
using BillModel = OMS.Domain.Models.Bill.BillModel;

namespace OMS.Remote.Mappers;

/// <summary>
/// Converts bills between the screen-side models and the server records in both directions. Notes,
/// tags and payments go through the injected mappers. Collection members on the incoming side are
/// usually replaced by empty collections when absent, so screen code can bind to them without null
/// checks.
/// </summary>
public class BillMapper
{
	/// <summary>
	/// Used in both directions. Outgoing notes are mapped from the model note alone, while incoming
	/// notes also receive a business object type (bill or bill item).
	/// </summary>
	private readonly OrderNoteMapper _orderNoteMapper;
	/// <summary>
	/// In the shown code this serves only item rows, for tags in both directions. Bill-level tags
	/// are copied as plain id, name and color fields instead.
	/// </summary>
	private readonly OrderTagMapper _orderTagMapper;
	/// <summary>
	/// Read only when loading a bill from a DTO, to convert its Payment member.
	/// </summary>
	private readonly PaymentMapper _paymentMapper;

	/// <summary>
	/// The arguments are stored without null checks, so a missing mapper fails only when a method
	/// first uses it.
	/// </summary>
	public BillMapper(OrderNoteMapper orderNoteMapper, OrderTagMapper orderTagMapper, PaymentMapper paymentMapper)
	{
		_orderNoteMapper = orderNoteMapper;
		_orderTagMapper = orderTagMapper;
		_paymentMapper = paymentMapper;
	}

	/// <summary>
	/// OrderAddresses must itself be non-null, because FirstOrDefault throws on a null source. If
	/// several addresses share the requested type, the first one in server order wins.
	/// </summary>
	private OrderAddressDto MapAddress(BillDto contract, AddressType addressType)
	{
		// Prefers the server's address of the requested type. If there is none, it builds a
		// placeholder that carries only the vendor name, the vendor entity type and the requested
		// address type. Callers therefore always get an address object, even for a bill without
		// stored addresses.
		return contract.OrderAddresses.FirstOrDefault(x => x.AddressType == addressType) ?? new OrderAddressDto
		{
			Name = contract.Vendor?.Name,
			EntityType = BusinessObjectType.Vendor,
			AddressType = addressType
		};
	}

	/// <summary>
	/// BillDate and DueDate must both have values, because .Value throws InvalidOperationException
	/// on an empty nullable. Items and expenses are not set in this initializer. The only value
	/// that does not come from the model is the linkItemsToVendor flag.
	/// </summary>
	public BillContract Map(BillModel model, bool linkItemsToVendor)
	{
		// OrderAddresses always holds exactly two entries, shipping first and billing second, even
		// if either model address is null. Notes stay null when the model has none, unlike the
		// incoming path, which always creates a collection.
		BillContract billContract = new BillContract
		{
			Id = model.Id,
			VendorId = model.Vendor?.Id,
			Number = model.Number,
			SubTotal = model.SubTotal,
			ExpenceTotal = model.ExpenceTotal,
			Total = model.Total,
			Email = model.Email,
			ReferenceNumber = model.ReferenceNumber,
			SCACNumberId = model.SCACNumber?.Id,
			VendorBillingAddress = model.VendorBillingAddress,
			BillDate = model.BillDate.Value.ToSpecifyKind(),
			DueDate = model.DueDate.Value.ToSpecifyKind(),
			Type = model.Type,
			TermsAndConditions = model.TermsAndConditions,
			UpdateSaleOrderRates = model.UpdateSaleOrderRates,
			Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
			Brands = model?.Brands?.ToList(),
			Categories = model?.Categories?.ToList(),
			ShippingAddress = model.ShippingAddress,
			WarehouseId = model.Warehouse?.Id,
			PaymentTermId = model.PaymentTerm?.Id,
			Currency = model.Currency,
			MergeSameItems = model.MergeSameItems,
			UpdateVendorListCost = model.UpdateVendorListCost,
			UpdateOwnCostInventories = model.UpdateOwnCostInventories,
			ExchangeRate = model.ExchangeRate,
			LandedOrderLinkedToDocuments = model.LandedOrderLinkedToDocuments,
			LinkedQuoteRequestIds = model.LinkedQuoteRequestIds,
			OrderAddresses = new List<OrderAddressDto>
			{
				model.OrderShippingAddress,
				model.OrderBillingAddress
			},
			CommissionOrders = model.CommissionOrders,
			BillItemIdsToDeleteLinkedSaleOrderItems = model.BillItemIdsToDeleteLinkedSaleOrderItems,
			SkipSync = model.SkipSync,
			CustomDictionaries = model.CustomDictionaries,
			CustomFields = model.CustomFields,
			BillJournalEntryItems = model.BillJournalEntryItems,
			LinkBillFreightToSo = model.LinkBillFreightToSo,
			LinkItemsToVendor = linkItemsToVendor
		};
		return billContract;
	}

	/// <summary>
	/// The vendor and its Id must be present, because Vendor.Id.Value throws otherwise. Both dates
	/// go through ToUniversalTime. A value whose Kind is Local or Unspecified is shifted from local
	/// time, so 10:00 at UTC+2 becomes 08:00 UTC, while a Utc value is unchanged. Expenses go
	/// through the list overload of MapToDto, which keeps null as null.
	/// </summary>
	public BillDto MapToDto(BillModel model)
	{
		// Several members are sent both as an object and as its id, such as Currency with
		// CurrencyId, and Warehouse and PaymentTerm with their ids. This lets the receiver use
		// either form.
		return new BillDto
		{
			Id = model.Id,
			VendorId = model.Vendor.Id.Value,
			SubTotal = model.SubTotal,
			ExpenseTotal = model.ExpenceTotal,
			Total = model.Total,
			Email = model.Email,
			ReferenceNumber = model.ReferenceNumber,
			SCACNumber = model.SCACNumber,
			VendorBillingAddress = model.VendorBillingAddress,
			BillDate = model.BillDate.Value.ToUniversalTime(),
			DueDate = model.DueDate.Value.ToUniversalTime(),
			Type = model.Type,
			TermsAndConditions = model.TermsAndConditions,
			Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
			Brands = model?.Brands?.ToList(),
			Categories = model?.Categories?.ToList(),
			WarehouseId = model.Warehouse?.Id,
			PaymentTermId = model.PaymentTerm?.Id,
			Currency = model.Currency,
			ExchangeRate = model.ExchangeRate,
			LandedOrderLinkedToDocuments = model.LandedOrderLinkedToDocuments,
			Warehouse = model.Warehouse,
			Vendor = model.Vendor,
			Barcode = model.Barcode,
			CanChangeShipTo = model.CanChangeShipTo,
			CanChangeWarehouse = model.CanChangeWarehouse,
			CanUpdateSaleOrderRate = model.CanUpdateSaleOrderRate,
			CompletedUserTasksCount = model.CompletedUserTasksCount,
			CurrencyId = model.Currency?.Id,
			Expenses = MapToDto(model.Expences),
			LandedCostWasAdded = model.LandedCostWasAdded,
			AppliedAsLandedCost = model.AppliedAsLandedCost,
			Number = model.Number,
			MergeSameItems = model.MergeSameItems,
			OpenUserTasksCount = model.OpenUserTasksCount,
			PaymentTerm = model.PaymentTerm,
			PurchaseOrderPaymentTermSettingsName = model.PurchaseOrderPaymentTermSettingsName,
			NotTrackableInventoryOrder = model.NotTrackableInventoryOrder,
			ConsignmentOrder = model.ConsignmentOrder,
			IsDropShip = model.IsDropShip,
			LinkedQuoteRequestIds = model.LinkedQuoteRequestIds,
			OrderAddresses = new List<OrderAddressDto>
			{
				model.OrderShippingAddress,
				model.OrderBillingAddress
			},
			SkipSync = model.SkipSync,
			CustomDictionaries = model.CustomDictionaries,
			CustomFields = model.CustomFields,
			BillJournalEntryItems = model.BillJournalEntryItems,
			PaidAmount = model.PaidAmount,
			LinkedSaleOrders = model.LinkedSaleOrders,
			LandedCostNotFullyApplied = model.LandedCostNotFullyApplied
		};
	}

	/// <summary>
	/// Maps item rows in input order, recursing into child and merged items. The type argument is
	/// not read in the shown code, and nested calls fall back to its default. A null list throws
	/// when it is enumerated.
	/// </summary>
	public BillItemContract[] Map(IList<BillItemModel> models, LinkedExpensesTypes type = LinkedExpensesTypes.None)
	{
		// Rows are appended in input order, so the result keeps the screen's row order, including
		// nested rows.
		List<BillItemContract> list = new List<BillItemContract>();
		// The explicit enumerator in a using block behaves like foreach and disposes the
		// enumerator when the loop ends.
		using (IEnumerator<BillItemModel> enumerator = models.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				// Declared inside the loop, so the descriptions lambda below captures this row's
				// IsVendorDescriptionSet and not a later row's flag.
				BillItemModel model = enumerator.Current;
				// Every description of the row receives the row's IsVendorDescriptionSet flag,
				// whatever the description held before. A null Qty is sent as 0, while ActualCost
				// and Amount keep their nullable values. For example, a row with Qty null and
				// Amount null goes out with Qty 0 and Amount null.
				BillItemContract billItemContract = new BillItemContract
				{
					Id = model.Id,
					Index = model.Index,
					ActualCost = model.ActualCost,
					ItemId = model.Item?.Id,
					QtyCasePack = model.QtyCasePack,
					CasePack = model.CasePack,
					CasePerPallet = model.CasePerPallet,
					NumberOfPallets = model.NumberOfPallets,
					CartonCBMRuleId = model.CartonCBMRule?.Id,
					CBM = model.CBM,
					Descriptions = model.Descriptions?.Select((OrderDescriptionModel x) => Map(x, model.IsVendorDescriptionSet)).ToArray(),
					Qty = model.Qty.GetValueOrDefault(),
					Amount = model.Amount,
					GroupId = model.GroupId,
					OrderedInGroup = model.OrderedInGroup,
					UnitOfMeasureId = model.UnitOfMeasure?.Id,
					CustomerId = model.Customer?.Id,
					Billable = model.Billable,
					Brands = model?.Brands?.ToList(),
					Categories = model?.Categories?.ToList(),
					Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
					LandedCostDocuments = model.LandedCostDocuments,
					InventoryLocationId = model.InventoryLocation?.Id,
					Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
					CustomData = model.CustomData,
					DynamicDictionaryArea = model.DynamicDictionaryArea,
					DynamicDictionaryClass = model.DynamicDictionaryClass,
					IsVendorDescriptionSet = model.IsVendorDescriptionSet
				};
				// The lifted comparison makes a null list safe: null?.Count is null, and null > 0
				// is false, so the block is skipped without throwing.
				if (model.CreateLinkedExpenses?.Count > 0)
				{
					// Each selected expense becomes a link request with reference id 0 and the
					// purchase-order link type. The item's Id must be set, because .Value throws
					// on null. The collection is assigned only when it has entries; otherwise the
					// contract keeps its own default.
					billItemContract.CreateLinkedExpenses = model.CreateLinkedExpenses.Select((ExpenseItemModel x) => new LinkedExpenseDto
					{
						ItemId = x.Id.Value,
						ExpenseReferenceId = 0L,
						Type = LinkedExpensesTypes.PurchaseOrder,
						IsSelected = x.IsSelected,
						Id = x.LinkedExpenseId
					}).ToArray();
				}
				// Nested lists are set only when non-empty, so an empty child list and an absent
				// one look the same to the server.
				if (model.ChildItems?.Count > 0)
				{
					// Nested rows go through this same method with the default type argument, so
					// the same rules apply at every depth.
					billItemContract.ChildItems = Map(model.ChildItems);
				}
				if (model.MergedItems?.Count > 0)
				{
					billItemContract.MergedItems = Map(model.MergedItems);
				}
				list.Add(billItemContract);
			}
		}
		// An empty input list gives an empty array, not null.
		return list.ToArray();
	}

	/// <summary>
	/// Builds display DTOs for item rows. A missing cost, quantity or amount becomes 0 here, while
	/// the contract path above passes cost and amount through as nullable.
	/// </summary>
	public IList<BillItemDto> MapToDto(IList<BillItemModel> models)
	{
		// Iterates like the contract overload above, but it builds display DTOs that carry whole
		// related objects alongside their ids.
		List<BillItemDto> list = new List<BillItemDto>();
		using (IEnumerator<BillItemModel> enumerator = models.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BillItemModel model = enumerator.Current;
				// Customer, InventoryLocation, CartonCBMRule, UnitOfMeasure and Item are copied as
				// objects, next to the ids taken from them. Link requests are not built here. The
				// existing LinkedExpenses are copied as they stand. The row's
				// IsVendorDescriptionSet reaches the DTO only through each description.
				BillItemDto billItemDto = new BillItemDto
				{
					Id = model.Id,
					Index = model.Index,
					ActualCost = model.ActualCost.GetValueOrDefault(),
					ItemId = model.Item?.Id,
					Descriptions = model.Descriptions?.Select((OrderDescriptionModel x) => Map(x, model.IsVendorDescriptionSet)).ToArray(),
					Qty = model.Qty.GetValueOrDefault(),
					Amount = model.Amount.GetValueOrDefault(),
					GroupId = model.GroupId,
					OrderedInGroup = model.OrderedInGroup,
					UnitOfMeasureId = model.UnitOfMeasure?.Id,
					CustomerId = model.Customer?.Id,
					Billable = model.Billable,
					Brands = model?.Brands?.ToList(),
					Categories = model?.Categories?.ToList(),
					Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
					LandedCostDocuments = model.LandedCostDocuments,
					Customer = model.Customer,
					InventoryLocation = model.InventoryLocation,
					InventoryLocationId = model.InventoryLocation?.Id,
					OpenUserTasksCount = model.OpenUserTasksCount,
					IsDropShip = model.IsDropShip,
					ItemReceiptId = model.ItemReceiptId,
					ItemReceiptItemId = model.ItemReceiptItemId,
					LinkedExpenses = model.LinkedExpenses,
					PurchaseOrders = model.PurchaseOrders,
					UnitOfMeasure = model.UnitOfMeasure,
					IsHeader = model.IsHeader,
					QtyCasePack = model.QtyCasePack,
					CasePack = model.CasePack,
					CasePerPallet = model.CasePerPallet,
					NumberOfPallets = model.NumberOfPallets,
					CartonCBMRuleId = model.CartonCBMRule?.Id,
					CartonCBMRule = model.CartonCBMRule,
					Item = model.Item,
					HasLinkedFreightSaleOrderItem = model.HasLinkedFreightSaleOrderItem,
					Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
					CustomData = model.CustomData,
					DynamicDictionaryArea = model.DynamicDictionaryArea,
					DynamicDictionaryClass = model.DynamicDictionaryClass
				};
				// The same null-safe lifted check as in the contract overload. Empty nested lists
				// leave the DTO's default in place.
				if (model.ChildItems?.Count > 0)
				{
					billItemDto.ChildItems = MapToDto(model.ChildItems);
				}
				if (model.MergedItems?.Count > 0)
				{
					billItemDto.MergedItems = MapToDto(model.MergedItems);
				}
				list.Add(billItemDto);
			}
		}
		// The declared return type is IList, but the value is an array, so callers that call Add
		// or Remove on it get NotSupportedException.
		return list.ToArray();
	}

	/// <summary>
	/// A null DTO yields a null model. Every other path assumes a non-null DTO.
	/// </summary>
	public BillModel Map(BillDto contract)
	{
		// This is the only null guard at the bill level. Members reached further down, such as
		// Items, are dereferenced without checks.
		if (contract == null)
		{
			return null;
		}
		// Items must be non-null, because the item overload enumerates it. Expenses may be null
		// and then stay null on the model.
		BillModel billModel = new BillModel
		{
			Id = contract.Id,
			Number = contract.Number,
			BillDate = contract.BillDate,
			DueDate = contract.DueDate,
			TermsAndConditions = contract.TermsAndConditions,
			ExpenceTotal = contract.ExpenseTotal,
			Total = contract.Total,
			Email = contract.Email,
			SCACNumber = contract.SCACNumber,
			ReferenceNumber = contract.ReferenceNumber,
			VendorBillingAddress = contract.VendorBillingAddress,
			Type = contract.Type,
			Merged = contract.Merged,
			OpenUserTasksCount = contract.OpenUserTasksCount,
			CompletedUserTasksCount = contract.CompletedUserTasksCount,
			CanUpdateSaleOrderRate = contract.CanUpdateSaleOrderRate,
			Vendor = contract.Vendor,
			OrderItems = Map(contract.Items),
			Expences = Map(contract.Expenses),
			Warehouse = contract.Warehouse,
			ShippingAddress = contract.ShippingAddress
		};
		// Notes are always a non-null observable collection, tagged as bill notes. The item mapper
		// below tags its notes as item notes instead.
		billModel.Notes = new System.Collections.ObjectModel.ObservableCollection<OrderNoteModel>(contract.Notes?.Select((OrderNoteDto c) => _orderNoteMapper.Map(c, BusinessObjectType.Bill)).ToList() ?? new List<OrderNoteModel>());
		// ToList builds new lists, so later edits to the model's brands or categories do not
		// change the DTO's collections. A null DTO list becomes an empty one.
		billModel.Brands = contract.Brands?.ToList() ?? new List<BrandDto>();
		billModel.Categories = contract.Categories?.ToList() ?? new List<NameDescriptionDto>();
		billModel.CanChangeShipTo = contract.CanChangeShipTo;
		billModel.CanChangeWarehouse = contract.CanChangeWarehouse;
		billModel.PaymentTerm = contract.PaymentTerm;
		billModel.Barcode = contract.Barcode;
		billModel.LandedCostWasAdded = contract.LandedCostWasAdded;
		billModel.AppliedAsLandedCost = contract.AppliedAsLandedCost;
		billModel.LandedOrderLinkedToDocuments = contract.LandedOrderLinkedToDocuments;
		billModel.Currency = contract.Currency;
		billModel.LandedCostUnallocatedAmount = contract.LandedCostUnallocatedAmount;
		billModel.MergeSameItems = contract.MergeSameItems;
		billModel.ExchangeRate = contract.ExchangeRate;
		billModel.PurchaseOrderPaymentTermSettingsName = contract.PurchaseOrderPaymentTermSettingsName;
		billModel.NotTrackableInventoryOrder = contract.NotTrackableInventoryOrder;
		billModel.ConsignmentOrder = contract.ConsignmentOrder;
		// The ids are assigned directly. The flag below is derived from this same value.
		billModel.LinkedQuoteRequestIds = contract.LinkedQuoteRequestIds;
		// Derived rather than copied. It is true only when at least one linked quote request id is
		// present, so a null list and an empty list both give false.
		billModel.LinkedToQuoteRequests = (contract.LinkedQuoteRequestIds != null && contract.LinkedQuoteRequestIds.Count > 0);
		// Both addresses are always populated, falling back to vendor-named placeholders via
		// MapAddress.
		billModel.OrderShippingAddress = MapAddress(contract, AddressType.ShippingAddress);
		billModel.OrderBillingAddress = MapAddress(contract, AddressType.Billing);
		billModel.FromProduction = contract.FromProduction;
		billModel.TotalAllocatedInventoriesQty = contract.TotalAllocatedInventoriesQty;
		billModel.TotalShippedOrPartiallyShippedInventoriesQty = contract.TotalShippedOrPartiallyShippedInventoriesQty;
		billModel.TotalAllocatedInventoriesAddedByBillItemQty = contract.TotalAllocatedInventoriesAddedByBillItemQty;
		billModel.TotalShippedInventoriesAddedByBillItemQty = contract.TotalShippedInventoriesAddedByBillItemQty;
		billModel.IsDropShip = contract.IsDropShip;
		billModel.LinkedPurchaseOrder = contract.LinkedPurchaseOrder;
		billModel.CommissionOrders = contract.CommissionOrders;
		billModel.IsDeleted = contract.IsDeleted;
		billModel.SkipSync = contract.SkipSync;
		billModel.HasLinkedCommissions = contract.HasLinkedCommissions;
		billModel.CustomDataInfoModel = contract.CustomDataInfoModel;
		billModel.CustomDictionaries = contract.CustomDictionaries;
		billModel.CustomFields = contract.CustomFields;
		billModel.BillJournalEntryItems = contract.BillJournalEntryItems;
		billModel.PaidAmount = contract.PaidAmount;
		billModel.LinkedSaleOrders = contract.LinkedSaleOrders;
		billModel.DropShipInvoiceIdsToApprove = contract.DropShipInvoiceIdsToApprove;
		billModel.LandedCostNotFullyApplied = contract.LandedCostNotFullyApplied;
		billModel.HasVendorCredit = contract.HasVendorCredit;
		billModel.RecurringOrder = contract.RecurringOrder;
		billModel.TagId = contract.TagId;
		billModel.TagName = contract.TagName;
		billModel.TagColor = contract.TagColor;
		billModel.TagHighlightColor = contract.TagHighlightColor;
		billModel.AttentionNeededReasonId = contract.AttentionNeededReasonId;
		billModel.AttentionNeededReasonName = contract.AttentionNeededReasonName;
		billModel.AttentionNeededReasonDescription = contract.AttentionNeededReasonDescription;
		billModel.AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate;
		billModel.AttentionNeededUserName = contract.AttentionNeededUserName;
		billModel.RecurringTemplate = contract.RecurringTemplate;
		// The DTO's Payment is passed on even when it is null. The result is whatever the payment
		// mapper returns.
		billModel.Payment = _paymentMapper.Map(contract.Payment);
		return billModel;
	}

	/// <summary>
	/// Rebuilds item models from server rows. Child and merged items are mapped recursively.
	/// </summary>
	public IList<BillItemModel> Map(IList<BillItemDto> contracts)
	{
		// A null list throws when the foreach starts. An empty list gives an empty list.
		List<BillItemModel> list = new List<BillItemModel>();
		foreach (BillItemDto contract in contracts)
		{
			// OriginalCost, ReturnedQty, PurchaseOrderItemQty and a few quantity totals set below
			// are read from the server but are not written by the outgoing item overloads. They
			// reach the screen model only.
			BillItemModel billItemModel = new BillItemModel
			{
				Id = contract.Id,
				Index = contract.Index,
				Amount = contract.Amount,
				ActualCost = contract.ActualCost,
				OriginalCost = contract.OriginalCost,
				Item = contract.Item,
				Qty = contract.Qty,
				ReturnedQty = contract.ReturnedQty,
				PurchaseOrderItemQty = contract.PurchaseOrderItemQty,
				CasePerPallet = contract.CasePerPallet,
				NumberOfPallets = contract.NumberOfPallets,
				Customer = contract.Customer,
				PurchaseOrders = contract.PurchaseOrders,
				ItemReceiptItemId = contract.ItemReceiptItemId,
				ItemReceiptId = contract.ItemReceiptId,
				GroupId = contract.GroupId,
				OrderedInGroup = contract.OrderedInGroup,
				IsDropShip = contract.IsDropShip,
				LinkedExpenses = contract.LinkedExpenses,
				UnitOfMeasure = contract.UnitOfMeasure,
				OpenUserTasksCount = contract.OpenUserTasksCount,
				Billable = contract.Billable
			};
			// New lists, empty when the DTO has none, so the screen can add brands or categories
			// without a null check.
			billItemModel.Brands = contract.Brands?.ToList() ?? new List<BrandDto>();
			billItemModel.Categories = contract.Categories?.ToList() ?? new List<NameDescriptionDto>();
			// Unlike brands, categories, notes and tags, descriptions stay null when the DTO has
			// none.
			billItemModel.Descriptions = contract.Descriptions?.Select(Map).ToList();
			billItemModel.LandedCostDocuments = contract.LandedCostDocuments;
			// Each note is tagged as a bill item note, while the bill-level notes are tagged as
			// bill notes.
			billItemModel.Notes = new System.Collections.ObjectModel.ObservableCollection<OrderNoteModel>(contract.Notes?.Select((OrderNoteDto c) => _orderNoteMapper.Map(c, BusinessObjectType.BillItem)).ToList() ?? new List<OrderNoteModel>());
			billItemModel.QtyCasePack = contract.QtyCasePack;
			billItemModel.CasePack = contract.CasePack;
			billItemModel.ItemType = contract.ItemType;
			billItemModel.CartonCBMRule = contract.CartonCBMRule;
			billItemModel.InventoryLocation = contract.InventoryLocation;
			billItemModel.AllocatedInventoriesQty = contract.AllocatedInventoriesQty;
			billItemModel.ShippedOrPartiallyShippedInventoriesQty = contract.ShippedOrPartiallyShippedInventoriesQty;
			billItemModel.LinkedToConsignment = contract.LinkedToConsignment;
			billItemModel.CBM = contract.CBM;
			billItemModel.IsHeader = contract.IsHeader;
			billItemModel.HasLinkedFreightSaleOrderItem = contract.HasLinkedFreightSaleOrderItem;
			// Tags are always a non-null observable collection, empty when the DTO has none.
			billItemModel.Tags = new System.Collections.ObjectModel.ObservableCollection<TagModel>(contract.Tags?.Select(_orderTagMapper.Map) ?? Enumerable.Empty<TagModel>());
			billItemModel.CustomData = contract.CustomData;
			billItemModel.DynamicDictionaryArea = contract.DynamicDictionaryArea;
			billItemModel.DynamicDictionaryClass = contract.DynamicDictionaryClass;
			billItemModel.AttentionNeededReason = contract.AttentionNeededReason;
			billItemModel.AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate;
			billItemModel.AttentionNeededUserName = contract.AttentionNeededUserName;
			// This is a second reference to the same object, not a copy. Changes made through
			// either name affect the same row.
			BillItemModel billItemModel2 = billItemModel;
			// Nested rows are rebuilt by this same method only when non-empty. Otherwise the model
			// keeps its own default for these members.
			if (contract.ChildItems?.Count > 0)
			{
				billItemModel2.ChildItems = Map(contract.ChildItems);
			}
			if (contract.MergedItems?.Count > 0)
			{
				billItemModel2.MergedItems = Map(contract.MergedItems);
			}
			list.Add(billItemModel2);
		}
		// A List is returned here, unlike the arrays from the outgoing overloads, so callers may
		// add rows to it.
		return list;
	}

	/// <summary>
	/// OpenBalance prefers the server value. When that value is null, it is computed as
	/// OriginalAmount minus PaidAmount minus WriteOffAmount, with a missing write-off counted as 0.
	/// For example, 500 original, 120 paid and no write-off give 380. Brands, categories and
	/// LineAttentionDetails become empty lists when absent, while LinkedDocuments stays null.
	/// </summary>
	public UnpaidBillListItemModel Map(UnpaidBillListItem contract)
	{
		// Some members are renamed on the way: BookingNames becomes Bookings and
		// ContainerNumberNames becomes ContainerNumbers.
		return new UnpaidBillListItemModel
		{
			Id = contract.Id,
			BillNumber = contract.BillNumber,
			ReferenceNumber = contract.ReferenceNumber,
			WarehouseName = contract.WarehouseName,
			BillDate = contract.BillDate,
			DueDate = contract.DueDate,
			VendorId = contract.VendorId,
			VendorName = contract.VendorName,
			OriginalAmount = contract.OriginalAmount,
			OpenBalance = (((decimal?)contract.OpenBalance) ?? (contract.OriginalAmount - contract.PaidAmount - contract.WriteOffAmount.GetValueOrDefault())),
			LinkedExpenses = contract.LinkedExpenses,
			PaidAmount = contract.PaidAmount,
			CreditAmount = contract.CreditAmount,
			Memo = contract.Memo,
			Brands = contract?.Brands?.ToList() ?? new List<BrandDto>(),
			Categories = contract?.Categories?.ToList() ?? new List<NameDescriptionDto>(),
			LinkedDocuments = contract.LinkedDocuments?.Select(Map).ToList(),
			PaymentTerm = contract.PaymentTerm,
			PaymentTermsType = contract.PaymentTermsType,
			WriteOffAmount = contract.WriteOffAmount,
			Type = contract.Type,
			HaveCurrency = contract.HaveCurrency,
			SuggestPurchaseOrderDepositAmount = contract.SuggestPurchaseOrderDepositAmount,
			Bookings = contract.BookingNames,
			ContainerNumbers = contract.ContainerNumberNames,
			BillStatus = contract.BillStatus,
			LinkedSlt = contract.LinkedSlt,
			LandedCostNotFullyApplied = contract.LandedCostNotFullyApplied,
			IgnoreLandedCostNotFullyApplied = contract.IgnoreLandedCostNotFullyApplied,
			CostChangeIndicator = contract.CostChangeIndicator,
			TagId = contract.TagId,
			TagName = contract.TagName,
			TagColor = contract.TagColor,
			TagHighlightColor = contract.TagHighlightColor,
			AttentionNeededReason = contract.AttentionNeededReason,
			AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
			AttentionNeededUserName = contract.AttentionNeededUserName,
			HasLineAttentionNeeded = contract.HasLineAttentionNeeded,
			LineAttentionDetails = (contract.LineAttentionDetails ?? new List<DocumentItemAttentionLineModel>()),
			RecurringOrder = contract.RecurringOrder
		};
	}

	/// <summary>
	/// Unlike the unpaid-bill row, OpenBalance is copied without a fallback calculation.
	/// PaymentTermsType is stored as PaymentTerms. LinkedDocuments and OpenUserTasks stay null when
	/// absent, while brands, categories and LineAttentionDetails become empty lists.
	/// </summary>
	public BillListItemModel Map(BillListItem contract)
	{
		return new BillListItemModel
		{
			Id = contract.Id,
			BillNumber = contract.BillNumber,
			ReferenceNumber = contract.ReferenceNumber,
			LinkedDocuments = contract.LinkedDocuments?.Select(Map).ToList(),
			BillDate = contract.BillDate,
			DueDate = contract.DueDate,
			VendorId = contract.VendorId,
			VendorName = contract.VendorName,
			Amount = contract.Amount,
			PaidAmount = contract.PaidAmount,
			OpenBalance = contract.OpenBalance,
			Type = contract.Type,
			Merged = contract.Merged,
			Memo = contract.Memo,
			Brands = contract?.Brands?.ToList() ?? new List<BrandDto>(),
			Categories = contract?.Categories?.ToList() ?? new List<NameDescriptionDto>(),
			LinkedExpenses = contract.LinkedExpenses,
			PaymentTerms = contract.PaymentTermsType,
			PaymentTerm = contract.PaymentTerm,
			UsedDiscount = contract.UsedDiscount,
			PrePaidPoId = contract.PrePaidPoId,
			HaveCurrency = contract.HaveCurrency,
			AvailableToAllocateLandedCostAmount = contract.AvailableToAllocateLandedCostAmount,
			WarehouseName = contract.WarehouseName,
			Bookings = contract.BookingNames,
			ContainerNumbers = contract.ContainerNumberNames,
			AttentionNeededReason = contract.AttentionNeededReason,
			AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
			AttentionNeededUserName = contract.AttentionNeededUserName,
			LinkedSlt = contract.LinkedSlt,
			LandedCostNotFullyApplied = contract.LandedCostNotFullyApplied,
			IgnoreLandedCostNotFullyApplied = contract.IgnoreLandedCostNotFullyApplied,
			CostChangeIndicator = contract.CostChangeIndicator,
			TagId = contract.TagId,
			TagName = contract.TagName,
			TagColor = contract.TagColor,
			TagHighlightColor = contract.TagHighlightColor,
			HasLineAttentionNeeded = contract.HasLineAttentionNeeded,
			LineAttentionDetails = (contract.LineAttentionDetails ?? new List<DocumentItemAttentionLineModel>()),
			RecurringOrder = contract.RecurringOrder,
			OpenUserTasksCount = contract.OpenUserTasksCount,
			OpenUserTasks = contract.OpenUserTasks?.Select(Map).ToList()
		};
	}

	/// <summary>
	/// A null list yields null rather than an empty array, so callers must distinguish the two.
	/// </summary>
	public BillExpenseContract[] Map(IList<BillExpenseModel> contracts)
	{
		// Every expense must have an Amount, because Amount.Value throws on null. The DTO overload
		// below sends a missing amount as 0 instead.
		if (contracts == null)
		{
			return null;
		}
		// Select runs lazily, and ToArray forces it immediately, so any exception from a row
		// surfaces in this call.
		return contracts.Select(delegate(BillExpenseModel model)
		{
			BillExpenseContract billExpenseContract = new BillExpenseContract
			{
				Id = model.Id,
				Amount = model.Amount.Value,
				Memo = model.Memo,
				CustomerId = model.Customer?.Id,
				ChartOfAccountId = model.ChartOfAccount?.Id,
				Billable = model.Billable,
				AutoApplyLandedCost = model.AutoApplyLandedCost,
				LinkedQuoteRequestId = model.LinkedQuoteRequestId,
				CltExpenseId = model.CltExpenseId,
				DynamicDictionaryClass = model.DynamicDictionaryClass
			};
			// The same null-safe lifted check as for item rows. Expenses with no selected link
			// requests keep the contract's default.
			if (model.CreateLinkedExpenses?.Count > 0)
			{
				// Same shape as the bill-item links, but typed as a bill-expense link.
				// ExpenseItemModel.Id must be non-null here too.
				billExpenseContract.CreateLinkedExpenses = model.CreateLinkedExpenses.Select((ExpenseItemModel x) => new LinkedExpenseDto
				{
					ItemId = x.Id.Value,
					ExpenseReferenceId = 0L,
					Type = LinkedExpensesTypes.BillExpense,
					IsSelected = x.IsSelected,
					Id = x.LinkedExpenseId
				}).ToArray();
			}
			// Customer and chart of account are sent only as ids in this contract, not as objects.
			return billExpenseContract;
		}).ToArray();
	}

	/// <summary>
	/// A null list yields null. Note the field renaming from QuoteRequestId to
	/// LinkedQuoteRequestId.
	/// </summary>
	public IList<BillExpenseModel> Map(IList<BillExpenseDto> dtos)
	{
		// Amount is copied as it stands. LinkedOrders is read here but is not written back by
		// either outgoing expense overload.
		if (dtos == null)
		{
			return null;
		}
		return dtos.Select((BillExpenseDto x) => new BillExpenseModel
		{
			Id = x.Id,
			Amount = x.Amount,
			Billable = x.Billable,
			AutoApplyLandedCost = x.AutoApplyLandedCost,
			Memo = x.Memo,
			Customer = x.Customer,
			ChartOfAccount = x.ChartOfAccount,
			LinkedQuoteRequestId = x.QuoteRequestId,
			LinkedExpenses = x.LinkedExpenses,
			LinkedOrders = x.LinkedOrders,
			CltExpenseId = x.CltExpenseId,
			DynamicDictionaryClass = x.DynamicDictionaryClass
		})
			.ToList();
	}

	/// <summary>
	/// A null list yields null. Customer and chart-of-account ids are copied alongside the objects
	/// so the server receives both.
	/// </summary>
	public IList<BillExpenseDto> MapToDto(IList<BillExpenseModel> models)
	{
		// A missing Amount becomes 0, so an expense with no amount is sent as a zero-value line
		// instead of throwing.
		if (models == null)
		{
			return null;
		}
		return models.Select((BillExpenseModel x) => new BillExpenseDto
		{
			Id = x.Id,
			Amount = x.Amount.GetValueOrDefault(),
			Billable = x.Billable,
			AutoApplyLandedCost = x.AutoApplyLandedCost,
			Memo = x.Memo,
			Customer = x.Customer,
			ChartOfAccount = x.ChartOfAccount,
			LinkedExpenses = x.LinkedExpenses,
			CustomerId = x.Customer?.Id,
			ChartOfAccountId = x.ChartOfAccount?.Id,
			QuoteRequestId = x.LinkedQuoteRequestId,
			CltExpenseId = x.CltExpenseId,
			DynamicDictionaryClass = x.DynamicDictionaryClass
		})
			.ToList();
	}

	public NameModel Map(NameDto dto)
	{
		// A null DTO yields null instead of an empty name model.
		if (dto == null)
		{
			return null;
		}
		// Which DTO members the model keeps is decided by the NameModel constructor.
		return new NameModel(dto);
	}

	/// <summary>
	/// The entity type is always set to bill item, regardless of where the description came from.
	/// </summary>
	public OrderDescriptionDto Map(OrderDescriptionModel model, bool isVendorDescriptionSet)
	{
		// The model's Text is sent as Description. The vendor flag comes from the caller, which
		// passes the owning row's flag, and IsCustomerDescriptionSet is not sent.
		return new OrderDescriptionDto
		{
			Description = model.Text,
			Id = model.Id,
			IsVendorDescriptionSet = isVendorDescriptionSet,
			DescriptionType = model.DescriptionType,
			EntityType = BusinessObjectType.BillItem,
			ShowAsDefault = model.ShowAsDefault,
			Bold = model.Bold,
			Italic = model.Italic,
			Underlined = model.Underlined
		};
	}

	/// <summary>
	/// The reverse direction: Description becomes Text and EntityType becomes Type. Only the
	/// customer flag is copied back, and the DTO's vendor flag is not read. A null DTO throws.
	/// </summary>
	public OrderDescriptionModel Map(OrderDescriptionDto model)
	{
		return new OrderDescriptionModel
		{
			Text = model.Description,
			Id = model.Id,
			DescriptionType = model.DescriptionType,
			Type = model.EntityType,
			IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
			ShowAsDefault = model.ShowAsDefault,
			Bold = model.Bold,
			Italic = model.Italic,
			Underlined = model.Underlined
		};
	}

	/// <summary>
	/// Converts one spreadsheet row into a bulk-create row. Error and ErrorReason are carried over,
	/// so validation results from the import stay with the row.
	/// </summary>
	public BulkCreateBillsModel Map(BillItemExcelInfo model)
	{
		// A missing bill or due date is replaced with the current local time. The two fields each
		// read DateTime.Now separately, so both defaults fall on the moment of mapping.
		return new BulkCreateBillsModel
		{
			Vendor = model.Vendor,
			VendorId = model.VendorId,
			BillNumber = model.BillNumber,
			BillId = model.BillId,
			PaymentTerm = model.PaymentTerm,
			PaymentTermId = model.PaymentTermId,
			BillDate = model.BillDate ?? DateTime.Now,
			DueDate = model.DueDate ?? DateTime.Now,
			Warehouse = model.Warehouse,
			WarehouseId = model.WarehouseId,
			ItemName = model.ItemName,
			ItemId = model.ItemId,
			ItemUnitOfMeasureId = model.ItemUnitOfMeasureId,
			ItemQty = model.ItemQty,
			ItemLocation = model.ItemLocation,
			ItemLocationId = model.ItemLocationId,
			ItemCost = model.ItemCost,
			Account = model.Account,
			AccountId = model.AccountId,
			ExpenseAmount = model.ExpenseAmount,
			QbId = model.QbId,
			QbSyncToken = model.QbSyncToken,
			Error = model.Error,
			ErrorReason = model.ErrorReason
		};
	}
}

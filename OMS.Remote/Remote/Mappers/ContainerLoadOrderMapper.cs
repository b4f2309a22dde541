/*
 * Converts container load tracking data between the remote DTO shapes and the client-side models,
 * and builds the save contract sent when an order is stored. Note and tag conversion goes to the
 * injected OrderNoteMapper and OrderTagMapper, while items, expenses and descriptions go through
 * private overloads called from the public entry points. Incoming notes and tags are wrapped in
 * ObservableCollections, and a null DTO list becomes an empty collection. Outgoing lists stay null
 * when the model list is null. Outgoing descriptions are stamped with the PurchaseOrder entity
 * type and the owning item's vendor-description flag.
 */
using System.Collections.ObjectModel;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.ContainerLoadOrder.Params.Save;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;
using OrderNoteDto = OMS.Models.Shared.Notes.OrderNoteDto;

namespace OMS.Remote.Mappers;

public class ContainerLoadOrderMapper
{
	/// <summary>
	/// Shared by every overload that converts notes, in both directions.
	/// </summary>
	private readonly OrderNoteMapper _orderNoteMapper;
	private readonly OrderTagMapper _orderTagMapper;

	public ContainerLoadOrderMapper(OrderNoteMapper orderNoteMapper, OrderTagMapper orderTagMapper)
	{
		_orderNoteMapper = orderNoteMapper;
		_orderTagMapper = orderTagMapper;
	}

	/// <summary>
	/// Expects dto.Items and dto.Expenses to be non-null, because Select on a null source throws.
	/// Each item and expense goes through the private Map overloads below.
	/// </summary>
	public ContainerLoadTrackingModel Map(ContainerLoadOrderDto dto)
	{
		var model = new ContainerLoadTrackingModel
		{
			Id = dto.Id,
			Number = dto.Number,
			Vendor = dto.Vendor,
			Shipper = dto.Shipper,
			CreatedDate = dto.CreateDate,
			ScheduledDeliveryDate = dto.ScheduledDeliveryDate,
			EstimateDepartureDate = dto.EstimateDepartureDate,
			ShipmentContainer = dto.ShipmentContainer,
			ShipmentExportPort = dto.ShipmentExportPort,
			ShipmentImportPort = dto.ShipmentImportPort,
			VesselArriveDate = dto.VesselArrivalDate,
			ApprovedArrivedStatus = dto.ApprovedArrivedStatus,
			ApprovedDepartedStatus = dto.ApprovedDepartedStatus,
			Warehouse = dto.Warehouse,
			Total = dto.Total,
			Status = dto.Status,
			SubStatus = dto.SubStatus,
			Barcode = dto.Barcode,
			Items = dto.Items.Select(Map).ToList(),
			Expenses = dto.Expenses.Select(Map).ToList(),
			Booking = dto.Booking,
			ContainerNumber = dto.ContainerNumber,
			VesselNumber = dto.VesselNumber,
			CustomDictionaries = dto.CustomDictionaries,
			CustomFields = dto.CustomFields,
			CanDelete = dto.CanDelete
		};

		// A null Notes list yields an empty collection, so model.Notes is never null after this
		// mapping. Every note is tagged with the PurchaseOrder business object type.
		model.Notes = new ObservableCollection<OrderNoteModel>(dto.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.PurchaseOrder)).ToList() ?? new List<OrderNoteModel>());

		// These values, including tag and attention-needed data, are copied as they are, with no
		// conversion.
		model.VesselData = dto.VesselData;
		model.IsDeleted = dto.IsDeleted;
		model.CustomDataInfoModel = dto.CustomDataInfoModel;
		model.TagId = dto.TagId;
		model.TagName = dto.TagName;
		model.TagColor = dto.TagColor;
		model.TagHighlightColor = dto.TagHighlightColor;
		model.AttentionNeededReasonId = dto.AttentionNeededReasonId;
		model.AttentionNeededReasonName = dto.AttentionNeededReasonName;
		model.AttentionNeededReasonDescription = dto.AttentionNeededReasonDescription;
		model.AttentionNeededCreatedDate = dto.AttentionNeededCreatedDate;
		model.AttentionNeededUserName = dto.AttentionNeededUserName;
		return model;
	}

	/// <summary>
	/// Sends back only a subset of the model. Shipper, SubStatus, Items and Expenses are not
	/// copied. Each reference id is read through ?. from its nested object, so a missing Vendor
	/// gives a null VendorId. A null Total becomes the default value of its type.
	/// </summary>
	public ContainerLoadOrderDto Map(ContainerLoadTrackingModel model)
	{
		return new ContainerLoadOrderDto
		{
			Id = model.Id,
			Number = model.Number,
			Vendor = model.Vendor,
			CreateDate = model.CreatedDate,
			EstimateDepartureDate = model.EstimateDepartureDate,
			ScheduledDeliveryDate = model.ScheduledDeliveryDate,
			VesselArrivalDate = model.VesselArriveDate,
			Warehouse = model.Warehouse,
			Total = model.Total.GetValueOrDefault(),
			Status = model.Status,
			Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList(),
			Barcode = model.Barcode,
			VendorId = model.Vendor?.Id,
			WarehouseId = model.Warehouse?.Id,
			ShipmentExportPortId = model.ShipmentExportPort?.Id,
			ShipmentImportPortId = model.ShipmentImportPort?.Id,
			ShipmentContainerId = model.ShipmentContainer?.Id,
			ContainerNumber = model.ContainerNumber,
			VesselNumber = model.VesselNumber,
			Booking = model.Booking,
			ApprovedArrivedStatus = model.ApprovedArrivedStatus,
			ApprovedDepartedStatus = model.ApprovedDepartedStatus,
			CanDelete = model.CanDelete,

			VesselData = model.VesselData,
			CustomDictionaries = model.CustomDictionaries,
			CustomFields = model.CustomFields
		};
	}

	/// <summary>
	/// Unlike the DTO mapping, this includes the shipper id, the items and the expenses. A null
	/// Items list gives null Items. A non-null list sends every item through MapSaveItemContract,
	/// so one item without a catalog id makes the whole call throw. linkItemsToVendor comes only
	/// from the caller and is never read from the model.
	/// </summary>
	public SaveContainerLoadOrderContract MapSaveContract(ContainerLoadTrackingModel model, bool linkItemsToVendor)
	{
		return new SaveContainerLoadOrderContract
		{
			Id = model.Id,
			Number = model.Number,
			VendorId = model.Vendor?.Id,
			ShipperId = model.Shipper?.Id,
			NeedToSaveItems = model.NeedToSaveItems,
			EstimateDepartureDate = model.EstimateDepartureDate,
			ScheduledDeliveryDate = model.ScheduledDeliveryDate,
			VesselArriveDate = model.VesselArriveDate,
			WarehouseId = model.Warehouse?.Id,
			Status = model.Status,
			Notes = model.Notes?.Select(x => _orderNoteMapper.Map(x)).ToList(),
			Items = model.Items?.Select(MapSaveItemContract).ToList(),
			Expenses = model.Expenses?.Select(MapSaveExpenseContract).ToList(),
			ShipmentContainerId = model.ShipmentContainer?.Id,
			ShipmentExportPortId = model.ShipmentExportPort?.Id,
			ShipmentImportPortId = model.ShipmentImportPort?.Id,
			Booking = model.Booking,
			ContainerNumber = model.ContainerNumber,
			VesselNumber = model.VesselNumber,
			CustomDictionaries = model.CustomDictionaries,
			ApprovedArrivedStatus = model.ApprovedArrivedStatus,
			ApprovedDepartedStatus = model.ApprovedDepartedStatus,
			CustomFields = model.CustomFields,
			AutoReceive = model.AutoReceive,
			VesselData = model.VesselData,
			LinkItemsToVendor = linkItemsToVendor
		};
	}

	/// <summary>
	/// Throws when the item has no Item or its Item.Id is null; every saved item must reference an
	/// existing catalog item. Notes, Tags and Descriptions may be null and then stay null.
	/// </summary>
	private SaveContainerLoadOrderItemContract MapSaveItemContract(ContainerLoadTrackingItemModel model)
	{
		// Qty is taken from CltQty, not PoQty. Each description is sent with the item's own
		// IsVendorDescriptionSet, so all descriptions of one item share that flag.
		return new SaveContainerLoadOrderItemContract
		{
			Id = model.Id,
			Index = model.Index,
			ItemId = model.Item.Id!.Value,
			Qty = model.CltQty,
			CBM = model.CBM,
			QtyCasePack = model.QtyCasePack,
			CasePack = model.CasePack,
			CasePerPallet = model.CasePerPallet,
			NumberOfPallets = model.NumberOfPallets,
			CartonCBMRuleId = model.CartonCBMRule?.Id,
			UnitOfMeasureId = model.UnitOfMeasure?.Id,
			Notes = model.Notes?.Select(x => _orderNoteMapper.Map(x)).ToList(),
			Descriptions = model.Descriptions?.Select(x => MapDescription(x, model.IsVendorDescriptionSet)).ToList(),
			Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
			PoItemQtys = model.PoItemQtys,
			CustomData = model.CustomData,
			IsVendorDescriptionSet = model.IsVendorDescriptionSet
		};
	}

	/// <summary>
	/// A null Amount becomes its type's default, and a missing ChartOfAccount leaves
	/// ChartOfAccountId null. Bill and attention-needed data are not sent.
	/// </summary>
	private SaveContainerLoadOrderExpenseContract MapSaveExpenseContract(ContainerLoadTrackingExpenseModel model)
	{
		return new SaveContainerLoadOrderExpenseContract
		{
			Id = model.Id,
			Amount = model.Amount.GetValueOrDefault(),
			Memo = model.Memo,
			ChartOfAccountId = model.ChartOfAccount?.Id
		};
	}

	/// <summary>
	/// Field names change here: QtyCarton maps to QtyCasePack and NumberOfCartons maps to CasePack.
	/// The reverse Map(ContainerLoadTrackingItemModel) swaps them back. Notes and Tags become empty
	/// observable collections when null, but Descriptions stays null when the DTO has none.
	/// </summary>
	private ContainerLoadTrackingItemModel Map(ContainerLoadOrderItemDto dto)
	{
		return new ContainerLoadTrackingItemModel
		{
			Id = dto.Id,
			Index = dto.Index,
			ItemId = dto.ItemId,
			Item = dto.Item,
			Bill = dto.Bill,
			PoQty = dto.PoQty,
			ItemCost = dto.ItemCost,
			CBM = dto.CBM,
			QtyCasePack = dto.QtyCarton,
			CasePack = dto.NumberOfCartons,
			CasePerPallet = dto.CasePerPallet,
			NumberOfPallets = dto.NumberOfPallets,
			CartonCBMRuleId = dto.CartonCBMRuleId,
			CartonCBMRule = dto.CartonCBMRule,
			ItemWeight = dto.ItemWeight,
			LandedCostAmountPerItemAmount = dto.LandedCostAmountPerItemAmount,
			RemainingQty = dto.RemainingQty,
			UsedQty = dto.UsedQty,
			CltQty = dto.CltQty,
			UnitOfMeasure = dto.UnitOfMeasure,
			Vendors = dto.Vendors,
			PurchaseOrders = dto.PurchaseOrders,
			Notes = new ObservableCollection<OrderNoteModel>(dto.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.PurchaseOrder)).ToList() ?? new List<OrderNoteModel>()),
			Descriptions = dto.Descriptions?.Select(MapDescription).ToList(),
			Tags = new ObservableCollection<TagModel>(dto.Tags?.Select(_orderTagMapper.Map) ?? new List<TagModel>()),
			PoItemQtys = dto.PoItemQtys,
			LandedCostDocuments = dto.LandedCostDocuments,
			CustomData = dto.CustomData,
			CanDelete = dto.CanDelete,
			CanModify = dto.CanModify,
			AttentionNeededReason = dto.AttentionNeededReason,
			AttentionNeededCreatedDate = dto.AttentionNeededCreatedDate,
			AttentionNeededUserName = dto.AttentionNeededUserName
		};
	}

	/// <summary>
	/// One-way copy. Expenses only go back to the server through MapSaveExpenseContract.
	/// </summary>
	private ContainerLoadTrackingExpenseModel Map(ContainerLoadOrderExpenseDto dto)
	{
		return new ContainerLoadTrackingExpenseModel
		{
			Id = dto.Id,
			Bill = dto.Bill,
			Amount = dto.Amount,
			Memo = dto.Memo,
			ChartOfAccount = dto.ChartOfAccount,
			AttentionNeededReason = dto.AttentionNeededReason,
			AttentionNeededCreatedDate = dto.AttentionNeededCreatedDate,
			AttentionNeededUserName = dto.AttentionNeededUserName
		};
	}

	/// <summary>
	/// ItemId is derived from Item.Id and ignores model.ItemId, so a missing Item or a null Id
	/// throws. Null PoQty and RemainingQty become their default values. ItemCost, Bill, weights and
	/// landed cost values are not copied back.
	/// </summary>
	public ContainerLoadOrderItemDto Map(ContainerLoadTrackingItemModel model)
	{
		return new ContainerLoadOrderItemDto
		{
			Id = model.Id,
			Index = model.Index,
			Item = model.Item,
			PoQty = model.PoQty.GetValueOrDefault(),
			RemainingQty = model.RemainingQty.GetValueOrDefault(),
			UsedQty = model.UsedQty,
			CltQty = model.CltQty,

			UnitOfMeasure = model.UnitOfMeasure,
			Descriptions = model.Descriptions?.Select(x => MapDescription(x, model.IsVendorDescriptionSet)).ToList(),
			Tags = model.Tags?.Select(_orderTagMapper.Map).ToList(),
			Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList(),
			Vendors = model.Vendors,
			PurchaseOrders = model.PurchaseOrders,
			ItemId = model.Item.Id!.Value,
			UnitOfMeasureId = model.UnitOfMeasure?.Id,
			NumberOfCartons = model.CasePack,
			QtyCarton = model.QtyCasePack,

			PoItemQtys = model.PoItemQtys,
			CanDelete = model.CanDelete,
			CanModify = model.CanModify,
			CustomData = model.CustomData,
			CBM = model.CBM
		};
	}

	/// <summary>
	/// Text comes from Description and Type comes from EntityType. The DTO's vendor-description
	/// flag is not read, because the save path gets that flag from the item instead.
	/// </summary>
	private OrderDescriptionModel MapDescription(OrderDescriptionDto model)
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
	/// EntityType is always PurchaseOrder, whatever model.Type holds, and IsCustomerDescriptionSet
	/// is not sent. For example, an item with IsVendorDescriptionSet true and two descriptions
	/// yields two DTOs, both with the flag true and entity type PurchaseOrder.
	/// </summary>
	private OrderDescriptionDto MapDescription(OrderDescriptionModel model, bool isVendorDescriptionSet)
	{
		return new OrderDescriptionDto
		{
			Description = model.Text,
			Id = model.Id,
			IsVendorDescriptionSet = isVendorDescriptionSet,
			DescriptionType = model.DescriptionType,
			EntityType = BusinessObjectType.PurchaseOrder,
			ShowAsDefault = model.ShowAsDefault,
			Bold = model.Bold,
			Italic = model.Italic,
			Underlined = model.Underlined
		};
	}
}

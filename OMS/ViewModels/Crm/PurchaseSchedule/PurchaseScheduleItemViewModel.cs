/*
 * Wraps one PurchaseScheduleItemDto as a grid row showing a brand, its vendors and the dates of
 * its latest purchase order. Lead times are derived in whole days from those dates. NextCutOfDate
 * has a setter so the owning list can update it after the brand settings are saved.
 * OpenPurchaseOrderCommand opens the linked purchase order when there is one.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Brand.PurchaseSchedule;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

using System;
using System.Collections.Generic;

namespace OMS.ViewModels.Crm.PurchaseSchedule;

public class PurchaseScheduleItemViewModel : NotificationObject<PurchaseScheduleItemDto>, IBaseListItemModel
{
	private readonly ITransactionNavigationHelper _transactionNavigationHelper;

	public PurchaseScheduleItemViewModel(ITransactionNavigationHelper transactionNavigationHelper)
	{
		_transactionNavigationHelper = transactionNavigationHelper;
	}

	/// <summary>
	/// This command takes no parameter and works on this row's own PurchaseOrderId.
	/// </summary>
	public DelegateCommand OpenPurchaseOrderCommand => GetCommand(() => OpenPurchaseOrderCommand, OpenPurchaseOrder);

	#region Properties

	public long? Id
	{
		get => Model.Id;
		set => SetProperty(() => Id, () => Model.Id, Model, value);
	}

	public string Brand => Model.Name;

	public long? ImageId => Model.ImageId;

	public IList<NameDto> Vendors => Model.Vendors;

	public DateTime? PoSentDate => Model.PoSentDate;

	public long? PurchaseOrderId => Model.PurchaseOrderId;

	public string PurchaseOrderNumber => Model.PurchaseOrderNumber;

	public DateTime? PoAcknowledgeDate => Model.PoAcknowledgeDate;

	public DateTime? PoArrivalDate => Model.PoArrivalDate;

	public DateTime? ItemReceiptDate => Model.ItemReceiptDate;

	/// <summary>
	/// Only the date parts are compared, so the result is a whole number of days. Example: sent on
	/// the 3rd at 23:00 and arriving on the 10th at 01:00 gives 7. If either date is null the
	/// difference is null and the result is 0.
	/// </summary>
	public double EstLeadTime => (PoArrivalDate?.Date - PoSentDate?.Date)?.TotalDays ?? 0;

	/// <summary>
	/// This works the same way but ends at the item receipt date, so a row with no receipt yet
	/// shows 0.
	/// </summary>
	public double ActualLeadTime => (ItemReceiptDate?.Date - PoSentDate?.Date)?.TotalDays ?? 0;

	/// <summary>
	/// When dates are missing, both lead times fall back to 0 and the flag is false.
	/// </summary>
	public bool ActualLeadTimeGreaterThanEstLeadTime => ActualLeadTime > EstLeadTime;

	/// <summary>
	/// This is written by PurchaseScheduleViewModel.ApplyNextCutOfDate, so the grid cell changes
	/// without running a new search.
	/// </summary>
	public DateTime? NextCutOfDate
	{
		get => Model.NextCutOfDate;
		set => SetProperty(() => NextCutOfDate, () => Model.NextCutOfDate, Model, value);
	}

	#endregion Properties

	#region Command implementation

	private void OpenPurchaseOrder()
	{
		// Rows with no linked purchase order do nothing when the command runs.
		if (PurchaseOrderId is null)
			return;

		_transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, PurchaseOrderId.Value);
	}

	#endregion Command implementation
}
